/*
 * View map, built directly from the renderer map with the given grid counts.
 */
namespace thrts3.View
{
    class Map : thrts3.Renderer.Map
    {
        public Map(int gridWidthCount, int GridHeightCount)
            : base(gridWidthCount, GridHeightCount)
        {
        }
    }
}
