/*
 * Wraps a mass-model scene object for a building that draws through its owning FieldLayer's
 * caches. LoadObject picks a detail suffix, loads the model and a set of material blocks with the
 * layer's current AO choice, and starts on the first block. ChangeVisibleLevel later swaps blocks,
 * so it may only run after LoadObject has filled the array.
 */
using ace;

namespace thrts3.Renderer
{
    public class Building : MassModelObject3D, IObject
    {
        public FieldLayer FieldBase;

        /// <summary>
        /// Filled by LoadObject and indexed by visible level; stays null until then.
        /// </summary>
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

        /// <summary>
        /// HPを表示する高さを取得、または設定する。
        /// </summary>
        public float HpBarHeight { get; set; }

        public Building(FieldLayer fieldLayer)
        {
            this.FieldBase = fieldLayer;
        }

        public void LoadObject(string path, int level)
        {
            bool withoutAO = FieldBase.IsLoadingWithoutAO();
            // Level 1 maps to "_m", level 2 to "_h", and any other value keeps the empty suffix,
            // e.g. path "x" with level 2 loads model "x_h".
            string levelString = string.Empty;
            if (level == 1)
            {
                levelString = "_m";
            }
            if (level == 2)
            {
                levelString = "_h";
            }
            MassModel massModel = this.FieldBase.BuildingModelContainer.Load(path + levelString, withoutAO);
            this.SetModel(massModel);

            blocks = FieldBase.BuildingModelContainer.LoadMaterial(path, levelString, 0, withoutAO);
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
            get{ return Position; }
            set{ Position = value; }
        }
    }
}
