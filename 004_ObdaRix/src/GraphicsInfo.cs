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
        /// <summary>
        /// These are the default shader model 2.0 profiles.
        /// </summary>
        public ShaderProfile pixelShaderProfile = ShaderProfile.PS_2_0;
        public ShaderProfile vertexShaderProfile = ShaderProfile.VS_2_0;

        public GraphicsInfo()
        {
        }

        /// <summary>
        /// Copy constructor; every field is a value type or enum, so the copy shares no state with
        /// the source.
        /// </summary>
        public GraphicsInfo(GraphicsInfo info)
        {
            screenWidth = info.screenWidth;
            screenHeight = info.screenHeight;
            fullScreen = info.fullScreen;
            pixelShaderProfile = info.pixelShaderProfile;
            vertexShaderProfile = info.vertexShaderProfile;
        }
    }
}
