/*
 * Runs an enemy's teleport as a fade-out, a jump to a random point in the play area, and a
 * fade-in. PrepareForTeleport starts the sequence, UpdateTeleport counts it down and rewrites the
 * caller's translation at the jump, and UpdateAppearance turns the two shared timers into alpha
 * values. A frozen owner pauses the sequence. Initialize must set the owner first, because both
 * entry points read owner.IsFrozen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix;
using ObdaRix.Helper;

namespace Lamingtons_Zero
{
    public class BehaviorTeleport : IPoolable
    {
        private const float TELEPORT_DELAY = 0.5f;
        private const float TELEPORT_FADE_IN_DELAY = 0.25f;
        private const string TELEPORT_CUE = "Enemy_Teleport_Teleport";

        Enemy owner;
        float nextTeleportTime;
        float fadeInRemaining;

        bool doTeleport;
        public bool DoTeleport
        {
            get { return doTeleport; }
        }

        public BehaviorTeleport()
        { }

        public void Reset()
        {
            owner = null;
            nextTeleportTime = 0.0f;
            fadeInRemaining = 0.0f;
            doTeleport = false;
        }

        public void Initialize(Enemy _owner)
        {
            owner = _owner;
        }

        public void PrepareForTeleport()
        {
            if (owner.IsFrozen)
            {
                return;
            }

            // Calls made while a teleport is already pending are ignored, so neither the cue nor
            // the delay restarts.
            if (!doTeleport)
            {
                doTeleport = true;
                GameCore.SoundManager.PlayCue(TELEPORT_CUE);
                nextTeleportTime = TELEPORT_DELAY;
            }
        }

        /// <summary>
        /// Clearing both timers makes UpdateAppearance return full alpha on its next call.
        /// </summary>
        public void CancelTeleport()
        {
            doTeleport = false;
            nextTeleportTime = 0.0f;
            fadeInRemaining = 0.0f;
        }

        public void UpdateTeleport(GameTime gameTime, ref Vector3 translation)
        {
            if (owner.IsFrozen)
            {
                return;
            }

            if (doTeleport)
            {
                nextTeleportTime -= gameTime.GetElapsedSeconds();
                if (nextTeleportTime <= 0.0f)
                {
                    ChangeLocation(ref translation);
                    // The fade-in only starts after the jump, because its branch below runs only
                    // once doTeleport is false.
                    fadeInRemaining = TELEPORT_FADE_IN_DELAY;
                    doTeleport = false;
                }
            }
            else if (fadeInRemaining > 0.0f)
            {
                fadeInRemaining -= gameTime.GetElapsedSeconds();
            }
        }

        private void ChangeLocation(ref Vector3 translation)
        {
            // There's probably a better way to do this whole mathy bit, but I've put some
            // thought into it, so it does what we want.
            float angle = (float)GameCore.Random.NextDouble() * MathHelper.TwoPi;
            // The distance from the centre is 0–40 units for the final boss and 0–70 for every
            // other enemy type.
            float radius = (float)GameCore.Random.NextDouble() * (owner.EnemyType == EnemyType.FinalBoss ? 40 : 70);
            float ratio = MyGameCore.GameManager.GameArea.AreaAspectRatio;

            // Scaling Y by the aspect ratio spreads the points over an ellipse; for example, ratio
            // 0.5, radius 70 and angle π/2 give (0, 35, 0), and ClampToAreaEllipse then keeps the
            // result inside the area.
            translation = new Vector3(radius * (float)Math.Cos(angle), radius * ratio * (float)Math.Sin(angle), 0.0f);
            translation = MyGameCore.GameManager.GameArea.ClampToAreaEllipse(translation);
        }

        public void UpdateAppearance(GameTime gameTime, ref Color backColor, ref Color foreColor)
        {
            float alpha = 1.0f;

            // Alpha goes from 1 to 0 over the 0.5 s delay before the jump. It then rises from 0
            // to 1 over the 0.25 s fade-in.
            if (nextTeleportTime > 0.0f)
            {
                // For example, 0.25 s left of the 0.5 s delay gives alpha 0.5.
                alpha = MathHelper.Lerp(0.0f, 1.0f, nextTeleportTime / TELEPORT_DELAY);
            }
            else if (fadeInRemaining > 0.0f)
            {
                // For example, 0.0625 s left of the 0.25 s fade-in gives Lerp(1, 0, 0.25) = 0.75.
                alpha = MathHelper.Lerp(1.0f, 0.0f, fadeInRemaining / TELEPORT_FADE_IN_DELAY);
            }

            // The back colour uses alpha squared, so it fades faster: at alpha 0.5 it keeps 25% of
            // its opacity while the fore colour keeps 50%.
            backColor.A = (byte)(alpha * alpha * backColor.A);
            foreColor.A = (byte)(alpha * foreColor.A);
        }  
    }
}
