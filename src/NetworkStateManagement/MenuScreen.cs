using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace NetworkStateManagement
{
    /// <summary>
    /// A screen with a list of entries, chosen with the mouse (hover highlights, a click
    /// selects), or with up, down and enter; escape cancels. Subclasses draw the entries.
    /// </summary>
    abstract class MenuScreen : GameScreen
    {
        readonly List<MenuEntry> menuEntries = new List<MenuEntry>();
        bool mouseChecked;

        public MenuScreen(string menuTitle)
        {
            MenuTitle = menuTitle;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        /// <summary>
        /// The highlighted entry, or -1 for none.
        /// </summary>
        protected int SelectedEntry { get; private set; }

        protected string MenuTitle { get; set; }

        /// <summary>
        /// When set, the mouse over no entry highlights none; otherwise the last highlighted entry
        /// stays.
        /// </summary>
        protected bool CanSelectNone { get; set; }

        /// <summary>
        /// Asks for the mouse to be tested against the entries on the next input even when it has
        /// not moved (for entries that move under it).
        /// </summary>
        protected bool ReCheckMousePosition { get; set; }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;
            int mouseOver = -1;
            for (int i = 0; i < menuEntries.Count && mouseOver < 0; i++)
                if (menuEntries[i].IsMouseOver(input))
                    mouseOver = i;

            // A still mouse leaves the keyboard's choice alone.
            bool moved = input.CurrentMouseState.X != input.LastMouseState.X ||
                         input.CurrentMouseState.Y != input.LastMouseState.Y;
            if ((moved || ReCheckMousePosition || !mouseChecked) && mouseOver != SelectedEntry &&
                (mouseOver >= 0 || CanSelectNone))
            {
                if (mouseOver >= 0)
                    ScreenManager.MouseOverSound.Play();
                SelectedEntry = mouseOver;
            }
            mouseChecked = true;
            ReCheckMousePosition = false;

            if (input.IsMenuUp(ControllingPlayer))
                SelectedEntry = SelectedEntry <= 0 ? menuEntries.Count - 1 : SelectedEntry - 1;
            if (input.IsMenuDown(ControllingPlayer))
                SelectedEntry = SelectedEntry >= menuEntries.Count - 1 ? 0 : SelectedEntry + 1;

            if (input.IsNewMouseClick(true))
            {
                if (mouseOver >= 0)
                    OnSelectEntry(mouseOver, ControllingPlayer ?? PlayerIndex.One);
            }
            else if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                if (SelectedEntry >= 0 && SelectedEntry < menuEntries.Count)
                    OnSelectEntry(SelectedEntry, playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            ScreenManager.ClickSound.Play();
            menuEntries[entryIndex].OnSelectEntry(playerIndex);
        }

        /// <summary>
        /// Escape, or an entry wired to OnCancel: closes the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }

        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            for (int i = 0; i < menuEntries.Count; i++)
                menuEntries[i].Update(IsActive && i == SelectedEntry, gameTime);
        }
    }
}
