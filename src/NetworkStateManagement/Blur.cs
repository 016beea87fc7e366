using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Influence;

namespace NetworkStateManagement
{
    /// <summary>
    /// Captures the scene into a full-size target, blurs it at half resolution with a horizontal
    /// and a vertical gaussian pass run twice, then scales the result back up into the caller's
    /// target.
    /// </summary>
    class Blur
    {
        public float BlurAmount = 4.0f;
        SpriteBatch spriteBatch;

        Effect gaussianBlurEffect;

        RenderTarget2D resolveTarget;

        RenderTarget2D renderTarget1;
        RenderTarget2D renderTarget2;

        public bool Active { get; private set; }

        public RenderTarget2D ResolveTarget { get {return resolveTarget;} }
        /// <summary>
        /// All targets are sized once from the back buffer here. Draw skips its work whenever the
        /// display mode no longer matches this size.
        /// </summary>
        public Blur(Game game)
        {
            spriteBatch = new SpriteBatch(game.GraphicsDevice);

            gaussianBlurEffect = game.Content.Load<Effect>("GaussianBlur");

            PresentationParameters pp = game.GraphicsDevice.PresentationParameters;

            int width = pp.BackBufferWidth;
            int height = pp.BackBufferHeight;
            SurfaceFormat format = pp.BackBufferFormat;

            resolveTarget = new RenderTarget2D(game.GraphicsDevice, width, height, false,
                                                    format, pp.DepthStencilFormat, pp.MultiSampleCount,
                                                    RenderTargetUsage.DiscardContents);

            // The blur passes run at half resolution, so each tap spans twice the screen distance
            // at a quarter of the pixel cost. For example, 1280x720 becomes 640x360.
            width /= 2;
            height /= 2;

            renderTarget1 = new RenderTarget2D(game.GraphicsDevice, width, height, false,
                                                    format, DepthFormat.None);
            renderTarget2 = new RenderTarget2D(game.GraphicsDevice, width, height, false,
                                                    format, DepthFormat.None);
        }

        /// <summary>
        /// Scene drawing must happen after this call so that it lands in resolveTarget, which Draw
        /// then consumes.
        /// </summary>
        public void Activate(GraphicsDevice GraphicsDevice)
        {
            GraphicsDevice.SetRenderTarget(resolveTarget);
            Active = true;
        }

