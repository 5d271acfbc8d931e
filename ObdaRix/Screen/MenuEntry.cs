#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Screen;
using ObdaRix.Helper;
#endregion

namespace ObdaRix.Screen
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry texture, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    public class MenuEntry
    {
        #region Fields
        private Texture2D texture;
        private string textureName;
        private string selectionSound;

        private float focusFade;
        private float interpolationAmount;
        private bool disabled;
        private bool hasFocus;

        #endregion

        #region Events

        public event EventHandler<EventArgs> Selected;
        public event EventHandler<EventArgs> LeftRightInput;

        #endregion

        #region Properties

        /// <summary>
        /// Texture name when loaded.
        /// </summary>
        public string TextureName
        {
            get { return textureName; }
            set { textureName = value; }
        }

        /// <summary>
        /// A sound we play when this menu entry is selected.
        /// </summary>
        public string SelectionSound
        {
            get { return selectionSound; }
            set { selectionSound = value; }
        }

        /// <summary>
        /// Gets or sets whether this menu entry is greyed out.  If disabled
        /// is set to true the user will not be able to drill into or select
        /// this item.
        /// </summary>
        public bool Disabled
        {
            get { return disabled; }
            set { disabled = value; }
        }

        /// <summary>
        /// Does this menu entry have focus, do to highlight and darken to give
        /// the user an indication that this is the menu entry that would be
        /// targeted for any input.
        /// </summary>
        public bool HasFocus
        {
            get { return hasFocus; }
            set { hasFocus = value; }
        }

        public Texture2D Texture
        {
            get { return texture; }
        }
        #endregion

        protected static Color selectedDarkColor = new Color(139, 0, 0);
        protected static Color selectedLightColor = new Color(180, 0, 0);

        protected const float MIN_SCALE = 1.0f;
        protected const float MAX_SCALE = 1.1f;

        private float scale = 1.0f;

        #region Properties
        /// <summary>
        /// Query this from a menu entry to see if it wants to handle input.
        /// This is used by the pop-up keyboard input element so we
        /// can tap it to engage.
        /// </summary>
        public virtual bool WantsToHandleInput
        {
            get { return false; }
        }

        /// <summary>
        /// Some menu entries allow for left/right input ... such as a slider
        /// so this flag will indicate whether this entry wants left/right input.
        /// </summary>
        public virtual bool AllowLeftRightInput
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the color of this tag which is derived off its disabled and
        /// focus state.
        /// </summary>
        protected virtual Color Color
        {
            get
            {
                Color color = Color.White;

                if (disabled)
                {
                    // A disabled entry is drawn as translucent grey and ignores focus entirely.
                    color = new Color(Color.Gray, 0.3f);
                }
                else
                {
                    if (hasFocus)
                    {
                        // The pulse colour is weighted by the focus fade, so the highlight fades
                        // in rather than jumping to the pulsing red.
                        color = Color.Lerp(selectedDarkColor,
                            selectedLightColor,
                            interpolationAmount * focusFade);
                    }
                }

                return color;
            }
        }

        protected virtual float Scale
        {
            get { return scale; }
        }

        public virtual float Height
        {
            get { return texture != null ? texture.Height : 0; }
        }

        public virtual float Width
        {
            get { return texture != null ? texture.Width : 0; }
        }

        #endregion

        #region Initialization
        /// <summary>
        /// Constructs a new menu entry with the specified texture.
        /// </summary>
        public MenuEntry(string _textureName, string _selectionSound)
        {
            textureName = _textureName;
            selectionSound = _selectionSound;
        }
        #endregion

        #region LoadContent
        public virtual void LoadContent()
        {
            // A null texture name means the entry draws nothing and reports zero width and height.
            if (textureName != null)
            {
                texture = GameCore.Game.Content.Load<Texture2D>(textureName);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry()
        {
            if (Selected != null)
            {
                Selected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Method for raising the Input change event.
        /// </summary>
        protected internal virtual void OnInputLeft()
        {
            if (LeftRightInput != null)
            {
                LeftRightInput(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Method for raising the Input change event.
        /// </summary>
        protected internal virtual void OnInputRight()
        {
            if (LeftRightInput != null)
            {
                LeftRightInput(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Query if for this menu entry to handle input, this will only be
        /// called by menu screen if the Wants_To_Handle_Input virtual was
        /// return true.
        /// </summary>
        public virtual void HandleInput()
        {
            // By default we don't handle input ...
        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, GameTime gameTime)
        {
            // Elapsed time is doubled, so the focus fade takes half a second to go fully in or
            // out.
            float elapsed = gameTime.GetElapsedSeconds() * 2.0f;

            if (hasFocus)
            {
                // The fade is clamped to the range 0 to 1 so it can be used directly as a lerp
                // weight.
                focusFade = Math.Min(focusFade + elapsed, 1);
                // While focused, the pulse restarts from game time every frame, so every focused
                // entry pulses in step.
                interpolationAmount = Utils.GetPulseInterpolation(1.0f, gameTime);
            }
            else
            {
                focusFade = Math.Max(focusFade - elapsed, 0);
                // On losing focus the pulse decays toward zero rather than snapping, so the colour
                // and scale ease back.
                interpolationAmount = Math.Max(interpolationAmount - elapsed, 0f);
            }

            // Scale ranges from 1.0 to 1.1; both factors must be nonzero for any growth, so an
            // entry that just gained focus starts at normal size.
            scale = MathHelper.Lerp(MIN_SCALE, MAX_SCALE, interpolationAmount * focusFade);
        }

        public virtual void Draw(MenuScreen screen, Vector2 position, GameTime gameTime)
        {
            // If we have a texture show that.
            if (texture != null)
            {
                // Half of the extra scale is taken off the position so the entry grows about its
                // centre. For example, at scale 1.1 on a 200 pixel wide texture it shifts left by
                // 10 pixels.
                float spriteScale = (Scale - 1f) * 0.5f;

                Vector2 drawPos = new Vector2(position.X - texture.Width * spriteScale,
                                              position.Y - texture.Height * spriteScale);

                GameCore.ScreenManager.SpriteBatch.Draw(
                    texture,
                    drawPos,
                    null,
                    Color,
                    0.0f,
                    Vector2.Zero,
                    Scale,
                    SpriteEffects.None,
                    0);
            }
        }
        #endregion
    }
}
