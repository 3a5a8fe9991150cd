/*
 * Wraps a mass model and records each animation's length by name. Looping is switched on for the
 * idle, move, build and resource-gathering animations.
 */
using System.Collections.Generic;

using asd;

namespace thrts3.Renderer
{
	public class MassModel
	{
		public asd.MassModel Data { get; private set; }
		public Dictionary<string, float> Motions { get; private set; }

		public MassModel(asd.MassModel model)
		{
			Data = model;

			Motions = new Dictionary<string, float>();
			for (int i = 0; i < Data.AnimationCount; i++)
			{
				var name = Data.GetAnimationName(i);
				var length = Data.GetAnimationLength(name);
				// Add throws on a repeated animation name, so the names within a model must be
				// unique.
				Motions.Add(name, length);

				if (name == "IDLE" || name == "MOVE" ||
					name == "BUILD" || name == "GET_RESOURCE0" ||
					name == "GET_RESOURCE1" || name == "GET_RESOURCE2")
				{
					model.SetIsAnimationLoopingMode(name, true);
				}
			}
		}
	}
}
