/*
 * Runs one match of a flocking game in which teams of boids compete and the player's camera
 * follows the active team. Construction and LoadContent set up the content and state, and Update
 * then advances the flock, the particle layers and the achievement timers once per frame. Update
 * also eases the camera zoom toward a target level and records team-size history, and HandleInput
 * changes the zoom and the followed boid. Draw renders the background, trails, rings, boids and
 * zoom overlays, and it switches the device between the windowed and full-screen viewports. In
 * multiplayer, the constructor creates the per-match managers and SetFlock supplies the flock; in
 * single player, Reset creates them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using NetworkStateManagement;
using NetworkStateManagement.Screens;
using NetworkStateManagement.Influence;
using NetworkStateManagement.Particles3D;
using NetworkStateManagement.Achievements;

namespace Influence
{
    class InfluenceGame
    {
        /// <summary>
        /// Static, so one loaded texture is shared by every instance; LoadContent assigns it.
        /// </summary>
        public static Texture2D dot;
        private GameSettings settings;
        private IModelManager modelManager;
        internal Flock flock;
        private Texture2D box;
        private Texture2D fullScreenBG;
        private Texture2D fullScreenBGB;
        private Texture2D fullMatte;
        private Texture2D border;
        private Texture2D borderB;
        private Texture2D ring;
        private Texture2D indicator;
        private Texture2D zoomBorder;
        private Texture2D zoomBorderTB;
        private ParticleManager particles;
        private BoidParticleManager newTrails;
        private Game game;
        private BackgroundParticleManager background;
        private Viewport view;
        private Viewport fullScreen;
        /// <summary>
        /// Static, so the value passed to the most recently constructed instance decides whether
        /// Reset rebuilds state for every instance.
        /// </summary>
        private static bool _multiplayer;
        /// <summary>
        /// World point at the camera's center when a zoom-out began; Update blends the camera from
        /// here back toward the world center.
        /// </summary>
        private Vector2 zoomOutFrom;
        /// <summary>
        /// Scroll-wheel value from the previous Update; comparing against it turns the wheel's
        /// running total into a per-frame up or down step.
        /// </summary>
        private int lastScroll;
        /// <summary>
        /// 1 means the whole-world view; any larger value is recomputed each frame from the active
        /// team's size.
        /// </summary>
        private float targetZoom;
        private float zoomRate;
        /// <summary>
        /// Zoom level saved at game over so that Reset can restore it; 0 means nothing is saved.
        /// </summary>
        private float oldTargetZoom;
        /// <summary>
        /// True only while the player has clicked a boid; while it is false, Update retargets to
        /// the biggest friendly flock.
        /// </summary>
        private bool targetLock;
        private Boid target;
        private bool hasAlertedLoss;
        private bool gameOver;
        public List<int[]> history { get; protected set; }
        private bool tutorial;
        private float levelTime;
        public float LevelTime { get { return levelTime; } }
        public int BoidsTaken { get; protected set; }

        /// <summary>
        /// Counts down to the next history snapshot, which is taken every 0.125 seconds.
        /// </summary>
        private float hRecordTimer;
        /// <summary>
        /// Seconds the active team has stayed at one boid or fewer; -1 disables the Loner check
        /// until Reset sets it to 0 again.
        /// </summary>
        private float lonerTimer;
        private float selfControlTimer;
        /// <summary>
        /// 0 before the active team first exceeds 10 boids, 1 after that, and 2 once it falls back
        /// to 10 or fewer; 2 never reverts until Reset.
        /// </summary>
        private int comebackKingStep;
        /// <summary>
        /// Held at 1 while the full-screen matte must be fully visible, then falls by 2 per second,
        /// so the fade lasts half a second.
        /// </summary>
        private float matteFadeTimer;

        internal BackgroundParticleManager Background
        {
            get { return background; }
        }
        internal ParticleManager Rings
        {
            get { return particles; }
        }
        public bool GameOver
        {
            get { return gameOver; }
        }
        public int Winner
        {
            // Returns -1 while play continues, even if the flock already reports a winner, because
            // gameOver is only set inside Update.
            get
            {
                if (!gameOver)
                    return -1;
                return flock.GetWinner();
            }
        }
        public bool ComebackKing
        {
            get
            {
                return comebackKingStep == 2;
            }
        }
        /// <summary>
        /// Zoom at which the full-screen viewport takes over: for example, a 1920-wide display over
        /// a 1280-wide world gives 1.5 + 1 = 2.5. Until Draw first fills in fullScreen, both ratios
        /// are 0 and the value is 1.
        /// </summary>
        private float MinZoom
        {
            get
            {
                return Math.Max(fullScreen.Width / settings.WorldSize.X + 1f, fullScreen.Height / settings.WorldSize.Y + 1f);
            }
        }

        /// <summary>
        /// In multiplayer, the particle managers and match state are built here, because Reset
        /// skips them in that mode; in single player, LoadContent's call to Reset builds them
        /// instead.
        /// </summary>
        public InfluenceGame(bool multiplayer, GameSettings settings, Game game)
        {
            _multiplayer = multiplayer;
            this.settings = settings;
            this.game = game;
            if (_multiplayer)
            {
                this.particles = new ParticleManager();
                particles.Locked = true;
                background = BackgroundScreen.background;
                background.Locked = true;
                newTrails = new BoidParticleManager(settings, game);
                target = null;
                targetLock = false;
                gameOver = false;
                history = new List<int[]>();
            }

            this.settings.Music = new GameMusic(settings);
            this.settings.SetSecondaryAndTertiaryColors();
            targetZoom = this.settings.Zoom;
            // Seeding from the current wheel value keeps an earlier scroll from counting as a zoom
            // on the first Update.
            lastScroll = Mouse.GetState().ScrollWheelValue;
            modelManager = (IModelManager)game.Services.GetService(typeof(IModelManager));
        }

        public void LoadContent(ContentManager Content, GraphicsDevice device, Game game)
        {
            TargetRingParticle.LoadContent(Content);
            Flock.LoadContent(Content);
            GameMusic.LoadContent(game);
            dot = Content.Load<Texture2D>("dot");
            box = Content.Load<Texture2D>("box");
            border = Content.Load<Texture2D>("endgame");
            borderB = Content.Load<Texture2D>("endgameB");
            fullScreenBG = Content.Load<Texture2D>("fullScreen");
            fullScreenBGB = Content.Load<Texture2D>("fullScreenB");
            fullMatte = Content.Load<Texture2D>("fullMatte");
            ring = Content.Load<Texture2D>("ring");
            indicator = Content.Load<Texture2D>("tinyRingFilled");
            zoomBorder = Content.Load<Texture2D>("zoomBorder");
            zoomBorderTB = Content.Load<Texture2D>("zoomBorderTB");

            // Store the screen aspect ratio.
            settings.AspectRatio = device.Viewport.AspectRatio;

            // In single player this creates the flock, so Update and Draw need LoadContent to have
            // run first.
            Reset();
        }

        public void SetTutorial(bool isTutorial)
        {
            tutorial = isTutorial;
        }

        public void ToggleZoom()
        {
            // After game over the camera stays zoomed out until Reset.
            if (gameOver)
                return;
            if (targetZoom == 1f)
                //ZOOM
                targetZoom *= 1.5f;
            else
            {
                //ZOOM OUT
                targetZoom = 1f;
                zoomOutFrom = settings.CameraPosition + settings.ScreenSize / 2f;
            }
        }

        /// <summary>
        /// Reads and writes the shared settings camera, zoom and matrices every frame, so Draw must
        /// run after it to see a consistent view.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            //Update flock.
            float dt = (float)(gameTime.ElapsedGameTime.TotalSeconds);

            // The Loner timer keeps running only until the team first has more than one boid; the
            // count is checked after flock.Update so this frame's changes are included.
            if (lonerTimer >= 0)
                lonerTimer += dt;

            flock.Update(dt, particles);

            if (flock.TeamCount(settings.ActiveTeam) > 1)
                lonerTimer = -1;

            if (lonerTimer > 120)
            {
                AchievementManager.SetUnlocked(AchievementManager.Achievement.Loner, true, game);
                lonerTimer = -1;
            }
            // SelfControl requires the team size to equal NeutralCount + PlayerCount - 1 for more
            // than 60 seconds without a break; any other size resets the timer, and once past 60
            // the unlock is requested on every frame.
            if (flock.TeamCount(settings.ActiveTeam) == settings.NeutralCount + settings.PlayerCount - 1)
            {
                selfControlTimer += dt;
                if (selfControlTimer > 60)
                    AchievementManager.SetUnlocked(AchievementManager.Achievement.SelfControl, true, game);
            }
            else
                selfControlTimer = 0;

            if (comebackKingStep == 0 && flock.TeamCount(settings.ActiveTeam) > 10)
                comebackKingStep = 1;
            if (comebackKingStep == 1 && flock.TeamCount(settings.ActiveTeam) <= 10)
                comebackKingStep = 2;

            flock.DrawTrails(newTrails);

            //Support particles and camera!
            particles.Update(dt);
            newTrails.Update(gameTime);
            background.Update(dt, settings, flock);
            RelativeMouseState mouseState = new RelativeMouseState(Mouse.GetState(), view);
            if (!gameOver)
                levelTime += dt;
            int scrollW = mouseState.ScrollWheelValue;
            float oldZoom = settings.Zoom;
            // A wheel step can only zoom in from the full view and only zoom out from a zoomed
            // view, so each scroll toggles between the two states.
            if (scrollW > lastScroll && targetZoom == 1f && !gameOver)
                //ZOOM
                targetZoom *= 1.5f;
            else if (scrollW < lastScroll && targetZoom > 1f)
            {
                //ZOOM OUT
                targetZoom = 1f;
                zoomOutFrom = settings.CameraPosition + settings.ScreenSize / 2f;
            }
            // While zoomed, the target shrinks as the team grows: with 4 boids, 7.59375 / (0.75 *
            // 2) = 5.0625, unless MinZoom is larger. With 0 boids the float division gives
            // infinity, which the next clamp caps at 11.390625.
            if (targetZoom > 1f)
                targetZoom = Math.Max(MinZoom, 7.59375f / (.75f * (float)Math.Sqrt(flock.TeamCount(settings.ActiveTeam))));
            targetZoom = Math.Min(11.390625f, Math.Max(1f, targetZoom));
            // Zoom changes by a constant factor on each call: zooming out multiplies by 1.02 per
            // frame, while zooming in uses the gentler 1.004.
            zoomRate = targetZoom == 1f ? 1.02f : 1.004f;
            // Once the current zoom is within one step of the target, it snaps to the target so
            // that it does not overshoot back and forth.
            if (Math.Max(settings.Zoom / targetZoom, targetZoom / settings.Zoom) > zoomRate)
            {
                if (targetZoom > settings.Zoom)
                {
                    settings.Zoom *= zoomRate;
                }
                else
                {
                    settings.Zoom /= zoomRate;
                }
            }
            else
                settings.Zoom = targetZoom;
            // Crossing MinZoom in either direction rebuilds the projection for the viewport that
            // Draw will use: full-screen dimensions going up and windowed dimensions going down.
            if (oldZoom < MinZoom && settings.Zoom >= MinZoom)
                SwitchToFullscreen();
            if (oldZoom >= MinZoom && settings.Zoom < MinZoom)
            {
                float newZoom = 15f;
                settings.projection = Matrix.CreatePerspective(view.Width / newZoom, view.Height / newZoom, 1000f / newZoom, 10000f);
            }
            lastScroll = scrollW;
            if (settings.Zoom > 1)
            {
                // With no lock, a new biggest flock replaces the target only when the current
                // target has changed team or the new flock is more than 2 boids larger; for
                // example, at size 5 a flock of 8 takes over and a flock of 7 does not.
                if (target == null)
                    target = flock.GetBiggestFriendlyFlockOfTeam(settings.ActiveTeam);
                else if (!targetLock)
                {
                    Boid newTarget = flock.GetBiggestFriendlyFlockOfTeam(settings.ActiveTeam);
                    if (newTarget != null)
                        if (target.Team != settings.ActiveTeam || newTarget.FriendlyFlockSize > target.FriendlyFlockSize + 2)
                            target = newTarget;
                }
                Vector2 cPos = settings.CameraPosition;
                Vector2 tPos = Vector2.Zero;
                if (target != null)
                    tPos = target.Position;
                // The world wraps, so the target is moved into the copy ahead of the camera; this
                // keeps the blend below from swinging the camera across the whole world.
                if (tPos.X < cPos.X)
                    tPos.X += settings.WorldSize.X;
                if (tPos.Y < cPos.Y)
                    tPos.Y += settings.WorldSize.Y;
                if (target != null)
                {
                    // The camera moves a fixed fraction of the remaining distance on each frame,
                    // and it follows twice as fast when a single boid travels at a speed above 1.
                    if (flock.TeamCount(settings.ActiveTeam) == 1 && settings.GetSpeed(settings.ActiveTeam) > 1)
                        settings.CameraPosition = .9f * settings.CameraPosition + .1f * (tPos - settings.ScreenSize / 2f);
                    else
                        settings.CameraPosition = .95f * settings.CameraPosition + .05f * (tPos - settings.ScreenSize / 2f);
                }
                if (targetZoom == 1)
                {
                    // Picks the copy of the world center closest to where the zoom-out began, so
                    // that the camera slides the short way around the wrap.
                    Vector2 oldTarget = settings.WorldSize / 2f;
                    if (zoomOutFrom.X % settings.WorldSize.X < settings.WorldSize.X / 2f)
                        oldTarget.X += settings.WorldSize.X;
                    if (zoomOutFrom.Y % settings.WorldSize.Y < settings.WorldSize.Y / 2f)
                        oldTarget.Y += settings.WorldSize.Y;

                    while (Math.Abs(zoomOutFrom.X - oldTarget.X) > settings.WorldSize.X / 2f)
                    {
                        if (zoomOutFrom.X > oldTarget.X)
                            oldTarget.X += settings.WorldSize.X;
                        else
                            oldTarget.X -= settings.WorldSize.X;
                    }
                    // Above zoom 2, the start point just tracks the camera; between 1 and 2, the
                    // camera center moves linearly toward the world center, so at zoom 1.5 it sits
                    // halfway between the two.
                    if (settings.Zoom > 2)
                        zoomOutFrom = settings.CameraPosition + settings.ScreenSize / 2f;
                    else if (settings.Zoom > 1)
                        settings.CameraPosition = oldTarget + (zoomOutFrom - oldTarget) * (settings.Zoom - 1) - settings.ScreenSize / 2f;
                    else
                        settings.CameraPosition = Vector2.Zero;
                }
                else
                {
                    // While zoomed in, the camera position is wrapped to stay within one world
                    // size of the viewport offset.
                    if (settings.CameraPosition.X < view.X)
                        settings.CameraPosition.X += settings.WorldSize.X;
                    if (settings.CameraPosition.X > settings.WorldSize.X + view.X)
                        settings.CameraPosition.X -= settings.WorldSize.X;
                    if (settings.CameraPosition.Y < view.Y)
                        settings.CameraPosition.Y += settings.WorldSize.Y;
                    if (settings.CameraPosition.Y > settings.WorldSize.Y + view.Y)
                        settings.CameraPosition.Y -= settings.WorldSize.Y;
                }
                // The eye sits at the view center and looks along +Z with Down as up; its distance
                // is 1000 / Zoom, so zoom 2 places it at z = -500.
                settings.Camera = new Vector3(settings.CameraPosition.X + settings.ScreenSize.X / 2, settings.CameraPosition.Y + settings.ScreenSize.Y / 2, -1000 / settings.Zoom);
                settings.view = Matrix.CreateLookAt(settings.Camera, settings.Camera + Vector3.UnitZ * 10, Vector3.Down);
            }
            else
            {
                settings.CameraPosition = Vector2.Zero;
                settings.Camera = new Vector3(settings.CameraPosition.X + settings.ScreenSize.X / 2, settings.CameraPosition.Y + settings.ScreenSize.Y / 2, -1000 / settings.Zoom);
                settings.view = Matrix.CreateLookAt(settings.Camera, settings.Camera + Vector3.UnitZ * 10, Vector3.Down);
            }
            // Tutorials record no history and never end the game here.
            if (!gameOver && !tutorial)
            {
                // The timer starts at 0, so a snapshot is taken on the first frame and then one
                // every 0.125 seconds.
                if (hRecordTimer > 0f)
                    hRecordTimer -= dt;
                else
                {
                    hRecordTimer += .125f;
                    history.Add(GetHistorySnapshot());
                }
                // On a win, a final snapshot is taken, the zoom level is saved for Reset, and the
                // camera zooms out from its current center.
                int winner = flock.GetWinner();
                if (winner >= 0)
                {
                    history.Add(GetHistorySnapshot());
                    gameOver = true;
                    oldTargetZoom = targetZoom;
                    targetZoom = 1f;
                    zoomOutFrom = settings.CameraPosition + settings.ScreenSize/2f;
                    settings.SetZoomed(settings.ActiveTeam, false);
                }
            }
            // The matte stays opaque while zoomed out or below MinZoom, and it fades only after
            // the full-screen view is reached.
            if (targetZoom == 1f)
            {
                matteFadeTimer = 1f;
            }
            else if (settings.Zoom < MinZoom)
            {
                matteFadeTimer = 1f;
            }
            else
            {
                matteFadeTimer -= 2f*dt;
            }
        }

        public void HandleInput(InputState input)
        {
            PlayerIndex p;
            // PageUp zooms in only from the full view and PageDown zooms out only from a zoomed
            // view, which matches the scroll-wheel rules in Update.
            if (input.IsNewKeyPress(Keys.PageUp, null, out p) && targetZoom == 1 && !gameOver)
                //ZOOM
                if (settings.Zoom == 1)
                    targetZoom *= 1.5f;
                else if (settings.Zoom < 1.25f)
                    targetZoom *= 1.5f;
                else
                    targetZoom *= 1.5f;
            else if (input.IsNewKeyPress(Keys.PageDown, null, out p) && targetZoom > 1)
            {
                //ZOOM OUT
                targetZoom = 1f;
                zoomOutFrom = settings.CameraPosition + settings.ScreenSize / 2f;
            }
            // Acts on release, and any click re-targets: hitting a boid locks onto it, while
            // missing clears the lock so that automatic targeting resumes.
            if (input.CurrentMouseState.LeftButton == ButtonState.Released && input.LastMouseState.LeftButton == ButtonState.Pressed)
            {
                target = flock.ClickedBoid();
                targetLock = target != null;
            }
        }

        private int GetRandomMax(int[] arr)
        {
            int max = 1;
            int maxIndex = 0;
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] > max || (arr[i] == max && Util.random.Next(2) == 0))
                {
                    maxIndex = i;
                    max = arr[i];
                }
            }
            return maxIndex;
        }

        /// <summary>
        /// Index 0 holds the count for team -1 and index j holds team j-1, so each snapshot has
        /// PlayerCount + 1 entries.
        /// </summary>
        private int[] GetHistorySnapshot()
        {
            int[] hitem = new int[settings.PlayerCount + 1];

            for (int j = 0; j < hitem.Length; j++)
                hitem[j] = flock.TeamCount(j-1, true);

            return hitem;
        }

        /// <summary>
        /// Replaces the settings object and rebuilds its music and derived colors before the normal
        /// reset.
        /// </summary>
        public void Reset(GameSettings newSettings)
        {
            settings = newSettings;
            settings.Music = new GameMusic(settings);
            settings.SetSecondaryAndTertiaryColors();
            Reset();
        }

        /// <summary>
        /// Apart from restarting the song, only single-player state is rebuilt here; multiplayer
        /// relies on the constructor and SetFlock.
        /// </summary>
        public void Reset()
        {
            settings.Music.ResetSong();
            if (!_multiplayer)
            {
                levelTime = 0;
                particles = new ParticleManager();
                particles.Locked = true;
                background = BackgroundScreen.background;
                background.Locked = true;
                newTrails = new BoidParticleManager(settings, game);
                // In a tutorial no flock is created here, so the flock field keeps whatever it
                // already references.
                if (!tutorial)
                {
                    flock = new Flock(false, settings, Util.random.Next());
                    flock.AddGreyBoids(settings.NeutralCount, settings.WorldSize / 2f);
                    flock.AddColoredBoids(settings.PlayerCount, particles);
                }
                target = null;
                targetLock = false;
                gameOver = false;
                hasAlertedLoss = false;
                history = new List<int[]>();
                // Restores the zoom level that was saved at game over. If the game had zoomed out
                // from a zoomed view, the camera is first shifted back by the viewport offset that
                // the zoomed wrap range includes.
                if (oldTargetZoom > 0)
                {
                    if (targetZoom == 1 && oldTargetZoom > 1)
                        settings.CameraPosition -= new Vector2(view.X, view.Y);
                    targetZoom = oldTargetZoom;
                    oldTargetZoom = 0;
                }
                zoomRate = 1f;
                //Determine Achievements!
                selfControlTimer = 0;
                // Re-arms all three achievement trackers for the new round.
                lonerTimer = 0;
                comebackKingStep = 0;
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Passes through the flock's check for the active team.
        /// </summary>
        internal bool CanVanquish()
        {
            if (!flock.CanVanquish(settings.ActiveTeam))
                return false;
            return true;
        }

        public void Draw(SpriteBatch spriteBatch, GraphicsDevice device, GameTime gameTime, Color bgColor, SpriteFont font, SpriteFont smallFont)
        {
            // The default Viewport marks the first Draw; the windowed and display-sized viewports
            // are captured then, and because MinZoom depends on fullScreen, the projection is
            // rebuilt if the current zoom already qualifies.
            if (view.Equals(new Viewport()))
            {
                view = device.Viewport;
                fullScreen = new Viewport();
                fullScreen.Width = device.DisplayMode.Width;
                fullScreen.Height = device.DisplayMode.Height;
                if (settings.Zoom >= MinZoom)
                    SwitchToFullscreen();
            }
            if (settings.Zoom >= MinZoom)
                device.Viewport = fullScreen;
            // Clear screen. 
            device.Clear(bgColor);

            // Scale from windowed to full-screen pixels, which the layers use when drawn into the
            // full-screen viewport.
            Vector2 sizeRatio = new Vector2((float)fullScreen.Width / (float)view.Width, (float)fullScreen.Height / (float)view.Height);
            Vector2 pos = new Vector2(view.X, view.Y);
            spriteBatch.Begin();
            // Draw stuff.
            if (settings.Zoom >= MinZoom)
                background.Draw(spriteBatch, 1, sizeRatio, pos);
            else
                background.Draw(spriteBatch);
            spriteBatch.End();
            newTrails.Draw(gameTime);
            spriteBatch.Begin();
            if (settings.Zoom >= MinZoom)
                particles.Draw(spriteBatch, 1, sizeRatio, pos);
            else
                particles.Draw(spriteBatch);
            spriteBatch.End();
            //Boids never go in 2D.
            device.DepthStencilState = DepthStencilState.Default;
            device.BlendState = BlendState.AlphaBlend;
            // Boids use the viewport offset only in the full-screen view, which matches the offset
            // passed to the background and particle layers.
            flock.Draw(spriteBatch, modelManager, settings.Zoom < MinZoom ? Vector2.Zero : pos);
            spriteBatch.Begin();
            if (targetLock && target != null)
            {
                Vector2 cursor = target.DisplayPosition;

                // The lock ring wraps the target into the copy ahead of the camera, scales it to
                // screen pixels, and then rescales its offset from the screen center back by
                // sizeRatio.
                if (cursor.X < settings.CameraPosition.X)
                    cursor.X += settings.WorldSize.X;
                if (cursor.Y < settings.CameraPosition.Y)
                    cursor.Y += settings.WorldSize.Y;
                cursor = (cursor - settings.CameraPosition) * settings.Zoom * sizeRatio;
                Vector2 center = sizeRatio * settings.WorldSize / 2f;
                Vector2 wOffset = cursor - center;
                cursor = center + wOffset / sizeRatio;
                spriteBatch.Draw(TargetRingParticle._ring, cursor, null, (FCOptions.DarkBG ? Color.White : Color.Black) * .5f, 0, TargetRingParticle._rSize, .05f * settings.Zoom, SpriteEffects.None, 0);
            }
            // Every zoomed overlay is drawn in the full-screen viewport, and the windowed one is
            // restored after the batch ends.
            if (settings.Zoom > 1f)
            {
                device.Viewport = fullScreen;
            }
            if (settings.Zoom > 1f)
            {
                // While zooming out, the matte strengthens as zoom drops: with MinZoom 2.5, zoom 3
                // gives (2.5 + 1 - 3) * 0.5 = 0.25, and it reaches 1 at zoom 1.5. While zooming
                // in, it follows the fade timer.
                float matteTransparency = targetZoom == 1f ? Math.Min(1f, Math.Max((MinZoom + 1f - settings.Zoom) * .5f, 0)) : Math.Max(matteFadeTimer, 0f);
                if (matteTransparency > 0)
                {
                    // Offsets by half the difference between the full-screen size and 1920x1200 on
                    // each axis.
                    spriteBatch.Draw(fullMatte, new Vector2(fullScreen.Width - 1920, fullScreen.Height - 1200) / 2, bgColor * matteTransparency);
                    spriteBatch.Draw(FCOptions.DarkBG ? fullScreenBGB : fullScreenBG, new Vector2(fullScreen.Width - 1920, fullScreen.Height - 1200) / 2, NetworkStateManagementGame.BGGridColor * matteTransparency);
                }
            }
            if (settings.Zoom > 1f)
            {
                // Border strength rises with zoom and reaches 1 two units above MinZoom; with
                // MinZoom 2.5 that is zoom 4.5.
                float borderA = Math.Min(settings.Zoom - MinZoom - 1f, 1f);
                spriteBatch.Draw(zoomBorder, new Microsoft.Xna.Framework.Rectangle(0, 0, 3, fullScreen.Height), NetworkStateManagementGame.BGGridColor * borderA);
                spriteBatch.Draw(zoomBorder, new Microsoft.Xna.Framework.Rectangle(fullScreen.Width - 3, 0, 3, fullScreen.Height), null, NetworkStateManagementGame.BGGridColor * borderA, 0, Vector2.Zero, SpriteEffects.FlipHorizontally, 0);
                spriteBatch.Draw(zoomBorderTB, new Microsoft.Xna.Framework.Rectangle(0, 0, fullScreen.Width, 3), null, NetworkStateManagementGame.BGGridColor * borderA, 0, Vector2.Zero, SpriteEffects.None, 0);
                spriteBatch.Draw(zoomBorderTB, new Microsoft.Xna.Framework.Rectangle(0, fullScreen.Height - 3, fullScreen.Width, 3), null, NetworkStateManagementGame.BGGridColor * borderA, 0, Vector2.Zero, SpriteEffects.FlipVertically, 0);

                if (settings.Zoom >= MinZoom)
                    flock.DrawMiniMap(spriteBatch, indicator, sizeRatio, 1 - Math.Max(matteFadeTimer, 0f));
            }
            spriteBatch.End();
            if (settings.Zoom > 1f)
                device.Viewport = view;
        }

        /// <summary>
        /// Builds the perspective from the full-screen size; Update builds the windowed counterpart
        /// from view when zoom drops below MinZoom.
        /// </summary>
        private void SwitchToFullscreen()
        {
            float newZoom = 15f;
            settings.projection = Matrix.CreatePerspective(fullScreen.Width / newZoom, fullScreen.Height / newZoom, 1000f / newZoom, 10000f);
        }

        internal void SetFlock(Flock flock)
        {
            this.flock = flock;
            // Only multiplayer adds the team rings here, because single-player flocks add their
            // colored boids with the ring particles in Reset.
            if (_multiplayer)
                flock.AddTeamRingParticles(particles);
        }

        /// <summary>
        /// Finds the first boid on any team other than -1, restarts from index 0, and assigns that
        /// team to every boid through the ring manager. For teams [-1, -1, 2, 0], all four become
        /// team 2; if every boid is on team -1, nothing changes.
        /// </summary>
        internal void Vanquish()
        {
            int count = flock.GetBoidInfo().Count;
            int firstTeam = -1;
            for (int i = 0; i < count; i++)
            {
                BoidInfo bi = flock.GetBoidInfo(i);
                if (firstTeam == -1 && bi.Team != -1)
                {
                    firstTeam = bi.Team;
                    i = 0;
                    bi = flock.GetBoidInfo(i);
                }
                if (firstTeam >= 0)
                {
                    bi.Team = firstTeam;
                    flock.SetBoidInfo(i, bi, this.Rings);
                }
            }
        }

        internal void SetBoidInfo(int boidID, BoidInfo info)
        {
            flock.SetBoidInfo(boidID, info, particles);
        }

        /// <summary>
        /// Returns true once when the active team has no boids and no one has won; it stays false
        /// until Reset clears the flag.
        /// </summary>
        internal bool ShouldAlertLoss()
        {
            if (flock.TeamCount(settings.ActiveTeam) <= 0 && !hasAlertedLoss && flock.GetWinner() < 0)
            {
                hasAlertedLoss = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears the particles and the boids together, so no ring particles remain for boids that
        /// were removed.
        /// </summary>
        internal void ClearFlock()
        {
            particles.Clear();
            flock.ClearBoids();
        }

        /// <summary>
        /// Uses the ring manager so that the flock can update the team rings as it records the
        /// winner.
        /// </summary>
        internal void SetWinner(int p)
        {
            flock.SetWinner(p, this.Rings);
        }
    }
}
