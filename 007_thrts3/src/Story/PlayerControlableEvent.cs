/*
 * ActionEvent whose action sets IsControllable on one faction to a fixed value, so it inherits
 * ActionEvent's loop limit and Reset behaviour.
 */
using System;

namespace thrts3.Story
{
    public class PlayerControlableEvent : ActionEvent
    {
        World world;
        int factionIndex;
        bool isEnabled;



        /// <summary>
        /// プレイヤーがユニットに命令を出せるかどうかを切り替えます。
        /// </summary>
        /// <param name="world">ワールド</param>
        /// <param name="factionIndex">インデックス</param>
        /// <param name="isEnabled">プレイヤーが命令可能かどうか</param>
        /// <param name="loop">ループ回数。省略した場合は一回。-1はループ回数に上限がない事を示します</param>
        public PlayerControlableEvent(World world, int factionIndex, bool isEnabled, int loop = 1)
            : base((Action)null, loop)
        {
            this.world = world;
            this.factionIndex = factionIndex;
            this.isEnabled = isEnabled;
            // The delegate is assigned after the base constructor has run. It reads the fields set
            // above when it executes.
            action = ChangeValue;
        }

        private void ChangeValue()
        {
            // factionIndex is checked only here, so an out-of-range index throws at execution, not
            // at construction.
            world.Factions[factionIndex].IsControllable = isEnabled;
        }
    }

}
