// Skeleton
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace NetworkStateManagement.Influence
{
    internal class DockMenu : Menu
    {
        public DockMenu(Rectangle area, int initialIndex, SoundEffect mouseOverSound, SoundEffect clickSound) : base(mouseOverSound, clickSound) { }
        public bool ClickOnly { get; set; }
        public void Select(int index) { SelectedIndex = index; }
        public void SetMouseOver(int index) { MouseOverIndex = index; }
        public override void Update(float deltaInSec, InputState input) { }
        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime, float maxAlpha) { }
    }
}
