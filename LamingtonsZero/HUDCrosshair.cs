/*
 * Draws one crosshair sprite on the HUD at the screen position of the local player's left
 * crosshair, projected from world space on each update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Helper;

namespace Lamingtons_Zero
{
    class HUDCrosshair : HUDObject
    {
        Texture2D textureCrosshair;
        Vector2 crosshairPos;
        Vector2 rotationOrigin;

        public HUDCrosshair(HUD hud, float zDepth, string _name) : base(hud, zDepth, _name)
        {
            Reset();
        }

        public override void Reset()
        {
            crosshairPos = Vector2.Zero;
        }

        public override void LoadContent(ContentManager content)
        {
            textureCrosshair = content.Load<Texture2D>("images/hud/crosshairSingle");
            // The texture centre is passed as the Draw origin, so the sprite is centred on the
            // projected point instead of hanging from its top-left corner.
            rotationOrigin = new Vector2(textureCrosshair.Width * 0.5f, textureCrosshair.Height * 0.5f);
        }

        public override void Update(GameTime gameTime)
        {
            // The local player must be a LocalPlayer; the as-cast yields null otherwise and
            // reading the property throws.
            Vector3 pos = (ObdaRix.GameCore.WorldManager.LocalPlayer as LocalPlayer).LeftCrosshairPos;
            Vector3 screenPos = ObdaRix.GameCore.Viewport.Project(pos, ObdaRix.GameCore.Camera.Projection, ObdaRix.GameCore.Camera.View, Matrix.Identity);
            crosshairPos = screenPos.ToVector2();
        }

        public override void Draw(GameTime gameTime)
        {
            ObdaRix.GameCore.ScreenManager.SpriteBatch.Draw(textureCrosshair, crosshairPos.ToIntVector(), null, Color.White, 0, rotationOrigin, 1, SpriteEffects.None, 0);
        }
    }
}
