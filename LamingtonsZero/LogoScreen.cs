using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Screen;

namespace Lamingtons_Zero
{
    /// <summary>
    /// Logo screen
    /// </summary>
    public class LogoScreen : GameScreen
    {
        const float LOGO_SCALE = 1.1f;

        /// <summary>
        /// Amount of time to show logo, then show splash after that
        /// </summary>
        const float DEFAULT_SHOW_TIME = 2.0f;

        Texture2D texLogo;
        Texture2D texBackground;

        Vector2 position;
        Vector2 origin;

        float showDurationRemaining;


        /// <summary>
        /// Constructor
        /// </summary>
        public LogoScreen()
            : this( DEFAULT_SHOW_TIME )
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="showTimeSeconds">Amount of time to show the logo</param>
        public LogoScreen( float showTimeSeconds )
        {
            // The countdown starts from the given time. A zero or negative value makes the screen
            // move on after the first update.
            showDurationRemaining = showTimeSeconds;
        }


        /// <summary>
        /// Load the logo texture
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = GameCore.Game.Content;
            
            texLogo = content.Load<Texture2D>("images/menus/logo");
            texBackground = content.Load<Texture2D>("images/menus/menuBackground");

            position = new Vector2(GameCore.Viewport.Width * 0.5f, GameCore.Viewport.Height * 0.5f);
            origin = new Vector2(texLogo.Width * 0.5f, texLogo.Height * 0.5f);

            base.LoadContent();
        }

        /// <summary>
        /// Draw logo
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch batch = GameCore.ScreenManager.SpriteBatch;

            batch.Draw( texBackground, Vector2.Zero, Color.White );
            // The logo is drawn centred on the viewport by its own midpoint and scaled up by 1.1.
            batch.Draw( texLogo, position.ToIntVector(), null, Color.White, 0.0f, origin, LOGO_SCALE, SpriteEffects.None, 0.0f);
        }

        /// <summary>
        /// Update duration
        /// </summary>
        public override void Update(GameTime gameTime, ObdaRix.Screen.ScreenState bestAvailableState)
        {
            base.Update(gameTime, bestAvailableState);

            // Logo screen timer
            this.showDurationRemaining -= gameTime.GetElapsedSeconds();

            // The timer is checked every update after it runs out. ExitScreen is called first, and
            // then the start screen is added.
            if (this.showDurationRemaining <= 0)
            {
                // All done, go to the start menu
                this.ExitScreen();
                GameCore.ScreenManager.AddScreen(new StartScreen());
            }
        }
    }
}
