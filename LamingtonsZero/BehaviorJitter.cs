/*
 * Toggles an enemy's Flip flag after random delays while the owner isn't frozen, and picks new
 * velocities for it. Initialize must supply the owner before UpdateJitter runs, and Reset clears
 * the owner, timer and flag for pooled reuse. ChangeDirection doesn't depend on the timer and
 * returns a velocity of length maxSpeed with no Z component.
 */
using System;
using Microsoft.Xna.Framework;
using ObdaRix;
using ObdaRix.Helper;
using PellaRen;

namespace Lamingtons_Zero
{
    public class BehaviorJitter : IPoolable
    {
        private static readonly Range JITTER_TIME = new Range(0.5f, 1.5f);
        
        private Enemy            owner;
        /// <summary>
        /// Starts at 0, so the first unfrozen update flips the flag immediately.
        /// </summary>
        private float            nextJitterTime;
        private bool             flip;

        public bool Flip
        {
            get { return flip; }
        }

        #region Initialization
        public BehaviorJitter()
        {
        }

        public void Reset()
        {
            owner = null;
            nextJitterTime = 0;
            flip = false;
        }

        public void Initialize( Enemy _owner )
        {
            owner = _owner;
        }
        #endregion

        #region Update
        public virtual void UpdateJitter( GameTime gameTime )
        {
            if ( owner.IsFrozen )
                return;

            nextJitterTime -= gameTime.GetElapsedSeconds();
            if ( nextJitterTime <= 0 )
            {
                nextJitterTime = JITTER_TIME.Next();
                flip = !flip;
            }
        }

        public void ChangeDirection( float maxSpeed, Vector3 position, ref Vector3 velocity )
        {
            // The direction of the position from the origin, plus a quarter turn, plus a random
            // share of a half turn, keeps the velocity off the outward side. At position (1,0) the
            // angle spans π/2 to 3π/2, so the X velocity is never positive.
            double minAngle = Math.Atan2( position.Y, position.X ) + MathHelper.PiOver2;
            double angle = minAngle + (GameCore.Random.NextDouble() * MathHelper.Pi);

            float len = maxSpeed;
            velocity = new Vector3( len * (float)Math.Cos( angle ), len * (float)Math.Sin( angle ), 0 );
        }
        #endregion
    }
}
