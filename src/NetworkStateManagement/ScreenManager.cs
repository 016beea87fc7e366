// Skeleton
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace NetworkStateManagement
{
    internal class ScreenManager : DrawableGameComponent
    {
        public ScreenManager(Game game) : base(game) { }

        public SpriteBatch SpriteBatch { get; private set; }
        public SpriteFont Font { get; private set; }
        public SpriteFont BigFont { get; private set; }
        public SpriteFont SmallFont { get; private set; }
        public SpriteFont TitleFont { get; private set; }
        public Color BGColor { get { return Color.Black; } }
        public Blur Blur { get; private set; }
        public bool ScreenShotRequested { get; private set; }
        public SoundEffect ClickSound { get; private set; }
        public SoundEffect MouseOverSound { get; private set; }

        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer) { }
        public void RemoveScreen(GameScreen screen) { }
        public GameScreen[] GetScreens() { return new GameScreen[0]; }
        public GameScreen GetTopScreen() { return null; }
        public void BlurBackBuffer(float amount) { }
        public void ResetBlur() { }
        public void DrawScreenShotFrame() { }
    }
}
