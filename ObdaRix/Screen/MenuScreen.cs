#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Input;
#endregion

namespace ObdaRix.Screen
{
    /// <summary>
    /// Base class for screens that show a column of menu entries. Up and down move the focus,
    /// skipping disabled entries and wrapping around; left and right go to entries that take
    /// them, such as sliders and toggles; select raises the entry's Selected event and cancel
    /// calls OnCancel.
    /// </summary>
    public abstract class MenuScreen : GameScreen
    {
        #region Fields
        private List<MenuEntry> menuEntries = new List<MenuEntry>();
        private int selectedEntry = 0;

        /// <summary>
        /// Step between entries as a multiple of the entry height.
        /// </summary>
        protected float entrySpacing = 1.0f;

        /// <summary>
        /// Where the block of entries sits in the free vertical space: 0 at the top, 1 at the
        /// bottom.
        /// </summary>
        protected float verticalCentering = 0.5f;

        /// <summary>
        /// Left edge of the entries as a fraction of the viewport width.
        /// </summary>
        protected float horizontalCentering = 0.5f;
        #endregion

        #region Properties
        /// <summary>
        /// Entries in display order; subclasses add them in Initialize.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        /// <summary>
        /// For subclasses to draw behind the menu; MenuScreen does not draw it.
        /// </summary>
        protected Texture2D BackgroundTexture { get; set; }
        #endregion

        #region Initialization
        protected MenuScreen()
            : this(ScreenAlphaType.Opaque)
        {
        }

        protected MenuScreen(ScreenAlphaType alphaType)
            : base(ScreenType.Menu, alphaType)
        {
        }

        public override void LoadContent()
        {
            foreach (MenuEntry entry in menuEntries)
            {
                entry.LoadContent();
            }
            selectedEntry = NextEnabledEntry(menuEntries.Count - 1, 1);

            base.LoadContent();
        }
        #endregion

        #region Handle Input
        public override void HandleInput()
        {
            InputManager input = GameCore.InputManager;

            if (menuEntries.Count == 0)
                return;

            if (input.MenuUp)
                selectedEntry = NextEnabledEntry(selectedEntry, -1);
            else if (input.MenuDown)
                selectedEntry = NextEnabledEntry(selectedEntry, 1);

            MenuEntry entry = menuEntries[selectedEntry];

            if (entry.AllowLeftRightInput)
            {
                if (input.MenuLeft)
                    entry.OnInputLeft();
                else if (input.MenuRight)
                    entry.OnInputRight();
            }

            if (entry.WantsToHandleInput)
                entry.HandleInput();

            if (input.MenuSelect && !entry.Disabled)
            {
                if (entry.SelectionSound != null)
                    GameCore.SoundManager.PlayCue(entry.SelectionSound);
                entry.OnSelectEntry();
            }
            else if (input.MenuCancel)
            {
                OnCancel();
            }
        }

        /// <summary>
        /// Called when the player backs out of the menu; by default the screen exits.
        /// </summary>
        protected virtual void OnCancel()
        {
            ExitScreen();
        }

        /// <summary>
        /// The first enabled entry after index in the direction step, wrapping around; index
        /// itself when no other entry is enabled.
        /// </summary>
        private int NextEnabledEntry(int index, int step)
        {
            int count = menuEntries.Count;
            for (int i = 1; i <= count; i++)
            {
                int next = ((index + i * step) % count + count) % count;
                if (!menuEntries[next].Disabled)
                    return next;
            }
            return index;
        }
        #endregion

        #region Update and Draw
        public override void Update(GameTime gameTime, ScreenState bestAvailableState)
        {
            base.Update(gameTime, bestAvailableState);

            // An entry can be disabled while it has the focus, so the focus moves on.
            if (menuEntries.Count > 0 && menuEntries[selectedEntry].Disabled)
                selectedEntry = NextEnabledEntry(selectedEntry, 1);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                menuEntries[i].HasFocus = i == selectedEntry;
                menuEntries[i].Update(this, gameTime);
            }
        }

        /// <summary>
        /// Draws the entries top to bottom. For example, six 60 pixel entries at spacing 1.1 make
        /// a 396 pixel block, which starts at (720 - 396) * 0.5 = 162 on a 720 pixel screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Viewport viewport = GameCore.Viewport;

            float blockHeight = 0;
            foreach (MenuEntry entry in menuEntries)
            {
                blockHeight += entry.Height * entrySpacing;
            }

            Vector2 position = new Vector2(viewport.Width * horizontalCentering,
                (viewport.Height - blockHeight) * verticalCentering);

            foreach (MenuEntry entry in menuEntries)
            {
                entry.Draw(this, position, gameTime);
                position.Y += entry.Height * entrySpacing;
            }
        }
        #endregion
    }
}
