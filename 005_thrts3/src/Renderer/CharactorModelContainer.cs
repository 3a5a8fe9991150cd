/*
 * Caches character models and their material property blocks by path, so each asset is created
 * once and repeat calls get the cached instance. Preload fills the model cache and Load reads from
 * it, while LoadMaterial keeps its own cache keyed the same way.
 */
using System.Collections.Generic;
using ace;

namespace thrts3.Renderer
{
	class CharactorModelContainer
	{
		Dictionary<string, ace.Model> modelContainer = new Dictionary<string, ace.Model>();
		Dictionary<string, MaterialPropertyBlock> materialBlockContainer = new Dictionary<string, MaterialPropertyBlock>();

		public CharactorModelContainer()
		{
		}

		public void Preload(string path)
		{
			var fullPath = path;
			if (modelContainer.ContainsKey(fullPath))
			{
				return;
			}

			var model = Engine.Graphics.CreateModel(path + ".mdl");
			if (model == null)
			{
				return;
			}
			// Material slots 0 and 1 of the first mesh both get the shared character material
			// before the model is cached.
			model.GetMesh(0).SetMaterial(0, Shader.CharactorMaterial);
			model.GetMesh(0).SetMaterial(1, Shader.CharactorMaterial);

			modelContainer.Add(fullPath, model);
		}

		public ace.Model Load(string path)
		{
			Preload(path);
			// If CreateModel returned null, Preload stored nothing and this indexer throws
			// KeyNotFoundException.
			return modelContainer[path];
		}

		public MaterialPropertyBlock LoadMaterial(string path)
		{
			var key = path.ToString();
			if (materialBlockContainer.ContainsKey(key))
			{
				return materialBlockContainer[key];
			}

			var materialBlock = Engine.Graphics.CreateMaterialPropertyBlock();
			var texture = Engine.Graphics.CreateTexture2D(path + ".png");
			// Each block holds its own texture, loaded from path plus ".png", and a colorIntensity
			// of all ones.
			materialBlock.SetTexture2D("g_colorTexture", texture);
			var colorIntensity = new Vector4DF(1, 1, 1, 1);
			materialBlock.SetVector4DF("colorIntensity", colorIntensity);
			materialBlockContainer.Add(key, materialBlock);

			return materialBlock;
		}
	}
}
