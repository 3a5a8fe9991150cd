using ace;

namespace thrts3.Scene
{
	/// <summary>
	/// Black screen over the game while it loads. The loading text fades in in the Loading state;
	/// FadeOut fades the screen and the text out, and after StartRemoving the text is vanished
	/// once the fade is over.
	/// </summary>
	class LoadingLayer : Layer2D
	{
		public enum StateType
		{
			/// <summary>
			/// 黒画面のみ
			/// </summary>
			Waiting,

			/// <summary>
			/// 読み込み中の表示
			/// </summary>
			Loading,

			/// <summary>
			/// フェードアウト
			/// </summary>
			FadeOut,
		}

		public StateType State { get; set; }

		/// <summary>
		/// Frames a fade takes; the two counters below run from 0 (clear) to this value (opaque).
		/// </summary>
		const int FadeFrames = 30;

		Game game;
		TextObject2D text;
		int backFrame = FadeFrames;
		int textFrame = 0;
		bool isRemoving = false;

		public LoadingLayer(Game game)
		{
			this.game = game;
			State = StateType.Waiting;

			text = new TextObject2D();
			text.Font = CommonResource.LoadingFont;
			text.Text = "Now Loading...";
			text.Position = new Vector2DF(1000, 660);
			text.Color = new Color(255, 255, 255, 0);
			text.DrawingPriority = 1;
			AddObject(text);
		}

		public void StartRemoving()
		{
			isRemoving = true;
		}

		protected override void OnUpdated()
		{
			if (text == null) return;

			if (State == StateType.Loading && textFrame < FadeFrames)
			{
				textFrame++;
			}
			else if (State == StateType.FadeOut)
			{
				if (backFrame > 0) backFrame--;
				if (textFrame > 0) textFrame--;
			}

			text.Color = new Color(255, 255, 255, (byte)(255 * textFrame / FadeFrames));

			if (isRemoving && backFrame == 0 && textFrame == 0)
			{
				text.Vanish();
				text = null;
			}
		}

		protected override void OnDrawAdditionally()
		{
			if (backFrame == 0) return;

			var color = new Color(0, 0, 0, (byte)(255 * backFrame / FadeFrames));
			var size = Engine.WindowSize;
			var zeroUV = new Vector2DF();

			this.DrawSpriteAdditionally(
				new Vector2DF(0, 0),
				new Vector2DF(size.X, 0),
				new Vector2DF(size.X, size.Y),
				new Vector2DF(0, size.Y),
				color, color, color, color,
				zeroUV, zeroUV, zeroUV, zeroUV,
				null,
				AlphaBlendMode.Blend,
				0);
		}
	}
}
