using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix;
using ObdaRix.Helper;

namespace Lamingtons_Zero
{
    /// <summary>
    /// Shows the blast radius of an explosive shot: a splat the size of the radius that grows a
    /// little and fades out.
    /// </summary>
    class HUDExplosion : HUDObject
    {
        private const float EXPLOSION_TIME = 0.5f;

        private Texture2D texture;
        private Vector2 position;
        private Vector2 rotationOrigin;
        private float radius;
        private float angle;
        private float timeRemaining;
        private float size;
        private Color color;

        public override bool ReadyToDestroy
        {
            get { return ( timeRemaining <= 0 ); }
        }

        public HUDExplosion( HUD hud, float zDepth, string _name, Vector3 _position, float _radius )
            : base( hud, zDepth, _name )
        {
            // The centre and the radius are projected to screen pixels once.
            position = GameCore.Viewport.Project( _position, GameCore.Camera.Projection, GameCore.Camera.View, Matrix.Identity ).ToVector2();
            radius = GameCore.Viewport.Project( _position + new Vector3( _radius, 0, 0 ), GameCore.Camera.Projection, GameCore.Camera.View, Matrix.Identity ).X
                - position.X;

            Reset();
        }

        public override void Reset()
        {
            angle = (float)( GameCore.Random.NextDouble() * MathHelper.TwoPi );
            timeRemaining = EXPLOSION_TIME;
            size = 0;
            color = Color.White;
        }

        public override void LoadContent( ContentManager content )
        {
            texture = content.Load<Texture2D>( "images/enemies/splat" );
            rotationOrigin = new Vector2( texture.Width * 0.5f, texture.Height * 0.5f );
        }

        public override void Update( GameTime gameTime )
        {
            timeRemaining -= gameTime.GetElapsedSeconds();

            // Grows from 0.8 to 1.0 of the blast diameter while it fades out.
            float fraction = MathHelper.Clamp( timeRemaining / EXPLOSION_TIME, 0, 1 );
            size = MathHelper.Lerp( 1.0f, 0.8f, fraction ) * radius * 2 / texture.Width;
            color = new Color( Color.White, fraction );
        }

        public override void Draw( GameTime gameTime )
        {
            GameCore.ScreenManager.SpriteBatch.Draw( texture, position.ToIntVector(), null, color, angle, rotationOrigin, size, SpriteEffects.None, 0 );
        }
    }
}