        public void  Draw(GraphicsDevice GraphicsDevice, NetworkStateManagementGame game, ScreenManager screenManager, RenderTarget2D renderTarget)
        {
            Viewport oldVP = GraphicsDevice.Viewport;
            Viewport vp = new Viewport();
            vp.Width = GraphicsDevice.DisplayMode.Width; vp.Height = GraphicsDevice.DisplayMode.Height;
            GraphicsDevice.Viewport = vp;
            if (resolveTarget.Width != vp.Width || resolveTarget.Height != vp.Height) //vp is the wrong size, probably from non-fullscreen.  Ignore this draw call.
            {
                // Still Active, so the screen manager copies the scene out unblurred.
                GraphicsDevice.Viewport = oldVP;
                return;
            }

            // The grid is left out whenever any of these four screens is on top with a zoom above
            // 1.
            bool drawBGGrid = true;
            if (screenManager.GetTopScreen() is GameplayScreen && (screenManager.GetTopScreen() as GameplayScreen).Settings.Zoom > 1)
                drawBGGrid = false;
            if (screenManager.GetTopScreen() is Screens.ScreenSaverScreen && (screenManager.GetTopScreen() as Screens.ScreenSaverScreen).Settings.Zoom > 1)
                drawBGGrid = false;
            if (screenManager.GetTopScreen() is Screens.TutorialScreen && (screenManager.GetTopScreen() as Screens.TutorialScreen).Settings.Zoom > 1)
                drawBGGrid = false;
            if (screenManager.GetTopScreen() is Screens.VanquishScreen && (screenManager.GetTopScreen() as Screens.VanquishScreen).Settings.Zoom > 1)
                drawBGGrid = false;

            // ComputeGaussian divides by BlurAmount, so a zero amount must never reach the blur
            // passes. In that case the scene is copied through unblurred.
            if (BlurAmount == 0)
            {
                GraphicsDevice.SetRenderTarget(renderTarget);
                game.ClearScreen();
                spriteBatch.Begin();
                spriteBatch.Draw(resolveTarget, Vector2.Zero, Color.White);
                if (drawBGGrid)
                    game.DrawBGGrid(spriteBatch);
                spriteBatch.End();
            }
            else
            {
                // Draw the scene into rendertarget2,
                // using a shader to apply a horizontal gaussian blur filter.
                SetBlurEffectParameters(1.0f / renderTarget1.Width, 0);

                // The quad is stretched to the target's size, so this pass also halves the
                // full-size scene. Both half-size targets share dimensions, which is why
                // renderTarget1 sets the texel step for either one.
                DrawFullscreenQuad(resolveTarget, renderTarget2,
                                   gaussianBlurEffect, GraphicsDevice);

                // Pass 3: draw from rendertarget 2 back into rendertarget1,
                // using a shader to apply a vertical gaussian blur filter.
                SetBlurEffectParameters(0, 1.0f / renderTarget1.Height);

                DrawFullscreenQuad(renderTarget2, renderTarget1,
                                   gaussianBlurEffect, GraphicsDevice);


                // This overwrites resolveTarget with the blurred half-size image, upscaled, for
                // the second round. After a blurred Draw, ResolveTarget no longer holds the
                // original scene.
                DrawFullscreenQuad(renderTarget1, resolveTarget,
                                   null, GraphicsDevice);


                // The parameters are set again because the effect was last left configured for a
                // vertical step.
                SetBlurEffectParameters(1.0f / renderTarget1.Width, 0);

                DrawFullscreenQuad(resolveTarget, renderTarget2,
                                   gaussianBlurEffect, GraphicsDevice);

                // Pass 3: draw from rendertarget 2 back into rendertarget1,
                // using a shader to apply a vertical gaussian blur filter.
                SetBlurEffectParameters(0, 1.0f / renderTarget1.Height);

                DrawFullscreenQuad(renderTarget2, renderTarget1,
                                   gaussianBlurEffect, GraphicsDevice);



                GraphicsDevice.SetRenderTarget(renderTarget);
                game.ClearScreen();
                // Opaque blending makes the blurred image replace the cleared contents rather than
                // mix with them.
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);

                // Integer halving of an odd X loses half a texel, so the source shifts right by
                // one and narrows by one. For example, X=101 and Width=800 give source X=51 and
                // width 399.
                int odd = oldVP.X % 2;
                spriteBatch.Draw(renderTarget1,
                    new Rectangle(oldVP.X, oldVP.Y, oldVP.Width, oldVP.Height),
                    new Rectangle(oldVP.X / 2 + odd, oldVP.Y / 2, oldVP.Width / 2 - odd, oldVP.Height / 2),
                    Color.White);

                spriteBatch.End();
                // The grid gets its own default (alpha-blended) batch so it draws over the opaque
                // image.
                if (drawBGGrid)
                {
                    spriteBatch.Begin();
                    game.DrawBGGrid(spriteBatch);
                    spriteBatch.End();
                }
            }
            GraphicsDevice.Viewport = oldVP;
            // Each frame must call Activate again before the next Draw.
            Active = false;
        }

        void DrawFullscreenQuad(Texture2D texture, RenderTarget2D renderTarget, Effect effect, GraphicsDevice GraphicsDevice)
        {
            GraphicsDevice.SetRenderTarget(renderTarget);

            DrawFullscreenQuad(texture,
                               renderTarget.Width, renderTarget.Height,
                               effect);
        }


