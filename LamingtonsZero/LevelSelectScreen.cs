using System.Linq;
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
    /// <summary>
    /// Level select screen
    /// </summary>
    class LevelSelectScreen : GameScreen
    {
        /// <summary>
        /// area select vertical spacing
        /// </summary>
        private const int Y_SIZE = 2;

        /// <summary>
        /// area select horizontal spacing
        /// </summary>
        private const int X_SIZE = 3;

        /// <summary>
        /// Cue to triger when the player scrolls in the menu
        /// </summary>
        const string MOVE_CUE = "Menu_Move";

        /// <summary>
        /// Cue to trigger when the player makes a selection or menu confirm
        /// </summary>
        const string ACCEPT_CUE = "Menu_Accept";

        /// <summary>
        /// The active font
        /// </summary>
        SpriteFont fontText;

        /// <summary>
        /// The 2d array of area thumbnails
        /// </summary>
        Texture2D[,] texAreas = new Texture2D[Y_SIZE, X_SIZE];

        /// <summary>
        /// The background
        /// </summary>
        Texture2D texBackground;

        /// <summary>
        /// The background wheel
        /// </summary>
        Texture2D texWheel;

        /// <summary>
        /// The thumbnail glow
        /// </summary>
        Texture2D texThumbnailGlow;

        /// <summary>
        /// The thumbnail locked icon
        /// </summary>
        Texture2D texThumbnailLocked;

        /// <summary>
        /// The current selection
        /// </summary>
        Point currentSelection;

        /// <summary>
        /// Constructor
        /// </summary>
        public LevelSelectScreen()
        { }

        /// <summary>
        /// Set up data
        /// </summary>
        public override void Initialize()
        {
            currentSelection = new Point(0, 0);
        }

        /// <summary>
        /// Load
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = GameCore.Game.Content;

            fontText = GameCore.FontManager.GetSpriteFont("fonts/HUDLarge");

            texBackground = content.Load<Texture2D>("images/menus/menuBackground");
            texWheel = content.Load<Texture2D>("images/menus/rotatingWheel");
            texThumbnailGlow = content.Load<Texture2D>("images/menus/areathumbnails/thumbnailGlow");
            texThumbnailLocked = content.Load<Texture2D>("images/menus/areathumbnails/thumbnailLocked");
            texAreas[0, 0] = content.Load<Texture2D>("images/menus/areathumbnails/thumbnailKitchen");
            texAreas[0, 1] = content.Load<Texture2D>("images/menus/areathumbnails/thumbnailBeach");
            texAreas[0, 2] = content.Load<Texture2D>("images/menus/areathumbnails/thumbnailRainforest");
            texAreas[1, 0] = content.Load<Texture2D>("images/menus/areathumbnails/thumbnailDesert");
            texAreas[1, 1] = content.Load<Texture2D>("images/menus/areathumbnails/thumbnailCountryside");
            texAreas[1, 2] = content.Load<Texture2D>("images/menus/areathumbnails/thumbnailFactory");

            GameCore.ActionPromptManager.AddPrompt(PromptPosition.Lower, new ActionPrompt(this, "", Buttons.LeftStick, "Select Area     ", Buttons.A, "Play"));

            GameCore.SoundManager.PlayMusic("Music_Menu", false);
            
            base.LoadContent();
        }

        /// <summary>
        /// Control flow
        /// </summary>
        public override void HandleInput()
        {
            InputManager input = GameCore.InputManager;
            SoundManager sound = GameCore.SoundManager;

            if ( input.MenuUp )
            {
                sound.PlayCue( MOVE_CUE );

                do
                {
                    // Adding Y_SIZE before the modulo keeps the index from going negative, so row
                    // 0 wraps to row 1.
                    currentSelection.Y = (currentSelection.Y - 1 + Y_SIZE) % Y_SIZE;
                }
                while (AreaLocked(currentSelection));
                
            }
            else if(input.MenuDown)
            {
                sound.PlayCue( MOVE_CUE );

                do
                {
                    currentSelection.Y = (currentSelection.Y + 1) % Y_SIZE;
                }
                while (AreaLocked(currentSelection));
            }
            else if(input.MenuLeft)
            {
                sound.PlayCue( MOVE_CUE );

                do
                {
                    // This wraps the same way as the rows: column 0 moves to column 2.
                    currentSelection.X = (currentSelection.X - 1 + X_SIZE) % X_SIZE;
                }
                while (AreaLocked(currentSelection));
            }
            else if(input.MenuRight)
            {
                sound.PlayCue( MOVE_CUE );

                do
                {
                    currentSelection.X = (currentSelection.X + 1) % X_SIZE;
                }
                while (AreaLocked(currentSelection));
            }
            else if( input.MenuSelect )
            {
                sound.PlayCue( ACCEPT_CUE );
                StartArea( currentSelection );
            }
            else if( input.MenuCancel )
            {
                // Exit menu
                sound.PlayCue( ACCEPT_CUE );
                OnCancel();
            }
        }

        /// <summary>
        /// Cancel and go back to main menu
        /// </summary>
        private void OnCancel()
        {
            ExitScreen();
            GameCore.ScreenManager.AddScreen( new MainMenuScreen() );
        }

        /// <summary>
        /// Start an area, which is really the first level in that area
        /// </summary>
        private void StartArea( Point area )
        {
            // Exit this screen before starting gameplay, so the area picker does not stay on the
            // stack underneath.
            ExitScreen();

            // We're going to want to keep track of the play mode
            PlayMode playMode = MyGameCore.GameManager.PlayMode;

            // Start a new game with completely reset stats
            MyGameCore.GameManager.GameStats.ResetCurrentGameData();

            // Restore play mode
            MyGameCore.GameManager.PlayMode = playMode;

            // Choose the start level for the area in question
            MyGameCore.GameManager.GameStats.CurrentLevelNumber = MyGameCore.LevelManager.GetFirstLevelNumberForArea( AreaNumber( area ) );

            // Onward!
            GameCore.ScreenManager.AddScreen( new GameplayScreen() );
        }
        
        /// <summary>
        /// Draw the menu and all buttons
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Rectangle titleSafeArea = GameCore.TitleSafeArea;
            SpriteBatch batch = GameCore.ScreenManager.SpriteBatch;

            // Background
            batch.Draw(texBackground, Vector2.Zero, Color.White);

            // Wheel, rotated, slow
            Viewport viewport = GameCore.Viewport;
            // The wheel centre sits well below the screen, and the wheel is drawn at four times
            // its size, so only its top arc shows.
            Vector2 wheelPosition = new Vector2(viewport.Width * 0.5f, viewport.Height * 1.42f);
            Vector2 wheelOrigin = new Vector2(texWheel.Width * 0.5f, texWheel.Height * 0.5f);
            // The wheel turns at 0.2 radians per second, kept within one full turn.
            float rotation = 0.2f * (float) gameTime.TotalGameTime.TotalSeconds % MathHelper.TwoPi;

            batch.Draw(texWheel, wheelPosition.ToIntVector(), null,
                new Color(Color.White, 0.4f), rotation, wheelOrigin, 4.0f, SpriteEffects.None, 0.0f);

            // Title
            string title = "Select Starting Area";
            Vector2 titleSize = fontText.MeasureString(title);
            Vector2 titlePosition = new Vector2(
                titleSafeArea.X + (titleSafeArea.Width - titleSize.X) * 0.5f,
                titleSafeArea.Y + (titleSafeArea.Height - titleSize.Y) * 0.05f
            );

            batch.DrawString(fontText, title, titlePosition.ToIntVector(), Color.White);

            // Draw the thumbnails
            Vector2 thumbnailPosition = new Vector2(108, 150);

            // The loops use Point as their counter so that AreaLocked can take the cell directly.
            // The inner loop resets X at the start of each row.
            for (Point i = new Point(0, 0); i.Y < Y_SIZE; ++i.Y)
            {
                for (i.X = 0; i.X < X_SIZE; ++i.X)
                {
                    // Glow around the selected thumbnail
                    if (currentSelection.X == i.X && currentSelection.Y == i.Y)
                    {
                        batch.Draw(texThumbnailGlow, new Vector2(thumbnailPosition.X - 10.0f, thumbnailPosition.Y - 10.0f), Color.White);
                    }

                    batch.Draw(texAreas[i.Y, i.X], thumbnailPosition, Color.White);

                    // Display a Locked icon if this area can't be played
                    if (AreaLocked(i))
                    {
                        batch.Draw(texThumbnailLocked, thumbnailPosition, Color.White);
                    }

                    // Move to the next thumbnail horizontally (or move back to home position first)
                    thumbnailPosition.X += 365.0f;
                }

                // Move to the next vertical level, reset position
                thumbnailPosition.X = 108;
                // The layout is a fixed grid in pixels: columns 365 apart starting at x=108, rows
                // 218 apart starting at y=150.
                thumbnailPosition.Y += 218;
            }
        }

        /// <summary>
        /// Is the area locked?
        /// </summary>
        private bool AreaLocked( Point area )
        {
            // Trial mode special condition - only the first thumbnail works in trial mode, all others are locked
            bool trialModeLock = Utils.IsTrialMode() && AreaNumber( area ) != 1;

            // An area is locked if trial mode is on and it is not area 1, or if the saved stats
            // have not unlocked it.
            return trialModeLock || !MyGameCore.GameManager.GameStats.IsAreaUnlocked( AreaNumber( area ) );
        }

        /// <summary>
        /// Grid position -> area number, counting from 1 across each row
        /// </summary>
        private int AreaNumber( Point area )
        {
            // Row-major order starting at 1: (0,0) gives 1, (2,0) gives 3, and (0,1) gives 4.
            return area.X + 1 + area.Y * X_SIZE;
        }
    }
}
