using System;
using System.Runtime.InteropServices;

namespace RTS {

/// <summary>
/// 3次元の箱
/// </summary>
public class CollisionObject3DBox {

	/// <summary>
	/// Swigのインスタンス
	/// </summary>
	internal RTS.swig.CollisionObject3DBox SwigObject { get; private set; }

	/// <summary>
	/// The native user data is this handle, which CollisionMap3D turns back into this wrapper.
	/// </summary>
	GCHandle handle;

	/// <summary>
	/// ゲーム側のオブジェクト
	/// </summary>
	public object UserData { get; set; }

	private CollisionObject3DBox(CollisionMap3D map, float xsize, float ysize, float zsize, ushort group, ushort mask) {
		SwigObject = RTS.swig.CollisionObject3DBox.Create(map.SwigObject, xsize, ysize, zsize, group, mask);
		handle = GCHandle.Alloc(this);
		SwigObject.SetUserData(GCHandle.ToIntPtr(handle));
	}

	/// <summary>
	/// 作成（大きさは各軸の幅）
	/// </summary>
	public static CollisionObject3DBox Create(CollisionMap3D map, float xsize, float ysize, float zsize, ushort group, ushort mask) {
		return new CollisionObject3DBox(map, xsize, ysize, zsize, group, mask);
	}

	/// <summary>
	/// 中心の位置を設定する
	/// </summary>
	public void SetPosition(float x, float y, float z) {
		SwigObject.SetPosition(x, y, z);
	}

	/// <summary>
	/// 開放（マップから取り除く）
	/// </summary>
	public void Dispose() {
		SwigObject.SetUserData(IntPtr.Zero);
		SwigObject.Release();
		handle.Free();
	}
}

}
