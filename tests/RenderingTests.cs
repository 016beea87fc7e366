/*
 * Runs one frame of a real MonoGame game whose Draw is replaced by a test callback, so the game's
 * own drawing code runs on a live graphics device with the built content. Inside that frame the
 * callback draws one ship through each instancing technique and through the menu path. After each
 * draw it reads back the centre pixel to prove something was drawn. It then fills the trail
 * particle system to its limit and checks when it accepts particles again. A flag set by the
 * callback proves the frame really reached Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using NetworkStateManagement.Influence;
using NetworkStateManagement.Particles3D;
using Xunit;

namespace Influence.Tests
{
    /// <summary>
    /// Draws through the game's own drawing code, with the effects and models the content builder
    /// wrote, on the display the tests run with.
    /// </summary>
    [Collection("Game window")]
    public class RenderingTests
    {
        /// <summary>
        /// A game whose Draw hands the game and its GameTime to the supplied delegate, which then
        /// does all of the frame's work.
        /// </summary>
        class OneFrame : Game
        {
            readonly Action<Game, GameTime> draw;

            public OneFrame(Action<Game, GameTime> draw)
            {
                // The reference is dropped because the GraphicsDeviceManager constructor registers
                // the manager with the game; the HiDef profile is requested before the device
                // exists.
                new GraphicsDeviceManager(this) { GraphicsProfile = GraphicsProfile.HiDef };
                Content.RootDirectory = "Content";
                this.draw = draw;
            }

            protected override void Draw(GameTime gameTime)
            {
                draw(this, gameTime);
            }
        }

        [Fact]
        public void ShipsDrawInEveryTechniqueAndFullTrailSystemsRefuseUntilParticlesAge()
        {
            // If RunOneFrame never reached Draw, none of the asserts inside the callback would run
            // and the test would pass silently, so the flag is checked afterwards.
            bool drawn = false;
            using var game = new OneFrame((game, gameTime) =>
            {
                drawn = true;
                GraphicsDevice device = game.GraphicsDevice;
                var settings = new GameSettings(false) { PlayerCount = 1 };
                var flock = new Flock(false, settings, 1);
                flock.AddBoidFromInfo(new BoidInfo { Team = 0, Position = settings.ScreenSize / 2, Velocity = Vector2.UnitX });
                Flock.LoadContent(game.Content);
                var models = new ModelManager(game);
                models.Initialize();
                var spriteBatch = new SpriteBatch(device);
                var centre = new Color[1];
                // A one-pixel rectangle at the viewport centre, where the single ship placed at
                // half the screen size is expected to land when drawn with a zero offset.
                var pixel = new Rectangle(device.Viewport.Width / 2, device.Viewport.Height / 2, 1, 1);

                // The instanced ships, in each technique, then a ship of the menus (ComplexEffect).
                for (int technique = 0; technique <= 3; technique++)
                {
                    device.Clear(Color.Black);
                    // Values 0 to 2 are cast to InstancingTechnique; the value 3 selects the Draw
                    // overload without models, the menu ship.
                    if (technique < 3)
                    {
                        ModelManager.core.SetInstancingTechnique((InstancingTechnique)technique);
                        flock.Draw(spriteBatch, models, Vector2.Zero);
                    }
                    else
                        flock.Draw(spriteBatch);
                    // The back buffer is read before the frame is presented, so it still holds
                    // this pass's drawing; any non-black centre pixel counts as drawn.
                    device.GetBackBufferData(pixel, centre, 0, 1);
                    Assert.NotEqual(Color.Black, centre[0]);
                }

                // 10000 slots keep one free: 9999 particles fit until the first ones age out.
                var trails = new TrailParticleSystem(0, settings, game, game.Content);
                trails.Initialize();
                for (int i = 0; i < 9999; i++)
                    Assert.True(trails.AddParticle(Vector3.Zero, 0, Color.Red, Color.Blue, 0.5f, Color.Green, 0.25f));
                Assert.False(trails.AddParticle(Vector3.Zero, 0, Color.Red, Color.Blue, 0.5f, Color.Green, 0.25f));
                // After 0.5 s no slot has freed; after a further 0.2 s (0.7 s in all) one particle
                // can be added again.
                trails.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.5)));
                Assert.False(trails.AddParticle(Vector3.Zero, 0, Color.Red, Color.Blue, 0.5f, Color.Green, 0.25f));
                trails.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.2)));
                Assert.True(trails.AddParticle(Vector3.Zero, 0, Color.Red, Color.Blue, 0.5f, Color.Green, 0.25f));
                trails.SetCamera(settings.view, settings.projection);
                // Drawing a full system after setting the camera is checked only for not throwing.
                trails.Draw(gameTime);
            });
            game.RunOneFrame();
            Assert.True(drawn);
        }
    }
}
