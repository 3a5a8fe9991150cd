using System;
using System.Collections.Generic;

namespace RTS {

public class World {
	
	/// <summary>
	/// Swigのインスタンス
	/// </summary>
	internal RTS.swig.World SwigObject { get; private set; }

	/// <summary>
	/// マップ情報
	/// </summary>
	public Map Map { get; private set; }

	/// <summary>
	/// ミニマップ情報
	/// </summary>
	public Minimap Minimap { get; private set; }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="gridWidthCount">横のセグメント数</param>
	/// <param name="gridHeightCount">縦のセグメント数</param>
	/// <param name="gridSize">セグメントのサイズ</param>
	/// <param name="playerCount"></param>
	/// <param name="minimapWidth">ミニマップ横幅</param>
	/// <param name="minimapHeight">ミニマップ縦幅</param>
	private World(
		int gridWidthCount
		, int gridHeightCount
		, float gridSize
		, int playerCount
		, int minimapWidth
		, int minimapHeight) {
		// The native world is created first, since Map and Minimap wrap objects obtained from it.
		SwigObject = RTS.swig.World.Create(gridWidthCount, gridHeightCount, gridSize, playerCount, minimapWidth, minimapHeight);
		Map = new Map(SwigObject.GetMap());
		Minimap = new Minimap(SwigObject.GetMinimap());
		// The list is created here so PushObjects can always clear it, even before the first
		// query.
		this.HitObjects = new List<Object>();
	}

	/// <summary>
	/// 作成
	/// </summary>
	/// <param name="gridWidthCount">横のセグメント数</param>
	/// <param name="gridHeightCount">縦のセグメント数</param>
	/// <param name="gridSize">セグメントのサイズ</param>
	/// <param name="playerCount"></param>
	/// <param name="minimapWidth">ミニマップ横幅</param>
	/// <param name="minimapHeight">ミニマップ縦幅</param>
	/// <returns></returns>
	public static World Create(
		int gridWidthCount
		, int gridHeightCount
		, float gridSize
		, int playerCount
		, int minimapWidth
		, int minimapHeight) {
		// Instances are made only through Create, because the constructor is private.
		return new World(gridWidthCount, gridHeightCount, gridSize, playerCount, minimapWidth, minimapHeight);
	}

