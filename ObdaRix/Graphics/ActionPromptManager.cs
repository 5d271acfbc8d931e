/*
 * Keeps one list of action prompts per screen position and draws every prompt whose owning screen
 * is visible and active, centered in the title-safe area. Initialize must create the four position
 * lists, and LoadContent must load the font and button textures, before prompts are added or
 * drawn, because each lookup uses the dictionary indexer. AddPrompt keeps at most one prompt per
 * owner per position. Draw opens a single sprite batch for all prompts. DrawPrompt measures text
 * and icon widths to place each piece left to right on a row chosen by GetPromptYPos.
 */
using System.Collections.Generic;
using ObdaRix.Screen;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using ObdaRix.Fonts;
using ObdaRix.Helper;

namespace ObdaRix.Graphics
{
	public class ActionPromptManager : GameComponent
	{
		// Variables

		private Font fontPrompts;
		private SpriteBatch spriteBatch;
		/// <summary>
		/// Keyed by the integer value of PromptPosition; each list holds prompts in the order they
		/// were first added.
		/// </summary>
		private Dictionary<int, List<ActionPrompt>> prompts = new Dictionary<int, List<ActionPrompt>>(); 
		private Dictionary<int, Texture2D> images = new Dictionary<int, Texture2D>();
		private string promptFontName = "";
		private string controlImagesLocation = "";

		// Methods

		public ActionPromptManager(string _promptFontName, string _controlImagesLocation) : base(GameCore.Game)
		{
			promptFontName = _promptFontName;
			controlImagesLocation = _controlImagesLocation;
		}

		public override void Initialize()
		{
			// Without these entries AddPrompt, ClearPrompt and Draw would throw
			// KeyNotFoundException for that position.
			prompts[(int)PromptPosition.Upper] = new List<ActionPrompt>();
			prompts[(int)PromptPosition.Center] = new List<ActionPrompt>();
			prompts[(int)PromptPosition.Lower] = new List<ActionPrompt>();
			prompts[(int)PromptPosition.Lower2] = new List<ActionPrompt>();
			base.Initialize();
		}

		public void LoadContent()
		{
			spriteBatch = new SpriteBatch(GameCore.Game.GraphicsDevice);
			fontPrompts = GameCore.FontManager.GetFont(promptFontName);
			InitImages();
		}

		public void AddPrompt(PromptPosition pos, ActionPrompt prompt)
		{
			// An owner already present at this position has its prompt replaced in place, keeping
			// its slot in the draw order; otherwise the prompt is appended.
			for (int i = 0; i < prompts[(int)pos].Count; i++)
			{
				if (prompts[(int)pos][i].owner == prompt.owner)
				{
					prompts[(int)pos][i] = prompt;
					return;
				}
			}
			prompts[(int)pos].Add(prompt);
		}

		public void ClearAllPrompts(GameScreen owner)
		{
			ClearPrompt(PromptPosition.Upper, owner);
			ClearPrompt(PromptPosition.Center, owner);
			ClearPrompt(PromptPosition.Lower, owner);
			ClearPrompt(PromptPosition.Lower2, owner);
		}

		/// <summary>
		/// Removes only the first prompt of this owner, which is enough while AddPrompt keeps one
		/// per owner; an owner with no prompt leaves the list unchanged.
		/// </summary>
		public void ClearPrompt(PromptPosition pos, GameScreen owner)
		{
			List<ActionPrompt> promptList = prompts[(int)pos];
			for (int i = 0; i < promptList.Count; i++)
			{
				if (promptList[i].owner == owner)
				{
					promptList.RemoveAt(i);
					return;
				}
			}
		}

		public override void Update(GameTime gameTime)
		{
			// While the guide is open the base component update is skipped.
			if (GameCore.PauseState == PauseState.InGuide)
				return;
			base.Update(gameTime);
		}

