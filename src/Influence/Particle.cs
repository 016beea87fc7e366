// Skeleton
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Influence
{
    public abstract class Particle
    {
        public abstract bool Dead { get; }
        public abstract void Update(float deltaInSec);
        public abstract void Draw(SpriteBatch sb, float maxAlpha, Vector2 viewScale, Vector2 camBounds);
    }
}
