/*
 * A faint square drawn at a fixed world point that grows from nothing to twice its texture size
 * over eight seconds while its alpha falls from 0.1 to 0, after which it is dead. It starts at a
 * given point or at a random spot inside a viewport. Shift moves it and SetSettings swaps the
 * settings it reads camera, zoom and world size from. The Square setter has to be assigned before
 * any particle is drawn, since it provides both the texture and its centring origin.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Influence;

namespace NetworkStateManagement.Influence
{
    class BackgroundParticle : Particle
    {
        const float LIFETIME = 8;
        private static Texture2D image;
        private static Vector2 imSize;

        /// <summary>
        /// Stores the shared texture and its half size, which Draw uses as the origin to centre it.
        /// </summary>
        public static Texture2D Square { set { image = value; imSize = new Vector2(image.Width, image.Height) / 2; } }

        float _age;
        Vector2 _center;
        Color _color;

        GameSettings _settings;

        public BackgroundParticle(Color color, Vector2 position, GameSettings settings)
        {
            _age = 0;
            _center = position;
            _color = color;
            _settings = settings;
        }

        public BackgroundParticle(Color color, Viewport worldSize, GameSettings settings)
        {
            _age = 0;
            // Random.Next(n) returns 0 to n - 1, so the centre lies inside the viewport's width
            // and height.
            _center = new Vector2(global::Influence.Util.random.Next(worldSize.Width),
                global::Influence.Util.random.Next(worldSize.Height));
            _color = color;
            _settings = settings;
        }

        public override bool Dead
        {
            get { return (_age >= LIFETIME); }
        }

        public override void Update(float deltaInSec)
        {
            _age += deltaInSec;
        }

        public void Shift(Vector2 v2)
        {
            _center += v2;
        }

        public override void Draw(SpriteBatch spriteBatch, float maxAlpha, Vector2 viewScale, Vector2 camBounds)
        {
            Vector2 pos = _center;

            if (pos.X < _settings.CameraPosition.X - camBounds.X / _settings.Zoom)
                pos.X += _settings.WorldSize.X;

            if (pos.Y < _settings.CameraPosition.Y - camBounds.Y / _settings.Zoom)
                pos.Y += _settings.WorldSize.Y;

            // Same wrap and screen transform as the ring particles, so background squares line up
            // with boids under the camera.
            pos = (pos - _settings.CameraPosition) * _settings.Zoom * viewScale;
            Vector2 screenCenter = viewScale * _settings.WorldSize / 2;
            Vector2 dist = pos - screenCenter;

            pos = screenCenter + dist / viewScale;

            // The particle's own alpha is capped by maxAlpha; the scale grows with zoom.
            spriteBatch.Draw(image, pos, null, _color * Math.Min(maxAlpha, Alpha()), 0, imSize, Scale() * _settings.Zoom, SpriteEffects.None, 0);
        }

        private float Alpha()
        {
            // Falls quadratically, e.g. at age 4 it is .1 * (1 - .25) = .075, and at age 8 it
            // reaches 0.
            return .1f * (1 - (_age / LIFETIME) * (_age / LIFETIME));
        }

        private float Scale()
        {
            // Rises quadratically, e.g. at age 4 it is 2 * .25 = 0.5, and at age 8 it reaches 2.
            return 2f * (_age / LIFETIME) * (_age / LIFETIME);
        }

        internal void SetSettings(GameSettings gameSettings)
        {
            _settings = gameSettings;
        }
    }
}
