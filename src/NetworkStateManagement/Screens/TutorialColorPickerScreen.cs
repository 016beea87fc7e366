/*
 * Runs a colour-and-voice picker. LoadContent fills the spectrum with two dock items for each hue
 * byte from 0 to 254, and the selected slot divided by two is the hue used for colour, voice and
 * sound. Update replays the hue sound every quarter second and, until the player clicks the
 * spectrum, moves the selection every 1.5 seconds. HandleInput feeds input to the spectrum, plays
 * the sound at once when the voice changes, and ends the demo on a click. Continue writes the
 * chosen colour into the options and into the active team's slot, then closes the screen.
 */
using global::Influence;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using NetworkStateManagement.Influence;
using System;
using System.Linq;

namespace NetworkStateManagement.Screens
{
    /// <summary>
    /// Tutorial screen where the player picks a colour (and with it a voice) from a 510-slot
    /// spectrum. Until the player clicks the spectrum, a random demo keeps moving the selection.
    /// </summary>
    class TutorialColorPickerScreen : MenuScreen
    {

        /// <summary>
        /// SelectedIndex runs from 0 to 509. Halving it gives the hue byte, so slot 301 maps to hue
        /// 150.
        /// </summary>
        BigHueDockMenu hue;
        Texture2D circle, wideGrid, wideGridB;

        MainMenuEntry cancel, play ;
        /// <summary>
        /// The last voice heard, so a sound plays only when the selection moves into a different
        /// voice.
        /// </summary>
        int voice;
        /// <summary>
        /// Countdown to the next repeat of the hue sound.
        /// </summary>
        float voiceTime;
        float randomChangeTimer;
        bool randomChange;

        NetworkStateManagement.Influence.GameSettings _settings;
        InfluenceGame _game;

        public TutorialColorPickerScreen(NetworkStateManagement.Influence.GameSettings settings, InfluenceGame game)
            : base("identity")
        {

            
            // The spectrum has 510 slots, two per hue byte. A player still on the base colour
            // starts at a random slot; otherwise the stored hue is scaled from degrees, e.g. 180
            // degrees gives (180/360)*510 = 255.
            hue = new BigHueDockMenu(new Rectangle((1065/2)-255,375,512,100),
                FCOptions.PlayerColor== Flock.baseColor? Util.random.Next(510): (int)((SyncGameDataScreen.GetHue(FCOptions.PlayerColor) / 360.0f) * 510));
            hue.ClickOnly = true;
             cancel = new MainMenuEntry("back");
            cancel.Selected += OnCancel;
            MenuEntries.Add(cancel);
             play = new MainMenuEntry("continue");
            play.Selected += play_Selected;
            MenuEntries.Add(play);

            voiceTime = 0.25f;

            randomChange = true;
            randomChangeTimer = 1.5f;
            _settings = settings;
            _game = game;

        }

