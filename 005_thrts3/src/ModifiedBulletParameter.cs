/*
 * Wraps a faction's bullet parameter under a fixed kind name. The constructor copies the public
 * fields of the given parameter onto this object and keeps the parameter itself in Param.
 */
namespace thrts3
{
	/// <summary>
	/// 設定されたタイプの弾のパラメータを継承した弾であり、
	/// 種類の強制設定のためのクラスです。
	/// </summary>
	class ModifiedBulletParameter : BulletParameter
	{
		/// <summary>
		/// タイプを格納したプロパティです。
		/// </summary>
		public string bulletKindName;
		
		/// <summary>
		/// 継承先のタイプのパラメータを格納したプロパティです。
		/// </summary>
		public BulletParameter Param { get; private set; }

		/// <summary>
		/// 陣営の弾のパラメータ(種類名kindName)の値を写して作成します。
		/// </summary>
		public ModifiedBulletParameter(string kindName, BulletParameter param)
		{
			bulletKindName = kindName;
			Param = param;
			// Only fields declared on BulletParameter are copied, and reference values such as
			// DamageBonus and the callbacks end up shared with param.
			foreach (var field in typeof(BulletParameter).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)) field.SetValue(this, field.GetValue(param));
		}
	}
}