		public void Draw(GameTime gameTime)
		{
			spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

			foreach (var item in prompts)
			{
				foreach (ActionPrompt prompt in item.Value)
				{
					// Prompts of screens in any other state stay registered but are not drawn
					// until the screen is visible and active again.
					if (prompt.owner.ScreenState == ScreenState.VisibleAndActive)
						DrawPrompt((PromptPosition)item.Key, prompt, gameTime);
				}
			}
			
			spriteBatch.End();
		}

		private void InitImages()
		{
			// Textures are keyed by the integer value of the button, so DrawPrompt can look an
			// icon up directly; a button not loaded here would make that lookup throw.
			images[(int)Buttons.Back] = Game.Content.Load<Texture2D>(controlImagesLocation + "/xboxControllerBack");
			images[(int)Buttons.A] = Game.Content.Load<Texture2D>(controlImagesLocation + "/xboxControllerButtonA");
			images[(int)Buttons.B] = Game.Content.Load<Texture2D>(controlImagesLocation + "/xboxControllerButtonB");
			images[(int)Buttons.X] = Game.Content.Load<Texture2D>(controlImagesLocation + "/xboxControllerButtonX");
			images[(int)Buttons.Y] = Game.Content.Load<Texture2D>(controlImagesLocation + "/xboxControllerButtonY");
			images[(int)Buttons.DPadUp] = Game.Content.Load<Texture2D>(controlImagesLocation + "/xboxControllerDPadUp");
			images[(int)Buttons.DPadDown] = Game.Content.Load<Texture2D>(controlImagesLocation + "/xboxControllerDPadDown");
			images[(int)Buttons.DPadLeft] = Game.Content.Load<Texture2D>(controlImagesLocation + "/xboxControllerDPadLeft");
			images[(int)Buttons.DPadRight] = Game.Content.Load<Texture2D>(controlImagesLocation + "/xboxControllerDPadRight");
			images[(int)Buttons.BigButton] = Game.Content.Load<Texture2D>(controlImagesLocation + "/xboxControllerButtonGuide");
			images[(int)Buttons.LeftShoulder] = Game.Content.Load<Texture2D>(controlImagesLocation + "/xboxControllerLeftShoulder");
			images[(int)Buttons.RightShoulder] = Game.Content.Load<Texture2D>(controlImagesLocation + "/xboxControllerRightShoulder");
			images[(int)Buttons.Start] = Game.Content.Load<Texture2D>(controlImagesLocation + "/xboxControllerStart");
			images[(int)Buttons.LeftStick] = Game.Content.Load<Texture2D>(controlImagesLocation + "/xboxControllerLeftThumbstick");
			images[(int)Buttons.RightStick] = Game.Content.Load<Texture2D>(controlImagesLocation + "/xboxControllerRightThumbstick");
			images[(int)Buttons.LeftTrigger] = Game.Content.Load<Texture2D>(controlImagesLocation + "/xboxControllerLeftTrigger");
			images[(int)Buttons.RightTrigger] = Game.Content.Load<Texture2D>(controlImagesLocation + "/xboxControllerRightTrigger");
	}

