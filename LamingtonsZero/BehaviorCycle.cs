/*
 * Periodically rotates an enemy's damage weakness among three values, skipping the update while
 * the owner is frozen. Initialize must set the owner before UpdateWeakness runs, and Reset clears
 * the owner and timer so the object can be reused from a pool.
 */
using System;
using Microsoft.Xna.Framework;
using ObdaRix;
using ObdaRix.Helper;
using PellaRen;

namespace Lamingtons_Zero
{
    public class BehaviorCycle : IPoolable
    {
        #region Fields
        protected Enemy owner;
        private static readonly Range CYCLE_TIME = new Range(1.0f, 3.0f);
        private float nextCycleTime;
        #endregion

        #region Initialization
        public BehaviorCycle()
        {
        }

        public virtual void Reset()
        {
            owner = null;
            nextCycleTime = 0;
        }

        public void Initialize( Enemy _owner )
        {
            owner = _owner;
        }
        #endregion

        #region Update
        public virtual void UpdateWeakness( GameTime gameTime, ref DamageType weakness )
        {
            if ( owner.IsFrozen )
                return;

            nextCycleTime -= gameTime.GetElapsedSeconds();
            // The timer starts at 0, so the first unfrozen update switches the weakness at once.
            if ( nextCycleTime <= 0 )
            {
                nextCycleTime = CYCLE_TIME.Next();
                // Taking (weakness + step) % 3 keeps the result in 0..2, so a step of 1 from 2
                // wraps to 0.
                weakness = (DamageType)(((int)weakness + GameCore.Random.Next( 1, 3 )) % 3);
            }
        }
        #endregion
    }
}
