/*
 * Carries the UI layer's per-frame state to the view: camera parameters, click and selection
 * flags, the selected, preselected and focused object IDs, on-screen object visibility, the
 * drag-selection rectangle and the viewing-area outline on the minimap. Reset clears only the
 * click flags, the ID and sound lists and the selection rectangle. Camera values, times, StopOrder
 * and SelectedObjectType persist between frames.
 */
using System.Collections.Generic;
using thrts3.Utils;
using thrts3.Model;


namespace thrts3.Command
{
	class UIToViewCommand : IResettable
	{
		public enum ObjectType
		{
			Unit,
		}

		public struct OnScreenObject
		{
			public int ID;
			public bool IsShown;
			public bool IsSearched;
		}


		public int CurrentTime;
		public int CurrentUITimeOnModelTime;
		/// <summary>
		/// フィールドの表示状態を更新するかどうかのフラグ
		/// </summary>
		public bool IsProggressed;

		public bool StopOrder;
		public bool IsClickedOnGround;
		public bool IsClickedOnObject;
		public ObjectType SelectedObjectType;

		public ace.Vector3DF CameraFocus;
		public ace.Vector3DF CameraPosition;
		public float CameraZfar;
		public float CameraZnear;
		public float CameraFov;
		/// <summary>
		/// 通常0度の時
		/// </summary>
		public float CameraAngle;

		public ace.Vector3DF ClickedPosition = new ace.Vector3DF();

		public List<string> SoundEffects = new List<string>();
		public List<int> SelectedObjectIDs = new List<int>();
		public List<int> PreselectedObjectIDs = new List<int>();
		public List<int> FocusedObjectIDs = new List<int>();
		public List<OnScreenObject> OnScreenObjects = new List<OnScreenObject>();
		public ace.RectI SelectingArea = new ace.RectI();
		/// <summary>
		/// Four points outlining the camera's viewing area in minimap coordinates.
		/// </summary>
		public ace.Vector2DF[] ViewingAreaOnMinimap = new ace.Vector2DF[4];

		public void Reset()
		{
			this.IsClickedOnGround = false;
			this.IsClickedOnObject = false;
			this.SoundEffects.Clear();
			this.SelectedObjectIDs.Clear();
			this.PreselectedObjectIDs.Clear();
			this.FocusedObjectIDs.Clear();
			this.OnScreenObjects.Clear();
			this.SelectingArea.X = 0;
			this.SelectingArea.Y = 0;
			this.SelectingArea.Width = 0;
			this.SelectingArea.Height = 0;
		}
	}
}
