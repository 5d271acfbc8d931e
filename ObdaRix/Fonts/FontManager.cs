using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Fonts
{
    /// <summary>
    /// Loads each font once through the game's content manager, by content name
    /// (e.g. "fonts/HUDLarge").
    /// </summary>
    public class FontManager
    {
        private Dictionary<string, Font> fonts = new Dictionary<string, Font>();

        public Font GetFont(string assetName)
        {
            Font font;
            if (!fonts.TryGetValue(assetName, out font))
            {
                font = new Font(GameCore.Game.Content.Load<SpriteFont>(assetName));
                fonts[assetName] = font;
            }
            return font;
        }

        public SpriteFont GetSpriteFont(string assetName)
        {
            return GetFont(assetName).SpriteFont;
        }
    }
}
