using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Fonts
{
    /// <summary>
    /// A loaded sprite font with its line height.
    /// </summary>
    public class Font
    {
        private SpriteFont spriteFont;

        public SpriteFont SpriteFont
        {
            get { return spriteFont; }
        }

        /// <summary>
        /// Height of one line of text in pixels.
        /// </summary>
        public int Height
        {
            get { return spriteFont.LineSpacing; }
        }

        public Font(SpriteFont _spriteFont)
        {
            spriteFont = _spriteFont;
        }
    }
}
