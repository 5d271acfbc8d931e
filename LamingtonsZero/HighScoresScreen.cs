/*
 * Shows the best scores for one level at a time over a slowly turning background wheel. Left and
 * right step through the levels and cancel closes the screen. HandleInput keeps a wrapped level
 * index and passes it to a ScoreDisplay built in best-scores mode, which draws itself after the
 * background and title. LoadContent also registers the on-screen button prompt and starts the menu
 * music.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using ObdaRix;
using ObdaRix.Graphics;
using ObdaRix.Helper;
using ObdaRix.Input;
using ObdaRix.Screen;
using ObdaRix.Sound;

namespace Lamingtons_Zero
{
    class HighScoresScreen : GameScreen
    {
        private SpriteFont fontText;

        private Texture2D texBackground;
        private Texture2D texWheel;

        private ScoreDisplay scoreDisplay;
        /// <summary>
        /// Starts at 0 and stays between 0 and LevelCount inclusive.
        /// </summary>
        private int currentLevelNumber;

        const string MOVE_CUE = "Menu_Move";
        const string ACCEPT_CUE = "Menu_Accept";

        public HighScoresScreen()
        {            
            scoreDisplay = new ScoreDisplay(ScoreDisplayMode.Best);
        }

        public override void LoadContent()
        { 
            ContentManager content = GameCore.Game.Content;

            fontText = GameCore.FontManager.GetSpriteFont(@"fonts/HUDLarge");
            
            texBackground = content.Load<Texture2D>(@"images/menus/menuBackground");
            texWheel = content.Load<Texture2D>(@"images/menus/rotatingWheel");

            scoreDisplay.LoadContent();

            GameCore.ActionPromptManager.AddPrompt(PromptPosition.Lower, new ActionPrompt(this, "", Buttons.LeftStick, "Select Level     ",
                                                                                       Buttons.B, "Back"));

            GameCore.SoundManager.PlayMusic("Music_Menu", false);

            base.LoadContent();
        }

        public override void HandleInput()
        {
            InputManager input = GameCore.InputManager;
            SoundManager sound = GameCore.SoundManager;
            
            GameStats stats = MyGameCore.GameManager.GameStats;

            // One slot more than LevelCount, so every index from 0 through LevelCount can be
            // reached before the index wraps.
            int levelCount = stats.LevelCount + 1;

            if (input.MenuLeft)
            {
                sound.PlayCue(MOVE_CUE);
                // Adding levelCount before the modulo keeps the left operand non-negative, since
                // C# % keeps the sign of the dividend. With LevelCount 5, levelCount is 6, and
                // pressing left at 0 gives (0 - 1 + 6) % 6 = 5.
                currentLevelNumber = (currentLevelNumber - 1 + levelCount) % levelCount;
                scoreDisplay.LevelNumber = currentLevelNumber;
            }
            else if (input.MenuRight)
            {
                sound.PlayCue(MOVE_CUE);
                // With levelCount 6, pressing right at 5 gives 6 % 6 = 0, wrapping back to the
                // first slot.
                currentLevelNumber = (currentLevelNumber + 1) % levelCount;
                scoreDisplay.LevelNumber = currentLevelNumber;
            }
            else if (input.MenuCancel)
            {
                sound.PlayCue(ACCEPT_CUE);
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = GameCore.ScreenManager.SpriteBatch;
            Rectangle safeArea = GameCore.TitleSafeArea;

            spriteBatch.Draw(texBackground, Vector2.Zero, Color.White);

            Viewport viewport = GameCore.Viewport;

            // The centre sits below the bottom edge, at 1.42 times the viewport height, so only an
            // upper arc of the 4x-scaled wheel can show.
            Vector2 wheelPosition = new Vector2(viewport.Width * 0.5f, GameCore.Viewport.Height * 1.42f);
            Vector2 wheelOrigin = new Vector2(texWheel.Width * 0.5f, texWheel.Height * 0.5f);
            // Turns at 0.2 radians per second, about 31 seconds per full turn. The modulo keeps
            // the angle between 0 and 2π as total game time grows.
            float wheelRotation = (0.2f * (float)gameTime.TotalGameTime.TotalSeconds) % MathHelper.TwoPi;
            spriteBatch.Draw(texWheel, wheelPosition.ToIntVector(), null, new Color(Color.White, 0.4f), wheelRotation, wheelOrigin, 4.0f, SpriteEffects.None, 0);

            string titleText = "High Scores";
            Vector2 titleTextSize = fontText.MeasureString(titleText);
            // Centred horizontally in the title-safe area and placed 5% of the way down the
            // vertical space left after the text height.
            Vector2 titleTextPosition = new Vector2(safeArea.X + (safeArea.Width - titleTextSize.X) * 0.5f, safeArea.Y + (safeArea.Height - titleTextSize.Y) * 0.05f);
            spriteBatch.DrawString(fontText, titleText, titleTextPosition.ToIntVector(), Color.White);

            scoreDisplay.Draw(1.0f);
        }
    }
}
