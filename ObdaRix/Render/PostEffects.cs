using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ObdaRix.Render;

namespace ObdaRix.Render
{
    /// <summary>
    /// PostEffects is a utility class wrapping all post effects inside of a technique stack. This will allow
    /// the user to apply postprocessing effects one after another.
    /// </summary>
    public class PostEffects
    {
        private VertexPositionTexture[] vertices;
        private RenderTarget2D renderTarget;
        // Second target for ping-pong: no pass reads the target it writes.
        private RenderTarget2D renderTarget2;
        // The scene is drawn into this target while effects are active (see BeginScene).
        private RenderTarget2D resolveTexture;
        private Effect effect;

        // We want to be able to toggle the post effects so we can debug if something is wrong.
        // This is true by default
        public bool Enabled { get; set; }

        // Structure to wrap all information needed for a postprocessing effect.
        private struct PostEffectNode
        {
            public string id;
            public string technique;
            public IPostEffect postEffect;

            public PostEffectNode(string _id, string _technique, IPostEffect _postEffect)
            {
                id = _id;
                technique = _technique;
                postEffect = _postEffect;
            }
        }

        private List<PostEffectNode> postEffects = new List<PostEffectNode>();

        public PostEffects()
        {
            Enabled = true;
        }

        #region Initialization
        public void Initialize()
        {
            GraphicsDevice device = GameCore.Game.GraphicsDevice;
            PresentationParameters pp = device.PresentationParameters;

            vertices = new VertexPositionTexture[4];
            // A full-screen quad in clip space, ordered for a two-triangle strip. Texture v is
            // flipped so the top of the screen samples v = 0.
            vertices[0] = new VertexPositionTexture(
                new Vector3(-1, 1, 0f),
                new Vector2(0, 0));
            vertices[1] = new VertexPositionTexture(
                new Vector3(1, 1, 0f),
                new Vector2(1, 0));
            vertices[2] = new VertexPositionTexture(
                new Vector3(-1, -1, 0f),
                new Vector2(0, 1));
            vertices[3] = new VertexPositionTexture(
                new Vector3(1, -1, 0f),
                new Vector2(1, 1));

            // The render target matches the back buffer size and multisampling; after a resolution
            // change, Initialize must run again, and the targets it made before are released.
            renderTarget?.Dispose();
            renderTarget2?.Dispose();
            resolveTexture?.Dispose();
            renderTarget = new RenderTarget2D(device,
                pp.BackBufferWidth, pp.BackBufferHeight,
                false, device.DisplayMode.Format, DepthFormat.None);
            renderTarget2 = new RenderTarget2D(device,
                pp.BackBufferWidth, pp.BackBufferHeight,
                false, device.DisplayMode.Format, DepthFormat.None);

            resolveTexture = new RenderTarget2D(device,
                pp.BackBufferWidth, pp.BackBufferHeight,
                false, device.DisplayMode.Format,
                DepthFormat.Depth24, pp.MultiSampleCount, RenderTargetUsage.DiscardContents);
        }

        // Sends the scene into resolveTexture when Draw will post-process it.
        public void BeginScene()
        {
            if (Enabled && postEffects.Count > 0)
                GameCore.Game.GraphicsDevice.SetRenderTarget(resolveTexture);
        }
        #endregion

        #region LoadContent
        public void LoadContent()
        {
            effect = GameCore.Game.Content.Load<Effect>("effects/posteffects");
        }
        #endregion

        // Performs the entire chain of post effects.
        // This occurs after the rest of the scene is drawn, but before the SpriteBatch draws the UI
        public void Draw()
        {   
            // Don't do anything if the post effects are disabled, or there are no effects
            if (!Enabled || postEffects.Count == 0)
                return;

            #region Initialization
            GraphicsDevice device = GameCore.Game.GraphicsDevice;

            for (int i = 0; i < postEffects.Count; ++i)
            {
                // shortcuts
                IPostEffect postEffect = postEffects[i].postEffect;
                string technique = postEffects[i].technique;

                // The render target is unbound first, so the previous pass's output can be read as
                // a texture.
                device.SetRenderTarget(null);

                #region The sample texture
                Texture2D sampleTexture;

                // The first post effect always uses the resolveTexture as its sample, which is the framebuffer (aka what was rendered in the draw loop)
                if (i == 0)
                {
                    // Only the first pass reads the scene. resolveTexture keeps that original
                    // image for every later pass.
                    sampleTexture = resolveTexture;
                }
                else    // all other passes use the render target as the sampling texture
                {
                    sampleTexture = (i % 2 == 1) ? renderTarget : renderTarget2;
                }
                #endregion

                // If we are rendering the last technique pass, output to the backbuffer (null is the backbuffer)
                device.SetRenderTarget(i == (postEffects.Count - 1) ? null : (i % 2 == 0) ? renderTarget : renderTarget2);

                effect.CurrentTechnique = effect.Techniques[technique];

                // Pass the specific post effects' parameters into the effect
                postEffect.SetEffectParams(effect, sampleTexture, resolveTexture, technique);
                #endregion

                #region Draw
                for (int j = 0; j < effect.CurrentTechnique.Passes.Count; ++j)
                {
                    var pass = effect.CurrentTechnique.Passes[j];
                    pass.Apply();

                    device.DrawUserPrimitives(
                        PrimitiveType.TriangleStrip,
                        vertices,
                        0,
                        2
                        );
                }
                #endregion
            }
        }

        // Adds a new post effect on top of the chain
        public void AddEffect(string id, IPostEffect postEffect)
        {
            // An effect with no primary technique is silently ignored.
            if (postEffect == null || postEffect.Technique == null)
                return;
            // Ensure this effect has been removed
            RemoveEffect(id);
            // Add to the end of the chain
            postEffects.Add(new PostEffectNode(id, postEffect.Technique, postEffect));

            // Optional secondary passes
            if (postEffect.Technique2 != null)
                postEffects.Add(new PostEffectNode(id, postEffect.Technique2, postEffect));
            if (postEffect.Technique3 != null)
                postEffects.Add(new PostEffectNode(id, postEffect.Technique3, postEffect));

        }

        // Gets a post effect by it's id.
        public IPostEffect GetEffect(string id)
        {
            for (int i = 0; i < postEffects.Count; ++i)
            {
                if (postEffects[i].id == id)
                    return postEffects[i].postEffect;
            }

            return null;
        }

        // Removes a post effect by it's id
        public void RemoveEffect(string id)
        {
            for (int i = 0; i < postEffects.Count; ++i)
            {
                if (postEffects[i].id == id)
                {
                    postEffects.RemoveAt(i);
                    // The index is stepped back after removal, so neighbouring nodes with the same
                    // id are not skipped.
                    --i;
                }
            }
        }
    }
}
