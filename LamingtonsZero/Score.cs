/*
 * Keeps one level's score. Each kill adds the enemy type's base points times the chain multiplier,
 * 1.5 times more for colored enemies, and counts the kill by type. When the level allows it, every
 * kill raises the multiplier by one and restarts a 2-second window, and Update drops the
 * multiplier back to 1 once the window lapses. Update also recomputes the time bonus each frame
 * from the gameplay screen's takeover amount, and TotalScore adds the two.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using ObdaRix;
using ObdaRix.Helper;

namespace Lamingtons_Zero
{
    public class Score
    {
        #region Consts

        private const int BASIC_SCORE       = 100;
        private const int JITTER_SCORE      = 200;
        private const int BIPOLAR_SCORE     = 250;
        private const int SHOOT_SCORE       = 250;
        private const int REGENERATE_SCORE   = 250;
        private const int TELEPORT_SCORE    = 300;
        private const int BOSS_SCORE        = 600;
        private const int FINALBOSS_SCORE   = 1500;

        private const float COLOR_MULTIPLIER    = 1.5f;
        private const float MULTIPLIER_TIME     = 2.0f;
        #endregion

        #region Fields

        /// <summary>
        /// Read from the level in the constructor; when false, the multiplier never leaves 1.
        /// </summary>
        private bool allowMultiplier = true;

        private int currentScore;
        private int currentBonus;

        private float multiplierTimeRemaining = 0;
        /// <summary>
        /// Applied to each kill before it is raised, so the first kill of a chain scores at x1.
        /// </summary>
        private int currentMultiplier = 1;

        private KillStats levelKillStats = new KillStats();
        #endregion

        #region Properties
        /// <summary>
        /// Total score earned from killing enemies in the level
        /// </summary>
        public int CurrentScore
        {
            get { return currentScore; }
        }

        /// <summary>
        /// Total bonus score earned from completing the level quickly
        /// </summary>
        public int CurrentBonus
        {
            get { return currentBonus; }
        }

        /// <summary>
        /// CurrntScore + CurrentBonus
        /// </summary>
        public int TotalScore
        {
            get { return currentScore + currentBonus; }
        }

        /// <summary>
        /// The current score multiplier
        /// </summary>
        public int CurrentMultiplier
        {
            get { return currentMultiplier; }
        }

        /// <summary>
        /// Statistics of the number of times each type of enemy was killed
        /// </summary>
        public KillStats KillStats
        {
            get { return this.levelKillStats; }
        }
        #endregion

        /// <summary>
        /// Create a new score object for every level
        /// </summary>
        /// <param name="currentLevel"></param>
        public Score( Level currentLevel )
        {
            this.allowMultiplier = currentLevel.AllowPointMultipliers;
        }

        /// <summary>
        /// Add a kill when an enemy is killed
        /// </summary>
        /// <param name="type">Type of enemy killed</param>
        /// <param name="isColored">True if the enemy was colored</param>
        public void EnemyKilled( EnemyType type, bool isColored )
        {
            // add to the score
            int basePoints = 0;
            // Types outside the switch add 0 points and no kill count, but they still raise the
            // multiplier.
            switch ( type )
            {
                case EnemyType.Basic:       // 100
                    basePoints = BASIC_SCORE;
                    levelKillStats.basic++;
                    break;
                case EnemyType.Jitter:      // 200
                    basePoints = JITTER_SCORE;
                    levelKillStats.jitter++;
                    break;
                case EnemyType.Bipolar:     // 250
                    basePoints = BIPOLAR_SCORE;
                    levelKillStats.bipolar++;
                    break;
                case EnemyType.Shoot:       // 250
                    basePoints = SHOOT_SCORE;
                    levelKillStats.shoot++;
                    break;
                case EnemyType.Regenerate:   // 250
                    basePoints = REGENERATE_SCORE;
                    levelKillStats.regenerate++;
                    break;
                case EnemyType.Teleport:    // 300
                    basePoints = TELEPORT_SCORE;
                    levelKillStats.teleport++;
                    break;
                #region Bosses
                case EnemyType.Boss:        // 600
                    basePoints = BOSS_SCORE;
                    levelKillStats.boss++;
                    break;
                case EnemyType.FinalBoss:   // 1500
                    basePoints = FINALBOSS_SCORE;
                    levelKillStats.finalBoss++;
                    break;
                #endregion
            }
            
            // A colored Jitter at multiplier 3 gives 200 × 1.5 × 3 = 900, and an uncolored one
            // gives 600.
            float colorMultiplier = isColored ? COLOR_MULTIPLIER * currentMultiplier : currentMultiplier;
            // The cast drops any fraction of the product.
            currentScore += (int)(basePoints * colorMultiplier);

            if ( allowMultiplier )
            {
                multiplierTimeRemaining = MULTIPLIER_TIME;
                // There is no upper limit: each kill within 2 seconds of the previous one raises
                // the multiplier by another step.
                currentMultiplier += 1;
            }
        }

        /// <summary>
        /// Update the score
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update( GameTime gameTime )
        {
            // bonus points
            Level   currentLevel = MyGameCore.GameManager.CurrentLevel;
            float   takeover = MyGameCore.GameManager.GameplayScreen.TakeoverAmount;

            // A threshold of 0 or less gives no bonus and avoids dividing by zero.
            if ( currentLevel.TakeoverThreshold > 0 )
            {
                // The bonus shrinks linearly as takeover approaches the threshold. TimeBonus 1000,
                // threshold 0.8 and takeover 0.2 give 1000 × (1 − 0.25) = 750; at or past the
                // threshold the result is 0 or negative.
                float bonus = (currentLevel.TimeBonus * (1.0f - takeover / currentLevel.TakeoverThreshold));
                // Negative values are clamped to 0 before rounding.
                this.currentBonus = ObdaRix.Helper.Utils.RoundUp( (int)Math.Max( 0, bonus ), 2 );
            }
            else
            {
                this.currentBonus = 0;
            }

            // The timer counts down while positive, and the reset to 1 happens on the update after
            // it reaches zero or below.
            if ( multiplierTimeRemaining > 0 )
            {
                multiplierTimeRemaining -= gameTime.GetElapsedSeconds();
            }
            else
            {
                currentMultiplier = 1;
            }
        }
    }
}
