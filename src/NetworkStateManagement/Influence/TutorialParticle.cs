/*
 * Shows a hint line and an image at fixed screen positions, fading in while the tutorial screen's
 * ShowTutorialParticle is set and fading out otherwise.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Influence;
using NetworkStateManagement.Screens;

namespace NetworkStateManagement.Influence
{
    class TutorialParticle : Particle
    {
        TutorialScreen _screen;
        float _fade;
        Texture2D _image;

        public override bool Dead
        {
            get
            {
                return (_fade < 0);
            }
        }

        public TutorialParticle(TutorialScreen screen)
        {
            _screen = screen;
            _image = _screen.ScreenManager.Game.Content.Load<Texture2D>("idTypeSelectBG");
        }

        public override void Update(float deltaInSec)
        {
            // Each update keeps 90% of the fade and adds 0.1 while shown, so the fade approaches 1
            // (at 1, 0.9 + 0.1 = 1) and decays toward 0 once hidden.
            _fade *= .9f;
            if (_screen.ShowTutorialParticle)
            {
                _fade += .1f;
            }
        }

        public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch, float maxAlpha, Vector2 viewScale, Vector2 camBounds)
        {
            // Opacity is half the fade, so it tops out at 0.5, and it is further capped by
            // maxAlpha.
            Color c = (FCOptions.DarkBG ? Color.White : Color.Black) * Math.Min(maxAlpha, _fade / 2);
            spriteBatch.DrawString(_screen.ScreenManager.Font, "note: you can select the attributes of your ids before each game", new Vector2(100, 460), c);
            // The image's bottom edge sits on the text line at y 460.
            spriteBatch.Draw(_image, new Vector2(250, 460 - _image.Height), c);
        }
    }
}
