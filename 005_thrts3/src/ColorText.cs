/*
 * Immutable pair of a string and the colour to draw it in; a bare string converts implicitly to
 * opaque white text.
 */
namespace thrts3
{
	public sealed class ColorText
	{
		public Color Color
		{
			get;
			private set;
		}

		public string Text
		{
			get;
			private set;
		}

		public ColorText(string text, Color color)
		{
			this.Text = text;
			this.Color = color;
		}

		public ColorText(string text)
			: this(text, new Color(0xff, 0xff, 0xff, 0xff))
		{
		}

		public static implicit operator ColorText(string text)
		{
			return new ColorText(text);
		}

		public override string ToString()
		{
			return this.Text;
		}
	}
}
