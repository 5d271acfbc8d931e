/*
 * Holds display settings that default to fullscreen at 1280x720. The copy constructor copies all
 * three value fields, so later edits to the copy or the source do not affect each other.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ObdaRix.Screen;

namespace ObdaRix
{
    public class GraphicsInfo
    {
        public const int DEFAULT_SCREEN_WIDTH = 1280;
        public const int DEFAULT_SCREEN_HEIGHT = 720;
        public int screenWidth = DEFAULT_SCREEN_WIDTH;
        public int screenHeight = DEFAULT_SCREEN_HEIGHT;
        public bool fullScreen = true;

        public GraphicsInfo()
        {
        }

        public GraphicsInfo(GraphicsInfo info)
        {
            screenWidth = info.screenWidth;
            screenHeight = info.screenHeight;
            fullScreen = info.fullScreen;
        }
    }
}
