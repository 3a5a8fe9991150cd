/*
 * Caches effects by path so each is created once. Load returns null rather than throwing when the
 * engine could not create the effect, because a failed create is never stored.
 */
using System.Collections.Generic;
using ace;

namespace thrts3.Renderer
{
	class EffectContainer
	{
		Dictionary<string, ace.Effect> effectContainer = new Dictionary<string, ace.Effect>();

		public EffectContainer()
		{
		}

		public void Preload(string path)
		{
			var fullPath = path;
			if (effectContainer.ContainsKey(fullPath))
			{
				return;
			}

			var effect = Engine.Graphics.CreateEffect(path);
			if (effect == null)
			{
				return;
			}

			effectContainer.Add(fullPath, effect);
		}

		public ace.Effect Load(string path)
		{
			Preload(path);

			ace.Effect e = null;
			effectContainer.TryGetValue(path, out e);
			return e;
		}
	}
}
