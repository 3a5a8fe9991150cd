/*
 * Caches character mass models and one material block per path, so every unit loading the same
 * path shares one model and one block. Preload loads path + ".mmdl" and gives slot 0 the character
 * material; LoadMaterial builds a block from path + ".png" with a white colour intensity.
 */
using System.Collections.Generic;
using ace;

namespace thrts3.Renderer
{
    class MassCharactorModelContainer
    {
        Dictionary<string, MassModel> modelContainer = new Dictionary<string, MassModel>();
        Dictionary<string, MaterialPropertyBlock> materialBlockContainer = new Dictionary<string, MaterialPropertyBlock>();

        public MassCharactorModelContainer()
        {
        }

        public void Preload(string path)
        {
            string restKey = path.ToString();

            if (modelContainer.ContainsKey(restKey)) return;

            var model = Engine.Graphics.CreateMassModel(path + ".mmdl");
            // A null model is not cached, so Load then finds no key and the dictionary indexer
            // throws KeyNotFoundException.
            if (model == null) return;

            model.SetMaterial(0, Shader.CharactorMaterial);

            modelContainer.Add(restKey, model);
        }

        public MassModel Load(string path)
        {
            Preload(path);
            return modelContainer[path];
        }


        public MaterialPropertyBlock LoadMaterial(string path)
        {
            string restKey = path.ToString();

            if (materialBlockContainer.ContainsKey(restKey)) return materialBlockContainer[restKey];

            var block = Engine.Graphics.CreateMaterialPropertyBlock();
            block.SetTexture2D("g_colorTexture", Engine.Graphics.CreateTexture2D(path + ".png"));
            Vector4DF col = new Vector4DF(1, 1, 1, 1);
            block.SetVector4DF("colorIntensity", col);

            materialBlockContainer.Add(restKey, block);
            return block;
        }
    }
}
