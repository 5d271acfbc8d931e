/*
 * A single-pass pulse effect that gives the shader the source texture and the elapsed game time
 * scaled by a non-negative speed.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace ObdaRix.Render {
    public class PostEffectPulse : IPostEffect {
        #region Fields
        float speed = 1.0f;
        #endregion
        #region Properties
        public float Speed {
            get { return speed; }
            // Negative speeds are clamped to zero, so the time sent to the shader never runs
            // backwards.
            set { speed = Math.Max( 0.0f, value ); }
        }
        #endregion
        #region Methods
        public PostEffectPulse() { }
        public PostEffectPulse(float _speed) {
            Speed = _speed;
        }
        public string Technique {
            get { return "Pulse"; }
        }
        /// <summary>
        /// Returns null because only the Pulse technique is used.
        /// </summary>
        public string Technique2 {
            get { return null; }
        }
        public string Technique3 {
            get { return null; }
        }
        public void SetEffectParams( Effect effect, Texture2D sampleFromTexture, Texture2D originalImage, string currentTechnique ) {
            effect.Parameters["xSampleTexture"].SetValue( sampleFromTexture );
            // Scaled time: after 10 seconds of game time at speed 2, xTime is 20, and a speed of 0
            // freezes the pulse.
            effect.Parameters["xTime"].SetValue( (float)GameCore.GameTime.TotalGameTime.TotalSeconds * speed );
        }
        #endregion
    }
}
