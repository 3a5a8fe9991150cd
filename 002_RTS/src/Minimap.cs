using System;

namespace RTS {

/// <summary>
/// ミニマップ情報。World が持つ swig.Minimap を包む。
/// </summary>
public class Minimap {

	/// <summary>
	/// Swigのインスタンス（World が所有する）
	/// </summary>
	internal RTS.swig.Minimap SwigObject { get; private set; }

	internal Minimap(RTS.swig.Minimap swigObject) {
		SwigObject = swigObject;
	}

	/// <summary>
	/// 地形色を黒に戻す
	/// </summary>
	public void ClearBaseColor() {
		SwigObject.ClearBaseColor();
	}

	/// <summary>
	/// 地形色を書き込む（グリッド座標）
	/// </summary>
	public void WriteBaseColor(int gridX, int gridY, int width, int height, byte r, byte g, byte b) {
		SwigObject.WriteBaseColor(gridX, gridY, width, height, r, g, b);
	}

	/// <summary>
	/// 移動物の色を書き込む。表示中のプレイヤーに見えていなければ書かれない。
	/// </summary>
	public void WriteMovableObjectColor(int gridX, int gridY, int width, int height, byte r, byte g, byte b) {
		SwigObject.WriteMovableObjectColor(gridX, gridY, width, height, r, g, b);
	}

	/// <summary>
	/// 固定物の色を書き込む。表示中のプレイヤーが探索済みでなければ書かれない。
	/// </summary>
	public void WriteFixedObjectColor(int gridX, int gridY, int width, int height, byte r, byte g, byte b) {
		SwigObject.WriteFixedObjectColor(gridX, gridY, width, height, r, g, b);
	}

	/// <summary>
	/// 書き込みを開始する（物体の層を消す）
	/// </summary>
	public void StartUpdate(int playerIndex, bool isResetted) {
		SwigObject.StartUpdate(playerIndex, isResetted);
	}

	/// <summary>
	/// 書き込みを終えて画像を作る
	/// </summary>
	public void EndUpdate() {
		SwigObject.EndUpdate();
	}

	/// <summary>
	/// 画像（RGBA、行優先）。World の生存中は同じアドレスを指す。
	/// </summary>
	public IntPtr GetImage() {
		return SwigObject.GetImage();
	}
}

}
