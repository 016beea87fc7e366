// Skeleton
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Particle3DSample
{
    public abstract class ParticleSystem : DrawableGameComponent
    {
        protected ParticleSystem(Game game, ContentManager content) : base(game) { }
        protected abstract void InitializeSettings(ParticleSettings settings);
        public bool AddParticle(Vector3 position, float rotation, Color color, Color color2, float switch1, Color color3, float switch2) { return true; }
        public void SetCamera(Matrix view, Matrix projection) { }
    }
}
