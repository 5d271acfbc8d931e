/*
 * Shows an overlay that dims the whole screen and centres a request to reconnect a controller. The
 * screen closes itself when the input manager raises AllControllersReconnected. The constructor
 * subscribes to that event and OnDestroy unsubscribes. LoadContent must run before Draw, because
 * Draw uses the font and the background texture it loads.
 */
using System;
using ObdaRix;
using ObdaRix.Helper;
using ObdaRix.Screen;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Lamingtons_Zero
{
    public class DisconnectScreen : GameScreen
    {
        private SpriteFont fontText = null;
        private Texture2D backgroundTexture = null;

        public DisconnectScreen()
            : base(ScreenType.Disconnect, ScreenAlphaType.Transparent)
        {
            // OnDestroy removes this subscription again.
            GameCore.InputManager.AllControllersReconnected += OnAllControllersReconnected;
        }

        public override void OnDestroy()
        {
            GameCore.InputManager.AllControllersReconnected -= OnAllControllersReconnected;
        }

        public override void LoadContent()
        {
            ContentManager Content = GameCore.Game.Content;

            fontText = GameCore.FontManager.GetSpriteFont("fonts/HUDLarge");
            backgroundTexture = Content.Load<Texture2D>("images/black");

            base.LoadContent();
        }

        /// <summary>
        /// Reconnecting is the only way this screen exits itself; it reads no other input.
        /// </summary>
        private void OnAllControllersReconnected(object sender, EventArgs e)
        {
            ExitScreen();
        }

        public override void Draw(GameTime gameTime)
        {
            string text = "Please reconnect controller";

            Viewport viewport = GameCore.Viewport;
            SpriteBatch spriteBatch = GameCore.ScreenManager.SpriteBatch;
           
            Vector2 textSize = fontText.MeasureString(text);
            // Centres the text; for example, a 1280×720 viewport and 400×40 text place it at (440,
            // 340).
            Vector2 position = new Vector2((viewport.Width - textSize.X) * 0.5f,
                                           (viewport.Height - textSize.Y) * 0.5f);

            // The black texture drawn with white at 0.8 alpha darkens whatever lies underneath
            // without fully hiding it.
            Color dimColor = new Color(Color.White, 0.8f);
            spriteBatch.Draw(backgroundTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), dimColor);
            spriteBatch.DrawString(fontText, text, position.ToIntVector(), Color.White);
        }  
    }
}
