/*
 * Wraps a model and maps each animation clip's name to its source length. The idle, move, build
 * and resource-gathering clips are marked as looping.
 */
using System.Collections.Generic;

using ace;

namespace thrts3.Renderer
{
	public class Model
	{
		public ace.Model Data { get; private set; }
		public Dictionary<string, float> Motions { get; private set; }

		public Model(ace.Model model)
		{
			this.Data = model;

			Motions = new Dictionary<string, float>();
			for (int i = 0; i < Data.AnimationClipCount; i++)
			{
				var clip = Data.GetAnimationClip(i);
				var name = Data.GetAnimationClipName(i);
				// Add throws if two clips share a name, so the clip names within a model must be
				// unique.
				Motions.Add(name, clip.Source.Length);

				if (name == "IDLE" || name == "MOVE" ||
					name == "BUILD" || name == "GET_RESOURCE0" ||
					name == "GET_RESOURCE1" || name == "GET_RESOURCE2")
				{
					clip.IsLoopingMode = true;
				}
			}
		}
	}
}
