using System;
using Microsoft.Xna.Framework;
using ObdaRix;
using ObdaRix.World;

namespace Lamingtons_Zero
{
    /// <summary>
    /// The game: builds the engine and the game's managers, then starts the first screen.
    /// </summary>
    public class MyGameCore : Game
    {
        public static GameManager GameManager { get; private set; }
        public static LevelManager LevelManager { get; private set; }

        GraphicsDeviceManager graphics;

        public MyGameCore()
        {
            // The window opens windowed; the saved full screen preference (full screen unless
            // changed) switches it once GetStorageDeviceScreen has loaded the stats.
            GraphicsInfo graphicsInfo = new GraphicsInfo();
            graphicsInfo.fullScreen = false;
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = graphicsInfo.screenWidth;
            graphics.PreferredBackBufferHeight = graphicsInfo.screenHeight;
            graphics.IsFullScreen = graphicsInfo.fullScreen;
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            // The crosshair follows the hidden cursor, so the cursor is kept inside the window.
            GameCoreParams coreParams = new GameCoreParams();
            coreParams.containMouse = true;
            GameCore.Initialize(this, graphics, coreParams);

            // Both need GameCore.Game, which GameCore.Initialize has just set.
            LevelManager = new LevelManager();
            GameManager = new GameManager();
            Components.Add(LevelManager);
            Components.Add(GameManager);

            GameCore.WorldManager.LocalPlayerFactory = CreateLocalPlayer;
            GameCore.InputManager.ControllerDisconnected += OnControllerDisconnected;

            base.Initialize();
        }

        protected override void LoadContent()
        {
            GameCore.LoadContent();

            // The device screen loads the stats and preferences, then goes on to the logo.
            if (GameManager.GameStats.AskForStorageDevice)
            {
                GameCore.ScreenManager.AddScreen(new GetStorageDeviceScreen());
            }
        }

        protected override void Update(GameTime gameTime)
        {
            GameCore.Update(gameTime);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GameCore.Draw(gameTime);
            base.Draw(gameTime);
        }

        private static WorldObject CreateLocalPlayer()
        {
            LocalPlayer localPlayer = GameCore.PoolManager.Get<LocalPlayer>();
            localPlayer.Initialize(Vector3.Zero);
            return localPlayer;
        }

        private void OnControllerDisconnected(object sender, EventArgs e)
        {
            GameCore.ScreenManager.AddScreen(new DisconnectScreen());
        }
    }
}
