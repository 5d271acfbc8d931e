/*
 * Builds and runs the main menu: a list of image-based entries whose Selected handlers open other
 * screens or start play, drawn over a background, a slowly rotating wheel and the title.
 * Initialize fills MenuEntries in display order. LoadContent loads the textures, adds the lower
 * action prompt and starts the menu music. Update re-checks every frame whether the two-player
 * entry should be enabled. Starting or continuing a game exits this screen first, binds player one
 * to the controller that pressed A and sets the play mode before the next screen is added.
 */
#region using statements

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Graphics;
using ObdaRix.Screen;

#endregion

namespace Lamingtons_Zero
{
    public class MainMenuScreen : MenuScreen
    {
        const string ACCEPT_CUE	= "Menu_Accept";
        const string QUIT_CUE = "Menu_Quit";

        Texture2D texTitle;
        Texture2D texWheel;
        Texture2D myBackgroundTexture;

        MenuEntry continueEntry;
        MenuEntry startOnePlayerEntry;
        MenuEntry startTwoPlayerEntry;
        MenuEntry highScoresEntry;
        MenuEntry optionsEntry;
        MenuEntry creditsEntry;
        MenuEntry quitEntry;

        public MainMenuScreen() 
        {
            // These are layout fields inherited from the base menu, set here before any entries
            // exist.
            entrySpacing = 1.1f;
            verticalCentering = 0.5f;
            horizontalCentering = 0.4f;
        }

        #region Initilization and Content Loading

        public override void Initialize()
        {
            // Continue is offered only when a game is in progress and trial mode is off, so when
            // it is present it is the first entry.
            if(MyGameCore.GameManager.HasCurrentGame && !Utils.IsTrialMode())
            {
                continueEntry = new MenuEntry("images/menus/mainmenu/continueEntry", ACCEPT_CUE);
                continueEntry.Selected += ContinueEntrySelected;
                MenuEntries.Add(continueEntry);
            }

            startOnePlayerEntry = new MenuEntry("images/menus/mainmenu/startOnePlayerEntry", ACCEPT_CUE);
            startOnePlayerEntry.Selected += StartOnePlayerEntrySelected;
            MenuEntries.Add(startOnePlayerEntry);

            startTwoPlayerEntry = new MenuEntry("images/menus/mainmenu/startTwoPlayerEntry", ACCEPT_CUE);
            startTwoPlayerEntry.Selected += StartTwoPlayerEntrySelected;
            // The entry starts disabled; Update enables it once two or more controllers are
            // active.
            startTwoPlayerEntry.Disabled = true;
            MenuEntries.Add(startTwoPlayerEntry);

            highScoresEntry = new MenuEntry("images/menus/mainmenu/highScoresEntry", ACCEPT_CUE);
            highScoresEntry.Selected += HighScoresEntrySelected;
            MenuEntries.Add(highScoresEntry);

            optionsEntry = new MenuEntry("images/menus/mainmenu/optionsEntry", ACCEPT_CUE);
            optionsEntry.Selected += OptionsEntrySelected;
            MenuEntries.Add(optionsEntry);

            creditsEntry = new MenuEntry("images/menus/mainmenu/creditsEntry", ACCEPT_CUE);
            creditsEntry.Selected += CreditsEntrySelected;
            MenuEntries.Add(creditsEntry);

            quitEntry = new MenuEntry("images/menus/mainmenu/quitEntry", QUIT_CUE);
            quitEntry.Selected += OnQuit;
            MenuEntries.Add(quitEntry);

            // Clears any player-two binding whenever the menu is built.
            GameCore.InputManager.ResetPlayer(PlayerIndex.Two);
        }

        public override void LoadContent()
        {
            ContentManager content = GameCore.Game.Content;
            myBackgroundTexture = content.Load<Texture2D>("images/menus/menuBackground");
            texTitle = content.Load<Texture2D>("images/menus/gameTitle");
            texWheel = content.Load<Texture2D>("images/menus/rotatingWheel");

            GameCore.ActionPromptManager.AddPrompt(PromptPosition.Lower,
                new ActionPrompt(this, "", Buttons.LeftStick, "Move     ", Buttons.A, "Select"));

            // Music starts here and again whenever OnActivate is called.
            StartMusic();

            base.LoadContent();
        }

        #endregion

        #region Music

        private void StartMusic()
        {
            GameCore.SoundManager.PlayMusic("Music_Menu", false);
        }

        #endregion

        #region Handle Input

        void ContinueEntrySelected(object sender, EventArgs e)
        {
            ExitScreen();
            // Play resumes at the level after the last completed one, capped at the level count:
            // with 3 of 5 completed it picks 4, and with 5 of 5 it stays at 5.
            MyGameCore.GameManager.CurrentLevelNumber = Math.Min(MyGameCore.GameManager.CompletedLevelNumber + 1, MyGameCore.LevelManager.LevelCount);

            GameCore.InputManager.SetPlayer(PlayerIndex.One, Buttons.A);
            // A two-player resume needs a second active controller. Otherwise the mode is set back
            // to one player before gameplay starts.
            if (MyGameCore.GameManager.PlayMode == PlayMode.TwoPlayer && GameCore.InputManager.NumberActiveControllers > 1)
            {
              GameCore.ScreenManager.AddScreen(new PlayerTwoDetectScreen(new GameplayScreen()));
            }
            else
            {
              MyGameCore.GameManager.PlayMode = PlayMode.OnePlayer;
              GameCore.ScreenManager.AddScreen(new GameplayScreen());
            }
        }

