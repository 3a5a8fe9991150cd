/*
 * Rectangular resource of the Alchol type with a single model path.
 */
namespace thrts3.Parameter.Resource
{
    public class Alchohole01 : ResourceParameter
    {
        public Alchohole01()
        {
            Name = "清酒";
            Description = "酒源" + '\n';
            ThumbnailPath = "thrts3/Image/Thumbnail/ALCOHOL.png";
            ModelPath = "thrts3/Model/RE/ALCHOHOLE01";
            Size = 6;
            // Size 6 gives a clicked box of 96 by 32 by 96.
            ClickedSize = new Vector3DF(16 * Size, 32, 16 * Size);
            RType = (int)ResourceType.Alchol;
            Shape = ResourceShapeType.Rectangular;
        }
    }
}
