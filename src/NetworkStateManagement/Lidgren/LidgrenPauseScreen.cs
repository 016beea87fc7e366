/*
 * A pause popup whose entries depend on the session. With no session it offers resume, reset and
 * menu; a host gets resume, lobby and menu; a client gets resume and menu. Reset raises an event
 * for the owner to handle. Lobby tells every peer to move and reloads the staging screens. Menu
 * ends or leaves the session and unwinds the screen stack. Draw blurs the scene behind and lays
 * out the entries in a centred column.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Lidgren.Network;
using NetworkStateManagement.Influence;
using NetworkStateManagement.Screens;

namespace NetworkStateManagement.Lidgren
{
    class LidgrenPauseScreen : MenuScreen
    {
        /// <summary>
        /// Null means an offline game, which selects the offline menu layout.
        /// </summary>
        AbstractNetworkLayer networkSession;
        Texture2D grid, gridB;
        NetworkStateManagement.Influence.GameSettings settings;

        public event EventHandler<EventArgs> Reset;

        public LidgrenPauseScreen(AbstractNetworkLayer networkSession, GameSettings settings)
            : base("")
        {
            // remember who we are...
            this.networkSession = networkSession;
            this.settings = settings;
            IsPopup = true;

            // ...and build the menu.
            MainMenuEntry resumeGameMenuEntry = new MainMenuEntry("resume");
            // Resume is always entry 0, which HandleInput relies on.
            resumeGameMenuEntry.Selected += OnCancel;
            MenuEntries.Add(resumeGameMenuEntry);

            if (networkSession == null)
            {
                MainMenuEntry resetMenuEntry = new MainMenuEntry("reset");
                resetMenuEntry.Selected += resetMenuEntry_Selected;
                MenuEntries.Add(resetMenuEntry);
                MainMenuEntry quitMenuEntry = new MainMenuEntry("menu");
                quitMenuEntry.Selected += QuitGameMenuEntrySelected;
                MenuEntries.Add(quitMenuEntry);
            }
            else
            {
                // Only the host can send everyone back to the lobby.
                if (networkSession.IsHost)
                {
                    MainMenuEntry returnToLobbyMenuEntry;
                    returnToLobbyMenuEntry = new MainMenuEntry("lobby");
                    returnToLobbyMenuEntry.Selected += ReturnToLobbyMenuEntrySelected;
                    MenuEntries.Add(returnToLobbyMenuEntry);
                }
                MainMenuEntry quitSessionMenuEntry;
                quitSessionMenuEntry = new MainMenuEntry("menu");
                quitSessionMenuEntry.Selected += LeaveSessionMenuEntrySelected;
                MenuEntries.Add(quitSessionMenuEntry);
            }
        }

        void resetMenuEntry_Selected(object sender, PlayerIndexEventArgs e)
        {
            // With no subscriber, choosing reset does nothing and the screen stays open.
            if(Reset != null)
            {
                Reset(this, new EventArgs());
                ExitScreen();
            }
        }


        public override void LoadContent()
        {
            grid = ScreenManager.Game.Content.Load<Texture2D>("grid_wide");
            gridB = ScreenManager.Game.Content.Load<Texture2D>("grid_wideB");
            base.LoadContent();
        }


        void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Replaces the screens with a fresh background, main menu and colour picker.
            LoadingScreen.Load(ScreenManager, false, null,
                new BackgroundScreen(),
                new MainMenuScreen(),
                new ColorPickerScreen(false)
            );
        }

        void ReturnToLobbyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The message is a single packet-type byte, sent reliably but unordered to every peer.
            AbstractDataBuffer buffy = networkSession.GetOutBuffer();
            buffy.Write((byte)PacketType.CMD_MOVE_TO_LOBBY);
            networkSession.SendDataToAll(buffy, AbstractNetworkLayer.NetChannelType.ReliableUnordered);
            // Takes the last matching component in Game.Components; if there is none, null is
            // passed on to the staging screen.
            NetworkStateManagement.GSNet.GameSpyPeerComponent peer = null;
            foreach (GameComponent g in ScreenManager.Game.Components)
                if (g is NetworkStateManagement.GSNet.GameSpyPeerComponent)
                    peer = g as NetworkStateManagement.GSNet.GameSpyPeerComponent;
            LoadingScreen.Load(ScreenManager, true, null,
                new BackgroundScreen(),
                new MainMenuScreen(),
                new NetworkStateManagement.GSNet.GSTitleLobbyScreen(),
                new NetworkStateManagement.GSNet.GSStagingScreen(peer, settings, networkSession)
            );
        }

        void LeaveSessionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            LeaveSession();
        }

        void LeaveSession()
        {
            // A host must be a LidgrenServerANL and a client a LidgrenClientANL; otherwise the
            // as-cast yields null and the following call throws.
            if (networkSession.IsHost)
            {
                LidgrenServerANL serverANL = (networkSession as LidgrenServerANL);
                serverANL.EndGame();
            }
            else
            {
                LidgrenClientANL clientANL = (networkSession as LidgrenClientANL);
                clientANL.LeaveGame();
            }

            // Return to the first screen.
            GameScreen[] screens = ScreenManager.GetScreens();
            // Exits every screen above the first MainMenuScreen. Only if none exists is a new
            // stack loaded.
            for (int i = 0; i < screens.Length; i++)
                if (screens[i] is MainMenuScreen)
                {
                    for (int j = i + 1; j < screens.Length; j++)
                        screens[j].ExitScreen();
                    return;
                }
            LoadingScreen.Load(ScreenManager, false, null,
                new BackgroundScreen(),
                new MainMenuScreen(),
                new NetworkStateManagement.GSNet.GSTitleLobbyScreen()
                );
            return;
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
            // A click while resume is highlighted but not under the mouse closes the menu, so
            // clicking away from the entries resumes.
            if(input.IsNewMouseClick(true) && SelectedEntry == 0 && !MenuEntries[0].IsMouseOver(input))
                OnCancel(0);
        }

        public override void Draw(GameTime gameTime)
        {
            // The blur strength is 3 when fully shown and eases to 0 as the screen transitions
            // off.
            ScreenManager.BlurBackBuffer(3.0f * (1 - TransitionPosition));

            ScreenManager.SpriteBatch.Begin();
            // TransitionAlpha is scaled from 0–255 to a 0–1 colour multiplier.
            Color color = (Color.White * (TransitionAlpha / 255.0f));
            ScreenManager.SpriteBatch.Draw((FCOptions.DarkBG ? gridB : grid), new Vector2(533 - grid.Width/2, 250), color);

            // Two entries sit at y 275 and 325; three sit at 270, 303 and 336.
            Vector2 menuOrigin = new Vector2(533, MenuEntries.Count == 2 ? 275 : 270);
            float menuBuffer = MenuEntries.Count == 2 ? 50 : 33;
            for (int i = 0; i < MenuEntries.Count; i++)
            {
                (MenuEntries[i] as MainMenuEntry).Draw(this, menuOrigin + new Vector2(0, menuBuffer * i), Math.Abs(i - SelectedEntry), gameTime);
            }
            ScreenManager.SpriteBatch.End();
        }
    }
}
