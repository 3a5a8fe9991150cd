/*
 * Represents a resource object on the field as a mass model loaded through the layer's
 * MassModelContainer, with size fields and IObject access to its position. LoadObject starts on
 * material level 0; ChangeVisibleLevel picks 0 to 2 and needs LoadObject first.
 */
using ace;

namespace thrts3.Renderer
{
    class Resource : MassModelObject3D, IObject
    {
        FieldLayer FieldBase;
        
        MaterialPropertyBlock[] blocks;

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

        public Resource(FieldLayer fieldLayer)
        {
            this.FieldBase = fieldLayer;
        }

        public void LoadObject(string path)
        {
            bool withoutAO = this.FieldBase.IsLoadingWithoutAO();

            MassModel massModel = this.FieldBase.MassModelContainer.Load(path, withoutAO);
            this.SetModel(massModel);

            blocks = FieldBase.MassModelContainer.LoadMaterial(path, withoutAO);
            this.SetMaterialPropertyBlock(blocks[0]);
        }

        /// <summary>
        /// 描画レベルを変更する。
        /// </summary>
        public void ChangeVisibleLevel(int visibleLevel)
        {
            SetMaterialPropertyBlock(blocks[visibleLevel]);
        }

        // インターフェースの実装
        Vector3DF IObject.Position
        { 
            // Forwards to the base Position, so moving it through IObject moves the drawn model.
            get{ return Position; }
            set{ Position = value; }
        }
    }
}