        void StartOnePlayerEntrySelected(object sender, EventArgs e)
        {  
            ExitScreen();

            GameCore.InputManager.SetPlayer(PlayerIndex.One, Buttons.A);

            MyGameCore.GameManager.PlayMode = PlayMode.OnePlayer;
            GameCore.ScreenManager.AddScreen(new LevelSelectScreen());
            // Player two is unbound for solo play. The two-player path instead goes through
            // PlayerTwoDetectScreen before level select.
            GameCore.InputManager.ResetPlayer(PlayerIndex.Two);
        }

        void StartTwoPlayerEntrySelected(object sender, EventArgs e)
        {  
            ExitScreen();

            GameCore.InputManager.SetPlayer(PlayerIndex.One, Buttons.A);

            MyGameCore.GameManager.PlayMode = PlayMode.TwoPlayer;
            GameCore.ScreenManager.AddScreen(new PlayerTwoDetectScreen(new LevelSelectScreen()));
        }

        /// <summary>
        /// High scores, options and credits are added on top without exiting, so this menu stays
        /// underneath.
        /// </summary>
        void HighScoresEntrySelected(object sender, EventArgs e)
        {
            GameCore.ScreenManager.AddScreen(new HighScoresScreen());
        }

        void OptionsEntrySelected(object sender, EventArgs e)
        {
            GameCore.ScreenManager.AddScreen(new OptionsScreen());
        }

        void CreditsEntrySelected(object sender, EventArgs e)
        {
            GameCore.ScreenManager.AddScreen(new CreditsScreen());
        }

        /// <summary>
        /// Left empty so that cancel input does nothing on the main menu.
        /// </summary>
        protected override void OnCancel()
        {
        }

        /// <summary>
        /// Quitting asks for confirmation. Only the yes handler exits the game, and both handlers
        /// play the accept cue.
        /// </summary>
        void OnQuit(object sender, EventArgs e)
        {
            YesNoScreen yes = new YesNoScreen("Are you sure you want to quit?");
            yes.OnYes += new EventHandler<EventArgs>(OnQuitYes);
            yes.OnNo += new EventHandler<EventArgs>(OnQuitNo);
            GameCore.ScreenManager.AddScreen(yes);
        }
        void OnQuitYes(object sender, EventArgs e)
        {
            GameCore.SoundManager.PlayCue(ACCEPT_CUE);
            GameCore.Game.Exit();
        }
        void OnQuitNo(object sender, EventArgs e)
        {
            GameCore.SoundManager.PlayCue(ACCEPT_CUE);
        }
        public override void OnActivate()
        {
            StartMusic();
        }
        #endregion

        #region Update and Draw

        public override void Update(GameTime gameTime, ScreenState bestAvailableState)
        {
            base.Update(gameTime, bestAvailableState);

            // Rechecked every frame so that plugging in or removing a controller updates the
            // entry.
            startTwoPlayerEntry.Disabled = GameCore.InputManager.NumberActiveControllers < 2;
        }
        public override void Draw(GameTime gameTime)
        {
            Viewport v = GameCore.Viewport;
            SpriteBatch sb = GameCore.ScreenManager.SpriteBatch;

            //background
            sb.Draw(myBackgroundTexture, Vector2.Zero, Color.White);

            //rotating wheel
            Vector2 wheelPos = new Vector2 (v.Width * 0.5f, v.Height * 1.42f);
            // The wheel is centred horizontally at 1.42 times the viewport height, below the
            // bottom edge, so at scale 4 only its upper part shows.
            Vector2 wheelOrigin = new Vector2(texWheel.Width * 0.5f, texWheel.Height* 0.5f);
            // The wheel turns at 0.2 radians per second, a full turn about every 31.4 seconds, and
            // the modulo keeps the angle within one turn.
            float wheelAngle = (0.2f*(float)gameTime.TotalGameTime.TotalSeconds) % MathHelper.TwoPi;
            sb.Draw(texWheel, wheelPos.ToIntVector(), null, new Color(Color.White, 0.4f),
                wheelAngle, wheelOrigin, 4.0f, SpriteEffects.None, 0);

            //title
            Vector2 titlePos = new Vector2(
                (v.Width - texTitle.Width) * 0.5f,
                (v.Height - texTitle.Height) * 0.10f);

            // The title is centred horizontally and placed 10 percent of the leftover height from
            // the top.
            sb.Draw(texTitle, titlePos.ToIntVector(), Color.White);

            // The base draws the entries after the artwork, so they appear on top.
            base.Draw(gameTime);
        }

        #endregion
    }
}
