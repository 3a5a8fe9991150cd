namespace RTS {

/// <summary>
/// 隊列（複数のオブジェクトをまとめて移動させる）
/// </summary>
public class Rank {

	/// <summary>
	/// Swigのインスタンス
	/// </summary>
	internal RTS.swig.Rank SwigObject { get; private set; }

	private Rank(World world) {
		SwigObject = RTS.swig.Rank.Create(world.SwigObject);
	}

	/// <summary>
	/// 作成
	/// </summary>
	public static Rank Create(World world) {
		return new Rank(world);
	}

	/// <summary>
	/// オブジェクトを加える（他の隊列からは抜ける）
	/// </summary>
	public void AddObject(Object o) {
		SwigObject.AddObject(o.SwigObject);
	}

	/// <summary>
	/// 隊列を組んで指定位置へ移動する
	/// </summary>
	public void Move(PointF position) {
		SwigObject.Move(position);
	}

	public void Update() {
		SwigObject.Update();
	}

	/// <summary>
	/// Move から全員が止まるまで true
	/// </summary>
	public bool IsRunning() {
		return SwigObject.IsRunning();
	}
}

}
