#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using ObdaRix;
using ObdaRix.Helper;


#endregion

namespace Lamingtons_Zero
{
	/// <summary>
	/// The HUD (Heads-Up-Display) used in combat scenarios.
	/// </summary>
	public class HUD : BaseHUD
	{
		#region Properties
		GameplayScreen owner;
		public GameplayScreen Owner
		{
			get { return owner; }
		}

		SpriteFont fontHUDLarge;
		public SpriteFont FontLarge
		{
			get { return fontHUDLarge; }
		}

		SpriteFont fontHUDMedium;
		public SpriteFont FontMedium
		{
			get { return fontHUDMedium; }
		}

		Texture2D textBackground;

		#endregion

		#region Initialization
		/// <summary>
		/// Constructs the HUD
		/// </summary>
		public HUD( GameplayScreen _owner )
		{
			owner = _owner;

			// Fonts and the backing texture load here, so the text helpers can be used as soon as
			// the HUD is constructed; HUD objects are added later through LoadObjects.
			this.LoadContent();
		}

		private void LoadContent()
		{
			ContentManager Content = GameCore.Game.Content;

			fontHUDLarge = GameCore.FontManager.GetSpriteFont("fonts/HUDLarge");
			fontHUDMedium = GameCore.FontManager.GetSpriteFont("fonts/HUDMedium");

			textBackground = Content.Load<Texture2D>("images/hud/textbackground");
		}

		public override void Reset()
		{
			base.Reset();
		}

		public void LoadObjects()
		{
			// Only OnePlayer gets the single crosshair; every other play mode gets dual
			// crosshairs.
			if (GameManager.PlayMode == PlayMode.OnePlayer)
				AddHUDObject(new HUDCrosshair(this, 0.8f, "crosshair"));
			else
				AddHUDObject(new HUDDualCrosshairs(this, 0.8f, "crosshair"));

			// The cast yields null if the world's local player is not a LocalPlayer, and the next
			// lines would then throw.
			LocalPlayer lp = GameCore.WorldManager.LocalPlayer as LocalPlayer;

			// Left weapon is drawn in blue and right in red; the final flag distinguishes the two
			// counters.
			AddHUDObject(new HUDAmmoCounter(this, 0.8f, "ammo", lp.LeftWeapon, GameManager.Blue, false));
			AddHUDObject(new HUDAmmoCounter(this, 0.8f, "ammo", lp.RightWeapon, GameManager.Red, true));
			// The takeover readout is added only for levels with a positive threshold; a zero or
			// negative threshold means no readout.
			if (owner.CurrentLevel.TakeoverThreshold > 0)
				AddHUDObject(new HUDTakeoverAmount(this, 0.8f, "takeover"));
			AddHUDObject(new HUDScore(this, 0.8f, "score"));
			AddHUDObject(new HUDScoreMultiplier(this, 0.8f, "multiplier"));
			AddHUDObject(new HUDEnemiesRemaining(this, 0.8f, "enemiesRemaining"));
			// Drawn at depth 0.9, above the 0.8 readouts.
			AddHUDObject(new HUDLevelOverReadabilities(this, 0.9f, "levelOver"));
		}
		#endregion

		#region Update and Draw
		/// <summary>
		/// Creates a splat
		/// </summary>
		/// <param name="position"></param>
		public void DoSplat( Vector3 position )
		{
			// Splats are drawn at depth 0.5, below the 0.8 readouts; each call adds a new object
			// to the HUD.
			this.AddHUDObject(new HUDSplat(this, 0.5f, "splat", position));
		}

		/// <summary>
		/// Creates a deathsplat (inputting 3D vectors)
		/// </summary>
		/// <param name="position"></param>
		/// <param name="velocity"></param>
		/// <param name="initialSize"></param>
		public void DoDeathSplat( Vector3 position, Vector3 velocity, float initialSize )
		{
			this.AddHUDObject(new HUDDeathSplat(this, 0.1f, "deathsplat", position, velocity, initialSize));
		}

		/// <summary>
		/// Creates a deathsplat (inputting 2D vectors)
		/// </summary>
		/// <param name="screenPosition"></param>
		/// <param name="screenVelocity"></param>
		/// <param name="screenInitialSize"></param>
		public void DoDeathSplat( Vector2 screenPosition, Vector2 screenVelocity, float screenInitialSize )
		{
			this.AddHUDObject(new HUDDeathSplat(this, 0.1f, "deathsplat", screenPosition, screenVelocity, screenInitialSize));
		}

		/// <summary>
		/// Creates a bunch of deathsplats
		/// </summary>
		/// <param name="position"></param>
		/// <param name="initialSize"></param>
		/// <param name="spawnRadius"></param>
		/// <param name="duration"></param>
		/// <param name="rate"></param>
		public void DoMultiDeathSplats( Vector3 position, float initialSize, float spawnRadius, float duration, float rate )
		{
			this.AddHUDObject(new HUDMultiDeathSplats(this, 0.1f, "multideathsplats", position, initialSize, spawnRadius, duration, rate));
		}

		/// <summary>
		/// Shows an explosion radius
		/// </summary>
		/// <param name="position"></param>
		/// <param name="radius"></param>
		public void DoExplosion( Vector3 position, float radius )
		{
			this.AddHUDObject(new HUDExplosion(this, 0.1f, "explosion", position, radius));
		}
		
		/// <summary>
		/// Shows an image that zooms in and stays always
		/// </summary>
		/// <param name="growTime"></param>
		/// <param name="texture"></param>
		public void DoSplashTexture( float growTime, string texture )
		{
			// Every splash takes the same name whatever texture it shows.
			this.AddHUDObject(new HUDSplashTexture(this, 0.9f, "boss defeated", growTime, texture));
		}

