/*
 * Changes screens so that every current screen finishes transitioning off before the next screens
 * are added. Load tells the current screens to exit and pushes a LoadingScreen. Its Draw sees when
 * it is the only active screen and raises a flag, and the next Update removes it and adds the
 * queued screens. For a slow load, a worker thread is started just before the screens are added
 * and joined just after. It keeps the background particles and the network session updating while
 * the last drawn frame, with the loading message, stays on screen.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using NetworkStateManagement.Influence;
using NetworkStateManagement.Screens;

namespace NetworkStateManagement
{
    /// <summary>
    /// The loading screen coordinates transitions between the menu system and the
    /// game itself. Normally one screen will transition off at the same time as
    /// the next screen is transitioning on, but for larger transitions that can
    /// take a longer time to load their data, we want the menu system to be entirely
    /// gone before we start loading the game. This is done as follows:
    /// 
    /// - Tell all the existing screens to transition off.
    /// - Activate a loading screen, which will transition on at the same time.
    /// - The loading screen watches the state of the previous screens.
    /// - When it sees they have finished transitioning off, it activates the real
    ///   next screen, which may take a long time to load its data. The loading
    ///   screen will be the only thing displayed while this load is taking place.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        /// <summary>
        /// Set once by the constructor; decides whether a worker thread is made and whether Draw
        /// shows the loading message.
        /// </summary>
        private bool loadingIsSlow;
        /// <summary>
        /// Raised only by Draw, so the load runs in the Update after a frame has been drawn with
        /// only this screen present; it is never cleared, but the screen removes itself in that
        /// same Update.
        /// </summary>
        private bool otherScreensAreGone;

        //lets not make these readonly
        //it makes for confusing code
        GameScreen[] screensToLoad;

        /// <summary>
        /// Created only when loadingIsSlow is true, so every use checks it for null; it is started
        /// and joined at most once, in the single Update that performs the load.
        /// </summary>
        Thread backgroundThread;
        /// <summary>
        /// A manual-reset event, so once Set it stays signaled and every later wait in the worker
        /// returns true, ending its loop.
        /// </summary>
        EventWaitHandle backgroundThreadExit;
        GraphicsDevice graphicsDevice;
        /// <summary>
        /// Looked up from the game's services and may be null when none is registered, which
        /// UpdateNetworkSession treats as nothing to update.
        /// </summary>
        NetworkSession networkSession;
        /// <summary>
        /// The main thread's GameTime at the moment the worker starts; GetGameTime adds the
        /// worker's elapsed time to its total.
        /// </summary>
        GameTime loadStartTime;
        /// <summary>
        /// Accumulates elapsed game time across Draw calls to drive the dot animation.
        /// </summary>
        TimeSpan loadAnimationTimer = new TimeSpan();
        /// <summary>
        /// The constructor is private: loading screens should
        /// be activated via the static Load method instead.
        /// </summary>
        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow,
                GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;
            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);

            // If this screen is going to do an expensive loading operation, it
            // needs to keep animating in the background while the load takes
            // place. This requires a background thread, plus access to the
            // main thread graphics device and network session objects.
            if (loadingIsSlow)
            {
                // Only constructed here; Update starts it once the load actually begins.
                backgroundThread = new Thread(BackgroundWorkerThread);
                backgroundThreadExit = new ManualResetEvent(false);
                graphicsDevice = screenManager.GraphicsDevice;
                IServiceProvider s = screenManager.Game.Services;
                // The cast yields null when no session service is present.
                networkSession =
                    (NetworkSession)s.GetService(typeof(NetworkSession));
            }
        }


        /// <summary>
        /// Every screen currently in the manager is told to exit before the loading screen is
        /// added, so the loading screen is not among them. controllingPlayer becomes the loading
        /// screen's ControllingPlayer, which Update later hands to each loaded screen.
        /// </summary>
        public static void Load(ScreenManager screenManager,
            bool loadingIsSlow, PlayerIndex? controllingPlayer, params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            {
                // Create and activate the loading screen.
                LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                                loadingIsSlow,
                                                                screensToLoad);

                screenManager.AddScreen(loadingScreen, controllingPlayer);
            }
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // If all the previous screens have finished transitioning
            // off, it is time to actually perform the load.
            if (otherScreensAreGone)
            {
                // Start up the background thread, which runs independently
                // of the load operation, animating the loading screen.
                if (backgroundThread != null)
                {
                    // Captured before Start so the worker's first GetGameTime call already has a
                    // base time.
                    loadStartTime = gameTime;

                    backgroundThread.Start();
                }

                // The screen removes itself before adding the new ones, so afterwards the manager
                // holds only the loaded screens; the rest of this call still runs.
                this.ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    if (screen != null)
                    {
                        // Adding a screen is where its load happens, which may take long; the
                        // worker thread keeps animating meanwhile.
                        this.ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                // If we have a background thread, shut it down.
                if (backgroundThread != null)
                {
                    // Tells the worker to leave its loop, which it does at its next wait, at most
                    // about 33 ms later.
                    backgroundThreadExit.Set();

                    // Blocks until the worker has stopped, so it no longer updates the particles
                    // or the network session once this Update returns.
                    backgroundThread.Join();
                }

                // Discards the time spent loading, so the next frame's elapsed time does not
                // contain the whole load.
                this.ScreenManager.Game.ResetElapsedTime();
            }
        }

        /// <summary>
        /// Draws the loading screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough just for the
            // screens to be gone: in order for the transition to look good we must
            // have actually drawn a frame without them before we perform the load.
            if ((this.ScreenState == ScreenState.Active) &&
                (this.ScreenManager.GetScreens().Length == 1))
            {
                // Checked here rather than in Update so a frame without the other screens has
                // actually been drawn; Update acts on the flag on the following frame.
                otherScreensAreGone = true;
            }

            // The gameplay screen takes a while to load, so we display a loading
            // message while that is going on, but the menus load very quickly, and
            // it would look silly if we flashed this up for just a fraction of a
            // second while returning from the game to the menus. This parameter
            // tells us how long the loading is going to take, so we know whether
            // to bother drawing the message.
            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
                SpriteFont font = this.ScreenManager.Font;
                string message = Resources.Loading;

                // Center the text in the viewport.
                Viewport viewport = this.ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 textSize = font.MeasureString(message);
                // The position is computed from the message before the dots are added, so the text
                // starts at a fixed point and grows to the right.
                Vector2 textPosition = (viewportSize - textSize) / 2;

                // White on a dark background and black otherwise, faded by TransitionAlpha out of
                // 255.
                Color textColor = (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f);
                // Draw the text.
                loadAnimationTimer += gameTime.ElapsedGameTime;
                // Five dots per second, wrapping every two seconds: at 1.3 s the timer gives 6.5,
                // so 6 dots; at 2.1 s it gives 10.5, and 10 % 10 leaves 0.
                int dotCount = (int)(loadAnimationTimer.TotalSeconds*5) % 10;
                message += new string('.', dotCount);
                // The whole screen is cleared to the manager's background color, since this screen
                // draws alone.
                this.ScreenManager.GraphicsDevice.Clear(this.ScreenManager.BGColor);
                spriteBatch.Begin();
                // Draw the grid (and everything else behind that, if somehow present considering the lack of other screens)
                BackgroundScreen.background.Draw(this.ScreenManager.SpriteBatch, 1-TransitionPosition);
                spriteBatch.DrawString(font, message, textPosition, textColor);
                spriteBatch.End();
            }
        }

        #region Multithreaded animation


        /// <summary>
        /// Worker thread keeps the background particles and the network session going while
        /// loading. It draws nothing: OpenGL draws only on the thread that owns the context, the
        /// one doing the load, so the last frame drawn, with the loading message, stays up.
        /// </summary>
        void BackgroundWorkerThread()
        {
            // Stopwatch timestamps measure the time between passes on this thread, independent of
            // the busy main thread.
            long lastTime = Stopwatch.GetTimestamp();

            // WaitOne returns false after a 33 ms time-out, so the loop runs about 30 times a
            // second, and true once backgroundThreadExit is Set, which ends the thread.
            while (!backgroundThreadExit.WaitOne(33, false))
            {
                // lastTime is passed by reference so each pass measures only the time since the
                // previous one.
                GameTime gameTime = GetGameTime(ref lastTime);
                BackgroundScreen.background.Update((float)gameTime.ElapsedGameTime.TotalSeconds, null);

                UpdateNetworkSession();
            }
        }


        /// <summary>
        /// Gets timing information roughly corresponding to the state of
        /// the main thread while it is busy loading stuff.
        /// </summary>
        GameTime GetGameTime(ref long lastTime)
        {
            long currentTime = Stopwatch.GetTimestamp();

            long elapsedTicks = currentTime - lastTime;

            lastTime = currentTime;

            // Stopwatch ticks are converted to TimeSpan ticks, multiplying before dividing to keep
            // precision: at a frequency of 3,000,000 per second, 100,000 stopwatch ticks give
            // 100,000 × 10,000,000 / 3,000,000 = 333,333 TimeSpan ticks, about 33 ms.
            TimeSpan elapsedTime = TimeSpan.FromTicks(elapsedTicks *
                                                      TimeSpan.TicksPerSecond /
                                                      Stopwatch.Frequency);

            // Total time is the load's start time plus only this pass's elapsed time, not the sum
            // of all passes.
            return new GameTime(loadStartTime.TotalGameTime + elapsedTime, elapsedTime);
        }


        /// <summary>
        /// Does most of the work of drawing the loading screen, without
        /// bothering to do any error checking because we are on a thread.
        /// </summary>
        void DrawLoadAnimation(GameTime gameTime)
        {
            // Make sure we have everything we need to draw.
            if ((graphicsDevice == null) || graphicsDevice.IsDisposed)
                return;

            try
            {
                Draw(gameTime);

                SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
                Viewport viewport = this.ScreenManager.GraphicsDevice.Viewport;

                // When messing with multiple ScreenManagers, stuff gets wonky
                if (otherScreensAreGone)
                {
                    Viewport emptyViewport = new Viewport();
                    emptyViewport.Width = this.ScreenManager.GraphicsDevice.DisplayMode.Width;
                    emptyViewport.Height = this.ScreenManager.GraphicsDevice.DisplayMode.Height;
                    this.ScreenManager.GraphicsDevice.Viewport = emptyViewport;

                    spriteBatch.Begin();
                    ((this.ScreenManager.Game) as NetworkStateManagementGame).DrawBGGrid(spriteBatch);
                    spriteBatch.End();
                }

                this.ScreenManager.GraphicsDevice.Viewport = viewport;
                graphicsDevice.Present();
            }
            catch
            {
                // If anything went wrong (for instance the graphics
                // device was no longer valid), no problem, just abandon
                // the loading animation. What matters is that the loading
                // thread is allowed to keep working.
                graphicsDevice = null;
            }
        }


        /// <summary>
        /// Updates the network session, without bothering to do any error
        /// checking because we are running on a thread.
        /// </summary>
        void UpdateNetworkSession()
        {
            // Returns early when there is no session or it has ended, so Update is only called on
            // a live session.
            if ((networkSession == null) ||
                (networkSession.SessionState == NetworkSessionState.Ended))
                return;

            // Any exception clears networkSession, so every later pass returns at the null check
            // and this thread does not touch the session again.
            try
            {
                networkSession.Update();
            }
            catch
            {
                // If anything went wrong (for instance the session
                // ended while we worked), no problem, just abandon
                // the loading animation. What matters is that the loading
                // thread is allowed to keep working.
                networkSession = null;
            }
        }

        #endregion
    }
}
