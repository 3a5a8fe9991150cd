/*
 * Derives an RTS camera from a focus point, a distance and a rotation in degrees. The distance
 * also sets the tilt and the clip planes. CalcCameraProjectionMatrix then combines them into
 * projection times view with a fixed 1280 by 720 aspect.
 */
using System;
using ace;

namespace thrts3.Utils
{
	class CameraUtils
	{
        public const float CameraDistanceMax = 1200.0f;
        public const float CameraDistanceMin = 400.0f;

        /// <summary>
        /// Rotates a screen move (dx, dy) by the camera rotation so panning follows the view; at
        /// rotation 90, (1, 0) becomes about (0, -1).
        /// </summary>
        public static void CalcMoving(
            float cameraRotation,
            float dx, float dy,
            out float x, out float y)
        {
            float cos = (float)Math.Cos(cameraRotation / 180.0f * 3.1415f);
            float sin = (float)Math.Sin(cameraRotation / 180.0f * 3.1415f);

            float nx = cos * dx + sin * dy;
            float ny = -sin * dx + cos * dy;

            x = nx;
            y = ny;
        }

        public static void CalcCameraParameters(
            Vector3DF cameraFocus,
            float cameraDistance,
            float cameraRotation,
            out Vector3DF focus,
            out Vector3DF position,
            out float fov,
            out float znear,
            out float zfar)
        {
            // Tilt falls linearly from 70 degrees at distance 400 to 40 at 1200; 800 gives 0.5 *
            // -30 + 70 = 55, and distances outside the range extrapolate.
            float cameraRotationVertical = ((cameraDistance - CameraDistanceMin) / (CameraDistanceMax - CameraDistanceMin)) * -30.0f + 70.0f;

            focus = cameraFocus;

            position = new Vector3DF();
            position.X = 0.0f;
            // Tilt is measured from vertical: cos gives the height and sin gives the horizontal
            // reach.
            position.Y = (float)Math.Cos(cameraRotationVertical / 180.0f * 3.14f) * cameraDistance;
            position.Z = (float)Math.Sin(cameraRotationVertical / 180.0f * 3.14f) * cameraDistance;

            // The horizontal reach is then turned about the Y axis by cameraRotation.
            var rad = position.Z;
            position.X = rad * (float)Math.Sin(cameraRotation / 180.0f * 3.14f);
            position.Z = rad * (float)Math.Cos(cameraRotation / 180.0f * 3.14f);

            position = position + focus;

            fov = 20.0f;
			// The near plane sits 200 in front of the distance, and the far plane runs from
			// distance + 500 at 400 to distance + 200 at 1200.
			znear = cameraDistance - 200;
			zfar = cameraDistance + ((cameraDistance - CameraDistanceMin) / (CameraDistanceMax - CameraDistanceMin)) * -300.0f + 500.0f;
        }

        public static Matrix44 CalcCameraProjectionMatrix(ref Vector3DF focus, ref Vector3DF position, ref float fov, ref float znear, ref float zfar)
        {
            var projectionMatrix = new Matrix44();
            projectionMatrix.SetPerspectiveFovRH(fov / 180.0f * (float)Math.PI, 1280.0f / 720.0f, znear, zfar);
            var cameraMatrix = new Matrix44();
            cameraMatrix.SetLookAtRH(position, focus, new Vector3DF(0.0f, 1.0f, 0.0f));

            return projectionMatrix * cameraMatrix;
        }
	}
}
