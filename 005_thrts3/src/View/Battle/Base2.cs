/*
 * Sprite showing the Base2 UI image at (538, 0) on the UI base layer.
 */
using asd;

namespace thrts3.View.Battle
{
	class Base2 : TextureObject2D
	{
		public Base2()
		{
			CommonResource.UIImages.Images["Base2"].SetToTextureObject2D(this);
			Position = new Vector2DF(538, 0);
			DrawingPriority = Parameters.PriorityBattleUIBase;
		}
	}
}
