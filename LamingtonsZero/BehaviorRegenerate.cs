/*
 * Heals an enemy in timed bursts and shows a spinning overlay while each burst runs. Reset clears
 * a pooled instance, Initialize binds the owner, and InitializeRenderNodes must run next so the
 * overlay exists before UpdateAppearance touches it. UpdateHealth counts down while the owner is
 * damaged and, when the countdown expires, opens a TOTAL_TIME window that both adds health and
 * drives the overlay's alpha. Freezing the owner cancels the countdown and any open window.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Render;

namespace Lamingtons_Zero
{
    /// <summary>
    /// Behavior for an <see cref="Enemy"/> that regenerates health
    /// </summary>
    public class BehaviorRegenerate : IPoolable
    {

        private const float REGENERATE_TIME = 3.0f;     // seconds between each regeneration
        private const float REGENERATE_PROPORTION = 0.3f; // percentage of health that is regenerated
        private const float GROW_TIME = 0.6f;
        private const float HOLD_TIME = 0.8f;
        private const float FADE_TIME = 0.6f;
        /// <summary>
        /// Works out to 2.0 seconds, shared by the healing window and the overlay animation.
        /// </summary>
        private const float TOTAL_TIME = GROW_TIME + HOLD_TIME + FADE_TIME;
        private const float SIZE_MULTIPLIER = 1.6f;
        private const float X_POS_MODIFIER = -0.03f;
        private const float Y_POS_MODIFIER = -0.02f;
        private const string REGENERATE_CUE = "Enemy_Regenerate_Regenerate";

        private ShapeRectangle renderRegen;
        private Enemy owner;
        private float nextRegenerateTime = REGENERATE_TIME;
        private float regenerateTimeRemaining;
        private float angle;
        private int regenerateAmount;
        private float regenerateDelta;
        private Matrix translation;

        public BehaviorRegenerate() {}

        /// <summary>
        /// Clears the behavior for usage
        /// </summary>
        public void Reset()
        {
            owner = null;
            nextRegenerateTime = REGENERATE_TIME;
            regenerateTimeRemaining = 0;
            angle = 0;
            regenerateAmount = 0;
            regenerateDelta = 0;
            translation = Matrix.Identity;
            renderRegen = null;
        }

        /// <summary>
        /// The intialization method for the behavior
        /// </summary>
        public void Initialize(Enemy _owner)
        {
            owner = _owner;
        }

        /// <summary>
        /// Initializes the render nodes
        /// </summary>
        public void InitializeRenderNodes()
        {
            // Create render nodes
            Vector2 size = owner.WorldSize;
            translation = Matrix.CreateTranslation(size.X * X_POS_MODIFIER, size.Y * Y_POS_MODIFIER, -0.01f);

            renderRegen = GameCore.PoolManager.Get<ShapeRectangle>();
            // Starts fully transparent, so nothing shows until a healing window opens.
            renderRegen.Initialize("images/enemies/regenerate/regenerate", size.X * SIZE_MULTIPLIER, size.Y * SIZE_MULTIPLIER, new Color(Color.White, (byte)0));
            renderRegen.WorldTransform = translation;
            renderRegen.RelativeToParent = true;
            
            // Add to parent
            MultiShape node = (owner.RenderNode as MultiShape);
            // Requires the owner's render node to be a MultiShape, since the as-cast gives null
            // for any other type.
            node.AddShape(renderRegen, 0);
        }

        /// <summary>
        /// Updates the control that controls regenerating health
        /// </summary>
        public void UpdateHealth(GameTime gameTime, int maxHealth, ref int currentHealth)
        {
            if (owner.IsFrozen)
            {
                Restart();
                return;
            }
            else if (currentHealth < maxHealth)
            {
                // The countdown only advances while health is below max, so at full health it
                // waits where it is.
                nextRegenerateTime -= gameTime.GetElapsedSeconds();

                if (nextRegenerateTime <= 0)
                {
                    nextRegenerateTime = REGENERATE_TIME;
                    regenerateTimeRemaining = TOTAL_TIME;
                    // For example, a maxHealth of 100 gives 30 points, spread over the whole
                    // window.
                    regenerateAmount = (int)(maxHealth * REGENERATE_PROPORTION);
                    regenerateDelta = 0.0f;
                    angle = 0.0f;
                    GameCore.SoundManager.PlayCue(REGENERATE_CUE);
                }
            }

            // Do regeneration
            if (regenerateTimeRemaining > 0)
            {
                // Once started, the window runs to its end even if health reaches max, because the
                // Min below clamps each addition.
                regenerateTimeRemaining -= gameTime.GetElapsedSeconds();
                
                // Fractional healing builds up here until it passes one point. For example, 30
                // points over 2 s at 16 ms per frame gives 0.24 per frame, reaching 1.2 after five
                // frames.
                regenerateDelta += (regenerateAmount * gameTime.GetElapsedSeconds() / TOTAL_TIME);
                if (regenerateDelta > 1)
                {
                    // The int cast truncates, so 50 + 1.2 becomes 51, and the 0.2 left over is
                    // kept for later frames.
                    currentHealth = (int)System.Math.Min(maxHealth, currentHealth + regenerateDelta);
                    regenerateDelta %= 1;
                }
            }
        }

        /// <summary>
        /// Restart the cycle
        /// </summary>
        public void Restart()
        {
            // Leaves the overlay to go transparent on the next UpdateAppearance, since no window
            // remains.
            nextRegenerateTime = REGENERATE_TIME;
            regenerateTimeRemaining = 0;
        }

        /// <summary>
        /// Updates the appearance of the regeneration effect
        /// </summary>
        /// <param name="gameTime">GameTime</param>
        /// <param name="alpha">Pulsing alpha</param>
        public void UpdateAppearance(GameTime gameTime, float alpha)
        {
            if (regenerateTimeRemaining > 0)
            {
                float phaseAlpha;
                // The remaining time counts down from 2.0. Above 1.4 is the grow phase, so at 1.7
                // the lerp gets (1.7 - 1.4) / 0.6 = 0.5 and alpha is 0.5.
                if (regenerateTimeRemaining > HOLD_TIME + FADE_TIME)
                {
                    phaseAlpha = MathHelper.Lerp(1, 0, (regenerateTimeRemaining - HOLD_TIME - FADE_TIME) / GROW_TIME);
                }
                else if (regenerateTimeRemaining < FADE_TIME)
                {
                    // In the fade phase alpha falls with the remaining time, so 0.3 s left gives
                    // 0.5.
                    phaseAlpha = MathHelper.Lerp(0, 1, regenerateTimeRemaining / FADE_TIME);
                }
                else
                {
                    phaseAlpha = 1;
                }
                // Halved and scaled by the caller's pulsing alpha.
                renderRegen.SetColor(new Color(Color.White, phaseAlpha * alpha * 0.5f));
                // Turns 0.3 revolutions per second and wraps at a full turn.
                angle = (angle + MathHelper.TwoPi * gameTime.GetElapsedSeconds() * REGENERATE_PROPORTION) % MathHelper.TwoPi;
                // Rotating before the offset spins the overlay about its own centre, and the
                // offset then shifts it.
                renderRegen.WorldTransform = Matrix.CreateFromAxisAngle(Vector3.Backward, angle) * translation;
            }
            else
            {
                renderRegen.SetColor(new Color(Color.White, (byte)0));
            }
        }

    }
}
