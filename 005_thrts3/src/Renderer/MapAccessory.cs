/*
 * Places a mass-model object on the ground, loading its model and three material blocks from the
 * layer's MassModelContainer with the layer's current AO choice and starting on level 0.
 * ChangeVisibleLevel takes 0 to 2 and works only after LoadObject.
 */
using ace;

namespace thrts3.Renderer
{
    /// <summary>
    /// 地面に置くオブジェクト
    /// </summary>
    internal class MapAccessory : MassModelObject3D
    {
        FieldLayer FieldBase;
        
        MaterialPropertyBlock[] blocks;

        public MapAccessory(FieldLayer fieldLayer)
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
    }
}
