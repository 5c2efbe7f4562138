/*
 * Bloom over the whole frame. BeginDraw sends the drawing that follows into an offscreen scene
 * target; Draw, which the game calls after everything else, keeps the parts of the scene brighter
 * than the settings' threshold, blurs them at half size and adds them over the scene on the back
 * buffer. Every pass is a SpriteBatch draw with a blend state: a reverse subtract of a grey of the
 * threshold extracts, offset additive copies blur, and an additive draw combines.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlterEgoBradeRioWP7
{
    public class BloomComponent : DrawableGameComponent
    {
        public BloomSettings Settings = BloomSettings.PresetSettings[0];

        SpriteBatch spriteBatch;
        Texture2D whiteTexture;
        RenderTarget2D sceneRenderTarget;
        RenderTarget2D renderTarget1;
        RenderTarget2D renderTarget2;

        //destination minus source: what is left above the threshold
        static readonly BlendState extractBlend = new BlendState
        {
            ColorBlendFunction = BlendFunction.ReverseSubtract,
            ColorSourceBlend = Blend.One,
            ColorDestinationBlend = Blend.One,
            AlphaSourceBlend = Blend.Zero,
            AlphaDestinationBlend = Blend.One
        };

        //plain sum of source and destination
        static readonly BlendState addBlend = new BlendState
        {
            ColorSourceBlend = Blend.One,
            ColorDestinationBlend = Blend.One,
            AlphaSourceBlend = Blend.One,
            AlphaDestinationBlend = Blend.One
        };

        public BloomComponent(Game game)
            : base(game)
        {
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            whiteTexture = new Texture2D(GraphicsDevice, 1, 1);
            whiteTexture.SetData(new[] { Color.White });

            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            sceneRenderTarget = new RenderTarget2D(GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight,
                                                   false, pp.BackBufferFormat, DepthFormat.None);
            renderTarget1 = new RenderTarget2D(GraphicsDevice, pp.BackBufferWidth / 2, pp.BackBufferHeight / 2,
                                               false, pp.BackBufferFormat, DepthFormat.None);
            renderTarget2 = new RenderTarget2D(GraphicsDevice, pp.BackBufferWidth / 2, pp.BackBufferHeight / 2,
                                               false, pp.BackBufferFormat, DepthFormat.None);
        }

        /// <summary>
        /// Sends the drawing that follows into the scene target, to be composed by Draw.
        /// </summary>
        public void BeginDraw()
        {
            GraphicsDevice.SetRenderTarget(sceneRenderTarget);
            GraphicsDevice.Clear(Color.Black);
        }

        public override void Draw(GameTime gameTime)
        {
            //extract the bright parts at half size
            GraphicsDevice.SetRenderTarget(renderTarget1);
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque, SamplerState.LinearClamp);
            spriteBatch.Draw(sceneRenderTarget, renderTarget1.Bounds, Color.White);
            spriteBatch.End();

            spriteBatch.Begin(SpriteSortMode.Deferred, extractBlend);
            spriteBatch.Draw(whiteTexture, renderTarget1.Bounds, new Color(new Vector3(Settings.BloomThreshold)));
            spriteBatch.End();

            //blur them across, then down
            Blur(renderTarget1, renderTarget2, Vector2.UnitX);
            Blur(renderTarget2, renderTarget1, Vector2.UnitY);

            //the scene and the glow over it
            GraphicsDevice.SetRenderTarget(null);
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);
            spriteBatch.Draw(sceneRenderTarget, GraphicsDevice.Viewport.Bounds, new Color(new Vector3(Settings.BaseIntensity)));
            spriteBatch.End();

            spriteBatch.Begin(SpriteSortMode.Deferred, addBlend, SamplerState.LinearClamp);
            for (float intensity = Settings.BloomIntensity; intensity > 0; intensity--)
            {
                spriteBatch.Draw(renderTarget1, GraphicsDevice.Viewport.Bounds, new Color(new Vector3(Math.Min(intensity, 1f))));
            }
            spriteBatch.End();
        }

        /// <summary>
        /// Sums offset copies of source into destination, weighted by a gaussian as wide as the
        /// settings' blur amount.
        /// </summary>
        void Blur(RenderTarget2D source, RenderTarget2D destination, Vector2 direction)
        {
            const int taps = 7;
            float[] weights = new float[taps + 1];
            float total = 0;
            for (int i = 0; i <= taps; i++)
            {
                weights[i] = (float)Math.Exp(-i * i / (2 * Settings.BlurAmount * Settings.BlurAmount));
                total += i == 0 ? weights[i] : 2 * weights[i];
            }

            GraphicsDevice.SetRenderTarget(destination);
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin(SpriteSortMode.Deferred, addBlend, SamplerState.LinearClamp);
            for (int i = -taps; i <= taps; i++)
            {
                spriteBatch.Draw(source, direction * i, new Color(new Vector3(weights[Math.Abs(i)] / total)));
            }
            spriteBatch.End();
        }
    }
}
