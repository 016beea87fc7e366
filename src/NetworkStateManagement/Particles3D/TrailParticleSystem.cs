/*
 * Configures a particle system for trails by choosing its texture from the trail count given at
 * construction, and shortens particle life for one of those counts.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

#region Trail Particle System
// A particle system specialized for trail rendering
namespace NetworkStateManagement.Particles3D
{
    class TrailParticleSystem : Particle3DSample.ParticleSystem
    {
        NetworkStateManagement.Influence.GameSettings _settings;
        int _trailCount;
        static String[] _textureNames =
        {
            "trail",
            "singleTrail",
            "tripleTrail",
            "sextupleTrail"
        };


        public TrailParticleSystem(int trailCount, NetworkStateManagement.Influence.GameSettings settings, Game game, ContentManager content)
            : base(game, content)
        {
            _trailCount = trailCount;
            _settings = settings;
        }



        protected override void InitializeSettings(Particle3DSample.ParticleSettings particleSettings)
        {
            // _trailCount indexes _textureNames directly, so only 0 to 3 are valid; any other
            // value throws IndexOutOfRangeException here.
            particleSettings.TextureName = _textureNames[_trailCount];
            // Only count 0 sets the duration to about two thirds of a second; other counts keep
            // whatever duration the settings already hold.
            if (_trailCount == 0)
            {
                particleSettings.Duration = TimeSpan.FromSeconds(.667f);
            }
        }
    }
}
#endregion
