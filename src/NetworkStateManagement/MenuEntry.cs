// Skeleton
using System;
using Microsoft.Xna.Framework;

namespace NetworkStateManagement
{
    internal class MenuEntry
    {
        protected string text;
        protected double selectedTime;
        protected float selectionFade;
        protected Rectangle lastKnownBBox;

        public MenuEntry(string text) { this.text = text; }

        public string Text { get { return text; } set { text = value; } }

        public event EventHandler<PlayerIndexEventArgs> Selected;

        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null) Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        public bool IsMouseOver(InputState input) { return lastKnownBBox.Contains(input.CurrentMouseState.X, input.CurrentMouseState.Y); }

        public virtual int GetHeight(MenuScreen screen) { return screen.ScreenManager.Font.LineSpacing; }
    }
}
