using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NetworkStateManagement.Screens;

namespace NetworkStateManagement
{
    /// <summary>
    /// Keeps the stack of screens: updates them top first, routes the input to the top ones,
    /// and draws them bottom first inside the game viewport that the game sets. It owns what
    /// the screens share: the sprite batch, fonts, sounds and the blur of the scene behind
    /// popups. F12 saves a screenshot and F11 toggles full screen.
    /// </summary>
    class ScreenManager : DrawableGameComponent
    {
        readonly List<GameScreen> screens = new List<GameScreen>();
        readonly List<GameScreen> screensToUpdate = new List<GameScreen>();
        readonly InputState input = new InputState();
        bool isInitialized;
        float titleFontSpacing;
        Texture2D blank;

        public ScreenManager(Game game)
            : base(game)
        {
            TextInput.Window = game.Window;
        }

        public SpriteBatch SpriteBatch { get; private set; }
        public SpriteFont Font { get; private set; }
        public SpriteFont BigFont { get; private set; }
        public SpriteFont SmallFont { get; private set; }

        /// <summary>
        /// Screens change its Spacing while they draw; it is set back at the start of each Draw.
        /// </summary>
        public SpriteFont TitleFont { get; private set; }
        public SoundEffect ClickSound { get; private set; }
        public SoundEffect MouseOverSound { get; private set; }

        /// <summary>
        /// The game draws the scene into the blur's target; see BlurBackBuffer and Draw.
        /// </summary>
        public Blur Blur { get; private set; }

        public bool ScreenShotRequested { get; private set; }

        public Color BGColor
        {
            get { return FCOptions.DarkBG ? Color.Black : Color.White; }
        }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            Font = Game.Content.Load<SpriteFont>("menufont");
            BigFont = Game.Content.Load<SpriteFont>("bigfont");
            SmallFont = Game.Content.Load<SpriteFont>("smallfont");
            TitleFont = Game.Content.Load<SpriteFont>("titlefont");
            titleFontSpacing = TitleFont.Spacing;
            ClickSound = Game.Content.Load<SoundEffect>("Tones/interface/click");
            MouseOverSound = Game.Content.Load<SoundEffect>("Tones/interface/mouseover");
            blank = new Texture2D(GraphicsDevice, 1, 1);
            blank.SetData(new[] { Color.White });
            ResetBlur();
            isInitialized = true;
            foreach (GameScreen screen in screens.ToArray())
                screen.LoadContent();
        }

        /// <summary>
        /// Makes a new blur, sized to the current back buffer.
        /// </summary>
        public void ResetBlur()
        {
            Blur = new Blur(Game);
        }

        /// <summary>
        /// Updates every screen, top first. Input goes down from the top to the first screen that
        /// takes the focus: a toast passes it on unless it consumed it, and toasts get none while
        /// the screen with the focus takes typed text. A screen other than a popup covers the
        /// screens below it.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            input.Update(GraphicsDevice.Viewport);
            screensToUpdate.Clear();
            screensToUpdate.AddRange(screens);

            bool typing = false;
            for (int i = screens.Count - 1; i >= 0; i--)
            {
                if (!screens[i].IsToast && (screens[i].ScreenState == ScreenState.TransitionOn || screens[i].ScreenState == ScreenState.Active))
                {
                    typing = screens[i].IsAcceptingTextInput;
                    break;
                }
            }

            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;
            bool inputConsumed = false;
            while (screensToUpdate.Count > 0)
            {
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    if (!otherScreenHasFocus)
                    {
                        if (!inputConsumed && !(typing && screen.IsToast))
                        {
                            screen.HandleInput(input);
                            inputConsumed = screen.IsToast && screen.ConsumedInput();
                        }
                        if (!screen.IsToast)
                            otherScreenHasFocus = true;
                    }
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }

            PlayerIndex playerIndex;
            if (!typing && input.IsNewKeyPress(Keys.F12, null, out playerIndex))
                ScreenShotRequested = true;
            if (!typing && input.IsNewKeyPress(Keys.F11, null, out playerIndex))
                ((NetworkStateManagementGame)Game).ToggleFullScreen();
        }

        /// <summary>
        /// Draws the screens that are not hidden, bottom first. A popup's BlurBackBuffer puts the
        /// scene, blurred, on the back buffer; when none did, the scene is copied there unchanged,
        /// so that what is drawn after (other components, the cursor) lands on the back buffer.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            TitleFont.Spacing = titleFontSpacing;
            foreach (GameScreen screen in screens.ToArray())
            {
                if (screen.ScreenState != ScreenState.Hidden)
                    screen.Draw(gameTime);
            }
            if (Blur.Active)
            {
                Viewport viewport = GraphicsDevice.Viewport;
                GraphicsDevice.SetRenderTarget(null);
                SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);
                SpriteBatch.Draw(Blur.ResolveTarget, Vector2.Zero, Color.White);
                SpriteBatch.End();
                GraphicsDevice.Viewport = viewport;
            }
        }

        /// <summary>
        /// Called by a popup at the start of its Draw: puts the scene on the back buffer, blurred
        /// by amount (0 copies it sharp). A second popup in the same frame blurs the scene once
        /// more and covers what the popup below it drew.
        /// </summary>
        public void BlurBackBuffer(float amount)
        {
            Blur.BlurAmount = amount;
            Blur.Draw(GraphicsDevice, (NetworkStateManagementGame)Game, this, null);
        }

        /// <summary>
        /// Called by the game inside its sprite batch, after the cursor, while ScreenShotRequested:
        /// saves the back buffer as a PNG next to the options file, then flashes the screen.
        /// </summary>
        public void DrawScreenShotFrame()
        {
            ScreenShotRequested = false;
            int width = GraphicsDevice.PresentationParameters.BackBufferWidth;
            int height = GraphicsDevice.PresentationParameters.BackBufferHeight;
            Color[] pixels = new Color[width * height];
            GraphicsDevice.GetBackBufferData(pixels);
            string path = Path.GetFullPath(FCOptionsLocation.FILE_LOCATION + "screenshot-" + DateTime.Now.ToString("yyyyMMdd-HHmmss") + ".png");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Texture2D shot = new Texture2D(GraphicsDevice, width, height))
            using (FileStream stream = File.Create(path))
            {
                shot.SetData(pixels);
                shot.SaveAsPng(stream, width, height);
            }
            SpriteBatch.Draw(blank, new Rectangle(0, 0, width, height), Color.White * 0.5f);
        }

        /// <summary>
        /// Puts the screen on top. Its content is loaded now, or with the manager's.
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;
            if (isInitialized)
                screen.LoadContent();
            screens.Add(screen);
        }

        /// <summary>
        /// Removes the screen at once, without a transition; ExitScreen is the usual way out.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
                screen.UnloadContent();
            screens.Remove(screen);
            screensToUpdate.Remove(screen);
        }

        /// <summary>
        /// A copy of the screens, bottom first.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        public GameScreen GetTopScreen()
        {
            return screens.Count > 0 ? screens[screens.Count - 1] : null;
        }
    }
}
