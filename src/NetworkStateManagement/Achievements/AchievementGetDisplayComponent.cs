/*
 * Shows pop-up notices for earned achievements, stacked at the bottom centre of the full display.
 * Get queues an entry with the icon picked by the enum value and plays a sound. Update ages each
 * entry by elapsed seconds and drops it at five seconds. Draw slides each entry up over its first
 * half second, fades it out over its last second, and stacks entries by list order. LoadContent
 * must run before Get, because Get indexes the icons array and plays the sound loaded there.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NetworkStateManagement.Screens;

namespace NetworkStateManagement.Achievements
{
    class AchievementGetDisplayComponent : DrawableGameComponent
    {
        private Texture2D bg, bgB;
        /// <summary>
        /// Filled in Enum.GetValues order, so the icons[(int)achievement] lookup in Get lines up
        /// only if the enum values run from zero with no gaps.
        /// </summary>
        private Texture2D[] icons;
        private SoundEffect woosh;

        private ScreenManager ScreenManager;

        /// <summary>
        /// Newest entries are appended last, so Draw places them lowest on screen.
        /// </summary>
        List<DisplayedAchievement> displayedAchievements = new List<DisplayedAchievement>();

        /// <summary>
        /// Pixel offsets inside the background box for the icon, the name and the description.
        /// </summary>
        Vector2 iconOffset = new Vector2(21, 21),
            nameOffset = new Vector2(106, 21),
            descriptionOffset = new Vector2(106, 45);

        public AchievementGetDisplayComponent(Game game, ScreenManager screenManager)
            : base(game)
        {
            // A high draw order puts the notices over components that draw earlier.
            DrawOrder = 100;
            ScreenManager = screenManager;
        }

        public void Get(AchievementManager.Achievement achievement, string name, string description)
        {
            displayedAchievements.Add(new DisplayedAchievement(icons[(int)achievement], name, description));
            woosh.Play();
        }

        public override void Update(GameTime gameTime)
        {
            // Walking backwards lets RemoveAt drop an entry without skipping the one after it.
            for (int i = displayedAchievements.Count - 1; i >= 0; i--)
            {
                displayedAchievements[i].age += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Five seconds is also the point where the opacity in Draw reaches zero.
                if (displayedAchievements[i].age >= 5)
                {
                    displayedAchievements.RemoveAt(i);
                }
            }
            base.Update(gameTime);
        }

        protected override void LoadContent()
        {
            base.LoadContent();
            List<Texture2D> icons = new List<Texture2D>();
            foreach (AchievementManager.Achievement achievement in Enum.GetValues(typeof(AchievementManager.Achievement)))
                switch (achievement)
                {
                    // These two asset names don't match the enum's ToString text, so they are
                    // mapped by hand; every other value loads the asset named after it.
                    case AchievementManager.Achievement.ToughNutToCrack:
                        icons.Add(Game.Content.Load<Texture2D>("cheeves/ToughNuttoCrack"));
                        break;
                    case AchievementManager.Achievement.BringOnTheNoise:
                        icons.Add(Game.Content.Load<Texture2D>("cheeves/BringontheNoise"));
                        break;
                    default:
                        icons.Add(Game.Content.Load<Texture2D>("cheeves/" + achievement.ToString()));
                        break;
                }
            this.icons = icons.ToArray();
            bg = Game.Content.Load<Texture2D>("cheeves/cheeveBoxLight");
            bgB = Game.Content.Load<Texture2D>("cheeves/cheeveBoxDark");
            woosh = Game.Content.Load<SoundEffect>("Tones/interface/SoftNoise");
        }

        public override void Draw(GameTime gameTime)
        {
            // The full-display viewport is swapped in only for this pass and restored at the end,
            // so other components keep their own viewport.
            Viewport prev = GraphicsDevice.Viewport;
            var viewport = new Viewport();
            viewport.Width = GraphicsDevice.DisplayMode.Width;
            viewport.Height = GraphicsDevice.DisplayMode.Height;
            GraphicsDevice.Viewport = viewport;

            Color color = FCOptions.DarkBG ? Color.White : Color.Black;
            // The sum of each entry's slide-in progress, min(1, age*2). For ages 0.25 and 3 it is
            // 0.5 + 1 = 1.5, so the first entry is drawn 1.5 box heights above the bottom.
            float offset = 0;
            for (int i = 0; i < displayedAchievements.Count; i++)
            {
                offset += Math.Min(1, displayedAchievements[i].age * 2);
            }
            ScreenManager.SpriteBatch.Begin();
            for (int i = 0; i < displayedAchievements.Count; i++)
            {
                Vector2 pos = new Vector2(viewport.Width / 2 - bg.Width / 2, viewport.Height - (bg.Height * offset));
                // Full opacity until age 4, then a linear fade to 0 at age 5; at age 4.5 it is
                // 0.5.
                float opacity = Math.Min(1, 5 - displayedAchievements[i].age);

                ScreenManager.SpriteBatch.Draw((FCOptions.DarkBG ? bgB : bg), pos, Color.White * opacity);
                ScreenManager.SpriteBatch.Draw(displayedAchievements[i].icon, pos + iconOffset, Color.White * opacity);
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font,
                    displayedAchievements[i].name,
                    pos + nameOffset,
                    color * opacity);
                // Wraps to the box width minus 127 pixels (106 + 21), then splits on the wrapper's
                // newline.
                string[] descriptionLines = TextDrawer.TextDrawer.WrapWord(displayedAchievements[i].description,
                    ScreenManager.SmallFont,
                    new Rectangle(0, 0, bg.Width - (int)(descriptionOffset.X + iconOffset.X), 0)).ToString().Split(TextDrawer.TextDrawer.NewLine);
                // Lines are spaced half the small font's line spacing apart.
                for (int j = 0; j < descriptionLines.Length; j++)
                {
                    ScreenManager.SpriteBatch.DrawString(ScreenManager.SmallFont,
                        descriptionLines[j],
                        pos + descriptionOffset + new Vector2(0, j * ScreenManager.SmallFont.LineSpacing / 2),
                        color * opacity);
                }

                // Removing this entry's share moves the next entry down. In the example above it
                // drops from 1.5 to 1, so the second box sits one height above the bottom.
                offset -= Math.Min(1, displayedAchievements[i].age * 2);
            }
            ScreenManager.SpriteBatch.End();
            GraphicsDevice.Viewport = prev;
            base.Draw(gameTime);
        }

        /// <summary>
        /// age counts seconds since Get and is the only field that changes.
        /// </summary>
        private class DisplayedAchievement
        {
            public Texture2D icon;
            public float age;
            public string name;
            public string description;

            public DisplayedAchievement(Texture2D icon, string name, string description)
            {
                this.age = 0;
                this.icon = icon;
                this.name = name;
                this.description = description;
            }
        }
    }
}
