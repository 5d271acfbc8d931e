#region Using Statements

using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using ObdaRix;
using ObdaRix.Helper;

#endregion

namespace Lamingtons_Zero
{
	/// <summary>
	/// Splash is a texture that grows from nothing to full size
	/// </summary>
	class HUDSplashTexture : HUDObject
	{
		Texture2D texture;

		/// <summary>
		/// Centre of the splash
		/// </summary>
		Vector2 position;

		Vector2 rotationOrigin;

		/// <summary>
		/// Time to take to grow from nothing to full-size
		/// </summary>
		float growTime;

		/// <summary>
		/// Seconds left to make splash full-size
		/// </summary>
		float growTimeRemaining;

		/// <summary>
		/// Scale multiplier -- 0 for no splash, 1 for full-size
		/// </summary>
		float size;

		string textureName;

		public HUDSplashTexture( HUD hud, float zDepth, string _name, float _growTime, string _textureName ) : base(hud,zDepth,_name)
		{
			growTime = _growTime;
			textureName = _textureName;
			// Reset sets position and size before LoadContent runs, so the texture is loaded
			// separately and Draw must not run before LoadContent.
			this.Reset();
		}

		/// <summary>
		/// Resets the splash
		/// </summary>
		public override void Reset()
		{
			Rectangle area = GameCore.TitleSafeArea;
			// Centre of the title-safe area, read again on every Reset.
			position = new Vector2( area.X + area.Width*0.5f, area.Y + area.Height*0.5f );
			growTimeRemaining = growTime;
			size = 0;
		}

		/// <summary>
		/// Loads the content needed by this splash
		/// </summary>
		/// <param name="content"></param>
		public override void LoadContent( ContentManager content )
		{
			texture = content.Load<Texture2D>(textureName);
			// The origin is the texture centre, so scaling in Draw grows the image outward from
			// position rather than from its top-left corner.
			rotationOrigin = new Vector2( texture.Width*0.5f, texture.Height*0.5f );
		}

		/// <summary>
		/// Updates the Splash
		/// </summary>
		/// <param name="gameTime"></param>
		public override void Update( GameTime gameTime )
		{
			growTimeRemaining -= gameTime.GetElapsedSeconds();
			if (growTimeRemaining > 0)
			{
				// The fraction runs from 1 down to 0 as time passes, so size runs from 0 up to 1.
				// Halfway through a 2-second grow (1s left), size is 0.5. A growTime of zero
				// divides by zero, but then growTimeRemaining is already not above 0, so this
				// branch is skipped.
				size = MathHelper.Lerp(1, 0, growTimeRemaining/growTime);
			}
			else
			{
				// Once time runs out the splash stays at full size; growTimeRemaining keeps
				// falling below zero but is not used again until Reset.
				size = 1;
			}
		}

		/// <summary>
		/// Draws the Splash
		/// </summary>
		/// <param name="gameTime"></param>
		public override void Draw( GameTime gameTime )
		{
			GameCore.ScreenManager.SpriteBatch.Draw(texture, position.ToIntVector(), null, Color.White, 0, rotationOrigin, size, SpriteEffects.None, 0);
		}
	}
}
