/*
 * Builds the battle-screen HUD out of engine 2D objects. Most of them hold a shared UIInformation
 * that other code fills. Each frame they copy text from it, swap a texture on a hover flag, or
 * draw extra sprites and text in OnDrawAdditionally. MessageManager owns the stacked log lines and
 * their lifetime. The Ping subclasses turn a field position into a minimap point and animate a
 * pulsing ring there while a sound plays. Minimap receives raw pixel buffers into two alternating
 * textures. Everything is layered from Parameters.PriorityBattleUI up to +3, so the minimap sits
 * at the bottom and icon frames on top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using thrts3.Command;
using ace;

namespace thrts3.View.Battle 
{
    /// <summary>
    /// フレーム数をデバッグ時に表示するオブジェクト
    /// </summary>
    internal class FPS : TextObject2D
    {
        public FPS() 
        {
            // Draws one priority above the HUD base layer so the text lands over the minimap and
            // panels drawn at PriorityBattleUI.
            this.Font = Engine.Graphics.CreateFont("Font/BattleUI/BattleUI.aff");
            this.Position = new Vector2DF(1150, 700);
            this.DrawingPriority = Parameters.PriorityBattleUI + 1;
        }

        protected override void OnUpdate()
        {
            var fps = Engine.CurrentFPS;
            // Truncates rather than rounds to two decimals: 59.876 becomes 5987 after the int
            // cast, then 59.87 after dividing by 100.
            var r = ((int)(fps * 100)) / 100.0f;
            base.Text = "FPS : " + r.ToString();
        }
    }

    /// <summary>
    /// 通常時(非コマンド中)にメッセージを表示するオブジェクト
    /// </summary>
    internal class CommandMessage : TextObject2D
    {
        public UIInformation UI;

        public CommandMessage(UIInformation ui)
        {
            this.Font = Engine.Graphics.CreateFont("Font/BattleUI/BattleUI.aff");
            this.UI = ui;
            this.Position = new Vector2DF(350, 480);
            this.DrawingPriority = Parameters.PriorityBattleUI + 1;
        }

        protected override void OnUpdate()
        {
            // Re-reads the shared string every frame, so whatever the command logic writes into
            // UI.CommandMessage appears on the next update with no notification.
            base.Text = UI.CommandMessage;
        }
    }

    /// <summary>
    /// 資源数、最大数を表示するオブジェクト
    /// </summary>
    internal class Resource : TextObject2D
    {
        /// <summary>
        /// Selects which entry of UI.Resources this label shows; it must stay within that array,
        /// because OnUpdate indexes it every frame.
        /// </summary>
        public int Index;
        public UIInformation UI;

        public Resource(UIInformation ui, int index)
        {
            this.Font = Engine.Graphics.CreateFont("Font/BattleUI/BattleUI.aff");
            this.Index = index;
            this.UI = ui;
            // Stacks resource labels 27 px apart below the population line at y=568; for example,
            // index 0 sits at y=595 and index 1 at y=622.
            this.Position = new Vector2DF(250, 595 + index * 27);
            this.DrawingPriority = Parameters.PriorityBattleUI + 1;
        }

        protected override void OnUpdate()
        {
            base.Text = UI.Resources[Index].ToString();
        }
    }

    /// <summary>
    /// 人口、最大人口を表示するオブジェクト
    /// </summary>
    internal class Population : TextObject2D
    {
        public UIInformation UI;

        public Population(UIInformation ui)
        {
            this.Font = Engine.Graphics.CreateFont("Font/BattleUI/BattleUI.aff");
            this.UI = ui;
            this.Position = new Vector2DF(250, 568);
            this.DrawingPriority = Parameters.PriorityBattleUI + 1;
        }

        protected override void OnUpdate()
        {
            // Shows population and its limit as "current/max", rebuilt from the shared fields on
            // every update.
            base.Text = UI.Poulation + "/" + UI.MaxPopulation;
        }
    }

    /// <summary>
    /// 陣営レベルによるバフ演出
    /// </summary>
    internal class FactionLevel : TextureObject2D
    {
        public UIInformation UI;

        public FactionLevel(UIInformation ui)
        {
            this.UI = ui;
        }
    }

    /// <summary>
    /// 警戒ボタンを表示するオブジェクト
    /// </summary>
    internal class AlertButton : TextureObject2D
    {
        public UIInformation UI;
        /// <summary>
        /// The two textures are loaded once here; OnUpdate only switches between them, so hovering
        /// costs no further loads.
        /// </summary>
        private Texture2D normal;
        private Texture2D over;
        
        public AlertButton(UIInformation ui)
        {
            this.UI = ui;
            normal = Engine.Graphics.CreateTexture2D("UI/Battle/AlertButton.png");
            over = Engine.Graphics.CreateTexture2D("UI/Battle/AlertButtonOver.png");
            this.Position = UIUtils.AlertButtonPosition;
            this.DrawingPriority = Parameters.PriorityBattleUI + 1;
        }
        
        protected override void OnUpdate()
        {
            // The hover flag is set elsewhere in UIInformation; this object only mirrors it,
            // choosing the highlighted texture while the flag is true.
            if (UI.IsOnAlertButton)
            {
                this.Texture = over;
            }
            else
            {
                this.Texture = normal;
            }
        }
    }

    /// <summary>
    /// 帰還ボタンを表示するオブジェクト
    /// </summary>
    internal class RetreatButton : TextureObject2D
    {
        public UIInformation UI;
        private Texture2D normal;
        private Texture2D over;

        public RetreatButton(UIInformation ui)
        {
            this.UI = ui;
            normal = Engine.Graphics.CreateTexture2D("UI/Battle/RetreatButton.png");
            over = Engine.Graphics.CreateTexture2D("UI/Battle/RetreatButtonOver.png");
            this.Position = UIUtils.RetreatButtonPosition;
            this.DrawingPriority = Parameters.PriorityBattleUI + 1;
        }

        protected override void OnUpdate()
        {
            // Same hover-mirroring pattern as the alert button, driven by IsOnRetreatButton.
            if (UI.IsOnRetreatButton)
            {
                this.Texture = over;
            }
            else
            {
                this.Texture = normal;
            }
        }
    }

    /// <summary>
    /// カードボタンを表示するオブジェクト
    /// </summary>
    internal class CardButton : TextureObject2D
    {
        public UIInformation UI;
        private Texture2D normal;
        private Texture2D over;

        public CardButton(UIInformation ui)
        {
            this.UI = ui;
            normal = Engine.Graphics.CreateTexture2D("UI/Battle/CardButton.png");
            over = Engine.Graphics.CreateTexture2D("UI/Battle/CardButtonOver.png");
            this.Position = UIUtils.CardButtonPosition;
            this.DrawingPriority = Parameters.PriorityBattleUI + 1;
        }

        protected override void OnUpdate()
        {
            // Same hover-mirroring pattern, driven by IsOnCardButton.
            if (UI.IsOnCardButton)
            {
                this.Texture = over;
            }
            else
            {
                this.Texture = normal;
            }
        }
    }

    /// <summary>
    /// 複数選択時のアイコンを表示するオブジェクト
    /// </summary>
    internal class MultiSelected : TextObject2D
    {
        public UIInformation UI;
        /// <summary>
        /// Frame overlay drawn over every selected-unit icon; it is shared by all icons and loaded
        /// once.
        /// </summary>
        Texture2D frame;

        public MultiSelected(UIInformation ui)
        {
            this.UI = ui;
            frame = Engine.Graphics.CreateTexture2D("UI/Battle/IconFrame.png");
        }

        protected override void OnDrawAdditionally()
        {
            // Draws one 50x50 icon per selected object, with its slot position taken from UIUtils
            // from its index and the total count. An empty selection draws nothing.
            for (int i = 0; i < UI.SelectedObjectInformations.Count; i++)
            {
                var info = UI.SelectedObjectInformations[i];
                int dx, dy;
                UIUtils.CalcSelectedIconPosition(i, UI.SelectedObjectInformations.Count, out dx, out dy);
                var position = new Vector2DF(dx, dy);
                var color = new Color(255, 255, 255, 255);
                // Loads the texture named by the object's ImagePath on each draw; when it comes
                // back null, both the icon and its frame are skipped for that slot.
                var texture = Engine.Graphics.CreateTexture2D(info.ImagePath);
                if (texture != null)
                {
                    base.DrawSpriteAdditionally(
                    position, position + new Vector2DF(50, 0), position + new Vector2DF(50, 50), position + new Vector2DF(0, 50),
                    color, color, color, color,
                    new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1),
                    texture,
                    AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 2);
                    // The frame uses priority +3 so it covers the icon at +2 drawn just before it.
                    base.DrawSpriteAdditionally(
                    position, position + new Vector2DF(50, 0), position + new Vector2DF(50, 50), position + new Vector2DF(0, 50),
                    color, color, color, color,
                    new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1),
                    frame,
                    AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 3);
                }
            }
        }
    }

    /// <summary>
    /// 生産、移動先を表示するオブジェクト
    /// </summary>
    internal class Production : TextObject2D
    {
        public UIInformation UI;

        public Production(UIInformation ui)
        {
            this.UI = ui;
        }

        protected override void OnDrawAdditionally()
        {
            // Draws nothing unless at least one production slot is flagged shown. Once any one is,
            // all slots are drawn, including unshown ones.
            if (!UI.Productions.Any(a => a.IsShown))
            {
                return;
            }
            for(int i = 0; i < UI.Productions.Length; i++)
            {
                var info = UI.Productions[i];
                int dx, dy;
                // The slot position depends only on the index; CommonResource.ProductionFrames
                // must have at least as many entries as UI.Productions, because it is indexed with
                // the same i.
                UIUtils.CalcProductionPosition(i, out dx, out dy);
                var position = new Vector2DF(dx, dy);
                var color = new Color(255, 255, 255, 255);

                base.DrawSpriteAdditionally(
                    position, position + new Vector2DF(50, 0), position + new Vector2DF(50, 50), position + new Vector2DF(0, 50),
                    color, color, color, color,
                    new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1),
                    CommonResource.ProductionFrames[i],
                    AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 1);

                // The icon is drawn after the frame sprite, at the same top-left position, by the
                // shared helper.
                Utils.DrawIcon(this, info, position);
            }
        }
    }

    /// <summary>
    /// 汎用ステータスオブジェクト
    /// </summary>
    internal class Status : TextObject2D
    {
        public UIInformation UI;
        /// <summary>
        /// The shared battle font from CommonResource, used for all additional text; the object's
        /// own Font and Text are not used here.
        /// </summary>
        private Font font;
        private Texture2D thumbnailBase;
        private Texture2D heart;
        private Texture2D speed;
        private Texture2D defence;
        private Texture2D b_defence;
        private Texture2D range;
        private Texture2D attack;
        private Texture2D sight;
        private Texture2D station;

        public Status(UIInformation ui)
        {
            this.font = CommonResource.BattleUIFont;
            this.thumbnailBase = Engine.Graphics.CreateTexture2D("UI/Battle/ThumbnailBase.png");
            this.heart = Engine.Graphics.CreateTexture2D("UI/Battle/Heart.png");
            this.speed = Engine.Graphics.CreateTexture2D("UI/Battle/Speed.png");
            this.defence = Engine.Graphics.CreateTexture2D("UI/Battle/Defence.png");
            this.b_defence = Engine.Graphics.CreateTexture2D("UI/Battle/BulletDefence.png");
            this.range = Engine.Graphics.CreateTexture2D("UI/Battle/Range.png");
            this.attack = Engine.Graphics.CreateTexture2D("UI/Battle/Attack.png");
            this.sight = Engine.Graphics.CreateTexture2D("UI/Battle/Sight.png");
            this.station = Engine.Graphics.CreateTexture2D("UI/Battle/Station.png");
            this.UI = ui;
        }

        protected override void OnDrawAdditionally()
        {
            var status = UI.Status;
            // An empty or null Name means nothing is selected, so neither the thumbnail nor the
            // parameters are drawn.
            if(string.IsNullOrEmpty(status.Name))
            {
                return;
            }

            var color = new Color(255, 255, 255, 255);
            if(!string.IsNullOrEmpty(status.ImagePath))
            {
                var texture = Engine.Graphics.CreateTexture2D(status.ImagePath);
                if (texture != null)
                {
                    // The thumbnail is a 100x100 square inset 5 px from the panel origin.
                    // thumbnailBase is drawn at +3, over the portrait at +2.
                    var pos = UIUtils.StatusPosition + new Vector2DF(5, 5);
                    base.DrawSpriteAdditionally(
                    pos, pos + new Vector2DF(100, 0), 
                    pos + new Vector2DF(100, 100), 
                    pos + new Vector2DF(0, 100),
                    color, color, color, color,
                    new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1),
                    texture, AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 2);
                    base.DrawSpriteAdditionally(
                    pos, pos + new Vector2DF(100, 0), 
                    pos + new Vector2DF(100, 100), 
                    pos + new Vector2DF(0, 100),
                    color, color, color, color,
                    new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1),
                    thumbnailBase, AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 3);
                }
            }
            
            // When the first production slot is shown, the production grid occupies this area and
            // the parameter list is skipped. UI.Productions therefore needs at least one element.
            if(UI.Productions[0].IsShown)
            {
                return;
            }
            // Only the three listed object types get parameter rows; any other type shows just the
            // name-less thumbnail.
            if(status.ObjectType == ObjectType.Unit)
            {
                AddUnitParameter(status);
            }
            else if(status.ObjectType == ObjectType.Building)
            {
                AddBuildingParameter(status);
            }
            else if(status.ObjectType == ObjectType.Resource)
            {
                AddResourceParameter(status);
            }
        }

        /// <summary>
        /// Lays out two columns from (480,535). The name and owner sit on the first line. The left
        /// column steps down 25 px per row (HP, speed, DEF, BDEF, sight). The right column at +150
        /// px holds range and attack.
        /// </summary>
        private void AddUnitParameter(StatusInformation status)
        {
            var posOrigin = new Vector2DF(480, 535);
            
            base.DrawTextAdditionally(posOrigin, new Color(255, 255, 255, 255), font, status.Name, WritingDirection.Horizontal, AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 2);
            var pos2 = posOrigin + new Vector2DF(100, 0);
            // Rebuilds an engine Color from the configured team colour component by component.
            // status.Team must be a valid index into Config.TeamColors.
            var teamColor = new Color(Config.TeamColors[status.Team].R, Config.TeamColors[status.Team].G, Config.TeamColors[status.Team].B, Config.TeamColors[status.Team].A);
            // The owner label starts 120 px right of the name and 2 px higher, reading
            // "PlayerName(Faction)".
            base.DrawTextAdditionally(pos2 + new Vector2DF(20, -2), teamColor, font, status.PlayerName + "(" + status.Faction + ")", WritingDirection.Horizontal, AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 2);
            
            var dp = new Vector2DF(0, 25);
            var pos = posOrigin + dp;
            DrawSpriteAndTextAdditionally(pos, heart, status.HP + "/" + status.MaxHP);
            dp = new Vector2DF(0, 50);
            pos = posOrigin + dp;
            // Decimal stats use the "0.0" format, so 2.25 shows as one decimal place, for example
            // "2.3" under the current culture.
            DrawSpriteAndTextAdditionally(pos, speed, status.Speed.ToString("0.0"));
            dp = new Vector2DF(0, 75);
            pos = posOrigin + dp;
            DrawSpriteAndTextAdditionally(pos, defence, status.DEF.ToString("0.0"));
            dp = new Vector2DF(0, 100);
            pos = posOrigin + dp;
            DrawSpriteAndTextAdditionally(pos, b_defence, status.BDEF.ToString("0.0"));
            dp = new Vector2DF(0, 125);
            pos = posOrigin + dp;
            DrawSpriteAndTextAdditionally(pos, sight, status.Sight.ToString("0.0"));

            dp = new Vector2DF(150, 25);
            pos = posOrigin + dp;
            // Range is shown as "min - max", for example "1.0 - 6.5".
            DrawSpriteAndTextAdditionally(pos, range, status.MinRange.ToString("0.0") + " - " + status.Range.ToString("0.0"));
            dp = new Vector2DF(150, 50);
            pos = posOrigin + dp;
            DrawSpriteAndTextAdditionally(pos, attack, status.ATK.ToString("0.0"));
        }

        /// <summary>
        /// Uses the same layout as the unit panel, except that speed is absent, so defence moves up
        /// to the first stat row and a station row fills the fifth.
        /// </summary>
        private void AddBuildingParameter(StatusInformation status)
        {
            var posOrigin = new Vector2DF(480, 535);

            base.DrawTextAdditionally(posOrigin, new Color(255, 255, 255, 255), font, status.Name, WritingDirection.Horizontal, AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 2);
            var pos2 = posOrigin + new Vector2DF(100, 0);
            // The owner label here uses a fixed colour instead of the team colour table.
            base.DrawTextAdditionally(pos2 + new Vector2DF(20, -2), new Color(100, 100, 255, 255), font, status.PlayerName + "(" + status.Faction + ")", WritingDirection.Horizontal, AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 2);

            var dp = new Vector2DF(0, 25);
            var pos = posOrigin + dp;
            DrawSpriteAndTextAdditionally(pos, heart, status.HP + "/" + status.MaxHP);
            dp = new Vector2DF(0, 50);
            pos = posOrigin + dp;
            DrawSpriteAndTextAdditionally(pos, defence, status.DEF.ToString("0.0"));
            dp = new Vector2DF(0, 75);
            pos = posOrigin + dp;
            DrawSpriteAndTextAdditionally(pos, b_defence, status.BDEF.ToString("0.0"));
            dp = new Vector2DF(0, 100);
            pos = posOrigin + dp;
            DrawSpriteAndTextAdditionally(pos, sight, status.Sight.ToString("0.0"));
            dp = new Vector2DF(0, 125);
            pos = posOrigin + dp;
            DrawSpriteAndTextAdditionally(pos, station, status.Capacity + "/" + status.Capacity);

            dp = new Vector2DF(150, 25);
            pos = posOrigin + dp;
            DrawSpriteAndTextAdditionally(pos, range, status.MinRange.ToString("0.0") + " - " + status.Range.ToString("0.0"));
            dp = new Vector2DF(150, 50);
            pos = posOrigin + dp;
            DrawSpriteAndTextAdditionally(pos, attack, status.ATK.ToString("0.0"));
        }

        /// <summary>
        /// Resources show only their name and an HP line, with no owner or combat rows.
        /// </summary>
        private void AddResourceParameter(StatusInformation status)
        {
            var posOrigin = new Vector2DF(480, 535);

            base.DrawTextAdditionally(posOrigin, new Color(255, 255, 255, 255), font, status.Name, WritingDirection.Horizontal, AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 2);

            var dp = new Vector2DF(0, 25);
            var pos = posOrigin + dp;
            DrawSpriteAndTextAdditionally(pos, heart, status.HP + "/" + status.MaxHP);
        }

        /// <summary>
        /// Draws the icon at its native texture size with its top-left at pos. The text begins 10
        /// px right of the icon and 2 px higher, so rows of different icon widths still align text
        /// after each icon.
        /// </summary>
        private void DrawSpriteAndTextAdditionally(Vector2DF pos, Texture2D texture, string text)
        {
            var color = new Color(255, 255, 255, 255);
            base.DrawSpriteAdditionally(
                    pos, pos + new Vector2DF(texture.Size.X, 0),
                    pos + new Vector2DF(texture.Size.X, texture.Size.Y), pos + new Vector2DF(0, texture.Size.Y),
                    color, color, color, color,
                    new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1),
                    texture, AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 2);
            base.DrawTextAdditionally(
                    pos + new Vector2DF(texture.Size.X + 10, -2), new Color(255, 255, 255, 255), font, text, WritingDirection.Horizontal, AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 2);
        }
    }

    /// <summary>
    /// ボタンを表示するオブジェクト
    /// </summary>
    internal class Button : TextureObject2D
    {
        public UIInformation UI;
        public int Index;

        public Button(UIInformation ui, int index)
        {
            this.UI = ui;
            this.Index = index;
            
            int x, y;
            // The slot position is computed once from the index; a button does not move later even
            // if the layout helper would give a different answer.
            UIUtils.CalcButtonPosition(index, out x, out y);
            this.Position = new Vector2DF(x, y);
        }

        protected override void OnDrawAdditionally()
        {
            // UI.Buttons must hold an entry at Index on every draw; the icon is drawn at this
            // object's own position.
            var info = UI.Buttons[Index];
            Utils.DrawIcon(this, info, this.Position);
        }
    }

    /// <summary>
    /// メッセージを表示するオブジェクト
    /// </summary>
    internal class Message : TextObject2D
    {
        /// <summary>
        /// Frame counter advanced and checked by MessageManager, not by the message itself.
        /// </summary>
        public int Time;

        private string name = string.Empty;
        private string path = string.Empty;
        private string message = string.Empty;

        public Message(thrts3.Command.FieldToViewCommand.MessageCommand msg)
        {
            name = msg.Name;
            path = msg.Path;
            message = msg.Message;
            this.Font = Engine.Graphics.CreateFont("Font/BattleUI/BattleUI.aff");
            // A name, when present, is prefixed as "name : message"; otherwise only the message
            // body is shown.
            if (name != string.Empty)
            {
                this.Text = name + " : " + message;
            }
            else
            {
                this.Text = message;
            }
            this.DrawingPriority = Parameters.PriorityBattleUI + 1;
            // 話し手のアイコンの分だけ文字を右にずらす
            if (path != string.Empty)
            {
                // A negative centre offset shifts the text 40 px to the right of Position, leaving
                // room for the 36 px speaker icon drawn there.
                this.CenterPosition = new Vector2DF(-40, 0);
            }
        }
        protected override void OnDrawAdditionally()
        {
            // 話し手のアイコンを行の左端に描く
            var texture = path != string.Empty ? Engine.Graphics.CreateTexture2D(path) : null;
            if (texture != null)
            {
                // The icon is drawn at Position itself, so it occupies the space the centre offset
                // cleared to the left of the text.
                base.DrawRectangleAdditionally(new RectF(Position.X, Position.Y, 36, 36), new Color(255, 255, 255, 255), new RectF(0, 0, 1, 1), texture, AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 1);
            }
        }
    }

    /// <summary>
    /// 勝敗演出を表示するオブジェクト
    /// </summary>
    internal class Result : TextureObject2D
    {
        private class ResultEffect
        {

        }
        private JudgedInformation info;
        Texture2D winner;
        Texture2D loser;
        public Result(JudgedInformation info)
        {
            // The judged outcome is fixed at construction; OnUpdate only compares the two team
            // values on each frame.
            this.info = info;
            winner = Engine.Graphics.CreateTexture2D("UI/Result/winner.png");
            loser = Engine.Graphics.CreateTexture2D("UI/Result/loser.png");
        }

        protected override void OnUpdate()
        {
            // Any case where the player's team is not the winner, including a draw value, shows
            // the loser image.
            if (info.SelfTeam == info.WinnerTeam)
            {
                // Centres the image in the window: with a 1280-wide window and a 400-wide image, x
                // = (1280 - 400) / 2 = 440.
                var pos = new Vector2DF((Engine.WindowSize.X - winner.Size.X) / 2, (Engine.WindowSize.Y - winner.Size.Y) / 2);
                var color = new Color(255, 255, 255, 255);
                base.DrawSpriteAdditionally(
                pos, pos + new Vector2DF(winner.Size.X, 0),
                pos + new Vector2DF(winner.Size.X, winner.Size.Y), pos + new Vector2DF(0, winner.Size.Y),
                color, color, color, color,
                new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1),
                winner, AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 2);
            }
            else
            {
                var pos = new Vector2DF((Engine.WindowSize.X - loser.Size.X) / 2, (Engine.WindowSize.Y - loser.Size.Y) / 2);
                var color = new Color(255, 255, 255, 255);
                base.DrawSpriteAdditionally(
                pos, pos + new Vector2DF(loser.Size.X, 0),
                pos + new Vector2DF(loser.Size.X, loser.Size.Y), pos + new Vector2DF(0, loser.Size.Y),
                color, color, color, color,
                new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1),
                loser, AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 2);
            }
        }
    }

    /// <summary>
    /// メッセージマネージャ
    /// </summary>
    internal class MessageManager
    {
        private UILayer layer;
        /// <summary>
        /// Ordered oldest first; the list index decides each message's row on screen.
        /// </summary>
        private List<Message> messages = new List<Message>();
        public MessageManager(UILayer layer)
        {
            this.layer = layer;
        }

        public void Update()
        {
            // Each message lives for 120 updates; on the update where Time reaches 121 it is
            // vanished.
            foreach(var message in messages)
            {
                message.Time++;
                if(message.Time > 120)
                {
                    message.Vanish();
                }
            }
            // Dead messages are dropped from the list before restacking, so the survivors close
            // the gap.
            messages.RemoveAll(a => !a.IsAlive);
            for (int i = 0; i < messages.Count; i++)
            {
                // Rows are 40 px apart starting at (10,10); the third message sits at y=90.
                messages[i].Position = new Vector2DF(10, 10 + i * 40);
            }
        }

        public void AddMessages(List<thrts3.Command.FieldToViewCommand.MessageCommand> msgs)
        {
            foreach (var msg in msgs)
            {
                var m = new Message(msg);
                messages.Add(m);
                // Each message is also added to the UI layer, which draws and updates it; this
                // list only tracks lifetime and order.
                this.layer.AddObject(m);
            }
            // Keeps at most five. New messages are appended, so the excess at the end is vanished:
            // with four existing and three new, indices 5 and 6, the last two added, are removed.
            if (messages.Count > 5)
            {
                for(int i = 5; i < messages.Count; i++)
                {
                    messages[i].Vanish();
                }
                messages.RemoveRange(5, messages.Count - 5);
            }
            for (int i = 0; i < messages.Count; i++)
            {
                messages[i].Position = new Vector2DF(10, 10 + i * 40);
            }
        }

        /// <summary>
        /// Vanishes every tracked message and empties the list, leaving the manager ready for reuse
        /// with the same layer.
        /// </summary>
        public void Reset()
        {
            foreach (var msg in messages)
            {
                msg.Vanish();
            }
            messages.Clear();
        }
    }

    /// <summary>
    /// コマンドエフェクトを表示するオブジェクトの基底
    /// </summary>
    internal class Ping : TextureObject2D
    {
        /// <summary>
        /// Field-space position of the effect; OnUpdate converts it to minimap coordinates every
        /// frame.
        /// </summary>
        protected Vector3DF Pos = new Vector3DF();
        protected Vector2DF MinimapPos = new Vector2DF();
        private const float StartVelocity = 1.0f;

        /// <summary>
        /// Growth acceleration per frame while the ring is small, and also the floor for Velocity
        /// once it slows.
        /// </summary>
        private const float IncrementPerFrame = 0.1f;
        private const float DecrementPerFrame = 0.3f;
        private float Velocity = StartVelocity;
        /// <summary>
        /// Ring sprite used by DrawRing. ring2 below is the soft glow drawn at the centre; it is
        /// static, so every instance shares it and each constructor reloads it.
        /// </summary>
        protected Texture2D ring;
        static Texture2D ring2;
        private float scale;
        /// <summary>
        /// Frame counter advanced by each subclass's OnUpdate; it drives the pulse cycle and the
        /// subclass lifetime.
        /// </summary>
        internal int Time;
        private World world;
        public Ping(World world, Vector3DF position)
        {
            this.world = world;
            this.Pos = position;
            // The object's own colour is fully transparent; everything visible comes from the
            // additional draws.
            this.Color = new Color(0, 0, 0, 0);

            ring = Engine.Graphics.CreateTexture2D("thrts3/Effect/Texture/Ring06.png");
            ring2 = Engine.Graphics.CreateTexture2D("thrts3/Effect/Texture/Particle04_bokashi_hard.png");
        }

        /// <summary>
        /// Recomputes the minimap point each frame, so the effect follows changes in camera angle.
        /// Layer must be a UILayer, or the cast throws.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
            var row = world.Map.GridWidthCount;
            var col = world.Map.GridHeightCount;
            var layer = (UILayer)Layer;
            Helper.GetMinimapPositionWithFieldPosition(row, col, layer.CameraAngle, this.Pos, out MinimapPos);
            // The helper returns a point relative to the minimap; adding Define.MinimapPosition
            // gives screen coordinates.
            MinimapPos = MinimapPos + Define.MinimapPosition;
        }

        /// <summary>
        /// Draws a 1 px line between two points given relative to the minimap point. ev is the unit
        /// direction and nv its perpendicular; halving both makes the quad 0.5 px each side of the
        /// line and 0.5 px past each end.
        /// </summary>
        protected void DrawLineOnCenter(Vector2DF p0, Vector2DF p1)
        {
            p0 += MinimapPos;
            p1 += MinimapPos;
            var color = new Color(255, 255, 255, 255);
            var zeroUV = new Vector2DF();
            var vect = p1 - p0;
            var ev = vect;
            ev.Normalize();
            var nv = vect;

            nv.X = ev.Y;
            nv.Y = -ev.X;

            ev /= 2;
            nv /= 2;

            // A null texture with zero UVs draws a solid white quad.
            base.DrawSpriteAdditionally(
                p0 + nv - ev, p1 + nv + ev, p1 - nv + ev, p0 - nv - ev,
                color, color, color, color,
                zeroUV, zeroUV, zeroUV, zeroUV,
                null, AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 2);
        }

        /// <summary>
        /// Draws the ring texture as a square of half-width r centred on pos, so r works as the
        /// radius.
        /// </summary>
        protected void DrawRing(Vector2DF pos, float r, Color color)
        {
            base.DrawSpriteAdditionally(
                pos + new Vector2DF(-r, -r), pos + new Vector2DF(r, -r),
                pos + new Vector2DF(r, r), pos + new Vector2DF(-r, r),
                color, color, color, color,
                new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1),
                ring, AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 2);
        }

        protected void DrawRingEffect(Color color)
        {
            // Velocity rises by 0.1 per call while scale is under 12, then falls by 0.3. From a
            // reset, scale runs 1, 2.1, 3.3, 4.6, 6.0, 7.5, 9.1, 10.8, 12.6, then 14.5 and 16.1 as
            // velocity drops from 1.9.
            if(scale < 12)
            {
                scale += Velocity;
                Velocity += IncrementPerFrame;
            }
            else if(scale >= 12)
            {
                scale += Velocity;
                Velocity -= DecrementPerFrame;
            }
            // Velocity never drops below 0.1, so after slowing the ring keeps expanding by 0.1 per
            // call instead of shrinking.
            if(Velocity < IncrementPerFrame)
            {
                Velocity = IncrementPerFrame;
            }
            // Restarts the pulse whenever Time is a multiple of 40, after that call's growth has
            // already been applied.
            if(Time % 40 == 0)
            {
                this.scale = 0;
                Velocity = StartVelocity;
            }
            // The glow's alpha ramps with Time modulo 20: Time 10 gives 30 and Time 19 gives 57,
            // then it drops back to 0.
            var color2 = new Color(color.R, color.G, color.B, (byte)((Time % 20 / 20.0f) * 60));
            var size = 15;
            // The ring is drawn at the current scale, with the fixed 15 px glow square over the
            // same centre.
            DrawRing(MinimapPos, scale, color);
            base.DrawSpriteAdditionally(
                MinimapPos + new Vector2DF(-size, -size), MinimapPos + new Vector2DF(size, -size),
                MinimapPos + new Vector2DF(size, size), MinimapPos + new Vector2DF(-size, size),
                color2, color2, color2, color2,
                new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1),
                ring2, AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 2);
        }
    }

    /// <summary>
    /// 警戒効果音を鳴らすコマンドエフェクトを表示するオブジェクト
    /// </summary>
    internal class Alert : Ping
    {
        SoundSource se;
        public Alert(World world, Vector3DF position)
            : base(world, position)
        {
            se = Engine.Sound.CreateSoundSource("thrts3/SE/ALERT.wav", false);
        }

        /// <summary>
        /// The sound starts once, when the engine first starts the object, not at construction.
        /// </summary>
        protected override void OnStart()
        {
            Engine.Sound.Play(se);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // Time is checked before it is incremented, so vanish is called on the 121st update.
            if (Time == 120)
            {
                this.Vanish();
            }
            Time++;
        }

        protected override void OnDrawAdditionally()
        {
            DrawRingEffect(new Color(0, 255, 255, 60));
        }
    }

    /// <summary>
    /// 帰還効果音を鳴らすコマンドエフェクトを表示するオブジェクト
    /// </summary>
    internal class Retreat : Ping
    {
        SoundSource se;
        public Retreat(World world, Vector3DF position)
            : base(world, position)
        {
            se = Engine.Sound.CreateSoundSource("thrts3/SE/RETREAT.wav", false);
        }

        /// <summary>
        /// Same start-time sound playback as Alert, with a different clip.
        /// </summary>
        protected override void OnStart()
        {
            Engine.Sound.Play(se);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // Same 120-frame lifetime as Alert.
            if (Time == 120)
            {
                this.Vanish();
            }
            Time++;
        }

        protected override void OnDrawAdditionally()
        {
            // Yellow ring, in contrast to the cyan of Alert.
            DrawRingEffect(new Color(255, 255, 0, 60));
        }
    }

    /// <summary>
    /// 警報効果音を鳴らすコマンドエフェクトを表示するオブジェクト
    /// </summary>
    internal class Warning : Ping
    {
        SoundSource se;
         public Warning(World world,Vector3DF position)
            : base(world, position)
        {
            se = Engine.Sound.CreateSoundSource("thrts3/SE/WARNING.wav", false);
        }

        protected override void OnStart()
        {
            // Same start-time sound playback, with the warning clip.
            Engine.Sound.Play(se);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // Warnings live longer: vanish is called on the 181st update.
            if (Time == 180)
            {
                this.Vanish();
            }
            Time++;
        }

        protected override void OnDrawAdditionally()
        {
            // Red ring colour.
            DrawRingEffect(new Color(255, 0, 0, 60));
        }
    }

    /// <summary>
    /// ミニマップをレンダリングして表示するオブジェクト
    /// </summary>
    internal class Minimap : TextureObject2D
    {
        /// <summary>
        /// Two textures used alternately: SetData writes one and displays it, and the next call
        /// writes the other.
        /// </summary>
        Texture2D[] textures;
        Vector2DF[] viewingArea = new Vector2DF[4];
        /// <summary>
        /// Counts SetData calls; its parity selects the texture written next.
        /// </summary>
        int edited = 0;
        
        public Minimap()
        {
            textures = new Texture2D[2];
            textures[0] = Engine.Graphics.CreateEmptyTexture2D(Define.MinimapSize, Define.MinimapSize, TextureFormat.R8G8B8A8_UNORM);
            textures[1] = Engine.Graphics.CreateEmptyTexture2D(Define.MinimapSize, Define.MinimapSize, TextureFormat.R8G8B8A8_UNORM);
            
            // Before any data arrives, the untouched second texture is shown while the first call
            // writes into the first.
            this.Texture = textures[(edited + 1) % 2];
            this.Position = Define.MinimapPosition;
            // Centring the origin makes Position the minimap's centre and makes SetAngle rotate
            // around that centre.
            this.CenterPosition = new Vector2DF(this.Texture.Size.X / 2, this.Texture.Size.Y / 2);
            this.DrawingPriority = Parameters.PriorityBattleUI;
        }

        /// <summary>
        /// data must hold at least MinimapSize × MinimapSize × 4 bytes in the texture's RGBA8
        /// layout; an empty array throws at &amp;data[0].
        /// </summary>
        public unsafe void SetData(byte[] data)
        {
            TextureLockInfomation info = new TextureLockInfomation();
            // If the lock fails, nothing is copied, but the texture is still displayed and the
            // counter advanced, so the same buffer's earlier contents appear.
            if (textures[edited % 2].Lock(ref info))
            {
                fixed (byte* data_ptr_ = &data[0])
                {
                    var textureData = (byte*)info.Pixels.ToPointer();
                    var h = data_ptr_;
                    // Copies the whole image in one block from the pinned array; the pointer stays
                    // valid only inside the fixed block.
                    Unmanaged.CopyMemory((IntPtr)textureData, (IntPtr)h, Define.MinimapSize * Define.MinimapSize * 4);
                }

                textures[edited % 2].Unlock();
            }
            this.Texture = textures[edited % 2];
            edited++;
        }

        public void SetAngle(float angle)
        {
            this.Angle = angle;
        }

        /// <summary>
        /// Copies the first four points; area must have at least four entries.
        /// </summary>
        public void SetViewingArea(Vector2DF[] area)
        {
            for(int i = 0; i < 4; i++)
            {
                viewingArea[i] = area[i];
            }
        }

        protected override void OnDrawAdditionally()
        {
            var color = new Color(255, 255, 255, 255);
            var uv = new Vector2DF();
            // The corners are offsets from Position and get no rotation from Angle.
            var p0 = viewingArea[0] + this.Position;
            var p1 = viewingArea[1] + this.Position;
            var p2 = viewingArea[2] + this.Position;
            var p3 = viewingArea[3] + this.Position;
            Action<Vector2DF, Vector2DF> drawLine = (Vector2DF p0_, Vector2DF p1_) =>
            {
                var vect = p1_ - p0_;
                var ev = vect;
                ev.Normalize();
                var nv = vect;

                nv.X = ev.Y;
                nv.Y = -ev.X;

                ev /= 2;
                nv /= 2;

                this.DrawSpriteAdditionally(
                    p0_ + nv - ev, p1_ + nv + ev, p1_ - nv + ev, p0_ - nv - ev,
                    color, color, color, color,
                    uv, uv, uv, uv,
                    null, AlphaBlendMode.Normal, Parameters.PriorityBattleUI + 2);
            };
            // Edges go 0-1, 1-3, 3-2, 2-0, so points 0 and 3 are opposite corners: the four points
            // are read as two rows of two.
            drawLine(p0, p1);
            drawLine(p1, p3);
            drawLine(p3, p2);
            drawLine(p2, p0);
        }
    }
}
