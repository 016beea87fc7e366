using System;
using Microsoft.Xna.Framework;

namespace NetworkStateManagement
{
    /// <summary>
    /// One entry of a MenuScreen. Subclasses draw it and record where in lastKnownBBox, which
    /// the menu uses to tell whether the mouse is over the entry.
    /// </summary>
    class MenuEntry
    {
        protected string text;

        /// <summary>
        /// Seconds of game time at which the entry last became selected.
        /// </summary>
        protected double selectedTime;

        /// <summary>
        /// Rises from 0 to 1 while the entry is selected and falls back when it is not.
        /// </summary>
        protected float selectionFade;

        /// <summary>
        /// Where the entry was last drawn, in the game viewport.
        /// </summary>
        protected Rectangle lastKnownBBox;

        public event EventHandler<PlayerIndexEventArgs> Selected;

        public MenuEntry(string text)
        {
            this.text = text;
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        internal void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        internal void Update(bool isSelected, GameTime gameTime)
        {
            if (isSelected && selectionFade == 0)
                selectedTime = gameTime.TotalGameTime.TotalSeconds;
            // A quarter of a second to fade fully in or out.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;
            selectionFade = MathHelper.Clamp(selectionFade + (isSelected ? fadeSpeed : -fadeSpeed), 0, 1);
        }

        public bool IsMouseOver(InputState input)
        {
            return lastKnownBBox.Contains(input.CurrentMouseState.X, input.CurrentMouseState.Y);
        }

        public int GetHeight(MenuScreen screen)
        {
            return screen.ScreenManager.Font.LineSpacing;
        }
    }
}
