/*
 * A pause menu that sits over the game with a see-through screen type and offers two entries:
 * resume and quit to the main menu. Initialize builds the entries and hooks their Selected events,
 * LoadContent loads the textures and adds a control prompt, and Draw paints a dimmed backdrop, the
 * title and the heading before the base menu drawing. Resuming, or pressing Start, simply exits
 * this screen. Quitting first asks for confirmation on a YesNoScreen and only acts on the answer
 * through the OnQuitYes and OnQuitNo callbacks.
 */
using System;
using ObdaRix.Screen;
using ObdaRix;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using ObdaRix.Input;
using ObdaRix.Graphics;
using Microsoft.Xna.Framework.Input;
using ObdaRix.Helper;

namespace Lamingtons_Zero
{
    public class PauseScreen : MenuScreen
    {
        // CUE TAGS
        private const string ACCEPT_CUE = "Menu_Accept";
        private const string QUIT_CUE = "Menu_Quit";

        //TEXTURES
        private Texture2D texTitle;
        private Texture2D texHeading;

        //MENUENTRIES
        private MenuEntry resumeEntry;
        private MenuEntry quitEntry;

        #region CONSTRUCTION
        public PauseScreen()
            : base(ScreenAlphaType.Transparent)
        {
            //Set Menu Entries to their defaut position
            verticalCentering = 0.55f;
            horizontalCentering = 0.4f;
        }

        public override void Initialize()
        {
            // The accept cue plays as the pause screen opens, so pausing sounds the same as
            // selecting an entry.
            SoundManager.PlayCue(ACCEPT_CUE);
            

            //Create Menu Entries

            resumeEntry = new MenuEntry("images/menus/pausemenu/resumeEntry", ACCEPT_CUE);
            // Selecting an entry raises its Selected event, which is the only path to OnResume and
            // OnQuit.
            resumeEntry.Selected += OnResume;
            MenuEntries.Add(resumeEntry);


            quitEntry = new MenuEntry("images/menus/pausemenu/quitToMainEntry", QUIT_CUE);
            quitEntry.Selected += OnQuit;
            MenuEntries.Add(quitEntry);
        }

        public override void LoadContent()
        {
            ContentManager content = Game.Content;

            //Set Background
            BackgroundTexture = content.Load<Texture2D>("images/black");

            //Load Textures
            texTitle = content.Load<Texture2D>("images/menus/gameTitle");
            texHeading = content.Load<Texture2D>("images/menus/pausemenu/paused");

            //Add Prompt
            GameCore.ActionPromptManager.AddPrompt(
                PromptPosition.Lower,
                new ActionPrompt(this, "", Buttons.LeftStick, "Move     ", Buttons.A, "Select")
            );

            // Called last, after BackgroundTexture and both textures are assigned.
            base.LoadContent();
        }
        #endregion

        public override void HandleInput()
        {
            // Base menu input runs first, and then Start is checked as an extra way to leave.
            base.HandleInput();

            InputManager input = GameCore.InputManager;

            //return to Game Screen on Start Button
            if (input.IsButtonPress(Buttons.Start))
            {
                SoundManager.PlayCue(ACCEPT_CUE);
                // Start closes the pause screen the same way as choosing Resume.
                ExitScreen();
            }
        }

        // EVENT HANDLERS
        #region EVENT HANDLERS
        private void OnResume(object sender, EventArgs e)
        {
            ExitScreen();
        }

        private void OnQuit(object sender, EventArgs e)
        {
            // This screen stays open under the confirmation dialog, and nothing changes until one
            // of the two callbacks fires.
            YesNoScreen yesNo = new YesNoScreen("All progress on the current level will be lost. Proceed?");
            yesNo.OnYes += new EventHandler<EventArgs>(OnQuitYes);
            yesNo.OnNo += new EventHandler<EventArgs>(OnQuitNo);
            GameCore.ScreenManager.AddScreen(yesNo);
        }

        void OnQuitYes(object sender, EventArgs e)
        {
            SoundManager.PlayCue(ACCEPT_CUE);

            //Return to Title
            // Exit me first to avoid double pausing effect
            ExitScreen();

            // Create new Title screen
            GameCore.ScreenManager.AddScreen(new MainMenuScreen());

            //Destroy current game and pause
            GameCore.ScreenManager.DestroyAllScreens();
            
        }

        void OnQuitNo(object sender, EventArgs e)
        {
            // Answering No only plays a sound and leaves the pause menu in place.
            SoundManager.PlayCue(ACCEPT_CUE);
        }
        #endregion

        #region DRAWING
        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = GameCore.Viewport;
            SpriteBatch spriteBatch = GameCore.ScreenManager.SpriteBatch;

            // Draw Background
            Color backgroundColor = new Color(Color.White, 0.9f);
            // The black texture is stretched over the whole viewport at 0.9 alpha, so the game
            // behind it stays faintly visible.
            spriteBatch.Draw(BackgroundTexture,
                new Rectangle(0, 0, viewport.Width, viewport.Height),
                backgroundColor);

            // Draw Title
            Vector2 titlePos = new Vector2((viewport.Width - texTitle.Width) * 0.5f,
                (viewport.Height - texTitle.Height) * 0.1f);
            spriteBatch.Draw(texTitle, titlePos.ToIntVector(), Color.White);

            // Draw Heading
            Vector2 headingPos = new Vector2((viewport.Width) * 0.40f,
                (viewport.Height) * 0.3f);
            spriteBatch.Draw(texHeading, headingPos.ToIntVector(), Color.DarkRed);


            //Call Base
            base.Draw(gameTime);
            
        }
        #endregion
    }
}
