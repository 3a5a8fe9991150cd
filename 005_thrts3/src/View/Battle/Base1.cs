/*
 * Sprite showing the Base1 UI image at (0, 470) on the UI base layer.
 */
using asd;

namespace thrts3.View.Battle
{
	class Base1 : TextureObject2D
	{
		public Base1()
		{
			CommonResource.UIImages.Images["Base1"].SetToTextureObject2D(this);
			Position = new Vector2DF(0, 470);
			DrawingPriority = Parameters.PriorityBattleUIBase;
		}
	}
}
