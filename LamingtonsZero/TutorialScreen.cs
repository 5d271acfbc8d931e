/*
 * Transparent overlay that dims the screen and shows one level tutorial. It displays an upper
 * action prompt built from the tutorial's text and controls, optional help images, and a voice cue
 * when voice prompts are on. After 0.6 seconds it adds a blinking Continue prompt and accepts
 * Select, which plays the accept sound, exits and raises OnTutorialFinished. Pause opens a
 * PauseScreen instead, and the voice cue is stopped when the screen is destroyed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix.Input;
using ObdaRix.Screen;
using ObdaRix.Graphics;
using ObdaRix;
using ObdaRix.Helper;
using PellaRen;

namespace Lamingtons_Zero
{
    public class TutorialScreen : GameScreen
    {
        #region Constants
        private const float MIN_VIEW_TIME = 0.6f;

        private const string ACCEPT_CUE = "Menu_Accept";
        #endregion

        #region Events
        /// <summary>
        /// Raised after ExitScreen when the player continues; it isn't raised for pause.
        /// </summary>
        public event EventHandler<EventArgs> OnTutorialFinished;
        #endregion

        #region Initialized Fields
        private Texture2D            backgroundTexture;
        /// <summary>
        /// Supplies the prompt text, controls, help texture names and voice cue name.
        /// </summary>
        private Level.Tutorial  tutorial;
        private Texture2D            helpTexture;
        private Texture2D            helpBackTexture;

        /// <summary>
        /// How long this screen has been showing
        /// </summary>
        private float timeElapsed;
        private bool continuePromptAdded;

        #endregion

        #region Constructor
        public TutorialScreen( Level.Tutorial _tutorial)
            : base( ScreenAlphaType.Transparent )
        {
            tutorial = _tutorial;
        }
        #endregion

        #region Content Loading

        public override void LoadContent()
        {
            GameCore.ActionPromptManager.AddPrompt( PromptPosition.Upper, new ActionPrompt( this, tutorial.leftText, tutorial.leftControl, tutorial.middleText, tutorial.rightControl, tutorial.rightText ) );
            backgroundTexture = ObdaRix.GameCore.Game.Content.Load<Texture2D>( "images/black" );
            
            // An empty name means no image. A load failure leaves the field null, and Draw skips
            // null images.
            if ( tutorial.helpTexture != "" )
            {
                try
                {
                    helpTexture = ObdaRix.GameCore.Game.Content.Load<Texture2D>( tutorial.helpTexture );
                }
                catch
                {
                    helpTexture = null;
                }
            }
            if ( tutorial.helpBackTexture != "" )
            {
                try
                {
                    helpBackTexture = ObdaRix.GameCore.Game.Content.Load<Texture2D>( tutorial.helpBackTexture );
                }
                catch
                {
                    helpBackTexture = null;
                }
            }
            // Played under the "voice" key so OnDestroy can stop it by the same key.
            if ( MyGameCore.GameManager.UseVoicePrompts && tutorial.cueName != "" )
                GameCore.SoundManager.PlayUniqueCue( "voice", tutorial.cueName, true);

            base.LoadContent();
        }

        #endregion

        #region Input Handling

        public override void HandleInput()
        {
            InputManager input = GameCore.InputManager;

            // Pause is checked first, so a frame with both pause and select only opens the pause
            // screen.
            if ( input.PauseGame )
            {
                GameCore.ScreenManager.AddScreen( new PauseScreen() );
            }
            else if ( timeElapsed > MIN_VIEW_TIME && input.MenuSelect )
            {
                // Select is ignored until timeElapsed passes MIN_VIEW_TIME, the same moment Update
                // adds the Continue prompt.
                GameCore.SoundManager.PlayCue( ACCEPT_CUE );
                this.ExitScreen();
                // The event is raised only when something has subscribed.
                if ( OnTutorialFinished != null )
                    OnTutorialFinished( this, EventArgs.Empty );
            }
        }

        public override void OnDestroy()
        {
            GameCore.SoundManager.StopUniqueCue( "voice" );
        }

        public override void Update( GameTime gameTime, ScreenState bestAvailableState)
        {
            base.Update( gameTime, bestAvailableState );

            // Accumulated after base.Update, so the screen counts only its own showing time.
            timeElapsed += gameTime.GetElapsedSeconds();

            if ( timeElapsed > MIN_VIEW_TIME )
            {
                // The flag keeps the Continue prompt from being added again on later frames.
                if ( !continuePromptAdded )
                {
                    continuePromptAdded = true;
                    GameCore.ActionPromptManager.AddPrompt( PromptPosition.Lower,
                        new ActionPromptBlinking( this, "", Buttons.A, "Continue", 1.0f, Color.LightGray ) );
                }
            }
        }
        #endregion

        #region Drawing

        public override void Draw( GameTime gameTime )
        {
            Viewport viewport       = GameCore.Viewport;
            SpriteBatch spriteBatch = GameCore.ScreenManager.SpriteBatch;
            Color color             = new Color( Color.White, 0.8f );

            // A black texture stretched over the whole viewport at 0.8 alpha dims what lies
            // underneath.
            spriteBatch.Draw ( backgroundTexture, new Rectangle ( 0, 0, viewport.Width, viewport.Height ), color );

            // The back image is drawn before the help image so the help image sits on top.
            if ( helpBackTexture != null )
            {
                // Centred horizontally and vertically around 30% of the height, so a 400×200 image
                // on a 1280×720 viewport lands at (440, 116).
                Rectangle r = new Rectangle( (int)(viewport.Width * 0.5f - helpBackTexture.Width * 0.5f),
                    (int)(viewport.Height * 0.3f - helpBackTexture.Height * 0.5f),
                    helpBackTexture.Width,
                    helpBackTexture.Height );
                spriteBatch.Draw( helpBackTexture, r, Color.White );
            }
            if ( helpTexture != null )
            {
                Rectangle r = new Rectangle( (int)(viewport.Width * 0.5f - helpTexture.Width * 0.5f), 
                    (int)(viewport.Height * 0.3f - helpTexture.Height * 0.5f), 
                    helpTexture.Width, 
                    helpTexture.Height );
                spriteBatch.Draw( helpTexture, r, Color.White );
            }
        }
        #endregion
    }
}
