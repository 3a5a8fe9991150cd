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

		/// <summary>
		/// 目標を追わない
		/// </summary>
		NonTargeting,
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
		/// 一体に当たったら消える(Onceと同じ)
		/// </summary>
		ToOne = Once,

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

		/// <summary>
		/// 目標に一発だけ当てる
		/// </summary>
		OneShot,

		/// <summary>
		/// 落下
		/// </summary>
		Drop,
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

		/// <summary>
		/// 放物線
		/// </summary>
		Parabola,

		/// <summary>
		/// 直進
		/// </summary>
		Direct,

		/// <summary>
		/// 魔法弾
		/// </summary>
		Magic,

		/// <summary>
		/// 近接攻撃
		/// </summary>
		Attack,

		/// <summary>
		/// 弾
		/// </summary>
		Bullet,

		/// <summary>
		/// 砲弾
		/// </summary>
		Cannon,

		/// <summary>
		/// 塊
		/// </summary>
		Lump,

		/// <summary>
		/// 目標に直接当たる武器
		/// </summary>
		TargetArms,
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

		/// <summary>
		/// 目標にのみ当たる
		/// </summary>
		OnlyTarget,
	}
}
