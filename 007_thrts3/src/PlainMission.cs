/*
 * Declares two missions, each limited to one map named by full type name, with empty initialize
 * and update hooks, so neither adds scripted behaviour.
 */
using thrts3;
using thrts3.Parameter.Unit;
using thrts3.Parameter.Building;
using thrts3.Parameter.Building.Heroine;
using thrts3.Parameter.Building.Kishinjyou;
using thrts3.Parameter.Map;
using thrts3.Parameter.BGM;


namespace thrts3
{
	public class PlainMission : Mission
	{
		public PlainMission()
		{
			// typeof(Plain) resolves through the thrts3.Parameter.Map using directive.
			SelectableMaps = new string[] { typeof(Plain).FullName };
		}
		
		public override void OnInitialize(World world)
		{
		}
		public override void OnUpdate(World world)
		{
		}
	}

	public class MagicalForestMission : Mission
	{
		public MagicalForestMission()
		{
			SelectableMaps = new string[] { typeof(thrts3.Parameter.Map.MagicalForest).FullName };
		}
		
		public override void OnInitialize(World world)
		{
		}
		public override void OnUpdate(World world)
		{
		}
	}
}
