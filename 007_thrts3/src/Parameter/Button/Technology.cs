/*
 * Buttons for faction upgrades and for direct commands on the selected object. The upgrade and
 * test buttons derive from TechnologyButtonBase and only set display fields and a Technology
 * class's full type name. The two WithSelector variants also attach three Selector entries, each
 * holding an image, a caption and a description. Delete, Stop, the two gather point setters and
 * ReleaseAllUnit cast their argument to Unit or Building, skip their work when the cast fails, and
 * otherwise change that object's state. MouseTest returns fixed gauge values, and running it only
 * logs.
 */
using System;

namespace thrts3.Parameter.Button
{
    /// <summary>
    /// TECHNOLOGY_WITH_SELECTOR form of TechnologyNormalUpgrade below. It has the same target
    /// technology, slot and hotkey, plus three Selector entries.
    /// </summary>
    class TechnologyNormalUpgradeWithSelector : TechnologyButtonBase
    {
        public TechnologyNormalUpgradeWithSelector()
        {
            Name = "勢力レベルNormalへのアップグレード";
            PositionIndex = 12;
            IconPath = Common.ResPath + "Image/Icon/UpgradeFaction2.png";
            Behavior = ButtonBehavior.TECHNOLOGY_WITH_SELECTOR;
            TargetParameter = typeof(Technology.LevelupFactionToNormal).FullName;
            HotKey = "T";
            // Indices 0 to 2 are the same numbers as RequireSelectedNum 0 to 2 on the Heroine
            // CreateUnique1 to CreateUnique3 buttons, and the captions follow the same character
            // order.
            Selectors = new Selector[3];

            Selectors[0] = new Selector();
            Selectors[0].ImagePath = Common.ResPath + "Image/Tachie/Reimu_N.png";
            Selectors[0].Caption = "霊夢";
            Selectors[0].Description = "霊夢の生産解禁";

            Selectors[1] = new Selector();
            Selectors[1].ImagePath = Common.ResPath + "Image/Tachie/Marisa_N.png";
            Selectors[1].Caption = "魔理沙";
            Selectors[1].Description = "魔理沙の生産解禁";

            Selectors[2] = new Selector();
            Selectors[2].ImagePath = Common.ResPath + "Image/Tachie/Alice_N.png";
            Selectors[2].Caption = "アリス";
            Selectors[2].Description = "アリスの生産解禁";

        }
    }

    /// <summary>
    /// Hard counterpart of the selector upgrade. It uses PositionIndex 12, whereas the plain
    /// TechnologyHardUpgrade uses 13.
    /// </summary>
    class TechnologyHardUpgradeWithSelector : TechnologyButtonBase
    {
        public TechnologyHardUpgradeWithSelector()
        {
            Name = "勢力レベルHardへのアップグレード";
            PositionIndex = 12;
            IconPath = Common.ResPath + "Image/Icon/UpgradeFaction3.png";
            Behavior = ButtonBehavior.TECHNOLOGY_WITH_SELECTOR;
            TargetParameter = typeof(Technology.LevelupFactionToHard).FullName;
            HotKey = "T";
            // Same three choices in the same order as the Normal selector upgrade; only the
            // Description wording differs.
            Selectors = new Selector[3];

            Selectors[0] = new Selector();
            Selectors[0].ImagePath = Common.ResPath + "Image/Tachie/Reimu_N.png";
            Selectors[0].Caption = "霊夢";
            Selectors[0].Description = "霊夢を生産できるようにする。";

            Selectors[1] = new Selector();
            Selectors[1].ImagePath = Common.ResPath + "Image/Tachie/Marisa_N.png";
            Selectors[1].Caption = "魔理沙";
            Selectors[1].Description = "魔理沙を生産できるようにする。";

            Selectors[2] = new Selector();
            Selectors[2].ImagePath = Common.ResPath + "Image/Tachie/Alice_N.png";
            Selectors[2].Caption = "アリス";
            Selectors[2].Description = "アリスを生産できるようにする。";
        }
    }

    /// <summary>
    /// ユニット・建物削除
    /// </summary>
    public class Delete : ButtonParameter
    {
        public Delete()
        {
            Name = "削除";
            Description = "現在、選択中のユニットや建築物を削除する。";
            PositionIndex = 23;
            IconPath = Common.ResPath + "Image/Icon/Delete.png";
            AreaBehavior = ButtonAreaBehavior.NORMAL;
        }


