/*
 * Keeps lists of particles that update, die and draw together, under one particle budget shared by
 * every manager. Each manager owns its list. Adds, removals, Clear and the finalizer keep the
 * static total in step with the list sizes, and AddParticle evicts this manager's own oldest
 * particles when the total is over the cap. BackgroundParticleManager builds on the base Update in
 * three steps. First it pushes the game settings into every live particle. Then the base ages the
 * particles and removes dead ones. Finally, when its timer has run out, it spawns at most one new
 * particle, taken from a flock or from the screen on top.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NetworkStateManagement.Influence;
using NetworkStateManagement.Screens;

namespace Influence
{

    class ParticleManager
    {
        /// <summary>
        /// The count is shared by every instance; the finalizer and Clear subtract this manager's
        /// particles from it. The finalizer runs on its own thread, so every change is atomic.
        /// </summary>
        private static int TotalParticles = 0;
        /// <summary>
        /// This is a global budget across all managers. AddParticle trims down to it, but
        /// AddParticles does not, so the total can pass it.
        /// </summary>
        private static int _particleCap = 10000;
        public static int ParticleCap
        {
            get { return _particleCap; }
            // A negative cap is stored as 0. With a cap of 0, each AddParticle empties this
            // manager's list (unless Locked) before adding, so the list holds one particle
            // afterwards.
            set
            {
                _particleCap = value;
                if (_particleCap < 0)
                    _particleCap = 0;
            }
        }
        protected List<Particle> _particles;
        
        /// <summary>
        /// While this is true, AddParticle never evicts from this manager, so the shared total can
        /// grow past the cap.
        /// </summary>
        public bool Locked;

        public ParticleManager() 
        {
            _particles = new List<Particle>(); 
        }
        /// <summary>
        /// Gives back this manager's share of the shared count when the manager is collected, so
        /// particles of dropped managers stop counting against the cap.
        /// </summary>
        ~ParticleManager()
        {
            Interlocked.Add(ref TotalParticles, -_particles.Count);
        }
        
        public void AddParticle(Particle particle)
        {
            // Evicts this manager's oldest particles (index 0) until the shared total is no longer
            // above the cap. It cannot take from other managers, and the add below happens even
            // when nothing could be evicted. Example: with cap 10000 and total 10002, two removals
            // bring the total to 10000, then the add makes it 10001.
            while (TotalParticles > ParticleCap && _particles.Count > 0 && !Locked)
            {
                _particles.RemoveAt(0);
                Interlocked.Decrement(ref TotalParticles);
            }
            _particles.Add(particle);
            Interlocked.Increment(ref TotalParticles);
        }

        /// <summary>
        /// Adds without checking the cap. The total grows by the actual change in list size.
        /// </summary>
        public void AddParticles(IEnumerable<Particle> collection)
        {
            int before = _particles.Count;
            _particles.AddRange(collection);
            Interlocked.Add(ref TotalParticles, _particles.Count - before);
        }
        public virtual void Update(float deltaInSec)
        {
            // Walks backwards so that RemoveAt(i) shifts only entries already visited, and none is
            // skipped.
            for (int i = _particles.Count - 1; i >= 0; i--)
            {
                _particles[i].Update(deltaInSec);
                if (_particles[i].Dead)
                {
                    _particles.RemoveAt(i);
                    Interlocked.Decrement(ref TotalParticles);
                }
            }
        }
        /// <summary>
        /// The shorter overloads fill in full alpha, a unit view scale and zero camera bounds.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            Draw(spriteBatch, 1);
        }
        public void Draw(SpriteBatch spriteBatch, float maxAlpha)
        {
            Draw(spriteBatch,maxAlpha, Vector2.One, Vector2.Zero);
        }
        public void Draw(SpriteBatch spriteBatch, float maxAlpha, Vector2 viewScale, Vector2 camBounds)
        {
            foreach (Particle particle in _particles)
                particle.Draw(spriteBatch, maxAlpha, viewScale, camBounds);

        }

        /// <summary>
        /// Subtracts before clearing, because the count is read from the list that Clear empties.
        /// </summary>
        internal void Clear()
        {
            Interlocked.Add(ref TotalParticles, -_particles.Count);
            _particles.Clear();
        }
    }

    /// <summary>
    /// Spawns background particles whose rate and position depend on an optional flock and on which
    /// screen is on top. Every particle in the list must be a BackgroundParticle, because
    /// SetSettings and Shift cast each one.
    /// </summary>
    class BackgroundParticleManager : ParticleManager
    {
        /// <summary>
        /// Time left until the next spawn. It can drop below zero, and each spawn adds a random
        /// interval to it, so any overshoot carries into the next wait.
        /// </summary>
        float _spawnTimer;
        NetworkStateManagement.ScreenManager _screenManager;
        NetworkStateManagement.Influence.GameSettings _defaultSettings;
        /// <summary>
        /// Set by a flock spawn and kept until the list is empty. While it is set, the menu,
        /// credits and viewport spawns are skipped and the short interval is used.
        /// </summary>
        bool _containsCustom;

        public BackgroundParticleManager(NetworkStateManagement.ScreenManager screenManager)
            : base()
        {
            _screenManager = screenManager;
            // Stands in whenever Update receives null settings: zoom 1 with a 3D camera.
            _defaultSettings = new NetworkStateManagement.Influence.GameSettings(false);
            _defaultSettings.Zoom = 1.0f;
            _defaultSettings.Set3DCamera();
            _containsCustom = false;
        }

       public void Update(float deltaInSec, NetworkStateManagement.Influence.GameSettings settings)
        {
           Update(deltaInSec, settings, null);
        }
        public  void  Update(float deltaInSec, NetworkStateManagement.Influence.GameSettings settings, Flock flock)
        {
            // Every live particle gets the current settings on each call, before the base ages it.
            SetSettings(settings ==null?_defaultSettings:settings);
            base.Update(deltaInSec);
            if (_spawnTimer > 0)
            {
                _spawnTimer-= deltaInSec; 
            }
            else
            {
                Color color = NetworkStateManagement.Screens.FCOptions.DarkBG ? Color.White : Color.Black;
                
                // Uses the team colour when the picked boid has a team (Team >= 0). Otherwise the
                // colour is white on a dark background and black on a light one.
                if (flock != null && flock.GetBoidInfo().Count > 0)
                {

                    Influence.BoidInfo bi = flock.GetBoidInfo(Util.random.Next(0, flock.GetBoidInfo().Count));
                    if (bi.Team >= 0)
                    {
                        color = flock.GetSettings().teamColors[bi.Team];
                    }
                    
                    AddParticle(new BackgroundParticle(color, bi.Position, settings==null?_defaultSettings:settings));
                    _containsCustom = true;
                }
                // The flag clears only once every particle has died. Until then no menu, credits
                // or viewport spawns happen, although the timer keeps running.
                if (_containsCustom)
                {
                        _spawnTimer += Util.getNormalRandom(.1f, .02f);
                        if (_particles.Count <= 0)
                        {
                            _containsCustom = false;
                        }

                   
                    
                }
                else
                {
                    NetworkStateManagement.MainMenuScreen mm = _screenManager.GetTopScreen() as NetworkStateManagement.MainMenuScreen;
                    NetworkStateManagement.Screens.ComplexCreditsScreen cc = _screenManager.GetTopScreen() as NetworkStateManagement.Screens.ComplexCreditsScreen;
                    // On the main menu there is a one-in-three chance to spawn on a random boid of
                    // its visible flock, in the player colour. Otherwise control falls through to
                    // the viewport spawn below.
                    if (mm != null && Util.random.Next(0, 3) == 0)//main menu gets a bit more
                    {
                        Flock f = mm.GetVisibleFlock();
                        Influence.BoidInfo bi = f.GetBoidInfo(Util.random.Next(0, f.GetBoidInfo().Count));
                        
                        AddParticle(new BackgroundParticle(NetworkStateManagement.Screens.FCOptions.PlayerColor, bi.Position, settings == null ? _defaultSettings : settings));

                    }
                    else if (cc != null && Util.random.Next(0, cc.Flock.GetBoidInfo().Count + 5) <= cc.Flock.GetBoidInfo().Count)
                    {
                        // On the credits screen the spawn chance is (n+1)/(n+5) for n boids; for
                        // example, 15 boids give 16/20. Positions are shifted back by the screen's
                        // Offset.
                        Flock f = cc.Flock;
                        Influence.BoidInfo bi = f.GetBoidInfo(Util.random.Next(0, f.GetBoidInfo().Count));

                        AddParticle(new BackgroundParticle(NetworkStateManagement.Screens.FCOptions.PlayerColor,
                            bi.Position - cc.Offset, settings == null ? _defaultSettings : settings));

                    }
                    else
                    {
                        // The fallback places a particle from the viewport in the background
                        // contrast colour.
                        AddParticle(new BackgroundParticle(color, _screenManager.GraphicsDevice.Viewport, settings == null ? _defaultSettings : settings));

                    }
                    // The credits screen uses a base value of .2 instead of .5, so spawns come
                    // faster there.
                    _spawnTimer += Util.getNormalRandom(cc == null? .5f : .2f, .1f);
                }
            }
        }

        private void SetSettings(NetworkStateManagement.Influence.GameSettings gameSettings)
        {
            foreach (BackgroundParticle p in _particles)
            {
                p.SetSettings(gameSettings);
            }
        }

        /// <summary>
        /// Moves every particle by the same offset.
        /// </summary>
        internal void Shift(Vector2 offset)
        {
            foreach (BackgroundParticle p in _particles)
            {
                p.Shift(offset);
            }
        }
    }



}
