using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace RTS {

/// <summary>
/// 3次元の箱の集まり（マウスでの選択に使う）
/// </summary>
public class CollisionMap3D {

	/// <summary>
	/// Swigのインスタンス
	/// </summary>
	internal RTS.swig.CollisionMap3D SwigObject { get; private set; }

	/// <summary>
	/// 直前の GetObjectsWithRay に当たった箱たち
	/// </summary>
	public List<CollisionObject3DBox> HitObjects { get; private set; }

	private CollisionMap3D() {
		SwigObject = RTS.swig.CollisionMap3D.Create();
		HitObjects = new List<CollisionObject3DBox>();
	}

	/// <summary>
	/// 作成
	/// </summary>
	public static CollisionMap3D Create() {
		return new CollisionMap3D();
	}

	/// <summary>
	/// 箱の位置を確定する
	/// </summary>
	public void Update() {
		SwigObject.Update();
	}

	/// <summary>
	/// 開放（箱は先に開放しておく）
	/// </summary>
	public void Dispose() {
		SwigObject.Release();
	}

	/// <summary>
	/// 線分 from-to に当たる箱を HitObjects に入れる
	/// </summary>
	public void GetObjectsWithRay(float fromX, float fromY, float fromZ, float toX, float toY, float toZ, ushort group, ushort mask) {
		SwigObject.GetObjectsWithRay(fromX, fromY, fromZ, toX, toY, toZ, group, mask);
		HitObjects.Clear();
		for(int i = 0; i < SwigObject.GetHitObjectCount(); ++i) {
			var ptr = SwigObject.GetHitObjectUserData(i);
			if(ptr == IntPtr.Zero) {
				continue;
			}
			HitObjects.Add((CollisionObject3DBox)GCHandle.FromIntPtr(ptr).Target);
		}
	}
}

}