        /// <summary>
        /// Unit and Building are tested by two separate if statements rather than else-if.
        /// Whichever cast succeeds gets its HP set to 0, and any other object is only logged.
        /// </summary>
        public override void ExecuteDirectly(Object o)
        {
            Console.WriteLine("Delete");

            if ((o as thrts3.Unit) != null)
            {
                thrts3.Unit unit = o as thrts3.Unit;

                //HPを0にして除去
                unit.HP = 0;
            }

            if ((o as thrts3.Building) != null)
            {
                thrts3.Building building = o as thrts3.Building;

                //HPを0にして除去
                building.HP = 0;

            }
        }

        /// <summary>
        /// Returns true for every object, null included.
        /// </summary>
        public override bool IsShown(Object o)
        {
            return true;
        }
    }

    /// <summary>
    /// ユニット停止
    /// </summary>
    public class Stop : ButtonParameter
    {
        public Stop()
        {
            Name = "停止";
            // Shares slot 18 with ReleaseAllUnit. Stop acts only on units, and ReleaseAllUnit acts
            // only on buildings.
            PositionIndex = 18;
            IconPath = Common.ResPath + "Image/Icon/Stop.png";
            HotKey = "Space";
        }

        /// <summary>
        /// Only a Unit reacts. For a Building or anything else this just logs.
        /// </summary>
        public override void ExecuteDirectly(Object o)
        {
            Console.WriteLine("Stop");

            if ((o as thrts3.Unit) != null)
            {
                thrts3.Unit unit = o as thrts3.Unit;

                //命令を消す
                unit.ClearOrder();
            }
        }
    }

    /// <summary>
    /// ユニットの集合地点を作業者ユニットに設定
    /// </summary>
    public class SetGatherPointForWorker : ButtonParameter
    {
        public SetGatherPointForWorker()
        {
            Name = "集合地点の設定(作業者)";
            Description = "建物から生産されたユニット(作業者)が向かう先を指定する。";
            Behavior = ButtonBehavior.POSITION;
            PositionIndex = 20;
            IconPath = Common.ResPath + "Image/Icon/GatherPointForWorker.png";
        }

        /// <summary>
        /// Ignored unless the target is a Building.
        /// </summary>
        public override void ExecuteWithPosition(Object o, Vector3DF position)
        {
            thrts3.Building building = o as thrts3.Building;

            if (building == null)
            {
                return;
            }

            // The enabled flag is set together with the point. Nothing in this file clears it, so
            // after the first use later uses only move the point.
            building.IsGatherPointForWorkerEnabled = true;
            building.GatherPointForWorker = position;
        }

        public override bool IsShown(Object o)
        {
            return true;
        }
    }

    /// <summary>
    /// ユニットの集合地点を兵ユニットに設定
    /// </summary>
    public class SetGatherPointForArmy : ButtonParameter
    {
        public SetGatherPointForArmy()
        {
            Name = "集合地点の設定(兵)";
            Description = "建物から生産されたユニット(兵)が向かう先を指定する。";
            Behavior = ButtonBehavior.POSITION;
            PositionIndex = 21;
            IconPath = Common.ResPath + "Image/Icon/GatherPointForArmy.png";
        }

        /// <summary>
        /// Same steps as the worker version, but writes the army flag and point, so the two gather
        /// points are kept apart.
        /// </summary>
        public override void ExecuteWithPosition(Object o, Vector3DF position)
        {
            thrts3.Building building = o as thrts3.Building;

            if (building == null)
            {
                return;
            }

            building.IsGatherPointForArmyEnabled = true;
            building.GatherPointForArmy = position;
        }

        public override bool IsShown(Object o)
        {
            return true;
        }
    }

    /// <summary>
    /// 全ユニット駐留解除
    /// </summary>
    public class ReleaseAllUnit : ButtonParameter
    {
        public ReleaseAllUnit()
        {
            Name = "全ユニットの駐留解除";
            Description = "建物に駐留してる全ユニットの駐留解除を行う";
            Behavior = ButtonBehavior.EXECUTE;
            PositionIndex = 18;
            IconPath = Common.ResPath + "Image/Icon/Exit.png";
        }

        /// <summary>
        /// Non-buildings are ignored. Releasing the units is left to Building.ReleaseAllUnit.
        /// </summary>
        public override void ExecuteDirectly(Object o)
        {
            thrts3.Building building = o as thrts3.Building;

            if (building == null)
            {
                return;
            }

            building.ReleaseAllUnit();
        }
    }

