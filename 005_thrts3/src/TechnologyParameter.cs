/*
 * Describes a researchable technology: its costs, research time, target names and tags, and the
 * age, units, buildings and technologies it requires. Subclasses supply the actual effect by
 * overriding TechAction and the TechActionParamaterChange overloads. The base TechAction overloads
 * throw, while the parameter-change overloads do nothing. The requirement lists start empty rather
 * than null, so they can be added to directly.
 */
using System;
using System.Collections.Generic;
using thrts3.Utils;

namespace thrts3
{
	/// <summary>
	/// ゲーム内ファイルデータ技術ファイル構造規定
	/// </summary>
	public class TechnologyParameter
	{
		public string Name = string.Empty;
		public string IconPath = string.Empty;
		public string Description = string.Empty;
		/// <summary>
		/// Four cost slots, all starting at 0.
		/// </summary>
		public int[] Costs = new int[4];
		public int TechTime;
		// 研究で可能なものTarget=unit,build,bullet
		public string[] TechTargets = new string[0];
		public string[] TechTargetTags = new string[0];
		// 研究に必要な時代
		public int RequireAge;
		// 研究に必要なUnit
		public List<string> RequireUnits = new List<string>();
		// 研究に必要なBuild
		public List<string> RequireBuildings = new List<string>();
		// 研究に必要なのTechnology
		public List<string> RequireTechnologies = new List<string>();
		// 研究開始の音
		public string SEOnCreating = string.Empty;

		/// <summary>
		/// 技術屋の特別やつで、技術屋自分で生成して、unitのやつを書き換える。unitは完成するとunitがいなくなるため、technologyも使えなくなる。	
		/// </summary>
		public bool IsUpgradingFactionLevel;

		/// <summary>
		/// 技術処理
		/// </summary>
		/// <param name="o">現在カーソルがどのキャラを指している</param>
		/// <returns>成功フラグ</returns>
		public virtual bool TechAction(object o)
		{
			// Throws with the technology's Name in the message. Any technology whose action is
			// invoked must therefore override the overload it is called through, including the
			// index-taking one below.
			throw new Exception(Name + "の研究内容が未実装");
		}

		public virtual bool TechAction(object o, int index)
		{
			throw new Exception(Name + "の研究内容が未実装");
		}

		/// <summary>
		/// 技術のパラメータを逆反映	Unitのパラメータの部分のみ
		/// </summary>
		public virtual void TechActionParamaterChange(UnitParameter u) { }
		/// <summary>
		/// 技術のパラメータを逆反映	Buildのパラメータの部分のみ
		/// </summary>
		public virtual void TechActionParamaterChange(BuildingParameter b) { }
		/// <summary>
		/// 技術のパラメータを逆反映	Bulletのパラメータの部分のみ
		/// </summary>
		public virtual void TechActionParamaterChange(BulletParameter o) { }
	}
}
