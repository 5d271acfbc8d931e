#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Helper;
#endregion

namespace ObdaRix.Screen
{
    /// <summary>
    /// Keeps the stack of screens. Adds and exits are queued and carried out at the start of the
    /// next update, removals first. Every live screen is updated, the top one also takes input,
    /// and screens below an opaque screen are not drawn.
    /// </summary>
    public class ScreenManager : GameComponent
    {
        #region Fields
        /// <summary>
        /// Bottom to top.
        /// </summary>
        private List<GameScreen> screens = new List<GameScreen>();
        private List<GameScreen> screensToAdd = new List<GameScreen>();
        private List<GameScreen> screensToRemove = new List<GameScreen>();
        private SpriteBatch spriteBatch;
        #endregion

        #region Properties
        /// <summary>
        /// Shared by the screens while they draw; begun with SpriteSortMode.Deferred and
        /// non-premultiplied blending, so colours faded with new Color(color, alpha) stay
        /// translucent.
        /// </summary>
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        /// <summary>
        /// The gameplay screen in the stack that has not exited, or null.
        /// </summary>
        public GameScreen GameplayScreen
        {
            get
            {
                foreach (GameScreen screen in screens)
                {
                    if (screen.ScreenType == ScreenType.Gameplay && !screen.IsExiting)
                        return screen;
                }
                return null;
            }
        }

        private GameScreen TopScreen
        {
            get { return screens.Count > 0 ? screens[screens.Count - 1] : null; }
        }
        #endregion

        #region Initialization
        public ScreenManager()
            : base(GameCore.Game)
        {
        }

        public void LoadContent()
        {
            spriteBatch = new SpriteBatch(Game.GraphicsDevice);
        }
        #endregion

        #region Screens
        /// <summary>
        /// Queues the screen. It is put on top, initialized and loaded at the start of the next
        /// update, so it takes no input in the frame it was added.
        /// </summary>
        public void AddScreen(GameScreen screen)
        {
            screensToAdd.Add(screen);
        }

        /// <summary>
        /// Exits every screen in the stack; screens queued by AddScreen are kept.
        /// </summary>
        public void DestroyAllScreens()
        {
            foreach (GameScreen screen in screens)
            {
                screen.ExitScreen();
            }
        }

        /// <summary>
        /// Called by GameScreen.ExitScreen.
        /// </summary>
        internal void RemoveScreen(GameScreen screen)
        {
            screensToRemove.Add(screen);
        }
        #endregion

        #region Update and Draw
        public override void Update(GameTime gameTime)
        {
            GameScreen top = TopScreen;

            // Removals come before adds, so a screen that ends (and stops all sound) cannot undo
            // what a new screen starts in its LoadContent.
            while (screensToRemove.Count > 0)
            {
                GameScreen screen = screensToRemove[0];
                screensToRemove.RemoveAt(0);
                screens.Remove(screen);
                screen.UnloadContent();
                screen.OnDestroy();
                GameCore.ActionPromptManager.ClearAllPrompts(screen);
            }

            if (TopScreen != top && TopScreen != null)
            {
                TopScreen.OnActivate();
            }

            // The screen is in the stack while it loads, so it can already be found there.
            while (screensToAdd.Count > 0)
            {
                GameScreen screen = screensToAdd[0];
                screensToAdd.RemoveAt(0);
                screens.Add(screen);
                screen.Initialize();
                screen.LoadContent();
            }

            top = TopScreen;
            if (Utils.IsGuideVisible())
                GameCore.PauseState = PauseState.InGuide;
            else if (top != null && top.ScreenType == ScreenType.Gameplay)
                GameCore.PauseState = PauseState.InGame;
            else
                GameCore.PauseState = PauseState.InMenus;

            // A snapshot, so screens added during this pass wait for the next update.
            GameScreen[] snapshot = screens.ToArray();
            ScreenState state = ScreenState.VisibleAndActive;
            for (int i = snapshot.Length - 1; i >= 0; i--)
            {
                GameScreen screen = snapshot[i];
                if (screen.IsExiting)
                    continue;

                screen.Update(gameTime, state);
                if (screen == top && !screen.IsExiting)
                {
                    screen.HandleInput();
                }

                if (state != ScreenState.Hidden)
                {
                    state = screen.ScreenAlphaType == ScreenAlphaType.Opaque ? ScreenState.Hidden : ScreenState.VisibleAndInactive;
                }
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the visible screens bottom to top in one sprite batch.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            foreach (GameScreen screen in screens)
            {
                if (screen.ScreenState != ScreenState.Hidden)
                {
                    screen.Draw(gameTime);
                }
            }
            spriteBatch.End();
        }
        #endregion
    }
}
