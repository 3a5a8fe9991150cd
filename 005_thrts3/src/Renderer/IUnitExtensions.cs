/*
 * Helpers for a unit's facing and its motion playback. They turn the unit's angle in degrees into
 * direction vectors, step frames while firing the current motion's timed effect and sound events,
 * and switch motions by resetting the frame, length and looping flag that Step uses.
 */
using System;
using System.Linq;

namespace thrts3.Renderer
{
	public static class IUnitExtensions
	{
		public static asd.Vector3DF GetFrontDirection(this IUnit o)
		{
			var angle = (float)(o.Angle / 180 * System.Math.PI);
			var x = (float)System.Math.Sin(angle);
			var z = (float)System.Math.Cos(angle);

			return new asd.Vector3DF(x, 0.0f, z);
		}

		public static asd.Vector3DF GetRightDirection(this IUnit o)
		{
			// Gives (-cos a, 0, sin a), so for angle 0 the front is (0, 0, 1) and this vector is
			// (-1, 0, 0).
			var angle = (float)((o.Angle - 90) / 180 * System.Math.PI);
			var x = (float)System.Math.Cos(angle);
			var z = (float)System.Math.Sin(angle);

			return new asd.Vector3DF(z, 0.0f, x);
		}

		public static void Step(this IUnit o, int frame)
		{
			if (frame == 0) return;
			if (o.ObjectParameter == null) return;

			// Fires events for frames from the current one up to the motion length, exclusive. For
			// example, frame 28, length 30 and step 5 fire frames 28 and 29, and the counter then
			// becomes 33, or 3 when looping.
			for (int t = o.CurrentMotionFrame; o.CurrentMotionParameter != null && t < System.Math.Min(o.CurrentMotionFrame + frame, o.CurrentMotionFrameLength); t++)
			{
				foreach (var e in o.CurrentMotionParameter.VisualEffectEvents)
				{
					if (e.Time == t)
					{
						// 座標計算
						var pos = o.Position;
						// Event offsets are in unit space: X is applied against this vector, Y is
						// added as height and Z runs along the front.
						pos += -e.Position.X * o.GetRightDirection();
						pos.Y = pos.Y + e.Position.Y;
						pos += e.Position.Z * o.GetFrontDirection();
						o.FieldBase.PlayEffectWithParameter(e.Effect, pos, e.AngleOfElevation, e.AngleOfAzimuth + o.Angle);
					}
				}

				foreach (var m in o.CurrentMotionParameter.SoundEffectEvents)
				{
					if (m.Time == t)
					{
						o.FieldBase.PlaySoundEffectWithParameter(m.Effect, o.Position);
					}
				}
			}

			o.CurrentMotionFrame += frame;

			if (o.IsCurrentMotionLooping)
			{
				o.CurrentMotionFrame %= (int)o.CurrentMotionFrameLength;
			}
		}

		/// <summary>
		/// 現在の動きを変更する。
		/// </summary>
		/// <param name="o"></param>
		/// <param name="name"></param>
		public static void ChangeMotion_(this IUnit o, string name)
		{
			if (o.ObjectParameter != null)
			{
				o.CurrentMotionParameter = o.ObjectParameter.Motions.FirstOrDefault(a => a.Name == name);
			}
			else
			{
				o.CurrentMotionParameter = null;
			}
			o.CurrentMotionName = name;
			o.CurrentMotionFrame = 0;
			float v = 0.0f;
			if (o.MotionLengthes.TryGetValue(o.CurrentMotionName, out v))
			{
				o.CurrentMotionFrameLength = v;
			}
			else
			{
				o.CurrentMotionFrameLength = 1;
			}

			// Names starting with ATTACK or DESTROY play once; all other motions wrap in Step.
			o.IsCurrentMotionLooping = !o.CurrentMotionName.StartsWith("ATTACK") && !o.CurrentMotionName.StartsWith("DESTROY");
		}
	}
}