		public void DrawPrompt(PromptPosition pos, ActionPrompt prompt, GameTime gameTime)
		{
			Rectangle safeArea = GameCore.TitleSafeArea;

			// Get the image associated with that prompt
			Texture2D imageLeft = null, imageRight = null;
			// An unset Buttons field holds 0, which here means no icon for that slot.
			if (prompt.controlLeft != (Buttons)0)
				imageLeft = images[(int)prompt.controlLeft];
			if (prompt.controlRight != (Buttons)0)
				imageRight = images[(int)prompt.controlRight];
			// Set the color of the prompt to be default white
			Color color = Color.White;
			// If this prompt type is blinking, calculate the blinking color
			if (prompt.type == PromptType.Blinking)
			{
				// The cast relies on a Blinking type meaning the object is an
				// ActionPromptBlinking; text and icons then both take the color returned by
				// Utils.GetPulsedColor.
				ActionPromptBlinking blink = (ActionPromptBlinking)prompt;
				color = Utils.GetPulsedColor(blink.blinkColor, Color.White, blink.blinkRate, gameTime);
			}
			// Get position Y value
			float posY = GetPromptYPos(pos);
			// Calculate all text widths
			float textWidthLeft = fontPrompts.SpriteFont.MeasureString(prompt.textLeft).X;
			float textWidthMiddle = fontPrompts.SpriteFont.MeasureString(prompt.textMiddle).X;
			float textWidthRight = fontPrompts.SpriteFont.MeasureString(prompt.textRight).X;
			// Calculate Image Widths
			float imgWidthLeft = (imageLeft != null) ? ((float)imageLeft.Width) * 1.5f : 0.0f;
			float imgWidthRight = (imageRight != null) ? ((float)imageRight.Width) * 1.5f : 0.0f;
			// Calculate Total Width
			float totalWidth = textWidthLeft + textWidthMiddle + textWidthRight + imgWidthLeft + imgWidthRight;

			// Define and calculate position vectors
			Vector2 pos1 = new Vector2(safeArea.X + 0.5f * (safeArea.Width - totalWidth), posY);
			// The right text follows the left text, the left slot, the middle text and the right
			// slot; the middle width is zero when textMiddle is left empty.
			Vector2 pos2 = new Vector2(pos1.X + textWidthLeft + imgWidthLeft + textWidthMiddle + imgWidthRight, pos1.Y);

			// Draw both texts
			DrawText(prompt.textLeft, ref pos1, ref color);
			DrawText(prompt.textRight, ref pos2, ref color);

			// If the button prompt exists
			if(imageLeft != null)
			{
				// Calculate the location to draw the button prompt
				float imageHeight = (imageLeft != null) ? (float)imageLeft.Height : 0;
				// The icon is drawn at scale 1, 17 percent into its slot (8.16 pixels for a 48
				// pixel slot), and vertically centered on the font line: a 30 pixel font and a 24
				// pixel icon give an offset of 3.
				Vector2 imgPos1 = new Vector2(pos1.X + textWidthLeft + imgWidthLeft * 0.17f, posY + (fontPrompts.Height - imageHeight) * 0.5f);
				//Draw the button prompt
				spriteBatch.Draw(imageLeft, imgPos1.ToIntVector(), null, color, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
			}
			// If the prompt has two controls
			if(prompt.twoControls)
			{
				// Draw the middle text
				Vector2 posMiddle = new Vector2(pos1.X + textWidthLeft + imgWidthLeft, pos1.Y);
				// The middle text starts right after the left icon slot.
				DrawText(prompt.textMiddle, ref posMiddle, ref color);
				// If the text prompt exists
				if (imageRight != null)
				{
					// Calculate the location to draw the button prompt
					float imageHeight = (imageRight != null) ? (float)imageRight.Height : 0;
					// Same placement as the left icon, shifted by the left text, left slot and
					// middle text that precede the right slot.
					Vector2 imgPos2 = new Vector2(pos1.X + textWidthLeft + imgWidthLeft + textWidthMiddle + imgWidthRight * 0.17f, posY + ((fontPrompts.Height - imageHeight) * 0.5f));
					//Draw the button prompt
					spriteBatch.Draw(imageRight, imgPos2.ToIntVector(), null, color, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
				}
			}
		}

		private void DrawText(string text, ref Vector2 pos, ref Color color)
		{
			spriteBatch.DrawString(fontPrompts.SpriteFont, text, pos.ToIntVector(), color, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
		}

		public float GetPromptYPos(PromptPosition pos)
		{
			float posY = 0.0f;
			switch(pos)
			{
				// Each row is a fraction of the title-safe height, measured from its top.
				case (PromptPosition.Upper): { posY = 0.1f; break; }
				case (PromptPosition.Center): { posY = 0.5f; break; }
				case (PromptPosition.Lower): { posY = 0.82f; break; }
				case (PromptPosition.Lower2): { posY = 0.9f; break; }
			}
			// For a safe area at Y 36 with height 648, Lower (0.82) gives 36 + 531.36 = 567.36; a
			// position not listed above stays at 0, the top of the safe area.
			posY = GameCore.TitleSafeArea.Y + GameCore.TitleSafeArea.Height * posY;
			return posY;
		}
	}
}