	/// <summary>
	/// インデックスで指定したフィールドを有効にして更新対象にする
	/// </summary>
	/// <param name="index">バッファのインデックス</param>
	public void EnableField(int index) {
		SwigObject.EnableField(index);
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void Update() {
		SwigObject.Update();
	}

	/// <summary>
	/// 開放
	/// </summary>
	public void Dispose() {
		// A second Dispose throws, because SwigObject is nulled after Release; every other member
		// then fails on the null SwigObject.
		if(SwigObject == null) {
			throw new Exception();
		}
		SwigObject.Release();
		SwigObject = null;
	}

	/// <summary>
	/// ヒットしたオブジェクトたち
	/// </summary>
	public List<Object> HitObjects { get; private set; }

	/// <summary>
	/// 指定した座標にオブジェクトがあるかどうか
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="attribute"></param>
	/// <returns></returns>
	public bool IsHitPoint(float x, float y, ref ObjectAttribute attribute) {
		return SwigObject.IsHitPoint(x, y, ref attribute);
	}

	/// <summary>
	/// 指定した座標にある対象と接触しているオブジェクトを取得する
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="attribute"></param>
	public void GetHitPoint(float x, float y, ref ObjectAttribute attribute) {
		// The results are copied into HitObjects straight after the native query, before any other
		// query runs.
		SwigObject.GetHitPoint(x, y, ref attribute);
		PushObjects();
	}

	/// <summary>
	/// 円とヒットするかどうか
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="radius"></param>
	/// <param name="attribute"></param>
	/// <returns></returns>
	public bool IsHitCircle(float x, float y, float radius, ref ObjectAttribute attribute) {
		return SwigObject.IsHitCircle(x, y, radius, ref attribute);
	}

	/// <summary>
	/// 円に接触しているオブジェクトを取得する
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="radius"></param>
	/// <param name="attribute"></param>
	public void GetHitCircle(float x, float y, float radius, ref ObjectAttribute attribute) {
		SwigObject.GetHitCircle(x, y, radius, ref attribute);
		PushObjects();
	}

	/// <summary>
	/// 点から線がヒットするかどうか
	/// </summary>
	/// <param name="startx"></param>
	/// <param name="starty"></param>
	/// <param name="endx"></param>
	/// <param name="endy"></param>
	/// <param name="attribute"></param>
	/// <param name="targetRadius"></param>
	/// <returns></returns>
	public bool IsHitLine(
		float startx
		, float starty
		, float endx
		, float endy
		, ref ObjectAttribute attribute
		, float targetRadius = 0.0f) {
		// With the default targetRadius of 0, targets are tested with no extra radius added.
		return SwigObject.IsHitLine(startx, starty, endx, endy, ref attribute, targetRadius);
	}

	/// <summary>
	/// 指定した線上にあるオブジェクトを取得する
	/// </summary>
	/// <param name="startx"></param>
	/// <param name="starty"></param>
	/// <param name="endx"></param>
	/// <param name="endy"></param>
	/// <param name="attribute"></param>
	public void GetHitLine(
		float startx
		, float starty
		, float endx
		, float endy
		, ref ObjectAttribute attribute) {
		SwigObject.GetHitLine(startx, starty, endx, endy, ref attribute);
		PushObjects();
	}

	/// <summary>
	/// 指定した線上にあるオブジェクト、指定した半径を含めて取得する
	/// </summary>
	/// <param name="radius"></param>
	/// <param name="startx"></param>
	/// <param name="starty"></param>
	/// <param name="endx"></param>
	/// <param name="endy"></param>
	/// <param name="attribute"></param>
	public void GetHitLine(
		float radius
		, float startx
		, float starty
		, float endx
		, float endy
		, ref ObjectAttribute attribute) {
		// This overload differs from the one above only by the leading radius, so argument order
		// decides which overload is chosen.
		SwigObject.GetHitLine(radius, startx, starty, endx, endy, ref attribute);
		PushObjects();
	}

	/// <summary>
	/// 指定した四角形とヒットするかどうか調べる
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="width"></param>
	/// <param name="height"></param>
	/// <param name="rotation"></param>
	/// <param name="attribute"></param>
	/// <returns></returns>
	public bool IsHitRectangle(
		float x
		, float y
		, float width
		, float height
		, float rotation
		, ref ObjectAttribute attribute) {
		return SwigObject.IsHitRectangle(x, y, width, height, rotation, ref attribute);
	}

	/// <summary>
	/// 指定した四角形に接触しているオブジェクトを取得する
	/// </summary>
	/// <param name="x"></param>
	/// <param name="y"></param>
	/// <param name="width"></param>
	/// <param name="height"></param>
	/// <param name="rotation"></param>
	/// <param name="attribute"></param>
	public void GetHitRectangle(
		float x
		, float y
		, float width
		, float height
		, float rotation
		, ref ObjectAttribute attribute) {
		SwigObject.GetHitRectangle(x, y, width, height, rotation, ref attribute);
		PushObjects();
	}

	/// <summary>
	/// ヒットしたものたちをリストに格納する
	/// </summary>
	private void PushObjects() {

		// HitObjects is shared by every GetHit* call and is cleared here first, so it holds only
		// the result of the latest query; copy it before issuing the next one.
		this.HitObjects.Clear();
		// GetHitObjectCount is called again on every pass, so the loop bound tracks whatever count
		// the native side reports while the list is filled.
		for(int i=0;i < SwigObject.GetHitObjectCount(); ++i) {
			var ptr = SwigObject.GetHitObjectUserData(i);
			// Hit objects with no user data are skipped, so HitObjects can hold fewer entries than
			// GetHitObjectCount reports, and is empty if none carry a handle.
			if(ptr == IntPtr.Zero) {
				continue;
			}
			// The user data must be a pointer made from a GCHandle that is still allocated; the
			// cast fails for any other value.
			var handle = (System.Runtime.InteropServices.GCHandle)ptr;
			// Target is cast to Object, so each handle has to point at an Object or this cast
			// throws.
			this.HitObjects.Add((Object)handle.Target);
		}
	}
}

}
