/*
 * Runs an enemy's repeating attack on the local player as a two-phase timer. First there is a
 * countdown to the next shot. Then comes a warning window during which DoShoot is true, and the
 * player is hit from the given position when it ends. Initialize must supply the owner before
 * UpdateShooting runs, because every update reads owner.IsFrozen. Reset clears all state so a
 * pooled instance starts clean.
 */
using System;
using Microsoft.Xna.Framework;
using ObdaRix;
using ObdaRix.Helper;
using PellaRen;

namespace Lamingtons_Zero
{
    public class BehaviorShoot : IPoolable
    {
        /// <summary>
        /// Seconds between DoShoot turning true and the hit landing on the player.
        /// </summary>
        private const float SHOOT_WARNING_TIME = 2.0f;
        private static readonly Range SHOOT_TIME = new Range(3.0f, 7.0f);

        Enemy owner;
        float nextShootTime;

        float shootWarningRemaining;
        bool doShoot;
        public bool DoShoot
        {
            get { return doShoot; }
        }

        public BehaviorShoot()
        { }

        public void Reset()
        {
            owner = null;
            nextShootTime = 0.0f;
            doShoot = false;
            shootWarningRemaining = 0.0f;
        }

        public void Initialize(Enemy _owner)
        {
            owner = _owner;
            nextShootTime = SHOOT_TIME.Next();
        }

        public void UpdateShooting(GameTime gameTime, Vector3 position)
        {
            // A frozen owner pauses both timers, and they resume from where they stopped.
            if (owner.IsFrozen)
            {
                return;
            }

            if (doShoot)
            {
                shootWarningRemaining -= gameTime.GetElapsedSeconds();
                if (shootWarningRemaining <= 0.0f)
                {
                    LocalPlayer player = GameCore.WorldManager.LocalPlayer as LocalPlayer;
                    player.OnHit(position);
                    doShoot = false;
                }
            }
            else
            {
                // The wait only counts down outside a warning, so a full cycle is the drawn wait
                // plus the 2 s warning.
                nextShootTime -= gameTime.GetElapsedSeconds();
                if (nextShootTime <= 0.0f)
                {
                    // The next wait is drawn as the warning starts, so it is ready once this shot
                    // resolves.
                    nextShootTime = SHOOT_TIME.Next();
                    doShoot = true;
                    shootWarningRemaining = SHOOT_WARNING_TIME;
                }
            }
        }

        /// <summary>
        /// Drops any pending warning without hitting the player and starts a freshly drawn wait.
        /// </summary>
        public void CancelShot()
        {
            nextShootTime = SHOOT_TIME.Next();
            doShoot = false;
            shootWarningRemaining = 0.0f;
        }
    }
}
