using System;

namespace RTS {

	/// <summary>
	/// 当たり判定の検索条件
	/// </summary>
	/// <remarks>
	/// The original layout is not in the files; this one follows the callers. BuildingManager.cs
	/// builds it as (group 1, mask 1, 0, IntPtr.Zero) against objects whose collision group and mask
	/// are 1, so Group and Mask pair with the objects' collision mask and group. ActionCollision.cs
	/// puts kind bits (units, buildings) in TypeGroup and team bits in TypeMask, so both are tested
	/// against the object type. UserData names the querier, which is left out of the results.
	/// </remarks>
	public struct ObjectAttribute {

		public uint Group;

		public uint Mask;

		public uint TypeGroup;

		public uint TypeMask;

		public IntPtr UserData;

		public ObjectAttribute(uint group, uint mask, uint typeMask, IntPtr userData) {
			Group = group;
			Mask = mask;
			TypeGroup = 0;
			TypeMask = typeMask;
			UserData = userData;
		}
	}

}
