/*
 * View map accessory, bound to its field layer through the renderer base.
 */
namespace thrts3.View
{
    class MapAccessory : thrts3.Renderer.MapAccessory
    {
        public MapAccessory(FieldLayer fieldLayer)
            : base(fieldLayer)
        {
        }
    }
}
