/*
 * Plays the end-game music over a background and shows six credit images in turn. Each image lasts
 * 4.4 seconds with a fade-in, and every image except the last also fades out. When the last
 * image's timer runs out, the screen holds it until the music is gone and then exits. Cancel exits
 * at any time with the accept sound. LoadContent sets the first timer, Update advances
 * currentCredit, and Draw derives the alpha from the same timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix.Input;
using ObdaRix.Graphics;
using ObdaRix.Screen;
using ObdaRix;
using ObdaRix.Helper;

namespace Lamingtons_Zero
{
    internal class CreditsScreen : GameScreen
    {
        public CreditsScreen()
        {
        }

        private Texture2D    texBackground;
        private List<Texture2D> credits = new List<Texture2D>();
        private int             currentCredit;

        /// <summary>
        /// Compared against the int loop counter, so images credits1 to credits6 are loaded.
        /// </summary>
        private const float     NUM_CREDITS = 6f;
        private const float     FADE_IN_TIME = 0.2f;
        private const float     SHOW_TIME = 3.9f;
        private const float     FADE_OUT_TIME = 0.3f;

        private float   timeRemaining;
        private bool    waitingForMusicEnd;

        private const string ACCEPT_CUE = "Menu_Accept";

        public override void LoadContent()
        {
            ContentManager gameContent = GameCore.Game.Content;

            texBackground = gameContent.Load<Texture2D>( "images/menus/menuBackground" );

            for ( int i = 1; i <= NUM_CREDITS; i++ )
            {
                credits.Add( gameContent.Load<Texture2D>( "images/menus/credits/credits" + i.ToString() ) );
            }

            GameCore.ActionPromptManager.AddPrompt( PromptPosition.Lower,
                        new ActionPromptBlinking( this, "", Buttons.B, "Back", 1.0f, Color.LightGray ) );

            GameCore.SoundManager.PlayMusic( "Music_GameWon", false);

            // Each image lasts 0.3 + 0.2 + 3.9 = 4.4 seconds.
            timeRemaining = FADE_OUT_TIME + FADE_IN_TIME + SHOW_TIME;
            
            base.LoadContent();
        }

        public override void Update( GameTime gameTime, ScreenState bestAvailableState )
        {
            base.Update( gameTime, bestAvailableState );

            if ( waitingForMusicEnd )
            {
                // A missing track and a stopped track both count as finished.
                if ( GameCore.SoundManager.CurrentMusic == null || GameCore.SoundManager.CurrentMusic.IsStopped )
                {
                    ExitScreen();
                }
            }
            else
            {

                timeRemaining -= gameTime.GetElapsedSeconds();

                if ( timeRemaining < 0 )
                {
                    currentCredit++;

                    // Past the last image the index is set back so Draw still has an image, and
                    // the timer is left negative.
                    if ( currentCredit >= credits.Count )
                    {
                        currentCredit = credits.Count - 1;
                        waitingForMusicEnd = true;
                    }
                    else
                        timeRemaining = FADE_OUT_TIME + FADE_IN_TIME + SHOW_TIME;
                }
            }
        }

        public override void HandleInput()
        {
            InputManager input = GameCore.InputManager;
            if ( input.MenuCancel)
            {
                GameCore.SoundManager.PlayCue( ACCEPT_CUE );
				ExitScreen();
            }
        }
        
        public override void Draw( GameTime gameTime )
        {
            SpriteBatch spriteBatch = GameCore.ScreenManager.SpriteBatch;

            float alpha = 1.0f;
            
            // Fades in during the first 0.2 s: with 4.4 s left alpha is 0, and with 4.2 s left it
            // reaches 1.
            if ( timeRemaining > (FADE_OUT_TIME + SHOW_TIME))                   // fade in
            {
                alpha = MathHelper.Lerp( 1.0f, 0.0f, ((timeRemaining - FADE_OUT_TIME - SHOW_TIME) / FADE_IN_TIME) );
            }
            else if ( timeRemaining < FADE_OUT_TIME && currentCredit < credits.Count - 1 )                      // fade out
            {
                // Fades out during the last 0.3 s, so 0.15 s left gives alpha 0.5. The last image
                // never fades because it stays up while the screen waits for the music.
                alpha = MathHelper.Lerp( 0.0f, 1.0f, (timeRemaining / FADE_OUT_TIME) );
            }

			// The opaque background is drawn first so the credit image blends over it.
			spriteBatch.Draw ( texBackground, Vector2.Zero, Color.White);

            spriteBatch.Draw( credits[currentCredit], Vector2.Zero, new Color( Color.White, alpha ) );
        }
    }
}
