/*
 * Shows a splat image on screen at the projection of a world position, plays the splat sound and
 * vibrates the controllers once. Over 3.2 seconds it grows from nothing to 1.8 scale in 0.2 s,
 * holds for 2 s while sliding down, then keeps sliding as it fades over 1 s. ReadyToDestroy turns
 * true when the timer runs out. LoadContent must run before Draw, since it loads the texture and
 * sets the rotation centre.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Helper;
using ObdaRix;

namespace Lamingtons_Zero
{
    internal class HUDSplat : HUDObject
    {
        #region Constants
        private const float SPLAT_GROW_TIME = 0.2f;
        private const float SPLAT_HOLD_TIME = 2f;
        private const float SPLAT_FADE_TIME = 1f;
        private const float SPLAT_SIZE_MULTIPLIER = 1.8f;

        private const string SPLAT_CUE = "Splat";
        #endregion

        #region Fields
        private Texture2D    texture;
        private Vector2      position;
        private Vector2      rotationOrigin;
        private Color        color;

        private float angle;
        private float timeRemaining;
        private float size;
        private bool vibrateTriggered;
        #endregion

        public override bool ReadyToDestroy
        {
            get { return (timeRemaining <= 0); }
        }
        #region Constructor
        public HUDSplat( HUD hud, float zDepth, string _name, Vector3 _position )
            : base( hud, zDepth, _name )
        {
            // The projected screen point keeps X and Y and drops the depth.
            position = GameCore.Viewport.Project( _position, GameCore.Camera.Projection, GameCore.Camera.View, Matrix.Identity ).ToVector2();

            // Reset sets a random rotation, the full timer and a zero size before the first
            // update.
            Reset();

            GameCore.SoundManager.PlayCue( SPLAT_CUE);
        }
        #endregion

        #region Initialization Methods

        public override void Reset()
        {
            angle = (float)(GameCore.Random.NextDouble() * MathHelper.TwoPi);
            timeRemaining = SPLAT_GROW_TIME + SPLAT_HOLD_TIME + SPLAT_FADE_TIME;
            size = 0;
            color = Color.White;
            vibrateTriggered = false;
        }

        public override void LoadContent( ContentManager content )
        {
            texture = content.Load<Texture2D>( "images/enemies/splat" );
            // Rotation and scaling happen around the texture's centre.
            rotationOrigin = new Vector2( texture.Width * 0.5f, texture.Height * 0.5f );
        }

        #endregion

        #region Update and Draw

        public override void Update( GameTime gameTime )
        {
            timeRemaining -= gameTime.GetElapsedSeconds();
            // The factor climbs from 0 with 3.2 s left to 1 with 0.2 s left, so the slide speeds
            // up. It is then scaled by the frame time.
            float speed = MathHelper.Lerp( 1, 0, (timeRemaining - SPLAT_GROW_TIME)  / (SPLAT_FADE_TIME + SPLAT_HOLD_TIME) ) * gameTime.GetElapsedSeconds();
            // With a factor of 1 at 60 frames per second, s = 1/60 and 50 × s × (1 + s) ≈ 0.85
            // pixels per frame.
            speed = 50 * speed * (1 + speed); // smooth the speed out;

            if ( timeRemaining > SPLAT_FADE_TIME + SPLAT_HOLD_TIME )
            {
                // While growing, the size is 0 with 3.2 s left and reaches 1.8 with 3.0 s left.
                size = MathHelper.Lerp( SPLAT_SIZE_MULTIPLIER, 0, (timeRemaining - SPLAT_FADE_TIME - SPLAT_HOLD_TIME) / SPLAT_GROW_TIME );
            }
            else if ( timeRemaining > SPLAT_FADE_TIME )
            {
                size = SPLAT_SIZE_MULTIPLIER;
                position.Y += speed;
            }
            else // fade it out
            {
                // Alpha equals the remaining time, falling from 1 to 0.
                color = new Color( Color.White, MathHelper.Lerp( 0, 1, timeRemaining / SPLAT_FADE_TIME ) );
                position.Y += speed;
            }

            // The flag makes the vibration fire on the first update only.
            if ( !vibrateTriggered )
                DoVibrate();
        }

        private void DoVibrate()
        {

            GameCore.InputManager.SetVibration( PlayerIndex.One, 0.3f, 0.3f, 0.5f );
            if ( MyGameCore.GameManager.PlayMode == PlayMode.TwoPlayer )
            {
                // Player Two's controller is vibrated only in two-player mode.
                GameCore.InputManager.SetVibration( PlayerIndex.Two, 0.3f, 0.3f, 0.5f );
            }
            vibrateTriggered = true;
        }
        public override void Draw( GameTime gameTime )
        {
            GameCore.ScreenManager.SpriteBatch.Draw( texture, position.ToIntVector(), null, color, angle, rotationOrigin, size, SpriteEffects.None, 0 );
        }
        #endregion

}
}
