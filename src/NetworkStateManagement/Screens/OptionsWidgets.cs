/*
 * Options-screen widgets: a passive info box, an on/off check box and an integer slider. Each
 * reports IsMouseOver and LongDesc, so a screen can show the description of whichever element is
 * under the mouse. Each frame the screen calls HandleInput, which reads the mouse (and, for the
 * slider, the keypad) from InputState, updates the widget's state and plays its sounds. Draw then
 * renders it, in white or black according to FCOptions.DarkBG, scaled by alpha. While Active,
 * values change only through input; SetValue applies only when Active is false.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace NetworkStateManagement.Screens
{
    /// <summary>
    /// A region that only tracks whether the mouse is over it; it draws nothing itself.
    /// </summary>
    class InfoBox : GuiElement
    {
        private Rectangle _location;

        public string LongDesc { get; protected set; }
        public bool IsMouseOver { get; protected set; }

        public InfoBox(Rectangle location, string description)
        {
            _location = location;
            LongDesc = description;
        }

        public void HandleInput(InputState input)
        {
            Point mousePos = new Point(input.CurrentMouseState.X, input.CurrentMouseState.Y);           
            IsMouseOver = _location.Contains(mousePos);
        }
    }
    class CheckBox : GuiElement
    {
        public bool Value { get; protected set; }
        public bool Active = false;
        private float yPos;
        Rectangle totalArea;
        Vector2 on, off;
        bool onHiglighted = false;
        bool offHighlighted = false;
        string title;
        public bool IsMouseOver { get; protected set; }
        public string LongDesc { get; protected set; }

        protected SoundEffect mouseOverSound;
        protected SoundEffect clickSound;

        public CheckBox(string title, string longDesc, float yPos, bool initialValue, SoundEffect mouseOverSound,
            SoundEffect clickSound)
        {
            this.mouseOverSound = mouseOverSound;
            this.clickSound = clickSound;

            this.title = title;
            LongDesc = longDesc;

            Value = initialValue;
            this.yPos = yPos;

            // Fixed hit box from x 650 to 1067, 30 px tall and centred on yPos; for example, yPos
            // 200 gives rows 185 to 215.
            totalArea = new Rectangle(650, (int)yPos - 15, 417, 30);

            // The two label centres are 50 px apart; a click within 30 px of a centre picks that
            // choice.
            on = new Vector2(780, yPos);
            off = new Vector2(830, yPos);

            Active = true;
        }

        /// <summary>
        /// set the value of this check box
        /// will only work if the check box is not active
        /// </summary>
        public void SetValue(bool value)
        {
            if (!Active)
                Value = value;
        }

        public void HandleInput(InputState input)
        {
            bool clicked = false;

            // Last frame's hover states are kept so the hover sound plays only when hover begins,
            // not on every frame it lasts.
            bool wasMouseOver = IsMouseOver;
            bool wasOnHighlighted = onHiglighted;
            bool wasOffHighlighted = offHighlighted;
            Vector2 m = new Vector2(input.CurrentMouseState.X, input.CurrentMouseState.Y);
            IsMouseOver = totalArea.Contains(new Point(input.CurrentMouseState.X, input.CurrentMouseState.Y));
            if (Active)
            {
                // Squared distances avoid a square root. The two 30 px circles overlap between x
                // 800 and 810; a click there sets true and then false, so Value ends false.
                onHiglighted = (on - m).LengthSquared() < 30 * 30;
                offHighlighted = (off - m).LengthSquared() < 30 * 30;               

                if (input.IsNewMouseClick(true))
                {
                    if (onHiglighted)
                    {
                        Value = true;
                        clickSound.Play();
                        clicked = true;
                    }
                    if (offHighlighted)
                    {
                        Value = false;
                        clickSound.Play();
                        clicked = true;
                    }
                }
            }

            // On a frame with a click, only the click sound plays.
            if (!clicked)
            {
                if ((IsMouseOver && !wasMouseOver) || (!wasOnHighlighted && onHiglighted) || (!wasOffHighlighted && offHighlighted))
                    mouseOverSound.Play();
            }
        }

        public void Draw(SpriteBatch spriteBatch, SpriteFont font, float alpha)
        {
            Color normalColor = (FCOptions.DarkBG ? Color.White : Color.Black) * alpha;
            // Despite its name, hilightColor is the dimmed, half-alpha colour for parts that are
            // neither hovered nor chosen.
            Color hilightColor = (FCOptions.DarkBG ? Color.White : Color.Black) * (0.5f * alpha);

            // The title is right-aligned to x 725 and centred vertically on yPos; it dims when the
            // mouse is off the box.
            spriteBatch.DrawString(font, title, new Vector2(725 - font.MeasureString(title).X, yPos - font.MeasureString(title).Y / 2), IsMouseOver ? normalColor : hilightColor);

            // Each label is drawn at full strength when hovered or when it matches Value.
            spriteBatch.DrawString(font, "on", on - font.MeasureString("on") / 2, onHiglighted ? normalColor : (Value ? normalColor : hilightColor));
            spriteBatch.DrawString(font, "off", off - font.MeasureString("off") / 2, offHighlighted ? normalColor : (Value ? hilightColor : normalColor));
        }
    }

    /// <summary>
    /// An integer chooser between minVal and maxVal. The value can be dragged along the bar or
    /// typed into the box with the keypad.
    /// </summary>
    class Slider : GuiElement
    {
        /// <summary>
        /// Each key's index equals its digit, so the loop index is added directly as the typed
        /// digit.
        /// </summary>
        private static readonly Keys[] numKeys = { Keys.NumPad0, Keys.NumPad1, Keys.NumPad2, Keys.NumPad3, Keys.NumPad4, Keys.NumPad5, Keys.NumPad6, Keys.NumPad7, Keys.NumPad8, Keys.NumPad9};

        public int Value { get; protected set; }
        public bool IsMouseOver { get; protected set; }
        private Texture2D bar;
        private Texture2D indicator;
        private Texture2D dot;

        /// <summary>
        /// if true, active anre slider is being changed
        /// </summary>
        public bool IsBeingChanged { get; protected set; }

        /// <summary>
        /// if false, the slider ignores input
        /// </summary>
        public bool Active = false;
        private Vector2 indicatorCenter;

        private int minVal;
        private int maxVal;

        private Vector2 textPos;
        private Rectangle sliderRect;
        private Rectangle valueBox;
        private Rectangle fullArea;

        /// <summary>
        /// textValue holds the digits typed while valueSelected is set. While valueHighlighted is
        /// set, the box still shows the old value and the next digit replaces it.
        /// </summary>
        private int textValue;
        private bool valueSelected;
        private bool valueHighlighted;

        private string title;
        public string LongDesc { get; protected set; }

        protected SoundEffect mouseOverSound;
        protected SoundEffect clickSound;

        public Slider(string title, string longDesc, Rectangle location, Texture2D bar, Texture2D dot, Texture2D marker, int minVal, int maxVal, int initialVal,
            SoundEffect mouseOverSound, SoundEffect clickSound)
        {
            this.mouseOverSound = mouseOverSound;
            this.clickSound = clickSound;

            Value = initialVal;

            this.minVal = minVal;
            this.maxVal = maxVal;

            this.bar = bar;
            this.dot = dot;
            LongDesc = longDesc;

            indicator = marker;
            indicatorCenter = new Vector2(marker.Width, marker.Height) / 2;

            this.title = title;

            // For a location of (100, 0, 300, 20), the bar covers x 120 to 340 and the value box
            // covers x 360 to 400. The title is right-aligned to the location's left edge.
            sliderRect = new Rectangle(location.Left + 20, location.Top, location.Width - 80, location.Height);
            valueBox = new Rectangle(location.Right - 40, location.Top, 40, location.Height);
            textPos = new Vector2(location.Left, location.Center.Y);

            fullArea = location;
            Active = true;
        }

        /// <summary>
        /// set the value of this slider
        /// will only work if the slider is not active
        /// </summary>
        public void SetValue(int value)
        {
            if (!Active)
                Value = Math.Max(minVal, Math.Min(maxVal, value));
        }

        public void HandleInput(InputState input)
        {
            Point mousePos = new Point(input.CurrentMouseState.X, input.CurrentMouseState.Y);
            
            bool wasMouseOver = IsMouseOver;
            // Hover stays on while dragging or typing, even after the mouse leaves the area.
            IsMouseOver = IsBeingChanged || valueSelected || fullArea.Contains(mousePos);
                
           
            if (Active)
            {
                // A click in the value box starts typing from the current Value. Any other click
                // ends typing without applying the typed digits; a click on the bar also starts a
                // drag.
                if (input.IsNewMouseClick(true))
                {
                    if (valueBox.Contains(mousePos))
                    {
                        valueSelected = true;
                        valueHighlighted = true;
                        textValue = Value;
                        clickSound.Play();
                        // Treating the mouse as already over the slider stops the hover sound from
                        // joining the click sound on this frame.
                        wasMouseOver = IsMouseOver;
                    }
                    else
                    {
                        if (sliderRect.Contains(mousePos))
                        {
                            IsBeingChanged = true;
                            clickSound.Play();
                            wasMouseOver = IsMouseOver;
                        }

                        Value = Math.Max(minVal, Math.Min(maxVal, Value));
                        valueSelected = false;

                    }
                }

                // The mouse x maps linearly onto the range, rounded and clamped. For example, with
                // range 0 to 10, a 200 px bar and the mouse 73 px in, 73/200*10 = 3.65 rounds to
                // 4.
                if (input.CurrentMouseState.LeftButton == ButtonState.Pressed && IsBeingChanged)
                {
                    Value = (int)Math.Round((float)(mousePos.X - sliderRect.Left) / sliderRect.Width * (maxVal - minVal)) + minVal;
                    Value = Math.Max(minVal, Math.Min(maxVal, Value));
                }
                else
                {
                    // Releasing the button ends the drag, so the bar follows the mouse only while
                    // the button is held.
                    IsBeingChanged = false;
                }

                if (valueSelected)
                {
                    PlayerIndex throwaway;

                    for (int i = 0; i < numKeys.Length; i++)
                    {
                        if (input.IsNewKeyPress(numKeys[i], null, out throwaway))
                        {
                            // The first digit replaces the shown value instead of appending to it.
                            if (valueHighlighted)
                            {
                                textValue = 0;
                                valueHighlighted = false;
                            }

                            textValue = textValue * 10 + i;
                        }
                    }

                    if (input.IsNewKeyPress(Keys.Back, null, out throwaway))
                    {
                        // Backspace drops the last digit; while the old value is still
                        // highlighted, it clears the box to 0.
                        if (valueHighlighted)
                        {
                            textValue = 0;
                        }

                        textValue = textValue / 10;
                    }

                    if (input.IsNewKeyPress(Keys.Enter, null, out throwaway))
                    {
                        valueSelected = false;
                        valueHighlighted = false;
                        // Enter applies the typed number clamped to the range; typing 75 with
                        // range 1 to 50 gives 50.
                        Value = Math.Max(minVal, Math.Min(maxVal, textValue));
                    }
                }

                if (!wasMouseOver && IsMouseOver)
                    mouseOverSound.Play();
            }
        }

        public void Draw(SpriteBatch spriteBatch, SpriteFont font, float alpha)
        {
            // Both branches give the same base colour; only the alpha differs, full when hovered
            // and half otherwise.
            Color color = ((IsMouseOver ? FCOptions.DarkBG ? Color.White : Color.Black : FCOptions.DarkBG ? Color.White : Color.Black)
                * ((IsMouseOver ? 1f : .5f) * alpha));

            Vector2 sizeOfText = font.MeasureString(title);
            spriteBatch.DrawString(font, title, textPos - new Vector2(sizeOfText.X, sizeOfText.Y / 2), color);

            // The title width is known only once the font measures it here, so the first Draw
            // widens fullArea leftward to include the title. Before that first Draw, hovering over
            // the title does not count.
            if (!addedTextToFullArea)
            {
                fullArea.Width += (int)sizeOfText.X;
                fullArea.X -= (int)sizeOfText.X;
                addedTextToFullArea = true;
            }

            spriteBatch.Draw(bar, sliderRect, color);
            // The indicator sits at the clamped value's fraction of the bar width, centred
            // vertically. For example, value 4 in 0 to 10 on a 200 px bar is 80 px from the left.
            Vector2 ind = new Vector2(sliderRect.Left + (((float)Math.Max(minVal, Math.Min(maxVal, Value)) - minVal)/(maxVal - minVal)) * sliderRect.Width, sliderRect.Center.Y);
            spriteBatch.Draw(indicator, ind - indicatorCenter, color);

            // A faint fill marks that the next digit will replace the shown value.
            if (valueHighlighted)
                spriteBatch.Draw(dot, valueBox, (FCOptions.DarkBG ? Color.White : Color.Black) * .2f);

            global::Influence.Util.DrawRect(spriteBatch, dot, valueBox, 2, valueSelected ? Color.White : color);

            // The value text is inset 5 px and centred vertically using the font's line spacing.
            spriteBatch.DrawString(font, GetValueString(Value), new Vector2(valueBox.X + 5, valueBox.Center.Y - font.LineSpacing / 2), valueSelected ? Color.White : color);
        }

        private bool addedTextToFullArea = false;

        /// <summary>
        /// While typing, the box shows the digits typed so far instead of Value.
        /// </summary>
        protected virtual String GetValueString(int value)
        {
            if (valueSelected)
                return textValue.ToString();

            return value.ToString();
        }

        /// <summary>
        /// Subtracts half the measured size so the text's centre lands on pos.
        /// </summary>
        public static void DrawCenteredText(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 pos, Color color)
        {
            Vector2 halfSize = font.MeasureString(text) / 2;
            spriteBatch.DrawString(font, text, pos - halfSize, color);
        }
    }
}
