/*
 * Picks one of four stat sets from GameStats by mode and LevelNumber, then lays them out centred
 * in the title-safe area: a heading, score and time, a gap, then one kill count per enemy type.
 * Each row has a label and a right-aligned value. LoadContent must run before Draw, because Draw
 * measures text with the fonts it loads. Alpha fades all the text together.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix;
using ObdaRix.Helper;

namespace Lamingtons_Zero
{
    /// <summary>
    /// Draws the score, time and kills of one level or of the whole game, either the best ones
    /// on record or the ones of the game being played.
    /// </summary>
    public class ScoreDisplay
    {
        /// <summary>
        /// Distance from a row's label start to its value end; rows are centred, so each side
        /// reaches 250 pixels from the centre.
        /// </summary>
        private const int ROW_WIDTH = 500;

        private ScoreDisplayMode mode;
        private SpriteFont fontHeading;
        private SpriteFont fontText;

        /// <summary>
        /// 0 shows the whole game, k shows level k. In Current mode any k shows the level just
        /// played.
        /// </summary>
        public int LevelNumber { get; set; }

        public ScoreDisplay( ScoreDisplayMode _mode )
        {
            mode = _mode;
            // Best mode starts on the whole game; Current mode starts on the level being played.
            LevelNumber = ( mode == ScoreDisplayMode.Best ? 0 : MyGameCore.GameManager.CurrentLevelNumber );
        }

        public void LoadContent()
        {
            fontHeading = GameCore.FontManager.GetSpriteFont( "fonts/HUDLarge" );
            fontText = GameCore.FontManager.GetSpriteFont( "fonts/HUDMedium" );
        }

        public void Draw( float alpha )
        {
            GameStats stats = MyGameCore.GameManager.GameStats;
            int score = 0;
            float time = 0;
            // Filled through ref by whichever GameStats call below matches mode and LevelNumber.
            KillStats kills = null;
            string heading = "";

            if ( mode == ScoreDisplayMode.Best )
            {
                if ( LevelNumber == 0 )
                {
                    stats.GetBestGameStats( ref score, ref time, ref kills );
                    heading = "Best Game";
                }
                else
                {
                    // Level stats supply their own heading, unlike the whole-game cases, which set
                    // it here.
                    stats.GetBestLevelStats( LevelNumber, ref score, ref time, ref kills, ref heading );
                }
            }
            else
            {
                if ( LevelNumber == 0 )
                {
                    stats.GetCurrentGameStats( ref score, ref time, ref kills );
                    heading = "Game Total";
                }
                else
                {
                    // Here LevelNumber only chooses between game and level; GameStats decides
                    // which level.
                    stats.GetCurrentLevelStats( ref score, ref time, ref kills, ref heading );
                }
            }

            Rectangle safeArea = GameCore.TitleSafeArea;
            Color color = new Color( Color.White, alpha );
            float centerX = safeArea.X + safeArea.Width * 0.5f;
            // Starts 15% down the safe area: on 1280x720 that is 36 + 648 × 0.15 = 133.2.
            float y = safeArea.Y + safeArea.Height * 0.15f;

            Vector2 headingSize = fontHeading.MeasureString( heading );
            GameCore.ScreenManager.SpriteBatch.DrawString( fontHeading, heading, new Vector2( centerX - headingSize.X * 0.5f, y ).ToIntVector(), color );
            // The heading takes 1.3 of its own line height, which leaves a gap before the first
            // row.
            y += fontHeading.LineSpacing * 1.3f;

            DrawRow( "Score", score.ToString(), centerX, ref y, color );
            DrawRow( "Time", Utils.MakeTimeString( time ), centerX, ref y, color );
            // Half a line of space separates the totals from the kill counts.
            y += fontText.LineSpacing * 0.5f;
            DrawRow( "Basic", kills.basic.ToString(), centerX, ref y, color );
            DrawRow( "Jitter", kills.jitter.ToString(), centerX, ref y, color );
            DrawRow( "Bipolar", kills.bipolar.ToString(), centerX, ref y, color );
            DrawRow( "Shooter", kills.shoot.ToString(), centerX, ref y, color );
            DrawRow( "Regenerate", kills.regenerate.ToString(), centerX, ref y, color );
            DrawRow( "Teleport", kills.teleport.ToString(), centerX, ref y, color );
            DrawRow( "Boss", kills.boss.ToString(), centerX, ref y, color );
            DrawRow( "Final Boss", kills.finalBoss.ToString(), centerX, ref y, color );
        }

        /// <summary>
        /// Draws a label at the left and its value at the right of a row centred on centerX, then
        /// moves y down a line.
        /// </summary>
        private void DrawRow( string label, string value, float centerX, ref float y, Color color )
        {
            SpriteBatch spriteBatch = GameCore.ScreenManager.SpriteBatch;
            float valueWidth = fontText.MeasureString( value ).X;

            spriteBatch.DrawString( fontText, label, new Vector2( centerX - ROW_WIDTH * 0.5f, y ).ToIntVector(), color );
            // The value ends at the centre plus 250, so numbers of any width line up on their
            // right edge. With the centre at 640, a 40-pixel value starts at 850.
            spriteBatch.DrawString( fontText, value, new Vector2( centerX + ROW_WIDTH * 0.5f - valueWidth, y ).ToIntVector(), color );
            // y is passed by ref, so each call places the next row one line lower.
            y += fontText.LineSpacing;
        }
    }
}