    /// <summary>
    /// マウス動作確認用ボタン
    /// </summary>
    class MouseTest : ButtonParameter
    {
        public MouseTest()
        {
            Name = "削除2";
            PositionIndex = 22;
            IconPath = Common.ResPath + "Image/Icon/Delete.png";
            Behavior = ButtonBehavior.POSITION;
        }

        /// <summary>
        /// The gauge color and value are constants and do not depend on o; the value 0.5f is a
        /// half-filled gauge.
        /// </summary>
        public override Color GetGaugeColor(Object o)
        {
            return new Color(255, 255, 255, 100);
        }

        public override float GetGaugeValue(Object o)
        {
            return 0.5f;
        }

        /// <summary>
        /// Enabled for any object, with no cost or state check.
        /// </summary>
        public override bool IsEnabled(Object o)
        {
            return true;
        }

        /// <summary>
        /// Writes to the console only; neither o nor position is used.
        /// </summary>
        public override void ExecuteWithPosition(Object o, Vector3DF position)
        {
            Console.WriteLine("MouseTest");
        }
    }

    class TechnologyNormalUpgrade : TechnologyButtonBase
    {
        /// <summary>
        /// Plain TECHNOLOGY form with no selectors. It targets LevelupFactionToNormal like
        /// TechnologyNormalUpgradeWithSelector and also uses slot 12.
        /// </summary>
        public TechnologyNormalUpgrade()
        {
            Name = "勢力レベルNormalへのアップグレード";
            PositionIndex = 12;
            IconPath = Common.ResPath + "Image/Icon/UpgradeFaction2.png";
            Behavior = ButtonBehavior.TECHNOLOGY;
            TargetParameter = typeof(Technology.LevelupFactionToNormal).FullName;
            HotKey = "T";
        }
    }

    class TechnologyHardUpgrade : TechnologyButtonBase
    {
        /// <summary>
        /// Plain TECHNOLOGY form of the Hard upgrade, placed at slot 13.
        /// </summary>
        public TechnologyHardUpgrade()
        {
            Name = "勢力レベルHardへのアップグレード";
            PositionIndex = 13;
            IconPath = Common.ResPath + "Image/Icon/UpgradeFaction3.png";
            Behavior = ButtonBehavior.TECHNOLOGY;
            TargetParameter = typeof(Technology.LevelupFactionToHard).FullName;
            HotKey = "T";
        }
    }

    class TechnologyTest2 : TechnologyButtonBase
    {
        /// <summary>
        /// TechnologyTest2 to TechnologyTest5 differ only in name, slot, icon and target:
        /// PowerTest, PowerTest2, RequireTest and RequireTest2.
        /// </summary>
        public TechnologyTest2()
        {
            Name = "強化テスト";
            PositionIndex = 6;
            IconPath = Common.ResPath + "Image/Icon/DefendMode.png";
            Behavior = ButtonBehavior.TECHNOLOGY;
            TargetParameter = typeof(Technology.PowerTest).FullName;
            HotKey = "T";
        }
    }

    class TechnologyTest3 : TechnologyButtonBase
    {
        public TechnologyTest3()
        {
            Name = "強化テスト";
            PositionIndex = 7;
            IconPath = Common.ResPath + "Image/Icon/DefendMode.png";
            Behavior = ButtonBehavior.TECHNOLOGY;
            TargetParameter = typeof(Technology.PowerTest2).FullName;
            HotKey = "T";
        }
    }

    class TechnologyTest4 : TechnologyButtonBase
    {
        public TechnologyTest4()
        {
            Name = "前提研究テスト";
            PositionIndex = 8;
            IconPath = Common.ResPath + "Image/Icon/DefendMode.png";
            Behavior = ButtonBehavior.TECHNOLOGY;
            TargetParameter = typeof(Technology.RequireTest).FullName;
            HotKey = "T";
        }
    }

    class TechnologyTest5 : TechnologyButtonBase
    {
        public TechnologyTest5()
        {
            Name = "前提研究テスト2";
            PositionIndex = 8;
            IconPath = Common.ResPath + "Image/Icon/Normal.png";
            Behavior = ButtonBehavior.TECHNOLOGY;
            TargetParameter = typeof(Technology.RequireTest2).FullName;
            HotKey = "T";
        }
    }
}
