using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render {
    /// <summary>
    /// Two-pass blur: horizontal, then vertical. Blur sizes are fractions of the texture.
    /// </summary>
    public class PostEffectBlur : IPostEffect {
        #region Fields
        float hBlur = 0.02f;
        float vBlur = 0.02f;
        #endregion
        #region Methods
        public PostEffectBlur() { }
        public PostEffectBlur(float _hBlur, float _vBlur) {
            hBlur = _hBlur;
            vBlur = _vBlur;
        }
        public virtual string Technique {
            get { return "BlurH"; }
        }
        public virtual string Technique2 {
            get { return "BlurV"; }
        }
        public virtual string Technique3 {
            get { return null; }
        }
        /// <summary>
        /// The first technique blurs horizontally; any other (a subclass's second pass too) blurs
        /// vertically.
        /// </summary>
        public virtual void SetEffectParams(Effect effect, Texture2D sampleFromTexture, Texture2D originalImage, string currentTechnique) {
            effect.Parameters["xSampleTexture"].SetValue( sampleFromTexture );
            effect.Parameters["xBlurSize"].SetValue( currentTechnique == Technique ? hBlur : vBlur );
        }
        #endregion
    }
}
