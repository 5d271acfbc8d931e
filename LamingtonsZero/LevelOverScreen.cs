/*
 * Screen shown after a level ends. It moves through up to three views (level stats, game stats,
 * level message) on each accept press, then leaves. The GameResult read at construction fixes the
 * title, message, voice cue, music, first view and the final action: next level, retry, or main
 * menu plus credits. timeElapsed drives both the fade-in and a short lockout after each view
 * change. The action prompts appear only after that lockout. Every view change clears the prompts,
 * so they are shown again once the lockout passes.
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
    public class LevelOverScreen : GameScreen
    {
        /// <summary>
        /// LevelMessage shows levelMessage text; LevelStats and GameStats both draw scoreDisplay,
        /// and GameStats also sets its level number to 0 first.
        /// </summary>
        enum ViewType { LevelMessage, LevelStats, GameStats };

        /// <summary>
        /// Input is ignored and prompts stay hidden until timeElapsed exceeds FADE_IN_TIME +
        /// MIN_VIEW_TIME, which is 0.75 s.
        /// </summary>
        const float FADE_IN_TIME = 0.25f;
        const float MIN_VIEW_TIME = 0.5f;

        const string CUE_GAMEWIN    = "voice_gamewin";
        const string CUE_LEVELLOSE  = "voice_levellose";
        const string ACCEPT_CUE = "Menu_Accept";

        GameResult gameResult;

        string titleMessage;
        string levelMessage;
        string levelCue;

        /// <summary>
        /// Seconds since the screen or the current view started. ResetForNextView sets it back to
        /// FADE_IN_TIME, not 0, so later views skip the fade but keep the 0.5 s lockout.
        /// </summary>
        float timeElapsed;
        bool actionPromptShown;

        ViewType currentView = ViewType.LevelStats;

        SpriteFont fontText;
        SpriteFont fontMessageText;

        Texture2D backgroundTexture;
        Texture2D texWheel;

        ScoreDisplay scoreDisplay;

        public LevelOverScreen()
            : base(ScreenAlphaType.Transparent)
        {
            // The result is read once here, so it stays fixed for the life of the screen.
            gameResult = MyGameCore.GameManager.GameResult;
            timeElapsed = 0f;
            // A lost level has no stats to show, so it opens straight on the message view; the
            // other results open on stats.
            currentView = (gameResult == GameResult.LevelLost ? ViewType.LevelMessage : ViewType.LevelStats);

            switch (gameResult)
            {
                case GameResult.LevelWon:
                    titleMessage = "Level Completed";
                    // The win message and cue come from level data and may be null or empty; input
                    // handling and Draw both check for this.
                    levelMessage = MyGameCore.GameManager.CurrentLevel.LevelWinMessage;
                    levelCue = MyGameCore.GameManager.CurrentLevel.LevelWinCue;
                    break;

                case GameResult.GameWon:
                    titleMessage = "You Defeated The Lamingtons!";
                    levelMessage = "The threat is over ... for now!";
                    levelCue = CUE_GAMEWIN;
                    break;

                case GameResult.LevelLost:
                    titleMessage = "Level Lost";
                    levelMessage = "This isn't the end, is it?";
                    levelCue = CUE_LEVELLOSE;
                    break;
            }

            // scoreDisplay stays null for a lost level, which is why LoadContent and Draw check
            // for null.
            if (gameResult != GameResult.LevelLost)
            {
                scoreDisplay = new ScoreDisplay(ScoreDisplayMode.Current);
            }
        }

        public override void LoadContent()
        {
            ContentManager content = GameCore.Game.Content;

            fontText = GameCore.FontManager.GetSpriteFont("fonts/HUDLarge");
            fontMessageText = GameCore.FontManager.GetSpriteFont("fonts/prompts");

            backgroundTexture = content.Load<Texture2D>("images/menus/menuBackground");

            texWheel = content.Load<Texture2D>("images/menus/rotatingWheel");

            if(scoreDisplay != null)
            {
                scoreDisplay.LoadContent();
            }

            switch (gameResult)
            {
                case GameResult.LevelWon:
                    GameCore.SoundManager.PlayMusic("Music_LevelCompleted");
                    break;

                case GameResult.LevelLost:
                    GameCore.SoundManager.PlayMusic("Music_LevelLost");
                    break;

                case GameResult.GameWon:
                    GameCore.SoundManager.PlayMusic("Music_LevelCompleted");
                    break;
            }
            
            // Only a lost level starts on the message view, so only then does the voice cue play
            // at load; for the other results it plays when the message view is reached in
            // HandleInput.
            if (currentView == ViewType.LevelMessage)
            {
                if (MyGameCore.GameManager.UseVoicePrompts)
                if (levelCue != null)
                {
                    GameCore.SoundManager.PlayUniqueCue("voice", levelCue, true);
                }
            }

            base.LoadContent();
        }

        public override void HandleInput()
        {
            InputManager InputManager = GameCore.InputManager;

            if (timeElapsed < FADE_IN_TIME + MIN_VIEW_TIME)
            {
                //don't handle input yet
                return;
            }

            // Pause is only checked after the lockout, like every other input here.
            if (InputManager.PauseGame)
            {
                GameCore.ScreenManager.AddScreen(new PauseScreen());
                return;
            }

            if (InputManager.MenuSelect)
            {
                GameCore.SoundManager.PlayCue(ACCEPT_CUE);

                // Each accept moves one step along the chain. A won game goes LevelStats →
                // GameStats → LevelMessage → exit. A won level goes LevelStats → LevelMessage,
                // skipping the message when levelMessage is null or empty, then exits. A lost
                // level is already on LevelMessage, so one press exits. scoreDisplay is only
                // touched on the GameWon path, where it is never null.
                if (currentView == ViewType.LevelStats && gameResult == GameResult.GameWon)
                {
                    currentView = ViewType.GameStats;
                    scoreDisplay.LevelNumber = 0;

                    ResetForNextView();
                }
                else if (currentView != ViewType.LevelMessage && levelMessage != null && levelMessage != "")
                {
                    currentView = ViewType.LevelMessage;
                    if (MyGameCore.GameManager.UseVoicePrompts)
                    if (levelCue != null)
                    {
                        GameCore.SoundManager.PlayUniqueCue("voice", levelCue, true);
                    }

                    ResetForNextView();
                }
                else
                {

                    // The gameplay screen is fetched before this screen exits; the branches below
                    // act on it to start or restart a level, or close it.
                    GameplayScreen gameplayScreen = MyGameCore.GameManager.GameplayScreen;

                    ExitScreen();

                    if (gameResult == GameResult.LevelWon)
                    {
                        gameplayScreen.StartNextLevel();
                    }
                    else if (gameResult == GameResult.LevelLost)
                    {
                        gameplayScreen.StartCurrentLevel();
                    }
                    else //won game
                    {
                        gameplayScreen.ExitScreen();
                        GameCore.ScreenManager.AddScreen(new MainMenuScreen());
                        GameCore.ScreenManager.AddScreen(new CreditsScreen());
                    }
                }
            }

            else if (InputManager.MenuCancel)
            {
                // Cancel only does something on a lost level: it closes the gameplay screen and
                // this one and returns to the main menu. For the other results it is ignored.
                if (gameResult == GameResult.LevelLost)
                {
                    GameCore.SoundManager.PlayCue(ACCEPT_CUE);

                    MyGameCore.GameManager.GameplayScreen.ExitScreen();

                    ExitScreen();
                    GameCore.ScreenManager.AddScreen(new MainMenuScreen());
                }
            }

        }

        /// <summary>
        /// Stops the voice cue under the "voice" key so a level message does not keep playing after
        /// the screen is destroyed.
        /// </summary>
        public override void OnDestroy()
        {
            GameCore.SoundManager.StopUniqueCue("voice");
        }

        /// <summary>
        /// Prepares a view change: skips the fade, restarts the 0.5 s lockout, and clears this
        /// screen's prompts so ShowAction can add them again.
        /// </summary>
        void ResetForNextView()
        {
            timeElapsed = FADE_IN_TIME;
            actionPromptShown = false;

            GameCore.ActionPromptManager.ClearAllPrompts(this);
        }

        public override void Update(GameTime gameTime, ScreenState bestAvailableState)
        {
            base.Update(gameTime, bestAvailableState);

            timeElapsed += gameTime.GetElapsedSeconds();

            // actionPromptShown keeps prompts from being added every frame; it is set true in
            // ShowAction and back to false only by ResetForNextView.
            if (timeElapsed > FADE_IN_TIME + MIN_VIEW_TIME && !actionPromptShown)
            {
                ShowAction();
            }
        }

        void ShowAction()
        {
            actionPromptShown = true;

            switch (gameResult)
            {
                case GameResult.LevelWon:
                    GameCore.ActionPromptManager.AddPrompt(PromptPosition.Lower,
                       new ActionPromptBlinking(this,
                       "",
                       Buttons.A,
                       "Continue",
                       1.0f,
                       Color.LightGray));

                    break;

                // A lost level has two choices, A to retry and B to quit, placed in two separate
                // prompt slots to match the two input branches.
                case GameResult.LevelLost:
                    GameCore.ActionPromptManager.AddPrompt(PromptPosition.Lower2,
                        new ActionPromptBlinking(this,
                        "",
                        Buttons.A,
                        "Try Again",
                        1.0f,
                        Color.LightGray));

                    GameCore.ActionPromptManager.AddPrompt(PromptPosition.Lower,
                       new ActionPromptBlinking(this,
                       "",
                       Buttons.B,
                       "Quit To Main Menu",
                       1.0f,
                       Color.LightGray));

                    break;

                case GameResult.GameWon:

                    GameCore.ActionPromptManager.AddPrompt(PromptPosition.Lower,
                       new ActionPromptBlinking(this,
                       "",
                       Buttons.A,
                       "Continue",
                       1.0f,
                       Color.LightGray));

                    break;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            Rectangle titleSafeArea = GameCore.TitleSafeArea;
            SpriteBatch spriteBatch = GameCore.ScreenManager.SpriteBatch;

            // The fade runs over 0.25 s: at timeElapsed 0.125 the Lerp amount is 0.5; from 0.25 on
            // the amount is 1 or more.
            float fadeInAlpha = MathHelper.Lerp(0f, 1f, (timeElapsed / FADE_IN_TIME));
            Color color = new Color(Color.White, fadeInAlpha);

            spriteBatch.Draw(backgroundTexture, Vector2.Zero, null, color, 0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);

            Vector2 wheelPosition = new Vector2(GameCore.Viewport.Width * 0.5f, GameCore.Viewport.Height * 1.42f);
            Vector2 wheelOrigin = new Vector2(texWheel.Width * 0.5f, texWheel.Height * 0.5f);
            // * and % have equal precedence and group left to right, so this is (0.2·t) mod 2π. At
            // t = 40 s that is 8 − 6.283 ≈ 1.717 rad, and one full turn takes about 31.4 s.
            float angle = 0.2f * (float)gameTime.TotalGameTime.TotalSeconds % MathHelper.TwoPi;
            // The wheel's centre sits at 1.42 times the viewport height, below the bottom edge, so
            // only part of the 4× scaled texture can appear. It is drawn at 0.4 alpha regardless
            // of the fade.
            spriteBatch.Draw(texWheel, wheelPosition.ToIntVector(), null, new Color(Color.White, 0.4f), angle, wheelOrigin, 4.0f, SpriteEffects.None, 0f);

            Vector2 size = fontText.MeasureString(titleMessage);
            // The title is centred horizontally and placed 5% of the way down the free vertical
            // space.
            Vector2 position = new Vector2(titleSafeArea.X + (titleSafeArea.Width - size.X) * 0.5f,
                                           titleSafeArea.Y + (titleSafeArea.Height - size.Y) * 0.05f);

            spriteBatch.DrawString(fontText, titleMessage, position.ToIntVector(), color);

            if (currentView == ViewType.LevelMessage)
            {
                if (levelMessage != null)
                {
                    Vector2 messageSize = fontMessageText.MeasureString(levelMessage);
                    Vector2 messagePosition = new Vector2(titleSafeArea.X + (titleSafeArea.Width - messageSize.X) * 0.5f,
                                                   titleSafeArea.Y + (titleSafeArea.Height - messageSize.Y) * 0.5f);

                    spriteBatch.DrawString(fontMessageText, levelMessage, messagePosition.ToIntVector(), color);
                }
            }
            else if (scoreDisplay != null)
            {
                // scoreDisplay receives the same fade alpha as the background and title, so all of
                // them fade in together.
                scoreDisplay.Draw(fadeInAlpha);
            }
        }
    }
}
