/*
 * Shows a standard unit as a mass model whose model and single material block come from the
 * layer's MassCharactorModelContainer, so units of the same path share both. OnStart plays IDLE.
 */
using ace;

namespace thrts3.Renderer
{
    /// <summary>
    /// 汎用ユニットを表す。
    /// </summary>
    public class Unit : MassModelObject3D, IUnit, IObject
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
        public Unit(FieldLayer fieldLayer)
        {
            FieldBase = fieldLayer;
        }

        public void LoadObject(string path)
        {
            // Throws KeyNotFoundException when the .mmdl file failed to load, since the container
            // does not cache a null model.
            var model = FieldBase.MassCharactorModelContainer.Load(path);
            this.SetModel(model);

            var bl = FieldBase.MassCharactorModelContainer.LoadMaterial(path);
            this.SetMaterialPropertyBlock(bl);
        }

        protected override void OnStart()
        {
            PlayAnimation("IDLE");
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
