/*
 * Wraps a 3D effect object; Load fetches the effect from the field layer's container and attaches
 * it.
 */
using ace;

namespace thrts3.Renderer
{
	public class Effect : ace.EffectObject3D
	{
		ace.Effect effect;

		public FieldLayer FieldBase;

		public Effect(FieldLayer fieldLayer)
		{
			FieldBase = fieldLayer;
		}

		public void Load(string path)
		{
			effect = FieldBase.EffectContainer.Load(path);
			SetEffect(effect);
		}
	}
}
