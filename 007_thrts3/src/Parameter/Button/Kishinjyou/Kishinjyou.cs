/*
 * Production buttons for three unique units of another faction. They derive from ButtonParameter
 * directly rather than CreateButtonBase, so the cost, limit and RequireSelectedNum checks shown
 * for CreateButtonBase do not run for them. Each constructor fills slots 2 to 4 with hotkeys Q, W
 * and E, and sets a TargetParameter naming a Unit.Kishinjyou class.
 */
namespace thrts3.Parameter.Button.Kishinjyou
{
    /// <summary>
    /// 針妙丸を生産
    /// </summary>
    class CreateUnique1 : ButtonParameter
    {
        public CreateUnique1()
        {
            Name = "針妙丸の生産";
            PositionIndex = 2;
            IconPath = Common.ResPath + "Image/Icon/SHINMYOUMARU.png";
            Behavior = ButtonBehavior.BUILD_AND_CREATE;
            // Full type name of the unit this button produces.
            TargetParameter = typeof(Unit.Kishinjyou.Shinmyoumaru).FullName;
            HotKey = "Q";
        }
    }

    /// <summary>
    /// 正邪を生産
    /// </summary>
    class CreateUnique2 : ButtonParameter
    {
        public CreateUnique2()
        {
            Name = "正邪の生産";
            PositionIndex = 3;
            IconPath = Common.ResPath + "Image/Icon/SEIJA.png";
            Behavior = ButtonBehavior.BUILD_AND_CREATE;
            TargetParameter = typeof(Unit.Kishinjyou.Seija).FullName;
            HotKey = "W";
        }
    }

    /// <summary>
    /// 赤蛮奇を生産
    /// </summary>
    class CreateUnique3 : ButtonParameter
    {
        public CreateUnique3()
        {
            Name = "赤蛮奇の生産";
            PositionIndex = 4;
            IconPath = Common.ResPath + "Image/Icon/SEKIBANKI.png";
            Behavior = ButtonBehavior.BUILD_AND_CREATE;
            TargetParameter = typeof(Unit.Kishinjyou.Sekibanki).FullName;
            HotKey = "E";
        }
    }
}
