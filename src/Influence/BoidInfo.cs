/*
 * Holds one boid's position, velocity and team number as a plain value type.
 */
using Microsoft.Xna.Framework;

namespace Influence
{
    struct BoidInfo
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public int Team;
    }
}
