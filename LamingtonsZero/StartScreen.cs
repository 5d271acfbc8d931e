/*
 * Title screen that shows the background, a slowly turning wheel, the logo and the title, with a
 * blinking prompt to press Start. LoadContent loads the textures, works out all positions once
 * from the viewport, adds the prompt and starts the menu music. Update only advances the wheel
 * angle. Start, Enter or a left mouse click assigns player one, closes this screen and opens the
 * main menu.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using ObdaRix.Graphics;
using ObdaRix.Helper;
using ObdaRix.Input;
using ObdaRix.Screen;
using ObdaRix;
#endregion

namespace Lamingtons_Zero
{
    class StartScreen : GameScreen
    {
        const string ACCEPT_CUE = "Menu_Accept";

        Texture2D texLogo;
        Texture2D texTitle;
        Texture2D texBackground;
        Texture2D texWheel;

        /// <summary>
        /// Wheel rotation in radians, recomputed from total game time each Update; it turns at 0.2
        /// rad/s and wraps at 2π.
        /// </summary>
        float angle;

        Vector2 wheelPosition = Vector2.Zero;
        Vector2 wheelOrigin = Vector2.Zero;
        Vector2 logoPosition = Vector2.Zero;
        Vector2 titlePosition = Vector2.Zero;

        public StartScreen()
            : base()
        {
           
        }

        public override void LoadContent()
        {
            ContentManager content = GameCore.Game.Content;
            texBackground = content.Load<Texture2D>("images/menus/menuBackground");
            texLogo = content.Load<Texture2D>("images/menus/gameLogo");
            texTitle = content.Load<Texture2D>("images/menus/gameTitle");
            texWheel = content.Load<Texture2D>("images/menus/rotatingWheel");

            Viewport viewport = GameCore.Viewport;

            // These positions come from the viewport at load time and are not recomputed, so a
            // later viewport change leaves them unchanged.
            wheelPosition = new Vector2(viewport.Width * 0.5f, viewport.Height * 1.42f);
            wheelOrigin = new Vector2(texWheel.Width * 0.5f, texWheel.Height * 0.5f);

            // Both images are centred horizontally. The logo is placed 55% of the way down the
            // free vertical space and the title 10%, which keeps the title above the logo.
            logoPosition = new Vector2((viewport.Width - texLogo.Width) * 0.5f, (viewport.Height - texLogo.Height) * 0.55f);
            titlePosition = new Vector2((viewport.Width - texTitle.Width) * 0.5f, (viewport.Height - texTitle.Height) * 0.1f);

            GameCore.ActionPromptManager.AddPrompt(PromptPosition.Lower,
                new ActionPromptBlinking(this,
                "Press",
                Buttons.Start,
                "to continue",
                1.0f,
                Color.LightGray));

            GameCore.SoundManager.PlayMusic("Music_Menu", false);
            base.LoadContent();
        }

        public override void HandleInput()
        {
            InputManager InputManager = GameCore.InputManager;

            // Any of the three inputs is accepted. SetPlayer is always called with PlayerIndex.One
            // and Buttons.Start, whichever input was actually used.
            if (InputManager.IsButtonPress(Buttons.Start) || InputManager.IsKeyPress(Keys.Enter) || InputManager.IsMouseButtonLeftPress)
            {
                GameCore.SoundManager.PlayCue(ACCEPT_CUE);
                InputManager.SetPlayer(PlayerIndex.One, Buttons.Start);
                ExitScreen();
                GameCore.ScreenManager.AddScreen(new MainMenuScreen());
            }
        }

        public override void Update(GameTime gameTime, ScreenState bestAvailableState)
        {
            base.Update(gameTime, bestAvailableState);

            // Same formula as the level-over screen, (0.2·t) mod 2π, so both wheels turn at the
            // same rate.
            angle = 0.2f * (float)gameTime.TotalGameTime.TotalSeconds % MathHelper.TwoPi;
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = GameCore.ScreenManager.SpriteBatch;

            spriteBatch.Draw(texBackground, Vector2.Zero, Color.White);
            // Drawn at 0.6 alpha, 4× scale and rotated about its centre; the centre sits below the
            // viewport bottom, so only an upper part can appear.
            spriteBatch.Draw(texWheel, wheelPosition.ToIntVector(), null, new Color(Color.White, 0.6f), angle, wheelOrigin, 4f, SpriteEffects.None, 0f);
            spriteBatch.Draw(texLogo, logoPosition.ToIntVector(), Color.White);
            spriteBatch.Draw(texTitle, titlePosition.ToIntVector(), Color.White);
        }
    }
}
