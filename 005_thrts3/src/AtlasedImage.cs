/*
 * Describes one region of a texture atlas and applies its texture and pixel rectangle to a sprite.
 */
using ace;

namespace thrts3
{
    class AtlasedImage
    {
        public Texture2D Image;

        public RectI Src;

        public RectF UV;

        public void SetToTextureObject2D( TextureObject2D o )
        {
            o.Texture = Image;
            o.Src = new RectF( Src.X, Src.Y, Src.Width, Src.Height );
        }
    }
}
