/*
 * Creates a full-screen window at the display's current resolution, registers the screen manager
 * and other components, and queues the first screens. Each Update finds the first screen that
 * exposes a flock and picks the team with the most members. It then eases the shared grid colour
 * toward that team's colour and the cursor colour toward the player's. Draw paints the grid over
 * the whole display, lets components draw inside a centred 1066x600 viewport, then draws the
 * cursor over the full display. LoadContent must run before Draw, since it builds both viewports
 * and loads the textures Draw uses.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using System.Diagnostics;
using NetworkStateManagement.Achievements;
using NetworkStateManagement.IndieCity;
using Influence;
using System.Windows.Forms;
using MessageBox = System.Windows.Forms.MessageBox;

namespace NetworkStateManagement
{
    public class NetworkStateManagementGame : Game
    {

        public const bool DEMO = false;

        #region Initialization

        GraphicsDeviceManager graphics;
        ScreenManager screenManager;
        Texture2D fullScreenBG, fullScreenBGB;
        Texture2D cursor, cursorDown;
        Texture2D cursorBW, cursorDownBW;
        Vector2 cursorSize;
        Viewport full;
        Viewport game;
        Color cursorColor;
        private const bool INDIECITY = true;
        private ModelManager modelManager;

        /// <summary>
        /// Static so other code can read the grid tint without a reference to the game; only this
        /// class or a subclass can set it, and here Update does so every frame.
        /// </summary>
        public static Color BGGridColor { get; protected set; }
        public static Point AdjustedUpperLeft { get; protected set; }

        public NetworkStateManagementGame()
        {
            Content.RootDirectory = "Content";

            graphics = new GraphicsDeviceManager(this);

            graphics.PreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            graphics.PreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            graphics.PreferMultiSampling = true;
            // Mesa under Xvfb offers 4 samples; MonoGame would ask SDL for 32 and fail.
            graphics.PreparingDeviceSettings += (s, e) => e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 4;
            graphics.IsFullScreen = true;
            try
            {
                // ApplyChanges creates the device now; if no adapter suits these settings it
                // throws, and the handler shows an error, calls Exit and returns before any
                // component or screen is registered.
                graphics.ApplyChanges();
            }
            catch (NoSuitableGraphicsDeviceException)
            {
                MessageBox.Show("Your graphics card does not meet the minimum system requirements for this game.  Influence requires a graphics device that supports at least Direct3D 9 and pixel shader 2", "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Exit();
                return;
            }
            BGGridColor = Color.White;
            cursorColor = Color.White;

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);
            Components.Add(new BackgroundHum(this));
            Components.Add(new GSNet.GameSpyPeerComponent(this));
            Components.Add(new AchievementGetDisplayComponent(this, screenManager));
            screenManager.AddScreen(new BackgroundScreen(), null);
            screenManager.AddScreen(new AddIndieCityComponentScreen(), null);
            screenManager.AddScreen(new Screens.StaticSplashScreen("gsLogo"), null);
            screenManager.AddScreen(new Screens.StaticSplashScreen("bfLogo", true), null);
            // The system pointer is hidden because Draw paints its own cursor sprites at the mouse
            // position.
            IsMouseVisible = false;
            modelManager = new ModelManager(this);
            Components.Add(modelManager);
        }

        #endregion

        private void QuitGameToWebsite(object sender, PlayerIndexEventArgs e)
        {
            Process.Start("http://www.game-site.example");
            Exit();
        }


        #region Load Content
        /// <summary>
        /// Load graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            fullScreenBG = Content.Load<Texture2D>("fullScreen");
            fullScreenBGB = Content.Load<Texture2D>("fullScreenB");
            cursor = Content.Load<Texture2D>("cursor");
            cursorDown = Content.Load<Texture2D>("cursorDown");
            // Half the cursor texture's size; Draw subtracts it from the mouse position so the
            // sprite is centred on the pointer, e.g. (16,16) for a 32x32 texture.
            cursorSize = new Vector2(cursor.Width, cursor.Height) / 2;
            cursorBW = Content.Load<Texture2D>("cursorBW");
            cursorDownBW = Content.Load<Texture2D>("cursorDownBW");
            base.LoadContent();
            // The limit is 20 pixels over the 1066x600 game viewport built below, leaving at least
            // 10 pixels of margin on each side.
            bool problem = GraphicsDevice.DisplayMode.Width < 1086 ||
                            GraphicsDevice.DisplayMode.Height < 620;
            if (problem)
            {
                MessageBox.Show("Your display does not meet the minimum system requirements for this game.  Influence requires a resolution of at least 1086x620.", "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Exit();
                return;
            }
            full = new Viewport();
            full.Width = GraphicsDevice.DisplayMode.Width;
            full.Height = GraphicsDevice.DisplayMode.Height;

            game = new Viewport();
            game.Width = 1066;
            game.Height = 600;
            // Centres the game area: on a 1920x1080 display X = 960 - 533 = 427 and Y = 540 - 300
            // = 240.
            game.X = full.Width / 2 - game.Width / 2;
            game.Y = full.Height / 2 - game.Height / 2;
        }
        #endregion

        #region Update

        /// <summary>
        /// Allows the game to run logic.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            Color mainTeamColor = Color.White;
            Color cursorGoalColor = Color.White;
            // Only the first screen that yields a flock counts, since the break inside the flock
            // branch leaves the loop; screens that are neither gameplay nor screensaver screens
            // are passed over.
            foreach (GameScreen g in screenManager.GetScreens())
            {
                Flock flock = null;
                GameplayScreen screen = g as GameplayScreen;
                if (screen != null)
                {
                    flock = screen.GetFlock();
                }
                Screens.ScreenSaverScreen screenSaver = g as Screens.ScreenSaverScreen;
                if (screenSaver != null)
                {
                    flock = screenSaver.GetFlock();
                }

                if (flock != null)
                {
                    #region TeamColorCalculations
                    // Looks for a strict leader among the first PlayerCount teams. A tie with the
                    // current best sets dominant to -1, but a later larger team still wins: counts
                    // 5,5,3 end at -1, while 5,5,7 go to -1 and then to team 2.
                    int dominant = 0;
                    int domTeamCount = flock.TeamCount(0);
                    for (int i = 1; i < flock.GetSettings().PlayerCount; i++)
                    {
                        if (flock.TeamCount(i) > domTeamCount)
                        {
                            domTeamCount = flock.TeamCount(i);
                            dominant = i;
                        }
                        else if (flock.TeamCount(i) == domTeamCount)
                        {
                            dominant = -1;
                        }
                    }
                    // On a tie or an empty leading team, mainTeamColor stays white.
                    if (dominant >= 0 && domTeamCount > 0)
                    {
                        mainTeamColor = flock.GetSettings().teamColors[dominant];
                    }
                    break;
                    #endregion
                }
            }
            cursorGoalColor = Screens.FCOptions.PlayerColor == Flock.baseColor ? Color.White : Screens.FCOptions.PlayerColor;
            
            Color oldbgColor = BGGridColor;
            // Moves the grid colour 3% of the remaining distance toward the target each update, so
            // a channel going from 0 to 1 reads about 0.03 after one update and 0.06 after two.
            BGGridColor = new Color(Vector3.Lerp(oldbgColor.ToVector3(), mainTeamColor.ToVector3(), .03f));
            // The ease never quite lands, so within a squared distance of 0.04 (distance 0.2) of
            // white the grid snaps to exact white; team colours are only approached, never snapped
            // to.
            if ((BGGridColor.ToVector3() - mainTeamColor.ToVector3()).LengthSquared() < .04f && mainTeamColor == Color.White)
            {
                BGGridColor = Color.White;
            }

            cursorColor = new Color(Vector3.Lerp(cursorColor.ToVector3(), cursorGoalColor.ToVector3(), .1f));

            // Update the game.
            base.Update(gameTime);

        }

        public void ToggleFullScreen()
        {
            graphics.ToggleFullScreen();
            screenManager.ResetBlur();
        }

        #endregion

        #region Draw
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            if (screenManager.Blur != null)
                screenManager.Blur.Activate(GraphicsDevice);
            // Viewport order matters: the grid is drawn on the full display, base.Draw renders the
            // components inside the centred game viewport, and the cursor goes back to the full
            // display so it can enter the margins.
            GraphicsDevice.Viewport = full;
            ClearScreen();
            screenManager.SpriteBatch.Begin();
            DrawBGGrid(screenManager.SpriteBatch);
            screenManager.SpriteBatch.End();
            GraphicsDevice.Viewport = game;
            base.Draw(gameTime);
            GraphicsDevice.Viewport = full;
            screenManager.SpriteBatch.Begin();
            // Two layers share one position: the colour sprite tinted with cursorColor, then the
            // BW sprite in white on a dark background or black otherwise; both switch to their
            // pressed images while the left button is down.
            screenManager.SpriteBatch.Draw(Mouse.GetState().LeftButton == ButtonState.Pressed ? cursorDown : cursor,
                new Vector2(Mouse.GetState().X, Mouse.GetState().Y) - cursorSize, cursorColor);
            screenManager.SpriteBatch.Draw(Mouse.GetState().LeftButton == ButtonState.Pressed ? cursorDownBW : cursorBW,
                new Vector2(Mouse.GetState().X, Mouse.GetState().Y) - cursorSize, Screens.FCOptions.DarkBG ? Color.White : Color.Black);
            if (screenManager.ScreenShotRequested)
            {
                screenManager.DrawScreenShotFrame();
            }
            screenManager.SpriteBatch.End();
            GraphicsDevice.Viewport = game;
        }

        public void ClearScreen()
        {
            graphics.GraphicsDevice.Clear(screenManager.BGColor);
        }

        public void DrawBGGrid(SpriteBatch spriteBatch)
        {
            // Centres the texture as if it were 1920x1200: on a 1920x1080 display the offset is
            // (0, -60), so 60 rows fall off the top and 60 off the bottom.
            spriteBatch.Draw(Screens.FCOptions.DarkBG ? fullScreenBGB : fullScreenBG, (new Vector2(full.Width - 1920, full.Height - 1200)) / 2, BGGridColor);
        }
        #endregion
    }
}
