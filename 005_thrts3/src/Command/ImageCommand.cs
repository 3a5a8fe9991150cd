/*
 * One image in the conversation display: a texture path, which of nine anchor points the position
 * refers to, and start and end positions and colours.
 */
using thrts3.Utils;
using thrts3.View;


namespace thrts3.Command
{
	class ImageCommand : IResettable
	{
		public enum CenterPositionType
		{
			UpperLeft,	UpperMiddle,	UpperRight,
			MiddleLeft,	MiddleMiddle,	MiddleRight,
			LowerLeft,	LowerMiddle,	LowerRight,
		}


		public string Path;
		public CenterPositionType CenterPosition = CenterPositionType.MiddleMiddle;

		public ace.Vector2DF PositionFrom;
		public ace.Vector2DF PositionTo;
		public ace.Color ColorFrom;
		public ace.Color ColorTo;

		/// <summary>
		/// Restores the defaults: empty path, zero positions, opaque white in both colours and the
		/// centre anchor; Path is null until the first Reset.
		/// </summary>
		public void Reset()
		{
			this.Path = string.Empty;
			this.PositionFrom = new ace.Vector2DF();
			this.PositionTo = new ace.Vector2DF();
			this.ColorFrom = new ace.Color(255, 255, 255, 255);
			this.ColorTo = new ace.Color(255, 255, 255, 255);
			this.CenterPosition = CenterPositionType.MiddleMiddle;
		}
	}
}