        void play_Selected(object sender, PlayerIndexEventArgs e)
        {
            // Halves the slot back to a hue byte before looking up the colour. SeparateColors runs
            // after the team slot is written, so it works with the new colour.
            FCOptions.PlayerColor = ColorPickerScreen.GetColorFromHue((byte)(hue.SelectedIndex / 2));
            _settings.teamColors[_settings.ActiveTeam] = FCOptions.PlayerColor;
            _settings.SeparateColors();
            ExitScreen();
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            Texture2D dot = content.Load<Texture2D>("dot");

            
            // 255 hues, each added twice, give 510 slots, each hue.Width/510 wide. This matches
            // the 510 used to scale the starting slot in the constructor.
            for (int i = 0; i < 255; i++)
            {
                hue.AddItem(new HueDockMenuItem(dot, hue.Width / 510f, ColorPickerScreen.GetColorFromHue((byte)i)));
                hue.AddItem(new HueDockMenuItem(dot, hue.Width / 510f, ColorPickerScreen.GetColorFromHue((byte)i)));
            }
            
            wideGrid = content.Load<Texture2D>("grid_wide");
            wideGridB = content.Load<Texture2D>("grid_wideB");
            circle = content.Load<Texture2D>("ringFilled");
            base.LoadContent();
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            voiceTime-= (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Adds 0.25 rather than resetting, so the repeat keeps an even cadence. The timer
            // keeps running even while muted.
            if (voiceTime <0)
            {
                voiceTime+= 0.25f;
                if (!FCOptions.MuteAudio)
                {
                    GameMusic.PlayHueSound(hue.SelectedIndex/2);
                }
            }
            
            
            
            
            if (randomChange)
            {
                randomChangeTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (randomChangeTimer < 0)
                {
                    randomChangeTimer += 1.5f;
                    // Re-rolls until the new slot is at least 10 away, so each demo step is a
                    // visible jump. With 510 slots, nearly every roll succeeds the first time.
                    int nextRandom = Util.random.Next(hue.Count);
                    while (Math.Abs(nextRandom - hue.SelectedIndex) < 10)
                    {
                        nextRandom = Util.random.Next(hue.Count);
                    }
                    // After the new slot is selected, the slot left behind is passed to
                    // SetMouseOver.
                    int temp = hue.SelectedIndex;
                    hue.SetSelected(nextRandom);
                    hue.SetMouseOver(temp);
                }
               
            }
            
            
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }
        public override void HandleInput(InputState input)
        {
            // Advances the dock by a fixed .02 per input pass, not by the frame's elapsed time.
            hue.Update(.02f, input);
            if (voice != GameMusic.GetVoiceFromHue(hue.SelectedIndex/2))
            {
                voice = GameMusic.GetVoiceFromHue(hue.SelectedIndex/2);
                GameMusic.PlayHueSound(hue.SelectedIndex/2);
                // Restarting the countdown keeps the periodic repeat from firing just after this
                // sound.
                voiceTime = .25f;
            }
            // Only a click made while some slot is under the pointer stops the demo, and it stays
            // stopped for the rest of this screen.
            if (hue.MouseOverIndex >= 0 && input.IsNewMouseClick(true))
            {
                randomChange = false;
            }
            base.HandleInput(input);
        }
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            //Calculate transition
            float toggleVal = (float)Math.Pow(TransitionPosition, 2);

            Vector2 position = new Vector2(533, 94);

            // Colours fade with TransitionAlpha divided by 255; for example, 128 gives about 0.5.
            Color col = Color.White * (TransitionAlpha / 255f);
            Color col2 = (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f);

            

            // toggleVal is the transition position squared. At position 0.5 the title rises
            // 0.25*512 = 128 pixels, and the buttons drop 25.
            position.Y -= toggleVal * 512;

            SpriteFont font = ScreenManager.TitleFont;
            // Narrows the shared title font's spacing for this title; set back once it is drawn.
            font.Spacing -= 10;
            // Measured after the spacing change, so the origin centres the narrowed title on its
            // position.
            Vector2 center = font.MeasureString(MenuTitle) / 2;

           
            spriteBatch.Begin();



            string instructions = "Choose your color and voice by clicking on the spectrum above, then click continue.";


            spriteBatch.Draw(FCOptions.DarkBG?wideGridB:wideGrid, new Vector2(0, 500), col);
            int counter = 0;
            // Wrapped to 867 pixels. Each line sits half a line spacing below the previous one, in
            // integer steps; for example, a spacing of 30 gives 550, 565 and 580.
            string[] lines = TextDrawer.TextDrawer.WrapWord(instructions, ScreenManager.Font, new Rectangle(0, 0, 867, 0)).ToString().Split(TextDrawer.TextDrawer.NewLine);

            foreach (string L in lines)
            {
                AllegianceSelectScreen.DrawCenteredText(spriteBatch,
                     ScreenManager.Font,
                     L,
                     new Vector2(533, 550 + (((counter * ScreenManager.Font.LineSpacing) / 2))),
                    (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f));
                counter++;

            }
            

            // Passes 0 for the selected entry and 2 otherwise. Both buttons slide down by up to
            // 100 pixels during a transition.
            cancel.Draw(this, new Vector2(35, 580 + 100 * toggleVal), (SelectedEntry == 0)?0:2, gameTime);
            play.Draw(this, new Vector2(1015, 580 + 100 * toggleVal), (SelectedEntry == 1) ? 0 : 2, gameTime);

     
            spriteBatch.DrawString(font, MenuTitle, position, col2, 0, center, 1.0f, SpriteEffects.None, 0);
            font.Spacing += 10;
                   
            // Preview ring in the selected hue, scaled to 0.35. Its origin is at the top centre,
            // so it hangs centred below x 533.
            spriteBatch.Draw(circle, new Vector2(533, 175), null, ColorPickerScreen.GetColorFromHue((byte)(hue.SelectedIndex/2)), 0, new Vector2((circle.Width / 2f), 0), 0.35f, SpriteEffects.None, 0);
            
            hue.Draw(spriteBatch, gameTime, 1 - TransitionPosition);
            spriteBatch.End();
        }

    }
}
