/*
 * Short burst drawn for a note: a filled circle that fades out over a quarter second, with a ping
 * ring centred on it that grows while fading at half the circle's opacity.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace NetworkStateManagement.Influence
{
    class NoteParticle : global::Influence.Particle
    {
        const float LIFETIME = 0.25f;
        float age;

        float scale;
        Texture2D filledCircle;
        Texture2D ping;


        Vector2 position;
        Vector2 center;
        Vector2 pingOrigin;

        public override bool Dead
        {
            get
            {
                // Dead once the summed Update deltas pass LIFETIME.
                return (age > LIFETIME);
            }
        }

        public NoteParticle(Texture2D filledCircle, Texture2D ping, Vector2 position, bool isHalfStep)
        {
            this.filledCircle = filledCircle;
            this.ping = ping;

            this.position = position;

            scale = (isHalfStep) ? 0.5f : 1f;
            // The circle is drawn from its top-left corner, so its centre is position plus half
            // its scaled size; e.g. a 32x32 circle at half scale centres 8 px right and 8 px down.
            center = position + (new Vector2(filledCircle.Width, filledCircle.Height) / 2 * scale);
            pingOrigin = new Vector2(ping.Width, ping.Height) / 2;
        }

        public override void Update(float deltaInSec)
        {
            age += deltaInSec;
        }

        public override void Draw(SpriteBatch spriteBatch, float maxAlpha, Vector2 viewScale, Vector2 camBounds)
        {
            spriteBatch.Draw(filledCircle, position, null, Color.White * Math.Min((1f - age / LIFETIME), maxAlpha), 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
            // Ping scale grows linearly from scale to twice scale over the lifetime, and its alpha
            // is the circle's alpha halved.
            spriteBatch.Draw(ping, center, null, Color.White * (Math.Min((1 - age / LIFETIME), maxAlpha) / 2), 0f, pingOrigin, (scale * (1 + age / LIFETIME)), SpriteEffects.None, 0f);
        }
    }
}
