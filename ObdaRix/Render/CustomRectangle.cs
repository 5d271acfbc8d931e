using Microsoft.Xna.Framework.Graphics;
using ObdaRix.View;

namespace ObdaRix.Render
{
    /// <summary>
    /// A rectangle that can be drawn with its own effect; SetEffectParams fills the effect's
    /// parameters before each draw. Without an effect it draws as a plain ShapeRectangle.
    /// </summary>
    public class CustomRectangle : ShapeRectangle
    {
        private Effect effect;
        private string techniqueName;

        /// <summary>
        /// A plain delegate, not an event, so owners can combine handlers; cleared on reset.
        /// </summary>
        public SkyBox.DelegateSetEffectParams SetEffectParams;

        public CustomRectangle()
        {
        }

        public override void OnReset()
        {
            effect = null;
            techniqueName = null;
            SetEffectParams = null;
        }

        /// <summary>
        /// The effect instance is shared by every user of the asset, so the technique is set again
        /// on each draw.
        /// </summary>
        public void SetEffect(string effectAsset, string technique)
        {
            effect = GameCore.Game.Content.Load<Effect>(effectAsset);
            techniqueName = technique;
        }

        public override void Draw(Camera camera)
        {
            if (effect == null)
            {
                base.Draw(camera);
                return;
            }
            effect.CurrentTechnique = effect.Techniques[techniqueName];
            if (SetEffectParams != null)
            {
                SetEffectParams(effect, this, camera);
            }
            DrawShape(effect);
        }
    }
}
