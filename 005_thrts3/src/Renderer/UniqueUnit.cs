/*
 * Shows a unit with its own animated model, loaded through the layer's CharactorModelContainer
 * rather than the mass-model caches. LoadObject sets the model and one material block, then marks
 * the idle, move, build and three resource-gathering clips as looping when the model has them;
 * OnStart then starts IDLE.
 */
using ace;

namespace thrts3.Renderer
{
    /// <summary>
    /// 独自モデルのユニットを表す。
    /// </summary>
    public class UniqueUnit : ModelObject3D, IUnit, IObject
    {
        public FieldLayer FieldBase;

        #region IUnit members
        /// <summary>
        /// 半径を取得、または設定する。
        /// </summary>
        public float Radius { get; set; }

        /// <summary>
        /// 横幅を取得、または設定する。
        /// </summary>
        public float Width { get; set; }

        /// <summary>
        /// 高さを取得、または設定する。
        /// </summary>
        public float Height { get; set; }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fieldLayer">所属するレイヤーのインスタンス</param>
        public UniqueUnit(FieldLayer fieldLayer)
        {
            this.FieldBase = fieldLayer;
        }

        public void LoadObject(string path)
        {
            var model = FieldBase.CharactorModelContainer.Load(path);
            this.SetModel(model);

            var bl = FieldBase.CharactorModelContainer.LoadMaterial(path);

            // The same block is given for the index pairs (0, 0) and (0, 1).
            this.SetMaterialPropertyBlock(0, 0, bl);
            this.SetMaterialPropertyBlock(0, 1, bl);
            
            var ac = GetAnimationClip("IDLE");
            // A model lacking a clip simply skips it, so a missing clip is not an error here.
            if (ac != null) ac.IsLoopingMode = true;

            var ad = GetAnimationClip("MOVE");
            if (ad != null) ad.IsLoopingMode = true;

            var ae = GetAnimationClip("BUILD");
            if (ae != null) ae.IsLoopingMode = true;

            var af = GetAnimationClip("GET_RESOURCE0");
            if (af != null) af.IsLoopingMode = true;

            var ag = GetAnimationClip("GET_RESOURCE1");
            if (ag != null) ag.IsLoopingMode = true;

            var ah = GetAnimationClip("GET_RESOURCE2");
            if (ah != null) ah.IsLoopingMode = true;
        }

        protected override void OnStart()
        {
            // Plays on index 0; IDLE was set looping in LoadObject, so it keeps repeating.
            PlayAnimation(0, "IDLE");
        }

        // インターフェースの実装
        Vector3DF IObject.Position
        { 
            // Forwards to the base Position so IObject callers move the drawn model.
            get{ return Position; }
            set{ Position = value; }
        }
    }
}
