/*
 * Holds a spell's default settings along with virtual hooks that subclasses override. By default a
 * spell can always run, and both update hooks do nothing.
 */
using thrts3.Utils;

namespace thrts3
{
	/// <summary>
	/// 魔術対象を指定するのはユニットビルディング座標指定を行ったあと
	/// !!!! ポインターを渡すのは禁止!!!
	/// FieldObject.CreateMagic（）
	/// </summary>
	public class SpellParameter
	{
		public string Description = string.Empty;
		public bool IsPassive;
		/// <summary>
		/// Each array has five slots. The constructor sets only slot 0, and the rest stay at 0.
		/// </summary>
		public float[] MaxRanges = new float[5];
		public int[] CoolTimes = new int[5];
		public int ChargeTime = Define.FPS;
		public int SpellTime;
		public int Cost = 300;

		/// <summary>
		/// Starts as null and can be set only by subclasses.
		/// </summary>
		public string[] EffectDescriptions { get; protected set; }

		public SpellParameter()
		{
			MaxRanges[0] = 0;
			CoolTimes[0] = 99999;
		}

		public virtual bool CanExec(Unit unit)
		{
			return true;
		}

		/// <summary>
		/// SpellのUpdateになる前に呼ぶUpdateメソッド
		/// </summary>
		public virtual void OnUpdate(Unit unit, ref int time, Spell s)
		{
		}

		/// <summary>
		/// SpellのUpdateの後に呼ぶUpdateメソッドで、statusの値にアクセスしても良い
		/// </summary>
		public virtual void OnStatusUpdate(Unit unit, int time, Spell s)
		{
		}
	}
}
