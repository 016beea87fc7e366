/*
 * Exercises offline screens and game pieces without a network. Run builds a game with a graphics
 * device and a background screen, then passes its ScreenManager to the test. Click fakes a single
 * left-button press that screens can read from HandleInput. Other tests take a full game from
 * WindowKeysTests.NewGame, or reach private fields through reflection to check held sounds and
 * freed textures. Several of them change static options or environment variables and set them back
 * afterwards.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NetworkStateManagement;
using NetworkStateManagement.GSNet;
using NetworkStateManagement.Influence;
using NetworkStateManagement.Screens;
using Xunit;

namespace Influence.Tests
{
    /// <summary>
    /// The offline screens; those that load content need a game window (DISPLAY must be set).
    /// </summary>
    [Collection("Game window")]
    public class OfflineTests
    {
        /// <summary>
        /// One frame of 1/60 s, at one second of total game time.
        /// </summary>
        static readonly GameTime Frame = new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1 / 60.0));

        static void Run(Action<ScreenManager> test)
        {
            using (Game game = new Game())
            {
                IGraphicsDeviceManager graphics = new GraphicsDeviceManager(game);
                graphics.CreateDevice();
                game.Content.RootDirectory = "Content";
                // Not initialized, so the manager has no sounds to play (a process can't play
                // sound after a game was disposed) and screens are loaded by hand.
                ScreenManager manager = new ScreenManager(game);
                BackgroundScreen background = new BackgroundScreen();
                manager.AddScreen(background, null);
                background.LoadContent();
                test(manager);
            }
        }

        /// <summary>
        /// The button is pressed now and was released on the last frame, so the pair reads as a
        /// fresh click at (x, y) with the mouse in the same place.
        /// </summary>
        static InputState Click(int x, int y)
        {
            InputState input = new InputState();
            input.CurrentMouseState = new RelativeMouseState(new MouseState(x, y, 0, ButtonState.Pressed, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released), new Viewport());
            input.LastMouseState = new RelativeMouseState(new MouseState(x, y, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released), new Viewport());
            return input;
        }

        [Fact]
        public void ShipPartsStayWithinTheEgoBudgetReadLive()
        {
            // Agility 3, resistance 2, speed 1 cut to 3 ego: the largest part loses a level first.
            Assert.Equal(0x15, IdTypeSelector.Limit(0x1B, 3));
            // 63 is 3, 3 and 3, whose total of 9 fits a budget of 9, so it is returned unchanged.
            Assert.Equal(63, IdTypeSelector.Limit(63, 9));
            // A value with a bit above the six part bits comes back as 0.
            Assert.Equal(0, IdTypeSelector.Limit(64, 9));

            var settings = new GameSettings(false) { EgoCount = 9 };
            var selector = new IdTypeSelector(new Rectangle(0, 0, 90, 200), null, null, null, settings);
            selector.SetSelected(63);
            // The selector reads EgoCount from the shared settings each time, so lowering it trims
            // the parts shown.
            settings.EgoCount = 4;
            Assert.Equal(4, selector.Agility + selector.Resistance + selector.Speed);
            settings.EgoCount = 9;
            // Raising the budget again restores the full selection, so the selection itself was
            // never overwritten.
            Assert.Equal(63, selector.ShipType);
        }

        [Fact]
        public void CustomizedAdversaryIsKeptForTheNextGame()
        {
            Run(manager =>
            {
                // Three players means adversaries 1 and 2. A budget of 2 ego makes speed 3 too
                // much.
                GameSettings settings = new GameSettings(false) { PlayerCount = 3, EgoCount = 2 };
                CustomizeAdversariesScreen screen = new CustomizeAdversariesScreen(settings);
                manager.AddScreen(screen, null);
                screen.LoadContent();
                // Adversary 1 is shown first. Team 0's red, at the left end of the hue dock, is
                // taken; the top of the speed column asks for speed 3, more than the budget; one
                // lower down gives speed 2.
                screen.HandleInput(Click(89, 420));
                screen.HandleInput(Click(440, 190));
                // A rejected click leaves the adversary uncustomized.
                Assert.False(settings.customized[1]);
                screen.HandleInput(Click(440, 240));
                // Speed 2 sits in bits 4 and 5 as 2 << 4, with agility and resistance 0, and the
                // adversary is now marked customized.
                Assert.Equal((2 << 4, true), (settings.teamShips[1], settings.customized[1]));

                GameSettings next = new GameSettings(false);
                // The kept customization is copied into fresh settings. Adversary 2 was never
                // touched, so it stays uncustomized.
                CustomizeAdversariesScreen.ApplyCustomizations(next);
                Assert.Equal((settings.teamShips[1], settings.teamColors[1], true, false),
                    (next.teamShips[1], next.teamColors[1], next.customized[1], next.customized[2]));
            });
        }

        /// <summary>
        /// Exposes the protected MenuTitle that the results screen sets.
        /// </summary>
        class Results : GameResultsScreen
        {
            public Results(InfluenceGame game, GameSettings settings) : base(game, null, settings) { }
            public string Title { get { return MenuTitle; } }
        }

        [Fact]
        public void ResultsNameTheWinnerWithItsAlliesAndOpenWithNoWinnerInTeamPlay()
        {
            Run(manager =>
            {
                GameSettings settings = new GameSettings(false) { PlayerCount = 3, NeutralCount = 5, TeamPlay = true };
                // Teams 0 and 1 share insignia 4, while team 2 has 5.
                settings.teamInsignia = new byte[] { 4, 4, 5, 0, 0, 0, 0, 0 };
                InfluenceGame game = new InfluenceGame(false, settings, manager.Game);
                game.LoadContent(manager.Game.Content, manager.GraphicsDevice, manager.Game);
                // Ten frames let the flock settle before results are shown.
                for (int i = 0; i < 10; i++)
                    game.Update(Frame);
                Results none = new Results(game, settings);
                manager.AddScreen(none, null);
                // The counter is read before LoadContent, because that is where the results add to
                // it.
                ulong won = FCOptions.BoidsWon;
                none.LoadContent();
                // With no winner yet in team play, the title is "silence".
                Assert.Equal("silence", none.Title);
                // The player's one ship, not the five grey ones, counts toward the ships won.
                Assert.Equal(won, FCOptions.BoidsWon);

                // Team 1 wins; team 0 shares its insignia, team 2 does not.
                game.SetWinner(1);
                // One more frame lets the winner be taken into account.
                game.Update(Frame);
                // The player on team 0 shares team 1's insignia and so counts as winning with it.
                Assert.Equal("victory", new Results(game, settings).Title);
                // With team 1 moved to insignia 5, team 0 is no longer its ally. A new Results
                // reads the changed settings.
                settings.teamInsignia[1] = 5;
                Assert.Equal("silence", new Results(game, settings).Title);
            });
        }

        [Fact]
        public void SavedSongIsListedAndReloaded()
        {
            string home = Environment.GetEnvironmentVariable("HOME");
            // HOME points at a fresh temporary folder for this test. It is restored in finally
            // however the test ends.
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory().FullName);
            try
            {
                // Written as SongNameScreen writes a song.
                NoteRecord[] song = { new NoteRecord(3, 2, 5, false, .5f, 0), new NoteRecord(4, 2, 6, true, .5f, .2f), new NoteRecord(10, 1, 0, false, 1, 0) };
                Directory.CreateDirectory(PlaybackMenuScreen.SongFolder);
                using (FileStream stream = File.Create(Path.Combine(PlaybackMenuScreen.SongFolder, "tune.igr")))
                    new XmlSerializer(typeof(NoteRecord[])).Serialize(stream, song);

                // The one saved song is expected as the third menu entry, listed under its file
                // name.
                SongMenuEntry entry = Assert.IsType<SongMenuEntry>(new Songs().Entries[2]);
                Assert.Equal("tune.igr", entry.Text);
                Assert.Equal(song, entry.Load());
                Assert.Equal(2f, GameMusic.GetSongLength(song));
            }
            finally
            {
                Environment.SetEnvironmentVariable("HOME", home);
            }
        }

        [Fact]
        public void SongsAreRecordedWithoutTheMusicVolumeAndReplayCutsHeldHalfStepNotes()
        {
            // Options are read from and written to a fresh temporary folder, so this test does not
            // touch an existing options file.
            FCOptionsLocation.FILE_LOCATION = Directory.CreateTempSubdirectory().FullName + "/";
            using (NetworkStateManagementGame game = WindowKeysTests.NewGame(out ScreenManager manager))
            {
                GameMusic.LoadContent(game);
                FCOptions.MuteAudio = false;
                GameSettings settings = new GameSettings(false);
                // A team 0 boid with a fixed seed makes the capture report the same each time.
                Boid singer = new Boid(new BoidInfo { Team = 0, Position = new Vector2(500, 300) }, new Random(1), settings);
                // Records one capture with the given music volume, runs twenty frames of 1/60 s,
                // and returns the volume stored for the first recorded note.
                float Recorded(int musicVolume)
                {
                    FCOptions.MusicVolume = musicVolume;
                    GameMusic live = new GameMusic(settings);
                    live.ReportTeamSize(4, 0);
                    live.ReportCapture(0, singer);
                    for (int i = 0; i < 20; i++)
                        live.Update(1 / 60f);
                    return live.SongRecord[0].volume;
                }
                // Replay multiplies by the music volume as it plays.
                Assert.Equal(Recorded(10), Recorded(5));

                // A half-step note on step 1 fades early in step 2 and is cut off before its half.
                GameMusic replay = new GameMusic(settings) { SongRecord = new[] { new NoteRecord(1, 0, 3, true, 1, 0), new NoteRecord(9, 0, 3, false, 1, 0) } };
                // The private list of held sixteenth notes is read through reflection. It is the
                // same list object that replay changes as it plays.
                var held = (System.Collections.Generic.List<SoundEffectInstance>)typeof(GameMusic).GetField("playbackSixteenthNotes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(replay);
                // Both loops are capped at 60 frames, so a stalled playback fails the assert
                // instead of hanging.
                for (int i = 0; i < 60 && replay.CurrentStep < 2; i++)
                    replay.UpdatePlayback(1 / 60f);
                Assert.Single(held);
                for (int i = 0; i < 60 && replay.ElapsedTime < GameMusic.TimePerStep / 2; i++)
                    replay.UpdatePlayback(1 / 60f);
                Assert.Empty(held);
                // The static volume is set back to 10, because other tests share FCOptions.
                FCOptions.MusicVolume = 10;
            }
        }

        [Fact]
        public void TitlesSetTheSharedTitleFontBackOnceDrawn()
        {
            using (NetworkStateManagementGame game = WindowKeysTests.NewGame(out ScreenManager manager))
            {
                // The title font is shared through the manager, so each screen must leave its
                // spacing as it found it.
                float spacing = manager.TitleFont.Spacing;
                foreach (GameScreen screen in new GameScreen[] { new GSTitleLobbyScreen(), new AchievementListScreen(), new TutorialColorPickerScreen(new GameSettings(false), null) })
                {
                    manager.AddScreen(screen, null);
                    screen.Draw(Frame);
                    Assert.Equal(spacing, manager.TitleFont.Spacing);
                }
            }
        }

        [Fact]
        public void TheMainMenuFreesItsOwnContentWhenRemoved()
        {
            using (NetworkStateManagementGame game = WindowKeysTests.NewGame(out ScreenManager manager))
            {
                MainMenuScreen menu = new MainMenuScreen();
                manager.AddScreen(menu, null);
                // The private texture is taken through reflection before removal, so it can be
                // checked afterwards.
                Texture2D ring = (Texture2D)typeof(MainMenuScreen).GetField("ring", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(menu);
                manager.RemoveScreen(menu);
                Assert.True(ring.IsDisposed);
            }
        }

        /// <summary>
        /// Exposes the protected MenuEntries list of the playback menu.
        /// </summary>
        class Songs : PlaybackMenuScreen
        {
            public System.Collections.Generic.IList<MenuEntry> Entries { get { return MenuEntries; } }
        }

        [Fact]
        public void ScreenSaverPlaysAiTeamsUntilTheMouseMoves()
        {
            Run(manager =>
            {
                ScreenSaverScreen saver = new ScreenSaverScreen();
                manager.AddScreen(saver, null);
                saver.LoadContent();
                // Team 0 is not player-controlled, so every team in the saver is run by the AI.
                Assert.False(saver.Settings.IsPlayerControlled(0));
                for (int i = 0; i < 10; i++)
                    saver.Update(Frame, false, false);
                Assert.NotEmpty(saver.GetFlock().GetBoidInfo());
                // An input state with no mouse change keeps the saver running.
                saver.HandleInput(new InputState());
                Assert.False(saver.IsExiting);
                // A click moves the mouse from its default place and makes the saver start
                // exiting.
                saver.HandleInput(Click(10, 10));
                Assert.True(saver.IsExiting);
            });
        }
    }
}
