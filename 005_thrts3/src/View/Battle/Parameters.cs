using ace;

namespace thrts3.View.Battle
{
    class Parameters
    {
        /// <summary>
        /// Base draw priority for the battle UI. Icon layers add 2 to 5 to it so they draw above
        /// the base panel.
        /// </summary>
        static public int PriorityBattleUI = 91;

        /// <summary>
        /// Cut-ins slide over the whole battle UI.
        /// </summary>
        static public int PriorityBattleUICutin = PriorityBattleUI + 10;
    }
}
