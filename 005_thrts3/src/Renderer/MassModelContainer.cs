/*
 * Caches object mass models and per-level material block arrays, keyed by path with "_WAO"
 * appended when AO is off, so the AO and no-AO variants of one path are separate entries. Preload
 * fills the model cache and Load reads back under the same key. LoadMaterial builds three blocks
 * from the same texture files that differ only in colour intensity, and returns the same array to
 * every caller of that key.
 */
using System.Collections.Generic;
using ace;

namespace thrts3.Renderer
{
    class MassModelContainer
    {
        Dictionary<string, MassModel> modelContainer = new Dictionary<string, MassModel>();
        Dictionary<string, MaterialPropertyBlock[]> materialBlockContainer = new Dictionary<string, MaterialPropertyBlock[]>();

        public MassModelContainer()
        {
        }

        public void Preload(string path, bool withoutAO)
        {
            if (withoutAO)
            {
                // Example: "obj/tree" with withoutAO true loads "obj/tree_WAO.mmdl" and caches it
                // under "obj/tree_WAO".
                path += "_WAO";
            }

            string key = path;

            if (modelContainer.ContainsKey(key)) return;

            var model = Engine.Graphics.CreateMassModel(path + ".mmdl");
            // A failed load is not cached, so Load then throws KeyNotFoundException.
            if (model == null) return;

            if (withoutAO)
            {
                model.SetMaterial(0, Shader.ObjectMaterial_WithoutAO);
            }
            else
            {
                model.SetMaterial(0, Shader.ObjectMaterial);
            }

            modelContainer.Add(key, model);
        }

        public MassModel Load(string path, bool withoutAO)
        {
            Preload(path, withoutAO);
            // The suffix is appended again because Preload changed only its own copy of path.
            if (withoutAO)
            {
                path += "_WAO";
            }
            return modelContainer[path];
        }

        public MaterialPropertyBlock[] LoadMaterial(string path, bool withoutAO)
        {
            // The key gets the suffix but path does not, so both variants read the same texture
            // files; only the AO texture and the cache entry differ.
            string restKey = path.ToString();
            const int visibleLevelMax = 3;
            if (withoutAO)
            {
                restKey += "_WAO";
            }

            if (materialBlockContainer.ContainsKey(restKey)) return materialBlockContainer[restKey];

            MaterialPropertyBlock[] blocks = new MaterialPropertyBlock[visibleLevelMax];
            for (int visibleLevel = 0; visibleLevel < visibleLevelMax; visibleLevel++)
            {
                var block = Engine.Graphics.CreateMaterialPropertyBlock();
                var colorTexture = Engine.Graphics.CreateTexture2D(path + "_DI.png");
                var specularTexture = Engine.Graphics.CreateTexture2DAsRawData(path + "_SP.png");
                var metalnessTexture = specularTexture;
                var smoothnessTexture = specularTexture;
                // When no _SP texture loads, separate _MT and _SM files supply metalness and
                // smoothness; otherwise the _SP texture serves both.
                if (specularTexture == null)
                {
                    metalnessTexture = Engine.Graphics.CreateTexture2DAsRawData(path + "_MT.png");
                    smoothnessTexture = Engine.Graphics.CreateTexture2DAsRawData(path + "_SM.png");
                }
                block.SetTexture2D("g_colorTexture", colorTexture);
                block.SetTexture2D("g_normalTexture", Engine.Graphics.CreateTexture2DAsRawData(path + "_NO.png"));
                block.SetTexture2D("g_metalnessTexture", metalnessTexture);
                block.SetTexture2D("g_smoothnessTexture", smoothnessTexture);
                // The AO texture is bound only for the AO variant; the no-AO variant pairs with
                // the model given ObjectMaterial_WithoutAO.
                if (!withoutAO)
                {
                    block.SetTexture2D("g_aoTexture", Engine.Graphics.CreateTexture2DAsRawData(path + "_AO.png"));
                }

                // 色調補正
                Vector4DF intensity = new Vector4DF();
                // Level 0 keeps full colour, level 1 scales RGB to 0.2 with alpha 1, level 2 sets
                // all four to 0; the array index is the visible level that ChangeVisibleLevel
                // selects.
                if (visibleLevel == 0) // 通常
                {
                    intensity = new Vector4DF(1, 1, 1, 1);
                }

                if (visibleLevel == 1) // 機能停止
                {
                    intensity = new Vector4DF(0.2f, 0.2f, 0.2f, 1.0f);
                }

                if (visibleLevel == 2) // 色彩削除
                {
                    intensity = new Vector4DF(0, 0, 0, 0);
                }

                block.SetVector4DF("colorIntensity", intensity);
                blocks[visibleLevel] = block;
            }

            // The array itself is stored, so a change to one block reaches every object using that
            // key.
            materialBlockContainer.Add(restKey, blocks);
            return blocks;
        }
    }
}
