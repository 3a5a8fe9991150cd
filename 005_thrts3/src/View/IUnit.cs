using System.Linq;
using ace;
using thrts3.Renderer;

namespace thrts3.View
{
	/// <summary>
	/// The contract shared by Unit and UniqueUnit, which the field uses for drawing, HP bars and
	/// selection.
	/// </summary>
	interface IUnit : IObject
	{
		/// <summary>
		/// 半径
		/// </summary>
		float Radius { get; set; }

		/// <summary>
		/// HPバーの高さ
		/// </summary>
		float HpBarHeight { get; set; }

		/// <summary>
		/// HP
		/// </summary>
		float Hp { get; set; }
		
		/// <summary>
		/// 最大HP
		/// </summary>
		float MaxHp { get; set; }
		
		/// <summary>
		/// 陣営
		/// </summary>
		int Team { get; set; }

		bool IsSelected { get; set; }

		/// <summary>
		/// 参照用位置情報を固定化する。
		/// </summary>
		void Fix();

		/// <summary>
		/// Implementations start an animation only when the state changes.
		/// </summary>
		void SetMotionState(MotionState motionState);

		/// <summary>
		/// Sets the start and end pose for interpolation, and snaps to the start pose when
		/// isInitialized is true.
		/// </summary>
		void SetFrameValues(ref ace.Vector3DF from, ref ace.Vector3DF to, float angleFrom, float angleTo, bool isInitialized);

		void SetFrameValues(float hp, float max_hp);

		void SetFrameValues(float hp);

		Vector3DF GetPosition();
	}
}
