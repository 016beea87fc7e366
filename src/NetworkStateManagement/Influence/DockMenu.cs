using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace NetworkStateManagement.Influence
{
    /// <summary>
    /// A row of items spread evenly across an area, like a dock: the item under the mouse grows to
    /// twice its size and its neighbours grow less. Hovering chooses an item, or with ClickOnly
    /// only a click does.
    /// </summary>
    internal class DockMenu : Menu
    {
        protected Rectangle area;
        float[] scales = new float[0];

        /// <summary>
        /// When set, the choice changes only on a click, not on hovering.
        /// </summary>
        public bool ClickOnly { get; set; }

        public DockMenu(Rectangle area, int initialIndex, SoundEffect mouseOverSound, SoundEffect clickSound)
            : base(mouseOverSound, clickSound)
        {
            this.area = area;
            SelectedIndex = initialIndex;
            MouseOverIndex = -1;
        }

        public void Select(int index)
        {
            SelectedIndex = index;
        }

        /// <summary>
        /// Marks an item as hovered from outside the dock, until the next Update.
        /// </summary>
        public void SetMouseOver(int index)
        {
            MouseOverIndex = index;
        }

        public override void Update(float deltaInSec, InputState input)
        {
            Point mouse = new Point(input.CurrentMouseState.X, input.CurrentMouseState.Y);
            int over = area.Contains(mouse) && Count > 0 ? (mouse.X - area.X) * Count / area.Width : -1;
            if (over >= 0 && over != MouseOverIndex && mouseOverSound != null)
            {
                mouseOverSound.Play();
            }
            MouseOverIndex = over;
            if (over >= 0 && (!ClickOnly || input.IsNewMouseClick(true)) && over != SelectedIndex)
            {
                SelectedIndex = over;
                if (clickSound != null)
                {
                    clickSound.Play();
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime, float maxAlpha)
        {
            if (scales.Length != Count)
            {
                Array.Resize(ref scales, Count);
            }
            for (int i = 0; i < Count; i++)
            {
                // Each item eases toward its size: twice as big when hovered, falling off over two
                // neighbours on each side.
                float target = MouseOverIndex < 0 ? 1 : 1 + Math.Max(0, 1 - Math.Abs(i - MouseOverIndex) / 2f);
                scales[i] += (target - scales[i]) * Math.Min(1, (float)gameTime.ElapsedGameTime.TotalSeconds * 10);
                Vector2 position = new Vector2(area.X + (i + 0.5f) * area.Width / Count, area.Center.Y);
                _items[i].Draw(spriteBatch, position, scales[i], maxAlpha, i == SelectedIndex);
            }
        }
    }
}
