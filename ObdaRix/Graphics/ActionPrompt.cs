/*
 * Holds the data for one on-screen controller prompt: text pieces with up to two button icons
 * between them, tied to the screen that owns it, which ActionPromptManager lays out and draws.
 * Every constructor chains to the parameterless one so the type starts as Regular;
 * ActionPromptBlinking then switches it to Blinking and adds a rate and a color that the manager
 * feeds into its pulsing color.
 */
using ObdaRix.Screen;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ObdaRix.Fonts;
using ObdaRix.Helper;

namespace ObdaRix.Graphics
{
	public class ActionPrompt
	{
		// Variables

		public GameScreen owner;
		public string textLeft = "";
		public string textMiddle = "";
		public string textRight = "";
		public PromptType type;
		public Buttons controlLeft;
		public Buttons controlRight;
		/// <summary>
		/// The six-argument constructor sets this; the manager draws the middle text and the right
		/// icon only when it is true.
		/// </summary>
		public bool twoControls = false;

		// Methods

		public ActionPrompt()
		{
			type = PromptType.Regular;
		}

		public ActionPrompt(GameScreen _owner, string text) : this()
		{
			owner = _owner;
			textLeft = text;
		}

		public ActionPrompt(GameScreen _owner, string _textLeft, Buttons _control , string _textRight) : this()
		{
			owner = _owner;
			textLeft = _textLeft;
			textRight = _textRight;
			controlLeft = _control;
		}

		public ActionPrompt(GameScreen _owner, string _textLeft, Buttons _controlLeft, string _textMiddle, Buttons _controlRight, string _textRight) : this()
		{
			owner = _owner;
			textLeft = _textLeft;
			textMiddle = _textMiddle;
			textRight = _textRight;
			controlLeft = _controlLeft;
			controlRight = _controlRight;
			twoControls = true;
		}
	}

	// ACTION PROMPT BLINKING CLASS

	public class ActionPromptBlinking : ActionPrompt
	{
		// Variables

		public float blinkRate;
		public Color blinkColor;

		// Methods

		public ActionPromptBlinking(GameScreen _owner, string _textLeft, Buttons _control, string _textRight, float _blinkRate, Color color) : base(_owner, _textLeft, _control, _textRight)
		{
			type = PromptType.Blinking;
			blinkRate = _blinkRate;
			blinkColor = color;
		}

		public ActionPromptBlinking(GameScreen _owner, string _textLeft, Buttons _controlLeft, string _textMiddle, Buttons _controlRight, string _textRight, float _blinkRate, Color color) : base(_owner, _textLeft, _controlLeft, _textMiddle, _controlRight, _textRight)
		{
			type = PromptType.Blinking;
			blinkRate = _blinkRate;
			blinkColor = color;
		}
	}
}
