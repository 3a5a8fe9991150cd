using System;
using System.Runtime.InteropServices;

namespace RTS {

/// <summary>
/// 衝突・移動するオブジェクト
/// </summary>
public class Object {

	/// <summary>
	/// Swigのインスタンス
	/// </summary>
	internal RTS.swig.RTSObject SwigObject { get; private set; }

	/// <summary>
	/// The native user data is this handle, which World.PushObjects turns back into this wrapper.
	/// </summary>
	GCHandle handle;

	/// <summary>
	/// ゲーム側のオブジェクト
	/// </summary>
	public object UserData { get; set; }

	private Object(World world) {
		SwigObject = RTS.swig.RTSObject.Create(world.SwigObject);
		handle = GCHandle.Alloc(this);
		SwigObject.SetUserData(GCHandle.ToIntPtr(handle));
	}

	/// <summary>
	/// 作成
	/// </summary>
	public static Object Create(World world) {
		return new Object(world);
	}

	/// <summary>
	/// 開放
	/// </summary>
	public void Dispose() {
		// The owning swig wrapper's Dispose throws, so the object is released instead.
		SwigObject.SetUserData(IntPtr.Zero);
		SwigObject.Release();
		handle.Free();
	}

	/// <summary>
	/// 移動物（円）にする
	/// </summary>
	public void ChangeToMovableObject(float radius) {
		SwigObject.ChangeToMovableObject(radius);
	}

	/// <summary>
	/// 固定物（正方形、一辺はワールド単位）にする
	/// </summary>
	public void ChangeToFixedObject(float size) {
		SwigObject.ChangeToFixedObject(size);
	}

	public void SetCollisionGroup(uint group) {
		SwigObject.SetCollisionGroup(group);
	}

	public void SetCollisionMask(uint mask) {
		SwigObject.SetCollisionMask(mask);
	}

	/// <summary>
	/// 検索条件(ObjectAttribute)のTypeGroup, TypeMaskと照らす種類と陣営のビットを設定します。
	/// </summary>
	public void SetObjectType(int type) {
		SwigObject.SetObjectType(type);
	}

	public void SetPathfindingIndex(int index) {
		SwigObject.SetPathfindingIndex(index);
	}

	public void SetPathfindingMask(uint mask) {
		SwigObject.SetPathfindingMask(mask);
	}

	public void SetHit(bool hit) {
		SwigObject.SetHit(hit);
	}

	public void SetRankPriority(int value) {
		SwigObject.SetRankPriority(value);
	}

	public void SetSpeed(float speed) {
		SwigObject.SetSpeed(speed);
	}

	public float GetSpeed() {
		return SwigObject.GetSpeed();
	}

	public void SetRadius(float radius) {
		SwigObject.SetRadius(radius);
	}

	public float GetRadius() {
		return SwigObject.GetRadius();
	}

	/// <summary>
	/// 大きさ（ワールド単位の幅）
	/// </summary>
	public int GetGridSize() {
		return SwigObject.GetGridSize();
	}

	public void SetPosition(PointF position) {
		SwigObject.SetPosition(position);
	}

	public PointF GetPosition() {
		return SwigObject.GetPosition();
	}

	/// <summary>
	/// 更新（重なりの解消と移動）
	/// </summary>
	public void Update() {
		SwigObject.Update();
	}

	/// <summary>
	/// 指定位置へ移動する
	/// </summary>
	public void Move(PointF position) {
		SwigObject.Move(position);
	}

	/// <summary>
	/// 停止する
	/// </summary>
	public void Free() {
		SwigObject.Free();
	}

	/// <summary>
	/// 状態。迂回中も移動中として返す。
	/// </summary>
	public ObjectState GetState() {
		var state = SwigObject.GetState();
		return state == RTS.swig.eRTSObjectState.RTSOBJECT_STATE_MOVE_DETOUR ? ObjectState.Move : (ObjectState)state;
	}

	/// <summary>
	/// 隊列から抜ける
	/// </summary>
	public void ResignFromRank() {
		SwigObject.ResignFromRank();
	}
}

}
