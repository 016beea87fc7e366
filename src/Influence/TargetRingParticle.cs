/*
 * Draws a ring over a target boid that shrinks over one second, either flying in from the screen
 * centre or starting on the boid itself. Update ages the ring, capping the age at 1. When the
 * music's current step matches the ring's note step (and a played half step, if one is required),
 * Update starts a short colour flash once per match. Draw places the ring, applies the flash and
 * alpha limits, wraps it around the world edges, converts it to screen space and picks a large or
 * small texture. LoadContent has to run before any ring is built, because the constructor reads
 * _rSize.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using NetworkStateManagement.Screens;

namespace Influence
{
    class TargetRingParticle : Particle
    {
        /// <summary>
        /// Length of the colour flash in seconds; Draw divides _fadeTime by it to get the lerp
        /// weight.
        /// </summary>
        const float FADE_TIME = .5f;

        public static Texture2D _ring;
        public static Texture2D _smallRing;
        public static Texture2D _glow;
        public static Texture2D _smallGlow;

        /// <summary>
        /// Half sizes of the two ring textures, used as the draw origin so each texture is centred
        /// on its position.
        /// </summary>
        public static Vector2 _rSize;
        public static Vector2 _sRSize;

        Boid _target;
        int _team;

        Vector2 _startPosition;
        float _age, _startScale;
        /// <summary>
        /// True when the ring starts on the boid, so Draw follows DisplayPosition directly instead
        /// of interpolating from _startPosition.
        /// </summary>
        bool _locked;

        /// <summary>
        /// Music step on which the ring flashes; the short constructor passes -1 with no half step
        /// required.
        /// </summary>
        int _noteStep;
        bool _halfStep;
        bool _blinked;
        float _fadeTime;

        public static void LoadContent(ContentManager content)
        {
            _ring = content.Load<Texture2D>("ring");
            _glow = content.Load<Texture2D>("ring_sh");
            _rSize = new Vector2(_ring.Width / 2, _ring.Height / 2);

            _smallRing = content.Load<Texture2D>("smallRing");
            _smallGlow = content.Load<Texture2D>("smallRing_sh");
            _sRSize = (new Vector2(_smallRing.Width, _smallRing.Height) / 2);
        }


        public override bool Dead
        {
            get
            {
                // The ring is removed as soon as the target boid changes team or leaves its flock.
                return (_target.Team != _team || _target.RingCleared);
            }
        }

        public TargetRingParticle(Boid target, bool startCenter)
            : this(target, startCenter, -1, false)
        { 
        }

        public TargetRingParticle(Boid target, bool startCenter, int noteStep, bool halfStep) 
        {
            _target = target;
            _team = _target.Team;

            if (startCenter)
            {
                // Centre of a 1066 by 600 area, (533, 300); the start scale makes the ring span
                // about that width, e.g. a 128 pixel ring gives 1066 / 64 * 2 ≈ 33.3.
                _startPosition = new Vector2(1066, 600) / 2;
                _startScale = 1066 / _rSize.X * 2;
            }
            else
            {
                _startPosition = _target.Position;
                _startScale = 4;
            }

            _noteStep = noteStep;
            _halfStep = halfStep;
            // Starting as already blinked means no flash fires on a step that is already playing
            // at creation; one fires only after the step stops matching and matches again.
            _blinked = true;
            _fadeTime = 0;

            _locked = !startCenter;
        }

        public override void Update(float deltaInSec)
        {
            _age += deltaInSec;
            // Capping at 1 ends the fly-in exactly on the boid and stops the scale formula from
            // shrinking further.
            _age = Math.Min(_age, 1);

            if (_fadeTime > 0)
                _fadeTime -= deltaInSec;

            if (_target.Settings.Music != null && 
                _target.Settings.Music.CurrentStep == _noteStep && 
                (!_halfStep || _target.Settings.Music.PlayedHalfStep)
                )
            {
                // Flashes only once the fly-in has finished, and only once per matching step,
                // because _blinked is cleared only when the step stops matching.
                if (!_blinked && _age >= 1)
                {
                    _blinked = true;
                    _fadeTime = FADE_TIME;
                }
            }
            else _blinked = false;
        }

        public override void Draw(SpriteBatch spriteBatch, float maxAlpha, Vector2 viewScale, Vector2 camBounds)
        {
            // At _age 0.5 the ring sits halfway between its start and the boid's current display
            // position.
            Vector2 pos = _locked ? _target.DisplayPosition : _startPosition + (_target.DisplayPosition - _startPosition) * _age;
            Color c = _target.Settings.teamColors[_target.Team];

            // The weight falls from 1 to 0 as _fadeTime runs out, so the colour jumps to white
            // (dark background) or black and eases back to the team colour; multiplying by the
            // original alpha keeps its transparency.
            if (_fadeTime > 0)
                c = new Color(Vector3.Lerp(c.ToVector3(), FCOptions.DarkBG ? Vector3.One : Vector3.Zero, _fadeTime / FADE_TIME)) * (c.A / 255f);

            if ((c.A / 255f) > maxAlpha)
                c.A = (byte)(255 * maxAlpha);

            // Rings of teams other than the active one are drawn at a quarter of their alpha.
            if (_target.Team != _target.Settings.ActiveTeam)
                c.A /= 4;

            bool small = false;
            
            // Scale falls linearly with age, e.g. start scale 4 gives (4 + .25) * .15 = 0.6375 at
            // age 0 and .25 * .15 = 0.0375 at age 1, times zoom.
            float scale = (_startScale - _startScale * _age + .25f) * .15f * _target.Settings.Zoom;
            // Below 1/8 of zoom the small texture is used at four times the scale, so 0.0375
            // becomes 0.15 times zoom.
            if (scale / _target.Settings.Zoom < 1f / 8)
            {
                scale *= 4;
                small = true;
            }


            Vector2 position = pos;
            // Points left of or above the visible area are shifted by one world size so they draw
            // on the wrapped side.
            if (position.X < _target.Settings.CameraPosition.X - camBounds.X / _target.Settings.Zoom)
                position.X += _target.Settings.WorldSize.X;

            if (position.Y < _target.Settings.CameraPosition.Y - camBounds.Y / _target.Settings.Zoom)
                position.Y += _target.Settings.WorldSize.Y;

            position = (position - _target.Settings.CameraPosition) * _target.Settings.Zoom * viewScale;
            Vector2 screenCenter = viewScale * _target.Settings.WorldSize / 2;
            Vector2 dist = position - screenCenter;
                
            // Altogether this gives (pos - camera) * zoom + (viewScale - 1) * WorldSize / 2 per
            // axis, which is just the zoomed camera offset when viewScale is 1.
            position = screenCenter + dist / viewScale;

            spriteBatch.Draw(small ? FCOptions.DarkBG ? _smallGlow : _smallRing : FCOptions.DarkBG ? _glow : _ring, position, null, c, 0,
                small ? _sRSize : _rSize, scale, SpriteEffects.None, 0);
        }
    }
}
