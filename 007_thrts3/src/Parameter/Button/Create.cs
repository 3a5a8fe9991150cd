/*
 * Unit production buttons: CreateButtonBase decides whether a unit kind can be produced for the
 * faction of a selected unit or building, and the subclasses below only set display fields, the
 * target unit type and an age requirement. It runs the same steps as the building check but looks
 * up UnitParameters and UnitCountByKinds, keyed by TargetParameter, which holds a unit class's
 * full type name. Production is refused when the kind is unknown, when any of the four resources
 * is below its cost, or when the live count has reached MaxExists. When RequireSelectedNum is zero
 * or more, it is also refused if that number is absent from the faction's SelectedNum.
 */
using System;
using System.Linq;

namespace thrts3.Parameter.Button
{
    /// <summary>
    /// 作成系ボタンのベース※直接使っていない
    /// </summary>
    class CreateButtonBase : ButtonParameter
    {
        /// <summary>
        /// 指定オブジェクトから生産可能かどうか判定できるメソッドをオーバーライド
        /// </summary>
        public override bool IsEnabled(Object o)
        {
            // A Unit is tested before a Building. An object that is neither skips both blocks and
            // meets only the selection check further down.
            if (o as thrts3.Unit != null)
            {
                thrts3.Unit unit = o as thrts3.Unit;
                UnitParameter parameter = null;

                //リソースチェック
                if (!unit.faction.UnitParameters.TryGetValue(TargetParameter, out parameter))
                {
                    // Without a UnitParameter entry there is no cost or limit to compare against,
                    // so the kind counts as not producible.
                    return false;
                }
                // All four resource slots must cover the cost. For example, Resources {30, 0, 0,
                // 0} against Costs {50, 0, 0, 0} fails at slot 0.
                for (int i = 0; i < 4; i++)
                {
                    if (unit.faction.Resources[i] < parameter.Costs[i])
                    {
                        return false;
                    }
                }

                //上限チェック

                int count = 0;
                // count stays 0 when no unit of this kind exists yet.
                unit.faction.UnitCountByKinds.TryGetValue(TargetParameter, out count);

                // The limit is inclusive: MaxExists 3 with three alive gives 3 <= 3, so the button
                // stays off until the count drops.
                if (parameter.MaxExists <= count)
                {
                    return false;
                }

            }
            else if (o as thrts3.Building != null)
            {
                // Same checks, read through the building's faction instead of a unit's.
                thrts3.Building building = o as thrts3.Building;
                UnitParameter parameter = null;

                //リソースチェック
                if (!building.faction.UnitParameters.TryGetValue(TargetParameter, out parameter))
                {
                    return false;
                }
                for (int i = 0; i < 4; i++)
                {
                    if (building.faction.Resources[i] < parameter.Costs[i])
                    {
                        return false;
                    }
                }

                //上限チェック

                int count = 0;
                building.faction.UnitCountByKinds.TryGetValue(TargetParameter, out count);

                if (parameter.MaxExists <= count)
                {
                    return false;
                }
            }

            // A negative RequireSelectedNum turns this check off. A value of 0 or more must appear
            // in SelectedNum, so RequireSelectedNum 1 passes only when the faction's SelectedNum
            // contains 1.
            if (RequireSelectedNum >= 0)
            {
                if (!((WorkObject)o).faction.SelectedNum.Contains(RequireSelectedNum))
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// 各ユニットの作成ボタン
    /// </summary>
    class CreateWorker : CreateButtonBase
    {
        public CreateWorker()
        {
            Name = "作業妖精の生産";
            PositionIndex = 0;
            IconPath = Common.ResPath + "Image/Icon/WORKER.png";
            Behavior = ButtonBehavior.BUILD_AND_CREATE;
            // This full type name is the key into the faction's UnitParameters and
            // UnitCountByKinds, so it must match the names those tables are filled with.
            TargetParameter = typeof(Unit.Worker).FullName;
            HotKey = "C";
        }
    }

    class CreateLancer : CreateButtonBase
    {
        public CreateLancer()
        {
            Name = "槍妖精の生産";
            PositionIndex = 0;
            IconPath = Common.ResPath + "Image/Icon/LANCER.png";
            Behavior = ButtonBehavior.BUILD_AND_CREATE;
            TargetParameter = typeof(Unit.Lancer).FullName;
            RequireAge = 2;
            HotKey = "C";
        }
    }

    class CreateArcher : CreateButtonBase
    {
        public CreateArcher()
        {
            Name = "弓妖精の生産";
            PositionIndex = 1;
            IconPath = Common.ResPath + "Image/Icon/ARCHER.png";
            Behavior = ButtonBehavior.BUILD_AND_CREATE;
            TargetParameter = typeof(Unit.Archer).FullName;
            RequireAge = 2;
            HotKey = "V";
        }
    }

    class CreateCavalry : CreateButtonBase
    {
        public CreateCavalry()
        {
            Name = "毛玉騎兵の生産";
            PositionIndex = 0;
            IconPath = Common.ResPath + "Image/Icon/CAVALRY.png";
            Behavior = ButtonBehavior.BUILD_AND_CREATE;
            TargetParameter = typeof(Unit.Cavalry).FullName;
            RequireAge = 2;
            HotKey = "C";
        }
    }


    class CreateWing : CreateButtonBase
    {
        public CreateWing()
        {
            Name = "翼妖精の生産";
            PositionIndex = 1;
            IconPath = Common.ResPath + "Image/Icon/WING.png";
            Behavior = ButtonBehavior.BUILD_AND_CREATE;
            TargetParameter = typeof(Unit.Wing).FullName;
            RequireAge = 3;
            HotKey = "V";
        }
    }

    class CreateGrimoire_Area : CreateButtonBase
    {
        public CreateGrimoire_Area()
        {
            // The button class names do not match their targets: CreateGrimoire_Area targets
            // Unit.Grimoire_Cannon, and CreateGrimoire_Break targets Unit.Grimoire_Mortar. Trace
            // by TargetParameter to see which unit a button makes.
            Name = "砲撃魔導書の生産";
            PositionIndex = 0;
            IconPath = Common.ResPath + "Image/Icon/BOOK_BLUE.png";
            Behavior = ButtonBehavior.BUILD_AND_CREATE;
            TargetParameter = typeof(Unit.Grimoire_Cannon).FullName;
            RequireAge = 3;
            HotKey = "C";
        }
    }

    class CreateMage : CreateButtonBase
    {
        public CreateMage()
        {
            Name = "魔杖妖精の生産";
            PositionIndex = 1;
            IconPath = Common.ResPath + "Image/Icon/WORKER.png";
            Behavior = ButtonBehavior.BUILD_AND_CREATE;
            TargetParameter = typeof(Unit.Mage).FullName;
            RequireAge = 5;
            HotKey = "V";
        }
    }

    class CreateGrimoire_Break : CreateButtonBase
    {
        public CreateGrimoire_Break()
        {
            Name = "破城魔導書の生産";
            PositionIndex = 2;
            IconPath = Common.ResPath + "Image/Icon/BOOK_RED.png";
            Behavior = ButtonBehavior.BUILD_AND_CREATE;
            TargetParameter = typeof(Unit.Grimoire_Mortar).FullName;
            RequireAge = 3;
            HotKey = "B";
        }
    }

}
