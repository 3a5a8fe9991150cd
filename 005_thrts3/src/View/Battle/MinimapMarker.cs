/*
 * A minimap ping drawn as a square outline around its center. The square shrinks by one unit per
 * update from a half-size of 7, and the ping vanishes once Time, which starts at 60, drops below
 * zero.
 */
using ace;

namespace thrts3.View.Battle
{
	/// <summary>
	/// ミニマップ上で表示される四角いマーカー
	/// </summary>
	class MinimapMarker : Ping
	{
		float scale;

		public MinimapMarker(World world, Vector3DF position)
			: base(world, position)
		{
		}

		protected override void OnStart()
		{
			scale = 7;
			Time = 60;
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
			if (scale < 0.0f)
			{
				scale = 0.0f;
			}

			if (Time < 0)
			{
				Vanish();
			}

			Time--;
			scale--;
		}

		protected override void OnDrawAdditionally()
		{
			DrawLineOnCenter(new Vector2DF(-scale, -scale), new Vector2DF(scale, -scale));
			DrawLineOnCenter(new Vector2DF(-scale, -scale), new Vector2DF(-scale, scale));
			DrawLineOnCenter(new Vector2DF(-scale, scale), new Vector2DF(scale, scale));
			DrawLineOnCenter(new Vector2DF(scale, -scale), new Vector2DF(scale, scale));
		}
	}
}
