/*
 * Buttons for one faction. Three production buttons for its unique units are gated by
 * RequireSelectedNum through CreateButtonBase.IsEnabled. Three spell buttons rely on
 * SpellUnitBasicButton to find and start their Spell. One button builds
 * Building.Heroine.AlicesHouse, and another produces Unit.Heroine.ShanghaiDoll. Every constructor
 * only assigns fields; the enable checks live in the base classes.
 */
namespace thrts3.Parameter.Button.Heroine
{
    class CreateUnique1 : CreateButtonBase
    {
        public CreateUnique1()
        {
            Name = "霊夢の生産";
            PositionIndex = 2;
            IconPath = Common.ResPath + "Image/Icon/REIMU.png";
            Behavior = ButtonBehavior.BUILD_AND_CREATE;
            TargetParameter = typeof(Unit.Heroine.Reimu).FullName;
            // With RequireSelectedNum 0, this button is enabled only when the faction's
            // SelectedNum contains 0. CreateUnique2 and CreateUnique3 use 1 and 2 in the same way,
            // the same indices as the three selector slots in the Normal and Hard upgrade buttons.
            RequireSelectedNum = 0;
            HotKey = "Q";
        }
    }

    class CreateUnique2 : CreateButtonBase
    {
        public CreateUnique2()
        {
            Name = "魔理沙の生産";
            PositionIndex = 3;
            IconPath = Common.ResPath + "Image/Icon/MARISA.png";
            Behavior = ButtonBehavior.BUILD_AND_CREATE;
            TargetParameter = typeof(Unit.Heroine.Marisa).FullName;
            RequireSelectedNum = 1;
            HotKey = "W";
        }
    }

    class CreateUnique3 : CreateButtonBase
    {
        public CreateUnique3()
        {
            Name = "アリスの生産";
            PositionIndex = 4;
            IconPath = Common.ResPath + "Image/Icon/ALICE.png";
            Behavior = ButtonBehavior.BUILD_AND_CREATE;
            TargetParameter = typeof(Unit.Heroine.Alice).FullName;
            RequireSelectedNum = 2;
            HotKey = "E";
        }
    }

    class Spell1 : SpellUnitBasicButton
    {
        public Spell1()
        {
            // Name holds the spell title and a one-line description, separated by \n.
            Name = "夢符「二重結界」\n"
                + "自分の周囲の自軍ユニットの防御力を高める\n";

            // PositionIndex 0 and HotKey "S" repeat what SpellUnitBasicButton's constructor
            // already assigns.
            PositionIndex = 0;
            IconPath = Common.ResPath + "Image/Icon/REIMU_NIZYUU.png";
            // Spell1 and Spell3 use EXECUTE while Spell2 uses POSITION. The base class offers
            // ExecuteDirectly, which targets the caster's own position, and ExecuteWithPosition,
            // which targets a given point.
            Behavior = ButtonBehavior.EXECUTE;
            // The spell is found by matching this full type name against each Spell's FullName in
            // the caster faction's SpellManager.
            TargetParameter = typeof(Spell.NizyuuKekkai).FullName;
            HotKey = "S";
        }
    }

    class Spell2 : SpellUnitBasicButton
    {
        public Spell2()
        {
            Name = "恋符「マスタースパーク」\n"
                + "指定した方向に対して建築物に強い範囲攻撃を放つ\n";
            PositionIndex = 0;
            IconPath = Common.ResPath + "Image/Icon/MARISA_MASTER.png";
            Behavior = ButtonBehavior.POSITION;
            TargetParameter = typeof(Spell.MasterSpark).FullName;
            HotKey = "S";
        }
    }

    class Spell3 : SpellUnitBasicButton
    {
        public Spell3()
        {
            Name = "戦操「ドールズウォー」\n"
                + "自分の周囲の自軍人形ユニットの性能を高める\n";
            PositionIndex = 0;
            IconPath = Common.ResPath + "Image/Icon/ALICE.png";
            Behavior = ButtonBehavior.EXECUTE;
            TargetParameter = typeof(Spell.DollsWar).FullName;
            HotKey = "S";
        }
    }

    class BuldingAlicesHouse : BuildingButtonBase
    {
        public BuldingAlicesHouse()
        {
            Name = "アリスの家の建築";
            PositionIndex = 10;
            IconPath = Common.ResPath + "Image/Icon/BL_HER_AH.png";
            Behavior = ButtonBehavior.BUILD;
            // Going through BuildingButtonBase, this button depends on a BuildingParameters entry
            // keyed by this type name, plus its costs and MaxExists.
            TargetParameter = typeof(Building.Heroine.AlicesHouse).FullName;
            RequireAge = 2;
            HotKey = "AlicesHouse";
        }
    }

    class CreateShanghaiDoll : CreateButtonBase
    {
        public CreateShanghaiDoll()
        {
            Name = "上海人形の生産";
            PositionIndex = 0;
            IconPath = Common.ResPath + "Image/Icon/SHANGHAI_DOLL.png";
            Behavior = ButtonBehavior.BUILD_AND_CREATE;
            // Production goes through CreateButtonBase's cost and MaxExists checks for this unit
            // type.
            TargetParameter = typeof(Unit.Heroine.ShanghaiDoll).FullName;
            RequireAge = 2;
            HotKey = "C";
        }
    }
}
