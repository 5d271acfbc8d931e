/*
 * Each frame this checks the gameplay screen and, on the first frame the level is ending, plays
 * one end-of-level sound cue and possibly one splash texture. With no enemies alive it plays the
 * target cue, adding the boss splash only if the boss was defeated; otherwise it plays the
 * takeover cue and splash. A flag stops this repeating until Reset clears it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using ObdaRix;
using ObdaRix.Sound;

namespace Lamingtons_Zero
{
    class HUDLevelOverReadabilities : HUDObject
    {
        /// <summary>
        /// Grow times are passed as the first argument to HUD.DoSplashTexture for the matching
        /// splash.
        /// </summary>
        private const float TAKEOVER_GROW_TIME = 0.5f;
        private const float BOSS_DEFEATED_GROW_TIME = 0.5f;

        private const string BOSS_DEFEATED_TEXTURE = "images/hud/bossDefeated";
        private const string TAKEOVER_TEXTURE = "images/hud/takeover";

        private const string TARGET_CUE = "TargetScore_Reached";
        private const string TAKEOVER_CUE = "Takeover_Complete";

        /// <summary>
        /// Set on the first ending frame; while true, later frames of the same ending do nothing.
        /// </summary>
        private bool playingLevelEndingReadability;

        /// <summary>
        /// Constructor
        /// </summary>
        public HUDLevelOverReadabilities( HUD hud, float zDepth, string _name )
            : base( hud, zDepth, _name )
        {
            Reset();
        }

        /// <summary>
        /// Reset
        /// </summary>
        public override void Reset()
        {
            playingLevelEndingReadability = false;
        }

        /// <summary>
        /// Update
        /// </summary>
        public override void Update( GameTime gameTime )
        {
            GameplayScreen gameScreen = MyGameCore.GameManager.GameplayScreen;
            if ( !playingLevelEndingReadability && gameScreen.LevelEnding )
            {
                playingLevelEndingReadability = true;

                // Zero alive enemies counts as a completed level; any survivors mean the level
                // ended by takeover.
                if ( gameScreen.AliveEnemies == 0 )
                {
                    // Level complete readability
                    GameCore.SoundManager.PlayUniqueCue( TARGET_CUE, false );

                    if ( gameScreen.BossDefeated )
                    {
                        HUD.DoSplashTexture( BOSS_DEFEATED_GROW_TIME, BOSS_DEFEATED_TEXTURE );
                    }
                }
                else
                {
                    // Takeover readability
                    GameCore.SoundManager.PlayUniqueCue( TAKEOVER_CUE, false );
                    HUD.DoSplashTexture( TAKEOVER_GROW_TIME, TAKEOVER_TEXTURE );
                }
            }
        }
    }
}
