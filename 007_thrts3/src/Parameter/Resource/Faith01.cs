/*
 * Circle-shaped resource of the Faith type, with Size 6 and a single model.
 */
namespace thrts3.Parameter.Resource
{
    public class Faith01 : ResourceParameter
    {
        public Faith01()
        {
            Name = "霊石";
            Description = "信仰源" + '\n';
            ThumbnailPath = "thrts3/Image/Thumbnail/FAITH.png";
            ModelPath = "thrts3/Model/RE/FAITH01";
            ClickedSize = new Vector3DF(16, 16, 16);
            Size = 6;
            // This later assignment stands; with Size 6 the box is 96 by 32 by 96.
            ClickedSize = new Vector3DF(16 * Size, 32, 16 * Size);
            RType = (int)ResourceType.Faith;
            Shape = ResourceShapeType.Circle;
        }
    }
}
