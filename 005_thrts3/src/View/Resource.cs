/*
 * View resource: renderer resource plus the IsSelected flag that FieldLayer sets from selection
 * IDs.
 */
using ace;

namespace thrts3.View
{
    class Resource : thrts3.Renderer.Resource
    {
        public bool IsSelected { get; set; }

        public Resource(FieldLayer fieldLayer)
            : base(fieldLayer)
        {

        }

    }
}
