/*
 * Shows a dimmed overlay with a message as the upper prompt, and on select or cancel plays the
 * accept cue, exits, then raises OnYes or OnNo. Input is ignored until 0.3 s after the screen
 * starts updating, and the lower prompt with the A and B button options appears once that time has
 * passed. LoadContent adds the message prompt and loads the background texture that Draw uses.
 */
using System;
using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Graphics;
using ObdaRix.Input;
using ObdaRix.Screen;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Lamingtons_Zero
{
    public class YesNoScreen : GameScreen
    {
        private const float MIN_VIEW_TIME = 0.3f;
        private const string ACCEPT_CUE = "Menu_Accept";

        private string message;
        private Texture2D backgroundTexture;
        /// <summary>
        /// Counts seconds since the first Update; it gates both input handling and the button
        /// prompt.
        /// </summary>
        private float timeElapsed = 0.0f;
        private bool optionPromptAdded = false;

        public event EventHandler<EventArgs> OnYes;
        public event EventHandler<EventArgs> OnNo;

        public YesNoScreen(string _message) : base(ScreenAlphaType.Transparent)
        {
            message = _message;
        }

        public override void LoadContent()
        {
            GameCore.ActionPromptManager.AddPrompt(PromptPosition.Upper, new ActionPrompt(this, message));
            backgroundTexture = GameCore.Game.Content.Load<Texture2D>("images/black");

            base.LoadContent();
        }

        public override void HandleInput()
        {
            InputManager inputManager = GameCore.InputManager;
            
            // For example, after 0.2 s a select press is ignored, and after 0.35 s it is accepted.
            if (timeElapsed < MIN_VIEW_TIME)
            {
                return;
            }

            if (inputManager.MenuSelect)
            {
                GameCore.SoundManager.PlayCue(ACCEPT_CUE);
                // ExitScreen runs before the event, so handlers are called while this screen is
                // already leaving.
                ExitScreen();

                // With no subscribers, the screen still closes and the cue still plays.
                if (OnYes != null)
                {
                    OnYes(this, EventArgs.Empty);
                }
            }
            else if (inputManager.MenuCancel)
            {
                GameCore.SoundManager.PlayCue(ACCEPT_CUE);
                ExitScreen();

                if (OnNo != null)
                {
                    OnNo(this, EventArgs.Empty);
                }
            }
        }

        public override void Update(GameTime gameTime, ScreenState bestAvailableState)
        {
            base.Update(gameTime, bestAvailableState);
            timeElapsed += gameTime.GetElapsedSeconds();
            // The flag keeps the lower prompt from being added again on later frames.
            if (timeElapsed > MIN_VIEW_TIME && !optionPromptAdded)
            {
                optionPromptAdded = true;
                GameCore.ActionPromptManager.AddPrompt(PromptPosition.Lower,
                    new ActionPromptBlinking(this, "", Buttons.A, "Continue     ", Buttons.B, "Cancel", 1.0f, Color.LightGray));
            }
        }

        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = GameCore.Viewport;
            SpriteBatch spriteBatch = GameCore.ScreenManager.SpriteBatch;
            // Drawn at 0.9 alpha, so this overlay hides more of the screen underneath than a 0.8
            // dim.
            Color dimColor = new Color(Color.White, 0.9f);
            spriteBatch.Draw(backgroundTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), dimColor);
        }
    }
}
