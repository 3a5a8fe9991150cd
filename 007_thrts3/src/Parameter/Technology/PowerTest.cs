/*
 * PowerTest and PowerTest2 reuse the unit and building tech flows, each target one fixed type, and
 * apply factor 15 through Helper.Multiply_Parameter. RequireTest and RequireTest2 change nothing
 * and only form a prerequisite pair linked by Name. Each constructor sets Costs[0] to 0 after the
 * base constructor has run.
 */
namespace thrts3.Parameter.Technology
{
    public class PowerTest : UnitTech
    {
        public PowerTest()
        {
            Name = "強化テスト";
            Description = "霊夢強化";
            TechTime = Define.FPS * 5;
            // Keys are full type names, which is the form looked up in the faction's
            // UnitParameters.
            TechTargets = new string[] { typeof(thrts3.Parameter.Unit.Heroine.Reimu).FullName };
            Costs[0] = 0;
        }

        public override void TechActionParamaterChange(UnitParameter u)
        {
            Helper.Multiply_Parameter(ref u.HP, 15);
            // Speed gains a flat 2 each time this is applied.
            u.Speed += 2;
            return;
        }

        public override void TechActionParamaterChange(BulletParameter b)
        {
            Helper.Multiply_Parameter(ref b.Attack, 15);
        }
    }
    public class PowerTest2 : BuildingTech{
        public PowerTest2()
        {
            Name = "強化テスト2";
            Description = "建物強化";
            TechTime = Define.FPS * 5;
            TechTargets = new string[] { typeof(thrts3.Parameter.Building.Heroine.HomeCenter).FullName };
            Costs[0] = 0;
        }
        /// <summary>
        /// Only HP changes for the building itself; its bullets get the Attack change below.
        /// </summary>
        public override void TechActionParamaterChange(BuildingParameter b)
        {
            Helper.Multiply_Parameter(ref b.HP, 15);
            return;
        }

        public override void TechActionParamaterChange(BulletParameter b)
        {
            Helper.Multiply_Parameter(ref b.Attack, 15);
        }
    }

    public class RequireTest : TechnologyParameter
    {
        public RequireTest()
        {
            Name = "前提テスト";
            Description = "前提研究";
            TechTime = Define.FPS * 5;
            Costs[0] = 0;
        }

        public override bool TechAction(object o)
        {
            return true;
        }
    }
    public class RequireTest2 : TechnologyParameter
    {
        public RequireTest2()
        {
            Name = "前提テスト2";
            Description = "前提研究後に実行可";
            TechTime = Define.FPS * 5;
            Costs[0] = 0;
            // Matches RequireTest's Name, not its type name.
            RequireTechnologies.Add("前提テスト");
        }

        public override bool TechAction(object o)
        {
            return true;
        }
    }
}