		#endregion

		#region Utility methods
		/// <summary>
		/// Draws text starting at the given point.
		/// 
		/// Optional parameter of backgroundWidth is the width of the translucent rectangle
		/// drawn behind the text. Don't supply (or supply zero) for no rectangle.
		/// </summary>
		/// <param name="font"></param>
		/// <param name="text"></param>
		/// <param name="position"></param>
		/// <param name="backgroundWidth"></param>
		/// <param name="color"></param>
		public void DrawText( SpriteFont font, string text, Vector2 position, int backgroundWidth, Color color )
		{
			Vector2 textSize = font.MeasureString(text);

			if (backgroundWidth > 0)
			{
				// The box starts 20 pixels left of and 5 pixels above the text. Its height is 90%
				// of the text height plus 10, e.g. text 40 high gives a box 46 high.
				Rectangle bgOutline = new Rectangle(
					(int) (position.X - 20),
					(int) (position.Y - 5),
					backgroundWidth,
					(int) (textSize.Y*0.9f + 10));

				GameCore.ScreenManager.SpriteBatch.Draw(textBackground, bgOutline, Color.DarkSlateGray);
			}

			GameCore.ScreenManager.SpriteBatch.DrawString(font, text, position.ToIntVector(), color);

		}

		/// <summary>
		/// Draws text justified to end at the given point.
		/// 
		/// Optional parameter of backgroundWidth is the width of the translucent rectangle
		/// drawn behind the text. Don't supply (or supply zero) for no rectangle.
		/// </summary>
		/// <param name="font"></param>
		/// <param name="text"></param>
		/// <param name="position"></param>
		/// <param name="backgroundWidth"></param>
		/// <param name="color"></param>
		public void DrawTextRight( SpriteFont font, string text, Vector2 position, int backgroundWidth, Color color )
		{
			Vector2 textSize = font.MeasureString(text);

			if (backgroundWidth > 0)
			{
				// The box starts 20 pixels left of the text, which ends at the given point.
				Rectangle bgOutline = new Rectangle(
					(int) (position.X - textSize.X - 20),
					(int) (position.Y - 5),
					backgroundWidth,
					(int) (textSize.Y*0.9f + 10));

				GameCore.ScreenManager.SpriteBatch.Draw(textBackground, bgOutline, Color.DarkSlateGray);
			}

			position.X = position.X - textSize.X;

			GameCore.ScreenManager.SpriteBatch.DrawString(font, text, position.ToIntVector(), color);

		}

		/// <summary>
		/// Draws text justified to be centered on the given point.
		/// 
		/// Optional parameter of backgroundWidth is the width of the translucent rectangle
		/// drawn behind the text. Don't supply (or supply zero) for no rectangle.
		/// </summary>

		/// <param name="font"></param>
		/// <param name="text"></param>
		/// <param name="centerPosition"></param>
		/// <param name="backgroundWidth"></param>
		/// <param name="color"></param>
		public void DrawTextCentered( SpriteFont font, string text, Vector2 centerPosition, int backgroundWidth, Color color )
		{
			Vector2 textSize = font.MeasureString(text);
			// Only X is centred; Y stays the top of the text.
			Vector2 position = new Vector2(centerPosition.X - textSize.X*0.5f, centerPosition.Y);

			if (backgroundWidth > 0)
			{
				Rectangle bgOutline = new Rectangle(
					(int) (centerPosition.X - backgroundWidth*0.5f),
					(int) (position.Y - 5),
					backgroundWidth,
					(int) (textSize.Y*0.9f + 10));

				GameCore.ScreenManager.SpriteBatch.Draw(textBackground, bgOutline, Color.DarkSlateGray);
			}

			GameCore.ScreenManager.SpriteBatch.DrawString(font, text, position.ToIntVector(), color);

		}

		/// <summary>
		/// Draws 2 piece text that are justified: one on left, one on right.
		/// 
		/// Optional parameter of backgroundWidth is the width of the translucent rectangle
		/// drawn behind the text. Don't supply (or supply zero) for no rectangle.
		/// </summary>

		/// <param name="font"></param>
		/// <param name="leftText"></param>
		/// <param name="rightText"></param>
		/// <param name="centerPosition"></param>
		/// <param name="textWidth"></param>
		/// <param name="backgroundWidth"></param>
		/// <param name="color"></param>
		public void DrawTextJustified( SpriteFont font, string leftText, string rightText, Vector2 centerPosition, int textWidth, int backgroundWidth, Color color )
		{
			Vector2 leftTextSize, rightTextSize;
			leftTextSize = font.MeasureString(leftText);
			rightTextSize = font.MeasureString(rightText);
			// The left text starts half of textWidth left of centre. For centre 400 and textWidth
			// 300 it starts at 250.
			Vector2 position = new Vector2(centerPosition.X - textWidth*0.5f, centerPosition.Y);

			if (backgroundWidth > 0)
			{
				Rectangle bgOutline = new Rectangle(
					(int) (centerPosition.X - backgroundWidth*0.5f),
					(int) (position.Y - 5),
					backgroundWidth,
					(int) (leftTextSize.Y*0.9f + 10));

				GameCore.ScreenManager.SpriteBatch.Draw(textBackground, bgOutline, Color.DarkSlateGray);
			}

			GameCore.ScreenManager.SpriteBatch.DrawString(font, leftText, position.ToIntVector(), color);
			// Moves the start so the right text ends at the right edge. With start 250, textWidth
			// 300 and right text 60 wide, it starts at 490 and ends at 550.
			position.X = position.X + ( textWidth - rightTextSize.X );
			GameCore.ScreenManager.SpriteBatch.DrawString(font, rightText, position.ToIntVector(), color);
		}

		#endregion
	}
}
