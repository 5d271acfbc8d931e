#region Using Statements
using Microsoft.Xna.Framework;
using ObdaRix.Sound;
#endregion

namespace ObdaRix.Screen
{
    /// <summary>
    /// A layer of the display, such as a menu, an overlay or the gameplay, kept on the
    /// ScreenManager's stack. The manager initializes and loads it when it is added, updates it
    /// every frame, gives it input while it is on top, and destroys it after ExitScreen.
    /// </summary>
    public abstract class GameScreen
    {
        #region Fields
        private ScreenType screenType;
        private ScreenAlphaType screenAlphaType;
        private ScreenState screenState;
        private bool isExiting;
        #endregion

        #region Properties
        public ScreenType ScreenType
        {
            get { return screenType; }
        }

        public ScreenAlphaType ScreenAlphaType
        {
            get { return screenAlphaType; }
        }

        /// <summary>
        /// The state passed to the last Update; only the top screen is VisibleAndActive.
        /// </summary>
        public ScreenState ScreenState
        {
            get { return screenState; }
        }

        /// <summary>
        /// True once ExitScreen has been called; the screen then gets no more updates, input or
        /// draws.
        /// </summary>
        internal bool IsExiting
        {
            get { return isExiting; }
        }

        protected Game Game
        {
            get { return GameCore.Game; }
        }

        protected SoundManager SoundManager
        {
            get { return GameCore.SoundManager; }
        }
        #endregion

        #region Initialization
        protected GameScreen()
            : this(ScreenType.General, ScreenAlphaType.Opaque)
        {
        }

        protected GameScreen(ScreenAlphaType alphaType)
            : this(ScreenType.General, alphaType)
        {
        }

        protected GameScreen(ScreenType type, ScreenAlphaType alphaType)
        {
            screenType = type;
            screenAlphaType = alphaType;
        }

        /// <summary>
        /// Called once when the screen is added, before LoadContent.
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Called once after Initialize, with the screen already in the stack.
        /// </summary>
        public virtual void LoadContent()
        {
        }

        /// <summary>
        /// Called when the screen is removed, before OnDestroy.
        /// </summary>
        public virtual void UnloadContent()
        {
        }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Called on the top screen only, after its Update.
        /// </summary>
        public virtual void HandleInput()
        {
        }

        /// <summary>
        /// bestAvailableState is VisibleAndActive for the top screen, VisibleAndInactive under
        /// transparent screens and Hidden under an opaque one.
        /// </summary>
        public virtual void Update(GameTime gameTime, ScreenState bestAvailableState)
        {
            screenState = bestAvailableState;
        }

        /// <summary>
        /// Draws into GameCore.ScreenManager.SpriteBatch, which the manager has begun.
        /// </summary>
        public virtual void Draw(GameTime gameTime)
        {
        }
        #endregion

        #region Events
        /// <summary>
        /// Called when the screen becomes the top screen again after the screen above it was
        /// removed.
        /// </summary>
        public virtual void OnActivate()
        {
        }

        /// <summary>
        /// Called once when the screen is removed, after UnloadContent.
        /// </summary>
        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Ends the screen. It gets no more updates or input, and is removed at the start of the
        /// next update, before any screen added meanwhile. Calling it again does nothing.
        /// </summary>
        public void ExitScreen()
        {
            if (isExiting)
                return;

            isExiting = true;
            screenState = ScreenState.Hidden;
            GameCore.ScreenManager.RemoveScreen(this);
        }
        #endregion
    }
}
