/*
 * A battle UI background sprite whose drawing origin is its top-left corner, drawn at the base
 * battle UI priority.
 */
using ace;

namespace thrts3.View.Battle
{
    class Base : TextureObject2D
    {
        public Base()
        {
            this.Texture = Engine.Graphics.CreateTexture2D("UI/Battle/Base.png");
            this.CenterPosition = new Vector2DF();
            this.DrawingPriority = Parameters.PriorityBattleUI;
        }
    }
}
