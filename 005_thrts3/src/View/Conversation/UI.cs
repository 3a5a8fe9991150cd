using ace;
using thrts3.Command;

namespace thrts3.View.Conversation
{
    /// <summary>
    /// 会話ウィンドウの背景を表示するオブジェクト
    /// </summary>
    internal class Base : TextureObject2D
    {
        public Base()
        {
            // A full-screen frame anchored at its top-left corner, above the character images.
            this.Texture = Engine.Graphics.CreateTexture2D("UI/Conversation/Base.png");
            this.DrawingPriority = 10;
        }
    }

    /// <summary>
    /// 日付の台座を表示するオブジェクト(回転はUILayerが行う)
    /// </summary>
    internal class DateBase : TextureObject2D
    {
        public DateBase()
        {
            this.Texture = Engine.Graphics.CreateTexture2D("UI/Conversation/DateBase.png");
            // Turns about its own centre.
            if (this.Texture != null)
            {
                this.CenterPosition = new Vector2DF(this.Texture.Size.X / 2.0f, this.Texture.Size.Y / 2.0f);
            }
            this.Position = new Vector2DF(100, 100);
            this.DrawingPriority = 11;
        }
    }

    /// <summary>
    /// 月齢を表示するオブジェクト
    /// </summary>
    internal class Moon : TextureObject2D
    {
        int moon = -1;

        public Moon()
        {
            this.Position = new Vector2DF(100, 100);
            this.DrawingPriority = 12;
        }

        /// <summary>
        /// The texture is loaded only when the number changes, since every field command sets it.
        /// </summary>
        public void SetMoon(int moon)
        {
            if (this.moon == moon) return;
            this.moon = moon;

            this.Texture = Engine.Graphics.CreateTexture2D("UI/Conversation/Moon" + moon + ".png");
            if (this.Texture != null)
            {
                this.CenterPosition = new Vector2DF(this.Texture.Size.X / 2.0f, this.Texture.Size.Y / 2.0f);
            }
        }
    }

    /// <summary>
    /// 会話文を表示するオブジェクト
    /// </summary>
    internal class ConversationText : TextObject2D
    {
        public ConversationText()
        {
            this.Font = Engine.Graphics.CreateFont("Font/BattleUI/BattleUI.aff");
            this.Position = new Vector2DF(160, 580);
            this.DrawingPriority = 13;
        }
    }

    /// <summary>
    /// 話者名を表示するオブジェクト
    /// </summary>
    internal class NameText : TextObject2D
    {
        public NameText()
        {
            this.Font = Engine.Graphics.CreateFont("Font/BattleUI/BattleUI.aff");
            this.Position = new Vector2DF(140, 540);
            this.DrawingPriority = 13;
        }
    }

    /// <summary>
    /// 次の文へ進めることを示すオブジェクト
    /// </summary>
    internal class Next : TextureObject2D
    {
        public Next()
        {
            this.Texture = Engine.Graphics.CreateTexture2D("UI/Conversation/Next.png");
            this.Position = new Vector2DF(1180, 670);
            this.DrawingPriority = 13;
        }
    }

    /// <summary>
    /// 会話中の画像を表示するオブジェクト
    /// The command's values are copied, because the command goes back to its pool after the
    /// frame; SetSubframe then moves and fades the image between the From and To values.
    /// </summary>
    internal class Image : TextureObject2D
    {
        UILayer layer;

        Vector2DF positionFrom;
        Vector2DF positionTo;
        Color colorFrom;
        Color colorTo;

        public Image(UILayer layer)
        {
            this.layer = layer;
        }

        public void SetCommand(ImageCommand command)
        {
            Texture2D texture = null;
            layer.ConvImages.TryGetValue(command.Path, out texture);
            this.Texture = texture;

            // The anchor is a ninth of the image: column from the type modulo 3, row from the
            // type divided by 3, each at 0, half or the whole size.
            if (texture != null)
            {
                var column = (int)command.CenterPosition % 3;
                var row = (int)command.CenterPosition / 3;
                this.CenterPosition = new Vector2DF(texture.Size.X * column / 2.0f, texture.Size.Y * row / 2.0f);
            }

            this.positionFrom = command.PositionFrom;
            this.positionTo = command.PositionTo;
            this.colorFrom = command.ColorFrom;
            this.colorTo = command.ColorTo;
        }

        public void SetSubframe(float subframe)
        {
            this.Position = positionFrom * (1 - subframe) + positionTo * subframe;
            this.Color = new Color(
                Lerp(colorFrom.R, colorTo.R, subframe),
                Lerp(colorFrom.G, colorTo.G, subframe),
                Lerp(colorFrom.B, colorTo.B, subframe),
                Lerp(colorFrom.A, colorTo.A, subframe));
        }

        static byte Lerp(byte from, byte to, float p)
        {
            return (byte)(from * (1 - p) + to * p);
        }
    }
}
