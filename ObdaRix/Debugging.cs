#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace ObdaRix
{
    /// <summary>
    /// Debug text overlay. Text queued with DrawString, usually during an update, is drawn over
    /// the next frame and then dropped.
    /// </summary>
    public class Debugging
    {
        private const string FONT_NAME = "fonts/HUDMedium";

        private List<KeyValuePair<string, Vector2>> texts = new List<KeyValuePair<string, Vector2>>();

        /// <summary>
        /// Queues text for the next frame at a position in screen pixels.
        /// </summary>
        public void DrawString(string text, Vector2 screenPos)
        {
            texts.Add(new KeyValuePair<string, Vector2>(text, screenPos));
        }

        /// <summary>
        /// Draws the queued text over everything else. Called by GameCore.Draw.
        /// </summary>
        public void Draw()
        {
            if (texts.Count == 0)
                return;

            SpriteFont font = GameCore.FontManager.GetSpriteFont(FONT_NAME);
            SpriteBatch spriteBatch = GameCore.ScreenManager.SpriteBatch;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            foreach (KeyValuePair<string, Vector2> text in texts)
            {
                spriteBatch.DrawString(font, text.Key, text.Value, Color.White);
            }
            spriteBatch.End();

            texts.Clear();
        }
    }
}
