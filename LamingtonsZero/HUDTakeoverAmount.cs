using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Sound;

namespace Lamingtons_Zero
{
    /// <summary>
    /// Takeover meter and bonus display
    /// </summary>
    class HUDTakeoverAmount : HUDObject
    {
        /// <summary>
        /// We'll play the warning sound once we reach this proportion of the takeover progress meter
        /// </summary>
        private const float TAKEOVER_WARNING_PROPORTION = 0.85f;

        /// <summary>
        /// Cue used when player hits a takeover threshold
        /// </summary>
        private const string WARNING_CUE = "Warning_Takeover";

        /// <summary>
        /// Takeover (percentage) bar
        /// </summary>
        private Texture2D takeoverBar;

        /// <summary>
        /// Current Position of the bar (same as takeoverBar.position, just handy to have here)
        /// </summary>
        private Vector2 barPosition;

        /// <summary>
        /// Position of the bonus text
        /// </summary>
        private Vector2 bonusPosition;

        /// <summary>
        /// The bonus text to draw
        /// </summary>
        private string bonusText;

        /// <summary>
        /// Color of the filled portion of the (current) takeover bar
        /// </summary>
        private Color takeoverColor;

        /// <summary>
        /// Takeover completion proportion
        /// </summary>
        private float takeoverProportion;

        /// <summary>
        /// Constructor
        /// </summary>
        public HUDTakeoverAmount( HUD hud, float zDepth, string _name )
            : base( hud, zDepth, _name )
        {
            Reset();
        }

        /// <summary>
        /// Reset
        /// </summary>
        public override void Reset()
        {
            barPosition = Vector2.Zero;
            bonusPosition = Vector2.Zero;
            takeoverColor = Color.White;
            takeoverProportion = 0.0f;
        }

        /// <summary>
        /// Load content
        /// </summary>
        public override void LoadContent( ContentManager content )
        {
            // The bar is anchored to the top-right corner of the title-safe area, so its position
            // depends on the texture width loaded here.
            takeoverBar = content.Load<Texture2D>( "images/hud/takeoverBar" );

            Rectangle titleSafeArea = GameCore.TitleSafeArea;
            barPosition = new Vector2(titleSafeArea.X + titleSafeArea.Width - takeoverBar.Width, titleSafeArea.Y);
        }

        /// <summary>
        /// Update
        /// </summary>
        public override void Update( GameTime gameTime )
        {
            GameplayScreen gameScreen = MyGameCore.GameManager.GameplayScreen;

            // Ratio of the current takeover amount to the level's threshold, so 0 means none and 1
            // means full. For example, 17 out of 20 gives 0.85, which is the warning point; only
            // values above that pulse the bar.
            takeoverProportion = gameScreen.TakeoverAmount / gameScreen.CurrentLevel.TakeoverThreshold;

            // Pulse the takeover bar alpha if we reach the danger proportion
            float alpha = (takeoverProportion > TAKEOVER_WARNING_PROPORTION ? Utils.GetPulseInterpolation(0.3f, gameTime, 0.3f, 1.0f) : 1.0f);

            // The hue comes from the proportion and the alpha from the pulse, so the bar changes
            // colour steadily as it fills and only flashes past the warning point.
            takeoverColor = new Color(GetTakeoverColor(takeoverProportion), alpha);

            bonusText = "BONUS: " + MyGameCore.GameManager.Score.CurrentBonus;
            // The bonus text is centred under the bar, with its top at 1.15 bar heights below the
            // bar's top edge.
            bonusPosition = new Vector2(barPosition.X + takeoverBar.Width * 0.5f, barPosition.Y + takeoverBar.Height * 1.15f);

            // This check runs every frame while above the warning point, so the cue goes through
            // PlayUniqueCue to keep one instance playing rather than stacking a new one each
            // frame.
            if (takeoverProportion > TAKEOVER_WARNING_PROPORTION)
            {
                GameCore.SoundManager.PlayUniqueCue(WARNING_CUE, false);
            }
        }
        
        /// <summary>
        /// Draw
        /// </summary>
        public override void Draw( GameTime gameTime )
        {
            SpriteBatch batch = GameCore.ScreenManager.SpriteBatch;

            // Filled portion of the bar, sized by the takeover proportion
            Rectangle takeoverRectangle = new Rectangle((int)barPosition.X, (int)barPosition.Y, (int)(takeoverBar.Width * takeoverProportion), takeoverBar.Height);
            // The source width matches the destination width, so the filled part is cropped from
            // the left of the texture rather than squashed. For example, a 200 px bar at 0.5 shows
            // the left 100 px unscaled.
            Rectangle takeoverSource = new Rectangle(0, 0, (int)(takeoverBar.Width * takeoverProportion), takeoverBar.Height);

            // Draw the empty bar
            batch.Draw(takeoverBar, barPosition.ToIntVector(), new Color(7, 6, 6));

            // Draw the filled portion
            batch.Draw(takeoverBar, takeoverRectangle, takeoverSource, takeoverColor);

            // Bonus value
            HUD.DrawTextCentered(HUD.FontMedium, bonusText, bonusPosition, takeoverBar.Width, Color.White);
        }

        /// <summary>
        /// Interpolation to find color
        /// </summary>
        private Color GetTakeoverColor(float percentage)
        {
            // The colour ramps green, yellow, orange, red in 0.2-wide bands, and each band is
            // scaled by 5 to span 0 to 1. For example, 0.5 gives Lerp(Yellow, Orange, 0.5). Values
            // of 0.8 and above stay red.
            if (percentage < 0.2f)
            {
                return Color.Green;
            }
            else if (percentage < 0.4f)
            {
                return Color.Lerp(Color.Green, Color.Yellow, (percentage - 0.2f) * 5f);
            }
            else if (percentage < 0.6f)
            {
                return Color.Lerp(Color.Yellow, Color.Orange, (percentage - 0.4f) * 5f);
            }
            else if (percentage < 0.8f)
            {
                return Color.Lerp(Color.Orange, Color.Red, (percentage - 0.6f) * 5f);
            }

            return Color.Red;
        }
    }
}
