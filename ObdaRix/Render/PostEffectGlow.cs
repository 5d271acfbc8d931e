/*
 * Turns the blur effect into a glow in two passes. The first pass is a horizontal blur. The second
 * is a vertical blur that also blends in the unblurred image by a strength kept between 0 and 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render {
    public class PostEffectGlow : PostEffectBlur {
        #region Fields
        /// <summary>
        /// Blend weight passed to the shader as xBlendAmount; the setter clamps it, so 1.5 becomes
        /// 1 and -0.2 becomes 0.
        /// </summary>
        float glowStrength = 0.5f;
        #endregion
        #region Properties
        public float GlowStrength {
            get { return glowStrength; }
            set { 
                glowStrength = MathHelper.Clamp( value, 0.0f, 1.0f ); 
            }
        }
        #endregion
        #region Methods
        public PostEffectGlow() { }
        public PostEffectGlow(float _hBlur, float _vBlur, float _glowStrength)
            : base( _hBlur, _vBlur ) {
            // Goes through the property so the constructor argument is clamped as well.
            GlowStrength = _glowStrength;
        }
        public override string Technique {
            get { return "BlurH"; }
        }
        public override string Technique2 {
            get { return "BlurVAndBlend"; }
        }
        public override void SetEffectParams(Effect effect, Texture2D sampleFromTexture, Texture2D originalImage, string currentTechnique) {
            base.SetEffectParams( effect, sampleFromTexture, originalImage, currentTechnique );
            // Only the second pass needs the original image and blend amount, while the base
            // parameters are set first for every pass.
            if( currentTechnique == Technique2 ) {
                effect.Parameters["xOriginalImage"].SetValue( originalImage );
                effect.Parameters["xBlendAmount"].SetValue( glowStrength );
            }
        }
        #endregion
    }
}
