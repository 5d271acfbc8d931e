/*
 * Draws a short-lived splat sprite on the HUD that drifts, grows from one to two times its
 * starting size and fades out over 0.4 seconds, then reports ReadyToDestroy. One constructor
 * projects a world position, velocity and size to screen space through the game camera, and the
 * other takes screen values directly; both end in Reset. LoadContent must run before Update,
 * because it loads the texture whose width turns the pixel size into a sprite scale, and it also
 * plays the death cue.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using ObdaRix;
using ObdaRix.Helper;

namespace Lamingtons_Zero
{
    class HUDDeathSplat : HUDObject
    {
        const float DEATH_SPLAT_TIME = 0.4f;
        const float DEATH_SPLAT_SIZE_MULTIPLIER = 2.0f;
        const string DIE_CUE = "Enemy_Basic_Die";

        Texture2D texture;

        Vector2 position;
        Vector2 velocity;
        Vector2 rotationOrigin;

        Color color;
        float angle;
        float timeRemaining;
        float size;

        float initialSize;

        public override bool ReadyToDestroy
        {
            get { return (timeRemaining <= 0); }
        }

        public HUDDeathSplat(HUD hud, float zDepth, string _name, Vector3 _position, Vector3 _velocity, float _initialSize)
            : base(hud, zDepth, _name)
        {
            // The velocity is the screen distance between the projected start and the point after
            // one second of world motion, so it is in pixels per second.
            position = GameCore.Viewport.Project(_position, GameCore.Camera.Projection, GameCore.Camera.View, Matrix.Identity).ToVector2();
            Vector3 endPos = _position + _velocity;
            velocity = GameCore.Viewport.Project(endPos, GameCore.Camera.Projection, GameCore.Camera.View, Matrix.Identity).ToVector2()
                - position;

            Vector3 initialSquare = new Vector3(_initialSize, 0, 0);

            // The screen-space width of the splat is the projected X of a point _initialSize along
            // world X, minus the horizontal centre of the title-safe area.
            initialSize = GameCore.Viewport.Project(initialSquare, GameCore.Camera.Projection, GameCore.Camera.View, Matrix.Identity).ToVector2().X
                - GameCore.TitleSafeArea.X - GameCore.TitleSafeArea.Width*0.5f;
            
            Reset();
        }

        public HUDDeathSplat(HUD hud, float zDepth, string _name, Vector2 _screenposition, Vector2 _screenvelocity, float _screenInitialSize)
            : base(hud, zDepth, _name)
        {
            position = _screenposition;

            velocity = _screenvelocity;

            initialSize = _screenInitialSize;

            Reset();
        }

        public override void Reset()
        {
            angle = (float)(GameCore.Random.NextDouble() * MathHelper.TwoPi);
            timeRemaining = DEATH_SPLAT_TIME;
            size = 0.0f;
            color = Color.White;
        }

        public override void LoadContent(ContentManager content)
        {
            texture = content.Load<Texture2D>("images/enemies/splat");
            rotationOrigin = new Vector2(texture.Width * 0.5f, texture.Height * 0.5f);

            GameCore.SoundManager.PlayCue(DIE_CUE);
        }

        public override void Update(GameTime gameTime)
        {
            timeRemaining -= gameTime.GetElapsedSeconds();
            position += velocity * gameTime.GetElapsedSeconds();

            // The lerp runs from 1 at full time to 2 at zero, so with 0.2 s left it gives 1.5
            // times initialSize. Dividing by the texture width turns that pixel width into a
            // sprite scale.
            size = MathHelper.Lerp(DEATH_SPLAT_SIZE_MULTIPLIER, 1.0f, timeRemaining / DEATH_SPLAT_TIME) * initialSize
                / texture.Width;

            color = new Color(Color.White, MathHelper.Lerp(0.0f, 1.0f, timeRemaining / DEATH_SPLAT_TIME));
        }

        public override void Draw(GameTime gameTime)
        {
            GameCore.ScreenManager.SpriteBatch.Draw(texture, position.ToIntVector(), null, color,
                angle, rotationOrigin, size, SpriteEffects.None, 0.0f);
        }
    }
}
