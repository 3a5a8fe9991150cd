/*
 * A 3D camera object that keeps a reference to its field layer.
 */
namespace thrts3.View
{
    class Camera : ace.CameraObject3D
    {
        public Camera(FieldLayer fieldLayer)
        {
            Field = fieldLayer;
        }

        public FieldLayer Field { get; private set; }
    }
}
