using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Influence
{
    /// <summary>
    /// A 2D particle held by a ParticleManager, which updates it, drops it once Dead and draws it.
    /// </summary>
    abstract class Particle
    {
        public abstract bool Dead { get; }

        public abstract void Update(float deltaInSec);

        /// <summary>
        /// viewScale stretches the game viewport to the full display when zoomed out past it, and
        /// camBounds is then the viewport's offset in that display.
        /// </summary>
        public abstract void Draw(SpriteBatch spriteBatch, float maxAlpha, Vector2 viewScale, Vector2 camBounds);
    }
}
