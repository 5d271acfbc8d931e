/*
 * Holds startup settings: whether the mouse is shown and kept inside the window, and content paths
 * for the prompt font, control images and three sound files.
 */
namespace ObdaRix
{
    public class GameCoreParams
    {
        public bool mouseVisible;
        public bool containMouse;
        public string actionPromptFontName = "fonts/prompts";
        public string actionPromptImagesLocation = "images/controls";
        public string soundSettingsFile = "Content/GameSound.xgs";
        public string soundWaveBankFile = "Content/GameSound.xwb";
        public string soundSoundBankFile = "Content/GameSound.xsb";
    }
}
