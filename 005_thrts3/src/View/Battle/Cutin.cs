/*
 * A cut-in image that plays a sound on start, slides in from the left, rests, slides out to the
 * right and then vanishes after 1.3 seconds.
 */
using ace;

namespace thrts3.View.Battle
{
	class Cutin : TextureObject2D
	{
		float time = 0.0f;
		SoundSource se;

		float y = 100;

		public Cutin(string path)
		{
			this.Texture = Engine.Graphics.CreateTexture2D(path);
			this.Position = new Vector2DF(-1280.0f, y);
			this.DrawingPriority = Parameters.PriorityBattleUICutin;

			se = Engine.Sound.CreateSoundSource("thrts3/SE/COMMON_SPELL_CHAGE05.wav", false);
		}

		protected override void OnStart()
		{
			Engine.Sound.Play(se);
		}

		protected override void OnUpdate()
		{
			if (time < 0.3f)
			{
				// This is an ease-out where x is the remaining fraction, so at 0.15 s x is 0.5 and
				// the image sits at -320.
				var x = 1.0f - (time / 0.3f);
				this.Position = new Vector2DF(-1280.0f + 1280.0f * (1.0f - x * x), y);
			}
			else if (time < 0.9f)
			{
				this.Position = new Vector2DF(0.0f, y);
			}
			else if (time < 1.3f)
			{
				var x = (time - 0.9f) / 0.3f;
				this.Position = new Vector2DF(0.0f + 1280.0f * x * x, y);
			}
			else
			{
				this.Vanish();
			}

			time += Engine.DeltaTime;
		}
	}
}
