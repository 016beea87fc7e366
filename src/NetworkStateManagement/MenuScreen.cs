// Skeleton
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace NetworkStateManagement
{
    internal abstract class MenuScreen : GameScreen
    {
        List<MenuEntry> menuEntries = new List<MenuEntry>();

        public MenuScreen(string menuTitle) { MenuTitle = menuTitle; }

        protected IList<MenuEntry> MenuEntries { get { return menuEntries; } }
        protected int SelectedEntry { get; private set; }
        protected string MenuTitle { get; set; }
        protected bool CanSelectNone { get; set; }
        protected bool ReCheckMousePosition { get; set; }

        protected virtual void OnCancel(PlayerIndex playerIndex) { ExitScreen(); }

        protected void OnCancel(object sender, PlayerIndexEventArgs e) { OnCancel(e.PlayerIndex); }
    }
}
