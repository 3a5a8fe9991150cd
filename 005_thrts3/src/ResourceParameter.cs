using ace;

namespace thrts3
{
    /// <summary>
    /// リソースのパラメータを表す。
    /// </summary>
    public class ResourceParameter : ObjectParameter
    {
        /// <summary>
        /// 形状を取得、または設定する。
        /// </summary>
        public ResourceShapeType Shape;

        /// <summary>
        /// 配置ごとに一つを選ぶ、3Dモデルへのパスを取得、または設定する。
        /// </summary>
        public string[] ModelPaths = new string[0];

        /// <summary>
        /// 種類を取得、または設定する。
        /// </summary>
        public int RType;

        /// <summary>
        /// HPを取得、または設定する。
        /// </summary>
        public int HP = 3000;

        /// <summary>
        /// 大きさを取得、または設定する。
        /// </summary>
        public int Size;

        /// <summary>
        /// 円状の大きさを取得、または設定する。
        /// </summary>
        public float Radius;
    }
}
