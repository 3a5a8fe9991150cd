/*
 * Three unique-unit production buttons for the Koumakan faction, laid out like those of the other
 * factions: slots 2, 3 and 4 with hotkeys Q, W and E. They inherit directly from ButtonParameter,
 * so CreateButtonBase's resource, MaxExists and SelectedNum checks are not part of their
 * IsEnabled. Each TargetParameter names a Unit.Koumakan class.
 */
namespace thrts3.Parameter.Button.Koumakan
{
    /// <summary>
    /// レミリア生産
    /// </summary>
    class CreateUnique1 : ButtonParameter
    {
        public CreateUnique1()
        {
            Name = "レミリアの生産";
            PositionIndex = 2;
            IconPath = Common.ResPath + "Image/Icon/REMILIA.png";
            Behavior = ButtonBehavior.BUILD_AND_CREATE;
            TargetParameter = typeof(Unit.Koumakan.Remilia).FullName;
            HotKey = "Q";
        }
    }

    /// <summary>
    /// 咲夜生産
    /// </summary>
    class CreateUnique2 : ButtonParameter
    {
        public CreateUnique2()
        {
            Name = "咲夜の生産";
            PositionIndex = 3;
            IconPath = Common.ResPath + "Image/Icon/SAKUYA.png";
            Behavior = ButtonBehavior.BUILD_AND_CREATE;
            TargetParameter = typeof(Unit.Koumakan.Sakuya).FullName;
            HotKey = "W";
        }
    }

    /// <summary>
    /// 美鈴生産
    /// </summary>
    class CreateUnique3 : ButtonParameter
    {
        public CreateUnique3()
        {
            Name = "美鈴の生産";
            PositionIndex = 4;
            IconPath = Common.ResPath + "Image/Icon/MEILING.png";
            Behavior = ButtonBehavior.BUILD_AND_CREATE;
            TargetParameter = typeof(Unit.Koumakan.Meiling).FullName;
            HotKey = "E";
        }
    }
}
