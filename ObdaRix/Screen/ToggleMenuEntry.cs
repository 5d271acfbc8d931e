#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace ObdaRix.Screen
{
    /// <summary>
    /// A menu entry with a yes/no setting, shown as a yes or no texture to the right of the
    /// label. Left, right and select each flip the setting.
    /// </summary>
    public class ToggleMenuEntry : MenuEntry
    {
        #region Fields
        private Texture2D yesTexture;
        private Texture2D noTexture;
        private string yesTextureName;
        private string noTextureName;

        private bool setting;

        #endregion

        #region Properties

        public bool Setting
        {
            get { return setting; }
        }

        #endregion

        public ToggleMenuEntry(string _textureName, string _yesTextureName, string _noTextureName, string _selectionSound, bool _setting)
            :
            base(_textureName, _selectionSound)
        {
            yesTextureName = _yesTextureName;
            noTextureName = _noTextureName;
            setting = _setting;
        }

        public override void LoadContent()
        {
            base.LoadContent();

            if (yesTextureName != null)
            {
                yesTexture = GameCore.Game.Content.Load<Texture2D>(yesTextureName);
            }
            if (noTextureName != null)
            {
                noTexture = GameCore.Game.Content.Load<Texture2D>(noTextureName);
            }
        }

        public override bool AllowLeftRightInput
        {
            get { return true; }
        }

        protected internal override void OnSelectEntry()
        {
            setting = !setting;

            base.OnSelectEntry();
        }

        protected internal override void OnInputLeft()
        {
            setting = !setting;

            base.OnInputLeft();
        }

        protected internal override void OnInputRight()
        {
            setting = !setting;

            base.OnInputRight();
        }

        /// <summary>
        /// Draws the label, then the yes or no texture just past its right edge, in the same
        /// place as a slider's first dot.
        /// </summary>
        public override void Draw(MenuScreen screen, Vector2 position, GameTime gameTime)
        {
            base.Draw(screen, position, gameTime);

            Texture2D settingTexture = setting ? yesTexture : noTexture;
            if (settingTexture != null && Texture != null)
            {
                const float PADDING = 0.05f;
                Vector2 drawPos = new Vector2(position.X + Texture.Width * (1f + PADDING), position.Y);

                GameCore.ScreenManager.SpriteBatch.Draw(
                    settingTexture,
                    drawPos,
                    null,
                    Color,
                    0.0f,
                    Vector2.Zero,
                    1.0f,
                    SpriteEffects.None,
                    0);
            }
        }
    }
}
