/*
 * Caches object models and one material block per asset path and AO flag, the "_WAO" suffix
 * marking the variant without AO. Load calls Preload, which reads the ".mdl" file once and sets
 * the object material on the first mesh. LoadMaterial builds a block from textures named by suffix
 * and falls back to separate metalness and smoothness maps when no combined "_SP" map loads.
 */
using ace;
using System.Collections.Generic;

namespace thrts3.Renderer
{
    class ModelContainer
    {
        Dictionary<string, ace.Model> modelContainer = new Dictionary<string, ace.Model>();
        Dictionary<string, MaterialPropertyBlock> materialBlockContainer = new Dictionary<string, MaterialPropertyBlock>();

        public ModelContainer()
        {

        }

        public void Preload(string path, bool withoutAO)
        {
            if (withoutAO)
            {
                path += "_WAO";
            }

            // A failed CreateModel leaves no entry, so Load's indexer then throws
            // KeyNotFoundException.
            if (modelContainer.ContainsKey(path)) return;

            var m = Engine.Graphics.CreateModel(path + ".mdl");
            if (m == null) return;

            if (withoutAO)
            {
                m.GetMesh(0).SetMaterial(0, Shader.ObjectMaterial_WithoutAO);
            }
            else
            {
                m.GetMesh(0).SetMaterial(0, Shader.ObjectMaterial);
            }

            modelContainer.Add(path, m);
        }

        public ace.Model Load(string path, bool withoutAO)
        {
            Preload(path, withoutAO);

            if (withoutAO)
            {
                // Preload suffixed only its own copy, so the key is rebuilt here.
                path += "_WAO";
            }
            return modelContainer[path];
        }

        public MaterialPropertyBlock LoadMaterial(string path, bool withoutAO)
        {
            // Texture names below use the unsuffixed path, so both AO variants load the same
            // files.
            var path_ = path.ToString();
            if (withoutAO)
            {
                path_ += "_WAO";
            }

            if (materialBlockContainer.ContainsKey(path_)) return materialBlockContainer[path_];
            var m = Engine.Graphics.CreateMaterialPropertyBlock();

            Texture2D p_mt = Engine.Graphics.CreateTexture2DAsRawData(path + "_SP.png");

            // When the "_SP" map exists, metalness and smoothness share that one texture.
            Texture2D p_sm = p_mt;

            // The "_MT" and "_SM" maps are tried only when "_SP" fails to load.
            if (p_mt == null)
            {
                p_mt = Engine.Graphics.CreateTexture2DAsRawData(path + "_MT.png");
                p_sm = Engine.Graphics.CreateTexture2DAsRawData(path + "_SM.png");
            }

            m.SetTexture2D("g_colorTexture", Engine.Graphics.CreateTexture2D(path + "_DI.png"));
            m.SetTexture2D("g_normalTexture", Engine.Graphics.CreateTexture2DAsRawData(path + "_NO.png"));
            m.SetTexture2D("g_metalnessTexture", p_mt);
            m.SetTexture2D("g_smoothnessTexture", p_sm);
            if (!withoutAO)
            {
                m.SetTexture2D("g_aoTexture", Engine.Graphics.CreateTexture2DAsRawData(path + "_AO.png"));
            }

            // Unlike building materials, objects get a single block at full intensity with no team
            // tint.
            var mul = new Vector4DF(1.0f, 1.0f, 1.0f, 1.0f);

            m.SetVector4DF("colorIntensity", mul);

            materialBlockContainer.Add(path_, m);

            return m;
        }
    }
}
