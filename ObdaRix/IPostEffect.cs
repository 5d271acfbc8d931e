/*
 * Contract for a post-processing effect: up to three technique names, plus a method that fills the
 * shader's parameters for whichever technique is about to be applied.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix {
    public interface IPostEffect {
        #region Properties
        #region Information
        string Technique { get; }
        string Technique2 { get; }
        string Technique3 { get; }
        #endregion
        #endregion
        #region Methods
        /// <summary>
        /// Sets the effect params
        /// </summary>
        void SetEffectParams( Effect effect, Texture2D sampleFromTexture, Texture2D originalImage, string currentTechnique );
        #endregion
    }
}
