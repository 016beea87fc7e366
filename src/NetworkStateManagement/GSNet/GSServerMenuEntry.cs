using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NetworkStateManagement.Screens;

namespace NetworkStateManagement.GSNet
{
    /// <summary>
    /// A custom menu entry for a server in the list of available servers.
    /// </summary>
    class GSServerMenuEntry : MenuEntry
    {
        #region Fields

        // Controls the smoothish independent movement of the menu
        float value;

        #endregion // Fields

        #region Properties

        public GSServer Server
        {
            get;
            private set;
        }

        #endregion // Properties

        #region Initialization
        #endregion // Initialization

        #region Update and Draw

        /// <summary>
        /// The entry's base text is the server name captured at construction; later changes to the
        /// name are drawn from Server.Name but not passed to the base.
        /// </summary>
        public GSServerMenuEntry(GSServer server)
            : base(server.Name)
        {
            Server = server;
        }

        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public void Draw(MenuScreen screen, float y, int distanceFromSelected, float maxAlpha, GameTime gameTime)
        {
            // Fade the entry according to its distance from the selected entry.
            value = 0.85f * value + 0.15f * (1f - 0.2f * Math.Min(distanceFromSelected, 4));

            // value moves 15% of the way toward its target each frame, with targets 1.0, 0.8, 0.6,
            // 0.4, 0.2 for distances 0 to 4 and beyond; dark backgrounds use it as brightness,
            // light ones invert it.
            Vector3 vColor = FCOptions.DarkBG ?
                new Vector3(value) :
                new Vector3(1f - value);

            Color color = new Color(vColor);
            
            // Pulsate the size of the selected menu entry.
            double time = gameTime.TotalGameTime.TotalSeconds;
            // Squaring the sine keeps the pulse in 0..1 so the text only grows; with selectionFade
            // at 1 the peak scale is 1.025.
            float pulsate = (float)Math.Sin((time - this.selectedTime) * 3);
            pulsate *= pulsate;

            float scale = 1 + pulsate * 0.025f * this.selectionFade;

            // Modify the alpha to fade text out during transitions.
            color = new Color(
                color.R, color.G, color.B,
                (int)Math.Min(screen.TransitionAlpha, 255 * maxAlpha));

            // Draw the server's name and some info
            ScreenManager manager = screen.ScreenManager;
            SpriteBatch spriteBatch = manager.SpriteBatch;
            SpriteFont font = manager.Font;
            SpriteFont smallFont = manager.SmallFont;

            //Server name
            spriteBatch.DrawString(
                font,
                Server.Name,
                new Vector2(94, y),
                color,
                0f,
                //origin is mid left
                new Vector2(
                    0,
                    font.MeasureString(Server.Name).Y / 2
                ),
                scale,
                SpriteEffects.None,
                0.0f);

            //Player count
            {
                // Shown as players over capacity, e.g. "3/8".
                var text = Server.NumPlayers + "/" + Server.MaxPlayers;
                DrawCenteredText(spriteBatch, smallFont, text, new Vector2(340, y), color);
            }

            //Ego count
            DrawCenteredText(spriteBatch, smallFont, Server.EgoCount.ToString(), new Vector2(530, y), color);

            //Team play
            DrawCenteredText(spriteBatch, smallFont, (Server.TeamPlay ? "yes" : "no"), new Vector2(630, y), color);

            //Respawn on kill
            DrawCenteredText(spriteBatch, smallFont, (Server.Respawn ? "yes" : "no"), new Vector2(750, y), color);

            //AI level
            DrawCenteredText(spriteBatch, smallFont, Server.AILevel.ToString(), new Vector2(855, y), color);

            //Neutrals
            DrawCenteredText(spriteBatch, smallFont, Server.NeutralCount.ToString(), new Vector2(955, y), color);





            //Dividers
            {
                // Dividers sit between the settings columns, at x positions chosen between the
                // neighbouring column centres.
                var text = "|";
                DrawCenteredText(spriteBatch, smallFont, text, new Vector2(567, y), color);
                DrawCenteredText(spriteBatch, smallFont, text, new Vector2(693, y), color);
                DrawCenteredText(spriteBatch, smallFont, text, new Vector2(805, y), color);
                DrawCenteredText(spriteBatch, smallFont, text, new Vector2(905, y), color);
            }


            // The bounding box spans the full 1066-pixel row width and one small-font line height
            // centred on y, whatever font the name was drawn with.
            lastKnownBBox = new Rectangle(
                0,
                (int)y - smallFont.LineSpacing / 2,
                1066,
                smallFont.LineSpacing
            );
        }

        /// <summary>
        /// Centres the string on v by subtracting half its measured size.
        /// </summary>
        void DrawCenteredText(SpriteBatch spriteBatch, SpriteFont spriteFont, string s, Vector2 v, Color c)
        {
            var size = spriteFont.MeasureString(s);
            spriteBatch.DrawString(spriteFont, s, v - size / 2, c);
        }

        #endregion // Update and Draw
    }
}
