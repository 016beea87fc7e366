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
    /// Helper class represents a single entry in the main menu. It draws the
    /// entry text string, fading it by its distance from the selected entry,
    /// optionally with a custom font and color.
    /// </summary>
    class MainMenuEntry : MenuEntry
    {
        // Track the selection fade value
        private float value;
        public SpriteFont CustomFont;


        //Be able to one off change the color of things...
        public Color CustomColor;

        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MainMenuEntry(string text) : base(text)
        {
            CustomColor = Color.Black;
        }



        /// <summary>
        /// Draws the menu entry.
        /// </summary>
        public void Draw(MenuScreen screen, Vector2 position,
                        int distanceFromSelected, GameTime gameTime)
        {
            // Eases the fade value 15% of the way toward its target each frame. The target is 1 -
            // 0.2 * min(d, 4) with a distance of 1 treated as 2, so the selected entry heads to
            // 1.0 and every other entry to 0.6 down to 0.2.
            value = .85f * value + .15f * (1 - .2f * Math.Min(distanceFromSelected != 1 ? distanceFromSelected : 2, 4));
            // On a dark background a higher fade value gives brighter gray, and on a light one
            // darker gray, so the selected entry always stands out most.
            Vector3 a = new Vector3(FCOptions.DarkBG ? value : 1f - value);
            Color color = new Color(a);
            if (CustomColor != Color.Black)
            {
                // Black marks no custom color. A custom color is scaled by (1 - value), so it
                // fades instead of brightening when selected.
                color = CustomColor * (1 - value);
            }

            // Pulsate the size of the selected menu entry.
            double time = gameTime.TotalGameTime.TotalSeconds;
            // Sin squared gives a pulse that stays between 0 and 1 and repeats every pi/3 seconds.
            float pulsate = (float)Math.Sin((time - selectedTime) * 3);
            pulsate *= pulsate;

            // Grows the text by at most 2.5%, and only as far as selectionFade allows.
            float scale = 1 + pulsate * 0.025f * selectionFade;

            // Modify the alpha to fade text out during transitions.
            color *= screen.TransitionAlpha / 255f;

            // Get the font
            ScreenManager smgr = screen.ScreenManager;
            SpriteBatch spriteBatch = smgr.SpriteBatch;
            SpriteFont font = (CustomFont != null) ? CustomFont : smgr.Font;

            // Draw text, centered on the middle of each line.
            Vector2 size = font.MeasureString(text) / 2;
            spriteBatch.DrawString(font, text, position, color, 0, size, scale, SpriteEffects.None, 0);

            Vector2 size2 = font.MeasureString(text);
            // The text is drawn with its half-size as origin, so subtracting the half-size gives
            // the top-left corner of the unscaled box used for hit testing.
            Vector2 pos2 = position - size;

            //bounding box...
            lastKnownBBox = new Rectangle((int)pos2.X, (int)pos2.Y, (int)size2.X, (int)size2.Y);
        }
    }
}
