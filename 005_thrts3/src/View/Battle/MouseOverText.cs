/*
 * Shows a tooltip beside the mouse once the pointer has rested on a button or a field object for a
 * number of updates. Each update advances three button hover counters and one object hover
 * counter, and all of them restart when the mouse moves. On draw, every text whose counter has
 * reached its threshold is gathered into one list. That list is drawn upward from the cursor over
 * a translucent black box.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ace;

namespace thrts3.View.Battle
{
    class MouseOverText : TextureObject2D
    {
        Font font;
        UIInformation UI;

        List<ButtonText> buttonTexts = new List<ButtonText>();
        ObjectText objectText;
        public MouseOverText(UIInformation ui)
        {
            UI = ui;
            font = CommonResource.BattleUIFont;
            // Text is drawn at this priority + 1 and the backing box at this priority, which keeps
            // the text above its box.
            DrawingPriority = 150;
            buttonTexts.Add(new AlertButtonText(   ui, new ColorText("アラートボタン",       new Color(255,255,255,255))));
            buttonTexts.Add(new RetreatButtonText( ui, new ColorText("撤退指示ボタン",       new Color(255,255,255,255))));
            buttonTexts.Add(new CardButtonText(    ui, new ColorText("カードボタン",         new Color(255,255,255,255))));
            objectText = new ObjectText(UI);
        }

        protected override void OnUpdate()
        {
            foreach(var buttonText in buttonTexts)
            {
                buttonText.OnUpdate();
            }
            objectText.OnUpdate();
        }

        protected override void OnDrawAdditionally()
        {
            ColorTextLine texts = new ColorTextLine();
            foreach (var text in buttonTexts)
            {
                if (text.isShowText)
                {
                   // Each text is inserted at the front, and DrawTextAndBack stacks lines upward
                   // from the cursor. Together these make lines read top to bottom in the order
                   // they were added: alert, retreat, card, then the object lines.
                   texts.Insert(0, text.text);
                }
            }

            if(objectText.isShowText)
            {
                 foreach (var t in objectText.colorTexts)
                 {
                     texts.Insert(0, new ColorText(t.Text, t.Color));
                 }
            }
                

            // The block starts 16 pixels right of the cursor, with its bottom edge at the cursor's
            // Y.
            DrawTextAndBack(new Vector2DF(UI.mouseX, UI.mouseY) + new Vector2DF(16, 0), texts);
        }

        void DrawTextAndBack(Vector2DF pos, ColorTextLine texts)
        {
            texts.ToList();
            int max_x = 0;
            // Line height is the Y size of a single space measured vertically. The box height is
            // that value times the line count.
            var tex_size = font.CalcTextureSize(" ", WritingDirection.Vertical);
            int y = tex_size.Y;

            int max_y = y *texts.ToList().Count;
            
            foreach (ColorText text in texts)
            {
                int x = font.CalcTextureSize(text.Text).X;
                if (x > max_x) max_x = x;
            }

            // Each line moves pos up by one line before it is drawn. After the loop, pos marks the
            // top-left of the text block, which the box below uses as its top.
            foreach (var t in texts.Select((v, i) => new { v, i }))
            {
                ace.Color c = new ace.Color(t.v.Color.R, t.v.Color.G, t.v.Color.B, t.v.Color.A);
                pos -= new Vector2DF(0, y);
                DrawTextAdditionally(pos, c, font, t.v.Text, drawingPriority: this.DrawingPriority + 1);
            }

            {
                // With no lines, max_y is 0 and the box has zero height.
                ace.Color color = new ace.Color(0, 0, 0, 200);
                {
                    int margin = 4;
                    this.DrawSpriteAdditionally(
                        pos + new Vector2DF(-margin, 0),
                        pos + new Vector2DF(max_x + margin, 0),
                        pos + new Vector2DF(max_x + margin, max_y),
                        pos + new Vector2DF(-margin, max_y),
                        color, color, color, color,
                        new Vector2DF(0, 0), new Vector2DF(1, 0), new Vector2DF(1, 1), new Vector2DF(0, 1), drawingPriority: this.DrawingPriority
                    );
                }
            }
           
        }
    }


    /// <summary>
    /// Hover timer and text list for whatever field object is under the mouse.
    /// </summary>
    class ObjectText
    {
        UIInformation UI;
        Vector2DF prevMousePos;
        int count = 0;
        const int showCount = 20;
        int prevObjectID = -1;

        
        

        public ObjectText(UIInformation ui)
        {
            UI = ui;
            colorTexts = new ColorTextLine();
            prevMousePos = new Vector2DF(UI.mouseX, UI.mouseY);
        }

        public virtual void OnUpdate()
        {
            this.colorTexts = new ColorTextLine();

            // The counter increments only while both the hovered object ID and the mouse position
            // stay the same from one update to the next. A change in either sets it back to 0.
            if (prevObjectID != UI.OnMouseObjectID)
            {
                count = 0;
            }
            else if (prevObjectID == UI.OnMouseObjectID)
            {
                count += 1;
            }
            prevObjectID = UI.OnMouseObjectID;

            if (prevMousePos != new Vector2DF(UI.mouseX, UI.mouseY))
            {
                count = 0;
            }
            prevMousePos = new Vector2DF(UI.mouseX, UI.mouseY);

            // The text appears after showCount (20) such updates. The list is rebuilt on every
            // update, so it is empty while hidden.
            if(this.count >= showCount)
            {
                if (UI.OnMouseObjectName != null)
                {
                    this.colorTexts.Add(UI.OnMouseObjectName);
                }
                if (UI.OnMouseTexts != null)
                {
                    // Splits on newlines and drops empty pieces, so blank lines produce no
                    // entries.
                    this.colorTexts.AddRange(UI.OnMouseTexts.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
                }
                if (UI.PlayerName != null && UI.Team != -1)
                {
                    // Skipped when Team is -1. Otherwise the team number is shown 1-based (team 0
                    // appears as 1), and Team also indexes Config.TeamColors.
                    this.colorTexts.Add(new ColorText(UI.PlayerName + " (チーム" + (UI.Team + 1) + ")" + "\n", Config.TeamColors[UI.Team]));
                }
                this.isShowText = true;
            }
            else
            {
                this.isShowText = false;
            }
        }
        public ColorTextLine colorTexts { get; private set; }

        public bool isShowText { get; private set; }
    }

    /// <summary>
    /// Base hover timer for a button tooltip; each subclass counts updates while its own button is
    /// hovered.
    /// </summary>
    class ButtonText
    {
        protected const int showCount = 20;
        protected UIInformation UI;
        protected int count;
        protected Vector2DF prevMousePos;

        protected ButtonText(UIInformation ui, ColorText ct)
        {
            UI = ui;
            text = ct;

            // Starting at showCount means a mouse already resting over the button reaches 21 on
            // the first update, so the text shows at once. A mouse move resets the count, which
            // then climbs from 1.
            count = showCount;
            prevMousePos = new Vector2DF(UI.mouseX, UI.mouseY);
        }

        public virtual void OnUpdate()
        {
            // Any mouse movement restarts the count before the subclass adds its own hover check.
            if (prevMousePos != new Vector2DF(UI.mouseX, UI.mouseY))
            {
                count = 0;
            }
            prevMousePos = new Vector2DF(UI.mouseX, UI.mouseY);
        }

        public ColorText text { get; protected set; }

        public bool isShowText { get; protected set; }
    }

    class AlertButtonText : ButtonText
    {
        public AlertButtonText(UIInformation ui, ColorText ct) : base(ui, ct) { }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Counts consecutive updates over the alert button, and leaving the button resets the
            // count to 0. The text shows once showCount updates pass without the mouse moving or
            // leaving.
            if (UI.IsOnAlertButton)
            {
                count++;
            }
            else
            {
                count = 0;
            }

            if (count >= showCount)
            {
                this.isShowText = true;
            }
            else
            {
                this.isShowText = false;
            }

        }
    }
    class RetreatButtonText : ButtonText
    {
        public RetreatButtonText(UIInformation ui, ColorText ct) : base(ui, ct) { }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Same counting as the alert button, keyed to the retreat button flag.
            if (UI.IsOnRetreatButton)
            {
                count++;
            }
            else
            {
                count = 0;
            }

            if (count >= showCount)
            {
                this.isShowText = true;
            }
            else
            {
                this.isShowText = false;
            }
        }
    }
    class CardButtonText : ButtonText
    {
        public CardButtonText(UIInformation ui, ColorText ct) : base(ui, ct) { }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Same counting as the alert button, keyed to the card button flag.
            if (UI.IsOnCardButton)
            {
                count++;
            }
            else
            {
                count = 0;
            }

            if (count >= showCount)
            {
                this.isShowText = true;
            }
            else
            {
                this.isShowText = false;
            }
        }
    }
}
