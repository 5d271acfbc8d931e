#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Helper;
#endregion

namespace ObdaRix.Screen
{
    /// <summary>
    /// This class shows how we can specialize our menu screen for different
    /// user interface experiences.  
    /// 
    /// This screen entry changes the behavior of left and right input.  We use
    /// this to display a menu entry with a slider.  The slider will move in
    /// the direction of left and right input.  This lets the user easily
    /// adjust the setting.
    /// </summary>
    public class SliderMenuEntry : MenuEntry
    {
        #region Fields
        private const float MIN_SETTING = 0f;
        private const float MAX_SETTING = 1f;
        private const int NUM_DOTS = 10;

        private Texture2D dotTexture;
        private string dotTextureName;

        private float width;

        #endregion

        #region Properties

        public string DotTextureName
        {
            get { return dotTextureName; }
            set { dotTextureName = value; }
        }

        /// <summary>
        /// Width property, override the parents width but returning our known
        /// width.
        /// </summary>
        public override float Width
        {
            get { return width; }
        }
    
        public float Setting
        {
            get { return setting; }
        }

        #endregion

        float setting = MAX_SETTING;

        public SliderMenuEntry(string _textureName, string _dotTextureName, string _selectionSound, float _setting)
            :
            base(_textureName, _selectionSound)
        {
            dotTextureName = _dotTextureName;
            // The starting setting is clamped, so values outside 0 to 1 are accepted silently.
            setting = MathHelper.Clamp(_setting, MIN_SETTING, MAX_SETTING);
            
        }

        public override void LoadContent()
        {
            base.LoadContent();

            if (dotTextureName != null)
            {
                dotTexture = GameCore.Game.Content.Load<Texture2D>(dotTextureName);
            }

            // The label, its padding, then the dots, each as wide as the label is high, as Draw
            // lays them out.
            width = dotTexture != null ? base.Width * 1.05f + NUM_DOTS * Height : base.Width;
        }

        public override bool AllowLeftRightInput
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the size of each block that the user can increment or decrement.
        /// </summary>
        protected float IncrementSize
        {
            get { return 0.1f; }
        }

        protected internal override void OnInputLeft()
        {
            // decrement the setting
            setting = MathHelper.Clamp(setting - IncrementSize, MIN_SETTING, MAX_SETTING);

            base.OnInputLeft();
        }

        protected internal override void OnInputRight()
        {
            // increment the setting
            setting = MathHelper.Clamp(setting + IncrementSize, MIN_SETTING, MAX_SETTING);

            base.OnInputRight();
        }

        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        public override void Draw(MenuScreen screen, Vector2 position, GameTime gameTime)
        {
            base.Draw(screen, position, gameTime);

            if (dotTexture != null && Texture != null)
            {
                // Ceiling is used so a setting just above a step still lights that dot. For
                // example, 0.31 divided by 0.1 gives 3.1, which rounds up to 4 dots; floating
                // error from repeated 0.1 steps can also push a value up by one dot.
                int numberOfDots = (int)System.Math.Ceiling(setting / IncrementSize);
                const float DOT_PADDING = 0.050000012f;
                // Dots are square with the side taken from the label's height. They start just
                // past the label's right edge and are nudged down slightly.
                Rectangle drawRect = new Rectangle((int)(position.X + Texture.Width * (1f + DOT_PADDING)),
                                          (int)(position.Y + Texture.Height * DOT_PADDING * 0.5f),
                                          Texture.Height,
                                          Texture.Height);

                for (int i = 0; i < NUM_DOTS; i++)
                {
                    // When the entry is disabled every dot uses the entry's greyed colour, so the
                    // level is not shown.
                    Color color = i < numberOfDots || Disabled ? Color : Color.DimGray;

                    GameCore.ScreenManager.SpriteBatch.Draw(
                        dotTexture,
                        drawRect,
                        null,
                        color,
                        0.0f,
                        Vector2.Zero,
                        SpriteEffects.None,
                        0);

                    // Each dot is placed one label height further right, with no gap between dots.
                    drawRect.X += Texture.Height;
                }
            }
        }
    }
}
