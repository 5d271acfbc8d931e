using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix;
using ObdaRix.Graphics;
using ObdaRix.Input;
using ObdaRix.Screen;

namespace Lamingtons_Zero
{
    /// <summary>
    /// Displayed when the game detects a 2nd player by seeing another controller press the start button
    /// </summary>
    public class PlayerTwoDetectScreen : GameScreen
    {
        private GameScreen nextScreen;
        Texture2D backgroundTexture;

        /// <summary>
        /// Constructor
        /// </summary>
        public PlayerTwoDetectScreen(GameScreen nextScreen)
            : base(ScreenAlphaType.Transparent)
        {
            this.nextScreen = nextScreen;
        }

        /// <summary>
        /// Load background and text
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = GameCore.Game.Content;

            backgroundTexture = content.Load<Texture2D>("images/black");

            GameCore.ActionPromptManager.AddPrompt(PromptPosition.Center, new ActionPromptBlinking(this, "Player Two, press", Buttons.Start, "to continue", 1f, Color.LightGray));
            
            base.LoadContent();
        }

        /// <summary>
        /// Detect start button press
        /// </summary>
        public override void HandleInput()
        {
            InputManager input = GameCore.InputManager;
            // Any pad pressing Start other than player one's pad becomes player two, so player one
            // cannot claim both slots.
            if (input.IsButtonPress(Buttons.Start) && !input.IsButtonPress(Buttons.Start, PlayerIndex.One))
            {
                // Player two is bound to the pad that pressed Start before this screen closes.
                input.SetPlayer(PlayerIndex.Two, Buttons.Start);
                ExitScreen();

                // all set, go to next screen
                if (nextScreen != null)
                {
                    // A null next screen just closes this overlay and returns to whatever is
                    // underneath.
                    GameCore.ScreenManager.AddScreen(nextScreen);
                }
            }
        }

        /// <summary>
        /// Draw with blackness overlay
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Viewport v = GameCore.Viewport;
            SpriteBatch batch = GameCore.ScreenManager.SpriteBatch;

            // The black texture is drawn at 0.8 alpha over the whole viewport to dim the screen
            // behind it.
            Color overlayColor = new Color(Color.White, 0.8f);
            batch.Draw(backgroundTexture, new Rectangle(0, 0, v.Width, v.Height), overlayColor);
        }
    }
}
