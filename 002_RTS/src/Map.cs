using System;

namespace RTS {

/// <summary>
/// マップ（視界）情報。World が持つ swig.Map を包む。
/// </summary>
public class Map {

	/// <summary>
	/// Swigのインスタンス（World が所有する）
	/// </summary>
	internal RTS.swig.Map SwigObject { get; private set; }

	internal Map(RTS.swig.Map swigObject) {
		SwigObject = swigObject;
	}

	/// <summary>
	/// 視界を追加する
	/// </summary>
	public void AddView(ref ViewRangeParameter view) {
		SwigObject.AddView(ref view);
	}

	/// <summary>
	/// 視界を from から to へ変更する
	/// </summary>
	public void ChangeView(ref ViewRangeParameter to, ref ViewRangeParameter from) {
		SwigObject.ChangeView(ref to, ref from);
	}

	/// <summary>
	/// 指定範囲（両端を含むグリッド座標）のどこかが見えているか
	/// </summary>
	public bool IsShownArea(int playerIndex, int sx, int sy, int ex, int ey) {
		return SwigObject.IsShownArea(playerIndex, sx, sy, ex, ey);
	}

	/// <summary>
	/// 指定範囲のどこかが探索済みか
	/// </summary>
	public bool IsSearchedArea(int playerIndex, int sx, int sy, int ex, int ey) {
		return SwigObject.IsSearchedArea(playerIndex, sx, sy, ex, ey);
	}

	public int GetWidthCount() {
		return SwigObject.GetWidthCount();
	}

	public int GetHeightCount() {
		return SwigObject.GetHeightCount();
	}

	/// <summary>
	/// 明るさマップ（横×縦バイト、行優先）。World の生存中は同じアドレスを指す。
	/// </summary>
	public IntPtr GetLightMap(int playerIndex) {
		return SwigObject.GetLightMap(playerIndex);
	}
}

}
