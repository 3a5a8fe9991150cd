/*
 * Linear interpolation for vectors and floats: p = 0 gives v1 and p = 1 gives v2. With p = 0.25
 * between 0 and 8 the result is 2, and p is not clamped.
 */
using ace;


namespace thrts3
{
	class MathUtils
	{
		public static void Lerp(out Vector3DF dst, ref Vector3DF v1, ref Vector3DF v2, float p)
		{
			dst = v1 * (1 - p) + v2 * p;
		}

		public static void Lerp(out float dst, ref float v1, ref float v2, float p)
		{
			dst = v1 * (1 - p) + v2 * p;
		}
	}
}
