/*
 * Draws the local player's left and right crosshairs, each projected from its world position to
 * screen space on every update. Both use one texture, and the right one is that image mirrored.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Helper;

namespace Lamingtons_Zero
{
    class HUDDualCrosshairs : HUDObject
    {
        Texture2D textureCrosshair;
        Vector2 leftCrosshairPos;
        Vector2 rightCrosshairPos;
        Vector2 rotationOrigin;

        public HUDDualCrosshairs(HUD hud, float zDepth, string _name) : base(hud, zDepth, _name)
        {
            Reset();
        }

        public override void Reset()
        {
            leftCrosshairPos = Vector2.Zero;
            rightCrosshairPos = Vector2.Zero;
        }

        public override void LoadContent(ContentManager content)
        {
            textureCrosshair = content.Load<Texture2D>("images/hud/crosshairLeft");
            rotationOrigin = new Vector2(textureCrosshair.Width * 0.5f, textureCrosshair.Height * 0.5f);
        }

        public override void Update(GameTime gameTime)
        {
            Vector3 pos = (ObdaRix.GameCore.WorldManager.LocalPlayer as LocalPlayer).LeftCrosshairPos;
            // An identity world matrix is used because the position is already in world space;
            // view and projection map it to viewport pixels.
            Vector3 screenPos = ObdaRix.GameCore.Viewport.Project(pos, ObdaRix.GameCore.Camera.Projection, ObdaRix.GameCore.Camera.View, Matrix.Identity);
            leftCrosshairPos = screenPos.ToVector2();

            pos = (ObdaRix.GameCore.WorldManager.LocalPlayer as LocalPlayer).RightCrosshairPos;
            screenPos = ObdaRix.GameCore.Viewport.Project(pos, ObdaRix.GameCore.Camera.Projection, ObdaRix.GameCore.Camera.View, Matrix.Identity);
            rightCrosshairPos = screenPos.ToVector2();
        }

        public override void Draw(GameTime gameTime)
        {
            ObdaRix.GameCore.ScreenManager.SpriteBatch.Draw(textureCrosshair, leftCrosshairPos.ToIntVector(), null, Color.White, 0, rotationOrigin, 1, SpriteEffects.None, 0);
            // The right crosshair reuses the crosshairLeft texture flipped horizontally; with the
            // origin at the texture centre the flip turns about the sprite's middle, so its
            // position is unchanged.
            ObdaRix.GameCore.ScreenManager.SpriteBatch.Draw(textureCrosshair, rightCrosshairPos.ToIntVector(), null, Color.White, 0, rotationOrigin, 1, SpriteEffects.FlipHorizontally, 0);
        }
    }
}
