// Stand-in for the game engine (ace): 2D objects. They keep their state; the lifecycle runs from their layer.
using System.Collections.Generic;

namespace ace
{
	public class Object2D
	{
		internal Layer2D layer;
		bool started;

		/// <summary>The layer the object was added to (null before AddObject).</summary>
		public Layer2D Layer => layer;
		public Vector2DF Position { get; set; }
		public Vector2DF CenterPosition { get; set; }
		public float Angle { get; set; }
		public Color Color { get; set; } = Color.White;
		public int DrawingPriority { get; set; }
		public bool IsDrawn { get; set; } = true;
		public bool IsAlive { get; private set; } = true;

		/// <summary>Marks the object dead; its layer drops it at the end of the frame.</summary>
		public void Vanish()
		{
			IsAlive = false;
		}

		protected virtual void OnStart() { }
		protected virtual void OnUpdate() { }
		protected virtual void OnDrawAdditionally() { }

		internal void Update()
		{
			if (!IsAlive) return;
			if (!started)
			{
				started = true;
				OnStart();
			}
			if (IsAlive) OnUpdate();
		}

		internal void Draw()
		{
			drawn.Clear();
			if (IsAlive && IsDrawn) OnDrawAdditionally();
		}

		// The Draw*Additionally calls draw nothing; the last frame's calls are kept for the screen print.
		readonly List<string> drawn = new List<string>();

		/// <summary>What the object drew additionally in its last Draw, one entry a call.</summary>
		internal IEnumerable<string> Drawn => drawn;

		public void DrawSpriteAdditionally(Vector2DF upperLeftPos, Vector2DF upperRightPos, Vector2DF lowerRightPos, Vector2DF lowerLeftPos,
			Color upperLeftCol, Color upperRightCol, Color lowerRightCol, Color lowerLeftCol,
			Vector2DF upperLeftUV = default(Vector2DF), Vector2DF upperRightUV = default(Vector2DF),
			Vector2DF lowerRightUV = default(Vector2DF), Vector2DF lowerLeftUV = default(Vector2DF),
			Texture2D texture = null, AlphaBlendMode blendMode = AlphaBlendMode.Blend, int drawingPriority = 0)
		{
			drawn.Add("sprite " + (texture?.Path ?? "none") + " at " + upperLeftPos);
		}

		public void DrawTextAdditionally(Vector2DF pos, Color color, Font font, string text,
			WritingDirection writingDirection = WritingDirection.Horizontal, AlphaBlendMode blendMode = AlphaBlendMode.Blend,
			int drawingPriority = 0)
		{
			drawn.Add("text \"" + text + "\" at " + pos);
		}

		public void DrawRectangleAdditionally(RectF drawingArea, Color color, RectF uv, Texture2D texture,
			AlphaBlendMode blendMode, int drawingPriority)
		{
			drawn.Add("rectangle " + (texture?.Path ?? "none") + " at " + new Vector2DF(drawingArea.X, drawingArea.Y));
		}

		internal virtual string Content => "";
	}

	public class TextureObject2D : Object2D
	{
		public Texture2D Texture { get; set; }
		public RectF Src { get; set; }

		internal override string Content => Texture == null ? "texture=none" : "texture=" + Texture.Path;
	}

	public class TextObject2D : Object2D
	{
		public Font Font { get; set; }
		public string Text { get; set; }

		internal override string Content => "text=\"" + (Text ?? "") + "\"";
	}
}
