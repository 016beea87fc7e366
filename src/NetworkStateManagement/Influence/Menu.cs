/*
 * Abstract base for menus that keeps an ordered list of items and the hover and click sounds given
 * at construction. Subclasses supply drawing and per-frame input handling, and set the selected
 * and mouse-over indexes.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace NetworkStateManagement.Influence
{
    internal abstract class Menu
    {
        protected List<global::Influence.MenuItem> _items = new List<global::Influence.MenuItem>();

        protected SoundEffect mouseOverSound;
        protected SoundEffect clickSound;

        public Menu(SoundEffect mouseOverSound, SoundEffect clickSound)
        {
            this.mouseOverSound = mouseOverSound;
            this.clickSound = clickSound;
        }

        public virtual void AddItem(global::Influence.MenuItem item)
        {
            _items.Add(item);
        }

        public virtual int Count { get { return _items.Count; } }

        public virtual void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Passes 1.0 as maxAlpha, so drawing without an alpha means full opacity.
            Draw(spriteBatch, gameTime, 1.0f);
        }
        public abstract void Draw(SpriteBatch spriteBatch, GameTime gameTime, float maxAlpha);
        public abstract void Update(float deltaInSec, InputState input);

        public virtual int SelectedIndex { get; protected set; }
        public virtual int MouseOverIndex { get; protected set; }
        /// <summary>
        /// SelectedIndex starts at 0, so reading this on an empty menu throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public virtual global::Influence.MenuItem SelectedItem { get { return _items[SelectedIndex]; } }
    }
}
