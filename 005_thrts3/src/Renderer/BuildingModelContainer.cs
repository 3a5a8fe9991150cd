/*
 * Caches building mass models and per-team material blocks, keyed by asset path and an AO flag
 * (the "_WAO" suffix). Load goes through Preload, which reads the ".mmdl" file once and assigns
 * the building material with or without AO. LoadMaterial builds three property blocks per path,
 * level and team, differing only in colour intensity, and tints them with the team colour from
 * playerColor. SetTeamColor changes that table, but it only affects blocks built after the call.
 */
using ace;
using System.Collections.Generic;

namespace thrts3.Renderer
{
    class BuildingModelContainer
    {
        Dictionary<string, MassModel> modelContainer = new Dictionary<string, MassModel>();

        Dictionary<string, MaterialPropertyBlock[]> materialBlockContainer;

        /// <summary>
        /// Team colours indexed by team number, seeded from Config.PlayerColors and read only when
        /// a material set is first built.
        /// </summary>
        Color[] playerColor = new Color[Config.PlayerColors.Length];

        public BuildingModelContainer()
        {
            materialBlockContainer = new Dictionary<string, MaterialPropertyBlock[]>();
            for (int i = 0; i < playerColor.Length; i++)
            {
                playerColor[i] = Config.PlayerColors[i];
            }
        }

        public void SetTeamColor(int index, Color color)
        {
            playerColor[index] = color;
        }

        /// <summary>
        /// The suffixed path is both the cache key and the file name: "Units/House" with withoutAO
        /// gives key "Units/House_WAO" and file "Units/House_WAO.mmdl".
        /// </summary>
        public void Preload(string path, bool withoutAO)
        {
            if (withoutAO)
            {
                path += "_WAO";
            }

            string path_ = path;
            if (modelContainer.ContainsKey(path_)) return;

            var m = Engine.Graphics.CreateMassModel(path + ".mmdl");
            // A failed load caches nothing, so the indexer in Load then throws
            // KeyNotFoundException.
            if (m == null) return;

            if (withoutAO)
            {
                m.SetMaterial(0, Shader.BuildingMaterial_WithoutAO);
            }
            else
            {
                m.SetMaterial(0, Shader.BuildingMaterial);
            }

            modelContainer.Add(path_, m);
        }

        public MassModel Load(string path,bool withoutAO)
        {

            Preload(path, withoutAO);

            // Preload added the suffix to its own copy of the string, so the suffix is added again
            // here to build the same key.
            if (withoutAO)
            {
                path += "_WAO";
            }

            return modelContainer[path];
        }

        public MaterialPropertyBlock[] LoadMaterial(string path, string level, int team, bool withoutAO)
        {
            string path_ = path + "_" + level + "_" + team.ToString();
            if (withoutAO)
            {
                path_ += "_WAO";
            }

            // The cache key covers path, level, team and the AO flag.
            if (materialBlockContainer.ContainsKey(path_)) return materialBlockContainer[path_];

            // Index 0 holds full colour, index 1 colour scaled to 0.2 and index 2 colour zeroed,
            // including alpha.
            var materials = new MaterialPropertyBlock[3];

            for (int i = 0; i < 3; i++)
            {
                var material = Engine.Graphics.CreateMaterialPropertyBlock();
                // These file names join path and level with no underscore: path "B" and level "2"
                // read "B2_DI.png", while mask and AO use path only.
                material.SetTexture2D("g_colorTexture", Engine.Graphics.CreateTexture2D(path + level + "_DI.png"));
                material.SetTexture2D("g_normalTexture", Engine.Graphics.CreateTexture2DAsRawData(path + level + "_NO.png"));
                material.SetTexture2D("g_metalnessTexture", Engine.Graphics.CreateTexture2DAsRawData(path + level + "_SP.png"));
                material.SetTexture2D("g_smoothnessTexture", Engine.Graphics.CreateTexture2DAsRawData(path + level + "_SP.png"));

                material.SetTexture2D("g_maskTexture", Engine.Graphics.CreateTexture2DAsRawData(path + "_MASK.png"));
                if (!withoutAO)
                {
                    material.SetTexture2D("g_aoTexture", Engine.Graphics.CreateTexture2D(path + "_AO.png"));
                }
                // Team must be a valid index into playerColor, but it is only read on a cache
                // miss.
                var c = playerColor[team];
                var teamColor = new Vector4DF();
                // Channels are scaled from 0–255 to 0–1, so R = 255 becomes 1.0 and R = 51 becomes
                // 0.2.
                teamColor.X = c.R / 255.0f;
                teamColor.Y = c.G / 255.0f;
                teamColor.Z = c.B / 255.0f;
                teamColor.W = 1.0f;

                material.SetVector4DF("g_teamColor", teamColor);

                var mul = new Vector4DF();
                if (i == 0)
                {
                    mul = new Vector4DF(1.0f, 1.0f, 1.0f, 1.0f);
                }

                if (i == 1)
                {
                    mul = new Vector4DF(0.2f, 0.2f, 0.2f, 1.0f);
                }

                if (i == 2)
                {
                    mul=new Vector4DF(0.0f, 0.0f, 0.0f, 0.0f);
                }
                
                
                material.SetVector4DF("colorIntensity", mul);

                materials[i] = material;
            }

            materialBlockContainer.Add(path_, materials);
            return materials;
        }
    }
}
