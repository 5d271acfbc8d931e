using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render
{
    /// <summary>
    /// This post effect inverts the colors of the framebuffer
    /// </summary>
    public class PostEffectInvert : IPostEffect
    {
        public string Technique
        {
            get { return "Invert"; }
        }

        // only one pass is needed for inverting
        public string Technique2
        {
            get { return null; }
        }

        public string Technique3
        {
            get { return null; }
        }

        public void SetEffectParams(Effect effect, Texture2D sampleFromTexture, Texture2D originalImage, string currentTechnique)
        {
            // just draw the texture directly, so our sampling texture is the sample texture
            effect.Parameters["xSampleTexture"].SetValue(sampleFromTexture);
        }
    }
}
