/*
 * Asks the player to choose a storage device before play begins, then loads saved stats and
 * preferences and hands over to the logo screen. Initialize starts the guide's asynchronous device
 * selector, and Update polls that result each frame. A missing or disconnected device brings up a
 * yes/no prompt, and Update does nothing while it is open. Its handlers either continue without a
 * device or replace this screen with a fresh one so that selection starts again.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Screen;

namespace Lamingtons_Zero
{
    class GetStorageDeviceScreen : GameScreen
    {
        /// <summary>
        /// Stays null while the guide is showing; Update then starts the selector again through
        /// Initialize.
        /// </summary>
        private IAsyncResult storageDeviceResult;
        private Texture2D texBackground;

        /// <summary>
        /// Set when starting the selector throws. Update then loads data and moves on without this
        /// screen setting a storage device.
        /// </summary>
        private bool abortDeviceSelect;
        /// <summary>
        /// Set once the yes/no prompt is pushed. Later Update calls then return early, so the
        /// prompt's handlers alone decide what happens next.
        /// </summary>
        private bool waitingForContinueResult;

        const string ACCEPT_CUE = "Menu_Accept";

        public GetStorageDeviceScreen() : base() { }

        public override void Initialize()
        {
            try
            {
                if (!Utils.IsGuideVisible())
                {
                    storageDeviceResult = Guide.BeginShowStorageDeviceSelector(null, null);
                }
            }
            catch
            {
                abortDeviceSelect = true;
            }
        }

        public override void LoadContent()
        {
            ContentManager content = GameCore.Game.Content;
            texBackground = content.Load<Texture2D>(@"images/menus/menuBackground");
            
            base.LoadContent();
        }

        public override void Update(GameTime gameTime, ScreenState bestAvailableState)
        {   
            base.Update(gameTime, bestAvailableState);

            // Without this early return, the completed result would be handled again on each frame
            // while the prompt is open.
            if (waitingForContinueResult) return;

            if (storageDeviceResult == null && !abortDeviceSelect) Initialize();

            // Because && binds tighter than ||, this branch runs either on an abort or on a
            // non-null result that has completed.
            if (abortDeviceSelect || storageDeviceResult != null && storageDeviceResult.IsCompleted)
            {
                if (!abortDeviceSelect)
                {
                    StorageDevice storageDevice = Guide.EndShowStorageDeviceSelector(storageDeviceResult);
                    
                    // A null device and a disconnected device are treated the same way: the player
                    // decides whether to go on without saving.
                    if (storageDevice != null && storageDevice.IsConnected)
                    {
                        MyGameCore.GameManager.GameStats.StorageDevice = storageDevice;
                    }
                    else
                    {                          
                        YesNoScreen screen = new YesNoScreen("Progress will not be saved without a valid storage device. Continue?");

                        screen.OnYes += OnContinueYes;                        
                        screen.OnNo += OnContinueNo;

                        GameCore.ScreenManager.AddScreen(screen);

                        waitingForContinueResult = true;
                        return; 
                    }
                }

                // Reached both with a valid device and after an abort.
                LoadData();
                
                ExitScreen();
                GameCore.ScreenManager.AddScreen(new LogoScreen());
            }
        }

        private void OnContinueYes(object sender, EventArgs e)
        {
            GameCore.SoundManager.PlayCue(ACCEPT_CUE);

            LoadData();
                
            ExitScreen();
            GameCore.ScreenManager.AddScreen(new LogoScreen());
        }

        private void OnContinueNo(object sender, EventArgs e)
        {
            GameCore.SoundManager.PlayCue(ACCEPT_CUE);
            
            ExitScreen();
            // A new instance starts with every flag cleared and a null result, so the selector
            // opens again on its first Update.
            GameCore.ScreenManager.AddScreen(new GetStorageDeviceScreen());
        }

        private void LoadData()
        {
            MyGameCore.GameManager.GameStats.LoadData();
            MyGameCore.GameManager.LoadPreferences();
        }

        public override void Draw(GameTime gameTime)
        {
            GameCore.ScreenManager.SpriteBatch.Draw(texBackground, Vector2.Zero, Color.White);
        }
    }
}