        /// <summary>
        /// Workhorse method that actually performs a fullscreen postprocessing effect.
        /// </summary>
        void DrawFullscreenQuad(Texture2D texture, int width, int height,
                                        Effect effect)
        {
            // Opaque blending overwrites the target. A null effect gives a plain scaled copy.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, null, null, null, effect);
            spriteBatch.Draw(texture, new Rectangle(0, 0, width, height), Color.White);
            spriteBatch.End();
        }



        /// <summary>
        /// Computes sample weightings and texture coordinate offsets
        /// for one pass of a separable gaussian blur filter.
        /// </summary>
        void SetBlurEffectParameters(float dx, float dy)
        {
            EffectParameter weightsParameter, offsetsParameter;

            weightsParameter = gaussianBlurEffect.Parameters["SampleWeights"];
            offsetsParameter = gaussianBlurEffect.Parameters["SampleOffsets"];

            // Look up how many samples our gaussian blur effect supports.
            int sampleCount = weightsParameter.Elements.Count;

            // Create temporary arrays for computing our filter settings.
            float[] sampleWeights = new float[sampleCount];
            Vector2[] sampleOffsets = new Vector2[sampleCount];

            // The first sample always has a zero offset.
            sampleWeights[0] = ComputeGaussian(0);
            sampleOffsets[0] = new Vector2(0);

            // Maintain a sum of all the weighting values.
            float totalWeights = sampleWeights[0];

            // Add pairs of additional sample taps, positioned
            // along a line in both directions from the center.
            for (int i = 0; i < sampleCount / 2; i++)
            {
                // Store weights for the positive and negative taps.
                float weight = ComputeGaussian(i + 1);

                // Indices reach (sampleCount/2)*2, so SampleWeights must have an odd element
                // count. An even count would write one past the array.
                sampleWeights[i * 2 + 1] = weight;
                sampleWeights[i * 2 + 2] = weight;

                totalWeights += weight * 2;

                // To get the maximum amount of blurring from a limited number of
                // pixel shader samples, we take advantage of the bilinear filtering
                // hardware inside the texture fetch unit. If we position our texture
                // coordinates exactly halfway between two texels, the filtering unit
                // will average them for us, giving two samples for the price of one.
                // This allows us to step in units of two texels per sample, rather
                // than just one at a time. The 1.5 offset kicks things off by
                // positioning us nicely in between two texels.
                float offset = i * 2 + 1.5f;

                // Taps sit 1.5, 3.5, 5.5... texels from the centre. With a 640-wide target, the
                // first horizontal tap lies at 1.5/640.
                Vector2 delta = new Vector2(dx, dy) * offset;

                // Store texture coordinate offsets for the positive and negative taps.
                sampleOffsets[i * 2 + 1] = delta;
                sampleOffsets[i * 2 + 2] = -delta;
            }

            // Normalize the list of sample weightings, so they will always sum to one.
            for (int i = 0; i < sampleWeights.Length; i++)
            {
                // This relies on totalWeights being non-zero, which holds while BlurAmount is
                // non-zero.
                sampleWeights[i] /= totalWeights;
            }

            // Tell the effect about our new filter settings.
            weightsParameter.SetValue(sampleWeights);
            offsetsParameter.SetValue(sampleOffsets);
        }

        /// <summary>
        /// Evaluates a single point on the gaussian falloff curve.
        /// Used for setting up the blur filter weightings.
        /// </summary>
        float ComputeGaussian(float n)
        {
            // The leading factor cancels in the normalisation, so only the exponent shapes the
            // filter. With BlurAmount 4, n=1 gives exp(-1/32)≈0.97 and n=3 gives exp(-9/32)≈0.75
            // before normalising.
            float theta = BlurAmount;

            return (float)((1.0 / Math.Sqrt(2 * Math.PI * theta)) *
                           Math.Exp(-(n * n) / (2 * theta * theta)));
        }

    }
}
