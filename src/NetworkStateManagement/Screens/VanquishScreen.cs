/*
 * Shows a popup with a single "vanquish" menu entry that, when chosen, calls the game's Vanquish
 * and closes itself. The first update also queues a one-time hint message box. When the zoom
 * setting is at least 2, Draw renders into a viewport shifted to the bottom-right of the display
 * and HandleInput remaps mouse states to that same viewport. The multiplayer subclass changes the
 * selection handling: the host vanquishes locally and broadcasts a packet, while a client only
 * closes the screen and sends the packet to the host.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Influence;
using NetworkStateManagement.Lidgren;
using NetworkStateManagement.Influence;

namespace NetworkStateManagement.Screens
{

    class VanquishScreen : MenuScreen
    {
        MainMenuEntry _vanquish;
        protected InfluenceGame _game;
        GameSettings _settings;
        /// <summary>
        /// Filled in lazily by the first Draw while zoom is at least 2; until then it equals a
        /// default Viewport.
        /// </summary>
        Viewport zoomed;

        public GameSettings Settings
        {
            get { return _settings; }
        }

        /// <summary>
        /// The popup, toast and CanSelectNone flags let the single entry sit over the running game
        /// without forcing a selection.
        /// </summary>
        public VanquishScreen(InfluenceGame game, GameSettings settings)
            : base("")
        {
            IsPopup = true;
            IsToast = true;
            CanSelectNone = true;

            _game = game;
            _settings = settings;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);

            this._vanquish = new MainMenuEntry("vanquish");
            _vanquish.Selected += new EventHandler<PlayerIndexEventArgs>(_vanquish_Selected);
            MenuEntries.Add(_vanquish);
        }

        public override void LoadContent()
        {
            this._vanquish.CustomFont = ScreenManager.SmallFont;
            base.LoadContent();
        }

        protected virtual void _vanquish_Selected(object sender, PlayerIndexEventArgs e)
        {
            this._game.Vanquish();
            ExitScreen();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The hint appears only once, because the flag is set right after the box is queued.
            if (!FCOptions.HasSeenVanquish)
            {
                ScreenManager.AddScreen(new MessageBoxScreen("You have silenced all other voices. You can select 'vanquish' to instantly reach consensus."), ControllingPlayer);
                FCOptions.HasSeenVanquish = true;
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput(InputState input)
        {
            // Mouse states are made relative to the zoomed viewport so clicks line up with where
            // Draw places the entry.
            if (_settings.Zoom >= 2.0f)
            {
                input.CurrentMouseState = new RelativeMouseState(input.CurrentMouseState, zoomed);
                input.LastMouseState = new RelativeMouseState(input.LastMouseState, zoomed);
            }
            base.HandleInput(input);
        }
        public override void Draw(GameTime gameTime)
        {
            Viewport fullViewport = ScreenManager.GraphicsDevice.Viewport;
            if (zoomed.Equals(new Viewport()) && _settings.Zoom >= 2.0f)
            {
                zoomed = fullViewport;
                // For example, a 1920x1080 display with a 1280x720 viewport gives X 640 and Y 360,
                // pinning the viewport to the bottom-right corner.
                zoomed.X = ScreenManager.GraphicsDevice.DisplayMode.Width - fullViewport.Width;
                zoomed.Y = ScreenManager.GraphicsDevice.DisplayMode.Height - fullViewport.Height;
            }
            if (_settings.Zoom >= 2.0f) ScreenManager.GraphicsDevice.Viewport = zoomed;
            ScreenManager.SpriteBatch.Begin();
            // Squaring eases the slide: TransitionPosition 0.5 gives 0.25, placing the entry at y
            // 605; at 1 it sits at 680.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);
            _vanquish.Draw(this, new Vector2(1020, 580 + 100 * transitionOffset), SelectedEntry == 0 ? 0 : 2, gameTime);
            ScreenManager.SpriteBatch.End();
            // The full viewport is restored so later drawing covers the whole surface again.
            if (_settings.Zoom >= 2.0f) ScreenManager.GraphicsDevice.Viewport = fullViewport;
        }
    }

    class VanquishMultiplayerScreen : VanquishScreen
    {
        AbstractNetworkLayer _networkSession;
        public VanquishMultiplayerScreen(AbstractNetworkLayer networkSession, InfluenceGame game, GameSettings settings)
            : base(game, settings)
        {
            _networkSession = networkSession;
        }

        protected override void _vanquish_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Only the host applies the vanquish and sends the team of boid 0; a client closes the
            // screen and sends a bare packet type to the host.
            if (_networkSession.IsHost)
            {
                base._vanquish_Selected(sender, e);
                var data = _networkSession.GetOutBuffer();
                data.Write((byte)PacketType.VANQUISH);
                data.Write((byte)_game.flock.GetBoidInfo(0).Team);
                // Send failures are swallowed, so the screen stays closed whether or not the
                // packet goes out.
                try
                {
                    _networkSession.SendDataToAll(data, AbstractNetworkLayer.NetChannelType.ReliableUnordered);
                }
                catch (Exception)
                {

                }
            }
            else
            {
                ExitScreen();
                var data = _networkSession.GetOutBuffer();
                data.Write((byte)PacketType.VANQUISH);
                try
                {
                    _networkSession.SendDataToClient(_networkSession.HostID, data, AbstractNetworkLayer.NetChannelType.ReliableUnordered);
                }
                catch (Exception)
                {

                }
            }
        }
    }
}
