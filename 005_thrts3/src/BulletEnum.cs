namespace thrts3
{
	/// <summary>
	/// Whether a bullet's hit is worked out exactly.
	/// </summary>
	public enum BulletExact
	{
		/// <summary>
		/// 厳密
		/// </summary>
		Exact,

		/// <summary>
		/// 厳密でない
		/// </summary>
		NotExact,
	}

	/// <summary>
	/// Bullet behaviour when it hits something.
	/// </summary>
	public enum BulletHitType
	{
		/// <summary>
		/// 当たったら消える
		/// </summary>
		Once,

		/// <summary>
		/// 貫通
		/// </summary>
		Pierce,

		/// <summary>
		/// 当たって消えるが、当たった瞬間の座標全てに判定が起こる
		/// </summary>
		Multi,
	}

	/// <summary>
	/// Classifies attacks by range or purpose.
	/// </summary>
	public enum BulletAttackType
	{
		/// <summary>
		/// 近攻
		/// </summary>
		ShortAttack,

		/// <summary>
		/// 遠攻
		/// </summary>
		LongAttack,

		/// <summary>
		/// 建築用
		/// </summary>
		BuildAttack,

		/// <summary>
		/// 特殊
		/// </summary>
		Special,
	}

	/// <summary>
	/// The names do not match the documentation comments. Go by the comments when adding entries.
	/// </summary>
	public enum BulletType
	{
		/// <summary>
		/// 遠距離飛び道具(通常遠距離飛び道具)
		/// </summary>
		ShortRange,

		/// <summary>
		/// 中距離飛び道具
		/// </summary>
		LongRange,
	}

	/// <summary>
	/// The shape of a bullet's hit area.
	/// </summary>
	public enum BulletCollisionType
	{
		/// <summary>
		/// 円形の当たり判定
		/// </summary>
		Circle,

		/// <summary>
		/// 矩形の当たり判定
		/// </summary>
		Square,
	}
}
