#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Fonts;
using ObdaRix.Graphics;
using ObdaRix.Input;
using ObdaRix.Render;
using ObdaRix.Screen;
using ObdaRix.Sound;
using ObdaRix.View;
using ObdaRix.World;
#endregion

namespace ObdaRix
{
    /// <summary>
    /// The engine's single access point: the game, its managers and the state of the current
    /// frame. The game's Game subclass calls Initialize, LoadContent, Update and Draw.
    /// </summary>
    public static class GameCore
    {
        #region Fields
        /// <summary>
        /// Nothing is being played until a gameplay screen is on top.
        /// </summary>
        private static PauseState pauseState = PauseState.InMenus;
        #endregion

        #region Events
        /// <summary>
        /// Raised whenever PauseState changes.
        /// </summary>
        public static event EventHandler<EventArgs> PauseStateChange;
        #endregion

        #region Properties
        public static Game Game { get; private set; }
        public static GraphicsDeviceManager Graphics { get; private set; }
        public static ScreenManager ScreenManager { get; private set; }
        public static PoolManager PoolManager { get; private set; }
        public static SoundManager SoundManager { get; private set; }
        public static ActionPromptManager ActionPromptManager { get; private set; }
        public static WorldManager WorldManager { get; private set; }
        public static InputManager InputManager { get; private set; }
        public static FontManager FontManager { get; private set; }
        public static ViewManager ViewManager { get; private set; }
        public static RenderManager RenderManager { get; private set; }
        public static Debugging Debugging { get; private set; }
        public static Random Random { get; private set; }

        /// <summary>
        /// The whole back buffer, whatever viewport the device has while cameras draw.
        /// </summary>
        public static Viewport Viewport { get; private set; }

        /// <summary>
        /// The inner 90% of the viewport, as on a television. For example, 1280x720 gives
        /// X=64, Y=36, 1152x648.
        /// </summary>
        public static Rectangle TitleSafeArea { get; private set; }

        /// <summary>
        /// The time of the frame being updated.
        /// </summary>
        public static GameTime GameTime { get; private set; }

        public static Camera Camera
        {
            get { return ViewManager.Camera1; }
        }

        /// <summary>
        /// Set by the ScreenManager each update: InGuide while the guide shows, InGame while a
        /// gameplay screen is on top, InMenus otherwise.
        /// </summary>
        public static PauseState PauseState
        {
            get { return pauseState; }
            internal set
            {
                if (pauseState != value)
                {
                    pauseState = value;
                    if (PauseStateChange != null)
                    {
                        PauseStateChange(null, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Switches the window between full screen and windowed.
        /// </summary>
        public static bool FullScreen
        {
            get { return Graphics.IsFullScreen; }
            set
            {
                if (Graphics.IsFullScreen == value)
                    return;

                Viewport oldViewport = Viewport;
                Graphics.IsFullScreen = value;
                Graphics.ApplyChanges();
                SetViewport();

                // The post effect targets are the size of the back buffer.
                if (Viewport.Width != oldViewport.Width || Viewport.Height != oldViewport.Height)
                {
                    RenderManager.PostEffects.Initialize();
                }
            }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Builds the engine. Call from Game.Initialize before base.Initialize, so the components
        /// added here are initialized with the game's. They update in the order they are added.
        /// </summary>
        public static void Initialize(Game game, GraphicsDeviceManager graphics, GameCoreParams coreParams)
        {
            Game = game;
            Graphics = graphics;
            Random = new Random();
            SetViewport();
            game.IsMouseVisible = coreParams.mouseVisible;

            FontManager = new FontManager();
            InputManager = new InputManager();
            InputManager.containMouse = coreParams.containMouse;
            ScreenManager = new ScreenManager();
            PoolManager = new PoolManager();
            WorldManager = new WorldManager();
            ViewManager = new ViewManager();
            RenderManager = new RenderManager();
            SoundManager = new SoundManager(coreParams.soundSettingsFile, coreParams.soundWaveBankFile, coreParams.soundSoundBankFile);
            ActionPromptManager = new ActionPromptManager(coreParams.actionPromptFontName, coreParams.actionPromptImagesLocation);
            Debugging = new Debugging();

            game.Components.Add(InputManager);
            game.Components.Add(ScreenManager);
            game.Components.Add(WorldManager);
            game.Components.Add(ViewManager);
            game.Components.Add(RenderManager);
            game.Components.Add(SoundManager);
            game.Components.Add(ActionPromptManager);
        }

        /// <summary>
        /// Call from Game.LoadContent.
        /// </summary>
        public static void LoadContent()
        {
            ScreenManager.LoadContent();
            RenderManager.LoadContent();
            ActionPromptManager.LoadContent();
        }

        private static void SetViewport()
        {
            PresentationParameters pp = Game.GraphicsDevice.PresentationParameters;
            Viewport = new Viewport(0, 0, pp.BackBufferWidth, pp.BackBufferHeight);
            TitleSafeArea = new Rectangle(pp.BackBufferWidth / 20, pp.BackBufferHeight / 20,
                pp.BackBufferWidth * 9 / 10, pp.BackBufferHeight * 9 / 10);
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Call first in Game.Update, before base.Update updates the components.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            GameTime = gameTime;
        }

        /// <summary>
        /// Call from Game.Draw: the world, then the screens, the prompts and the debug text.
        /// </summary>
        public static void Draw(GameTime gameTime)
        {
            RenderManager.Draw(gameTime);
            ScreenManager.Draw(gameTime);
            ActionPromptManager.Draw(gameTime);
            Debugging.Draw();
        }
        #endregion
    }
}
