/*
 * Drives the look of an enemy whose left and right halves each show a happy or angry face, tied to
 * the damage type it is currently weak to. Initialize and UpdateWeakness turn that weakness into
 * the two per-side flags. InitializeRenderNodes loads eight textures and adds four pooled
 * rectangles to the owner's render node. UpdateAppearance then picks a texture, tint and mirroring
 * for each rectangle from the flags and the hit state. Both initializers must run before
 * UpdateAppearance, because it writes to the rectangles, and Reset clears everything back to null
 * and false.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Input;
using ObdaRix.Render;
using ObdaRix.View;

namespace Lamingtons_Zero
{
    public class BehaviorBipolar : BehaviorCycle
    {
        /// <summary>
        /// Eight textures in mood pairs: idle and hit faces for the front rectangles, and glow and
        /// hit-glow for the back ones. All are loaded by InitializeRenderNodes and are null before
        /// it.
        /// </summary>
        Texture2D textureIdleHappy;
        Texture2D textureIdleAngry;
        Texture2D textureGlowHappy;
        Texture2D textureGlowAngry;
        Texture2D textureHitHappy;
        Texture2D textureHitAngry;
        Texture2D textureHitGlowHappy;
        Texture2D textureHitGlowAngry;

        /// <summary>
        /// One back and one front rectangle per side; the back pair holds the glow and the front
        /// pair the face, and each side's pair always gets the same mood and mirroring.
        /// </summary>
        CustomRectangle renderBackLeft;
        CustomRectangle renderBackRight;
        CustomRectangle renderFrontLeft;
        CustomRectangle renderFrontRight;

        /// <summary>
        /// True when that side shows the happy face; set by Initialize and UpdateWeakness, cleared
        /// by Reset, read by UpdateAppearance.
        /// </summary>
        private bool leftSideHappy;
        private bool rightSideHappy;

        public BehaviorBipolar()
        {
        }

        public override void Reset()
        {
            // Only the references are dropped; rectangles already added to the owner's render node
            // stay there, and UpdateAppearance needs InitializeRenderNodes again after this.
            base.Reset();
            textureIdleHappy = null;
            textureIdleAngry = null;
            textureGlowHappy = null;
            textureGlowAngry = null;
            textureHitHappy = null;
            textureHitAngry = null;
            textureHitGlowHappy = null;
            textureHitGlowAngry = null;

            renderBackLeft = null;
            renderBackRight = null;
            renderFrontLeft = null;
            renderFrontRight = null;

            leftSideHappy = false;
            rightSideHappy = false;
        }

        public void Initialize(Enemy _owner, DamageType weakness)
        {
            base.Initialize(_owner);
            // The same mapping as UpdateWeakness: Blue makes both sides happy, Red neither, and
            // Both one side at random.
            leftSideHappy = (weakness == DamageType.Blue) || (weakness == DamageType.Both && GameCore.Random.NextDouble() < 0.5);
            // Any weakness other than Blue or Both leaves both flags false; for Both the right
            // side takes the opposite of the left side's draw.
            rightSideHappy = (weakness == DamageType.Blue) || (weakness == DamageType.Both && !leftSideHappy);
        }

        public void InitializeRenderNodes()
        {
            ContentManager content = GameCore.Game.Content;
            textureIdleHappy = content.Load<Texture2D>("images/enemies/bipolar/idle_happy");
            textureIdleAngry = content.Load<Texture2D>("images/enemies/bipolar/idle_angry");
            textureGlowHappy = content.Load<Texture2D>("images/enemies/bipolar/glow_happy");
            textureGlowAngry = content.Load<Texture2D>("images/enemies/bipolar/glow_angry");
            textureHitHappy = content.Load<Texture2D>("images/enemies/bipolar/hit_happy");
            textureHitAngry = content.Load<Texture2D>("images/enemies/bipolar/hit_angry");
            textureHitGlowHappy = content.Load<Texture2D>("images/enemies/bipolar/hitGlow_happy");
            textureHitGlowAngry = content.Load<Texture2D>("images/enemies/bipolar/hitGlow_angry");

            Vector2 ownerSize = owner.WorldSize;

            renderBackLeft = GameCore.PoolManager.Get<CustomRectangle>();
            renderBackLeft.Initialize(null, ownerSize.X, ownerSize.Y);
            renderBackLeft.RelativeToParent = true;
            // The glow is 105% of the owner's size, so it extends slightly past the face drawn
            // after it.
            renderBackLeft.LocalTransform = Matrix.CreateScale(1.05f);
            renderBackLeft.SetEffect("effects/TextureRipple", "TextureRipple");
            renderBackLeft.SetEffectParams += owner.SetBackEffectParams;

            renderBackRight = GameCore.PoolManager.Get<CustomRectangle>();
            renderBackRight.Initialize(null, ownerSize.X, ownerSize.Y);
            renderBackRight.RelativeToParent = true;
            renderBackRight.LocalTransform = Matrix.CreateScale(1.05f);
            renderBackRight.SetEffect("effects/TextureRipple", "TextureRipple");
            renderBackRight.SetEffectParams += owner.SetBackEffectParams;

            renderFrontLeft = GameCore.PoolManager.Get<CustomRectangle>();
            renderFrontLeft.Initialize(null, ownerSize.X, ownerSize.Y);
            renderFrontLeft.RelativeToParent = true;
            // Only bosses get the pulsing highlight effect on the face rectangles; other enemies
            // get no effect set here.
            if (owner.EnemyType == EnemyType.Boss)
            {
                renderFrontLeft.SetEffect("effects/PulseHighlight", "PulseHighlight");
                renderFrontLeft.SetEffectParams += owner.SetFrontEffectParams;
            }

            renderFrontRight = GameCore.PoolManager.Get<CustomRectangle>();
            renderFrontRight.Initialize(null, ownerSize.X, ownerSize.Y);
            renderFrontRight.RelativeToParent = true;
            if (owner.EnemyType == EnemyType.Boss)
            {
                renderFrontRight.SetEffect("effects/PulseHighlight", "PulseHighlight");
                renderFrontRight.SetEffectParams += owner.SetFrontEffectParams;
            }

            // The owner's render node must be a MultiShape: the as-cast gives null otherwise and
            // the first AddShape throws. MultiShape draws in insertion order, so both glows are
            // drawn before both faces.
            MultiShape multiRender = owner.RenderNode as MultiShape;
            multiRender.AddShape(renderBackLeft);
            multiRender.AddShape(renderBackRight);
            multiRender.AddShape(renderFrontLeft);
            multiRender.AddShape(renderFrontRight);
        }

        public override void UpdateWeakness(GameTime gameTime, ref DamageType weakness)
        {
            // Comparing with the old value means the flags change only when the base class
            // switches the weakness, so the side drawn at random for Both stays fixed while Both
            // lasts instead of being redrawn each update.
            DamageType oldWeakness = weakness;
            base.UpdateWeakness(gameTime, ref weakness);
            if (oldWeakness != weakness)
            {
                switch (weakness)
                {
                    case (DamageType.Blue):
                        {
                            // Left and right are both weak.
                            leftSideHappy = true;
                            rightSideHappy = true;
                        } break;
                    case (DamageType.Red):
                        {
                            // No one is weak.
                            leftSideHappy = false;
                            rightSideHappy = false;
                        } break;
                    case (DamageType.Both):
                        {
                            // Left and right sides alternate being weak.
                            leftSideHappy = GameCore.Random.NextDouble() < 0.5;
                            rightSideHappy = !leftSideHappy;
                        } break;
                    // Other weakness values keep the current flags.
                    default: break;
                }
            }
        }

        public void UpdateAppearance(Color backColor, Color foreColor, bool playHitReaction)
        {
            // Both sides share one back tint and one face tint; only texture and mirroring differ
            // per side.
            renderBackLeft.Texture = GetGlowTexture(playHitReaction, leftSideHappy);
            renderBackLeft.SetColor(backColor);
            renderBackRight.Texture = GetGlowTexture(playHitReaction, rightSideHappy);
            renderBackRight.SetColor(backColor);

            renderFrontLeft.Texture = GetTexture(playHitReaction, leftSideHappy);
            renderFrontLeft.SetColor(foreColor);
            renderFrontRight.Texture = GetTexture(playHitReaction, rightSideHappy);
            renderFrontRight.SetColor(foreColor);

            // The left side is flipped when angry and the right side when happy. With equal moods
            // exactly one side is flipped (both happy: left unflipped, right flipped), and with
            // differing moods both sides share one flip state. Each glow copies its face's flip.
            bool flipLeft = renderFrontLeft.Texture == textureHitAngry || renderFrontLeft.Texture == textureIdleAngry;
            bool flipRight = renderFrontRight.Texture == textureHitHappy || renderFrontRight.Texture == textureIdleHappy;
            renderBackLeft.FlipTexture(flipLeft, false);
            renderFrontLeft.FlipTexture(flipLeft, false);
            renderBackRight.FlipTexture(flipRight, false);
            renderFrontRight.FlipTexture(flipRight, false);
        }

        private Texture2D GetTexture(bool playHitReaction, bool happy)
        {
            // Idle happy covers the remaining case of not hit and happy; otherwise not hit and
            // angry gives idle angry, hit and angry gives hit angry, and hit and happy gives hit
            // happy.
            Texture2D texture = textureIdleHappy;
            if (!playHitReaction && !happy)
            {
                texture = textureIdleAngry;
            }
            else if (playHitReaction && !happy)
            {
                texture = textureHitAngry;
            }
            else if (playHitReaction)
            {
                if (happy)
                {
                    texture = textureHitHappy;
                }

            }
            return texture;
        }

        private Texture2D GetGlowTexture(bool playHitReaction, bool happy)
        {
            // Same selection as GetTexture, returning the glow counterparts.
            Texture2D texture = textureGlowHappy;
            if (!playHitReaction && !happy)
            {
                texture = textureGlowAngry;
            }
            else if (playHitReaction && !happy)
            {
                texture = textureHitGlowAngry;
            }
            else if (playHitReaction)
            {
                if (happy)
                {
                    texture = textureHitGlowHappy;
                }

            }
            return texture;
        }
    }
}
