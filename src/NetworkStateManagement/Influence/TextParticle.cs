/*
 * Shows a short-lived piece of text centred on a fixed point, fading in and then out over its
 * life, which is two seconds by default. Update adds elapsed seconds to its age, and the particle
 * reports itself dead once its age passes maxAge.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Influence;
using NetworkStateManagement.Screens;

namespace NetworkStateManagement.Influence
{
    internal class TextParticle : Particle
    {
        private float _age;
        private float _maxAge;
        private SpriteFont _font;
        private string _text;
        private Vector2 _position;

        public override bool Dead
        {
            get { return _age > _maxAge; }
        }

        public TextParticle(SpriteFont font, string text, Vector2 position) : this(font, text, position, 2f) { }

        public TextParticle(SpriteFont font, string text, Vector2 position, float maxAge)
        {
            _age = 0f;
            _font = font;
            _text = text;
            _position = position;
            _maxAge = maxAge;
        }

        public override void Update(float deltaInSec)
        {
            _age += deltaInSec;
        }

        public override void Draw(SpriteBatch spriteBatch, float maxAlpha, Vector2 viewScale, Vector2 camBounds)
        {
            float alpha = _age / _maxAge;
            // Opacity rises linearly from 0 at birth to 1 at mid-life and falls back to 0 at
            // maxAge, capped by maxAlpha: with maxAge 2 and age 0.5 the ratio is 0.25, which gives
            // 0.5.
            Color color = (FCOptions.DarkBG ? Color.White : Color.Black) * Math.Min(1 - 2 * Math.Abs(alpha - 0.5f), maxAlpha);
            Vector2 textSize = _font.MeasureString(_text);

            spriteBatch.DrawString(_font, _text, _position - textSize / 2, color);
        }
    }
}
