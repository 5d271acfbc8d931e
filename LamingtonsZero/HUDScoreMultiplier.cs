/*
 * Shows the current score multiplier as "xN" in a pulsing yellow-white color, 50 pixels below the
 * top-left corner of the title-safe area. Update decides whether it is visible and rebuilds the
 * text, color and background width. Draw renders only when the last Update enabled it.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Helper;


namespace Lamingtons_Zero
{
    internal class HUDScoreMultiplier : HUDObject
    {
        private const int YOFFSET = 50;

        private string text;
        private Vector2 position;
        private Color color;

        private bool drawText;
        private int backgroundWidth;

        public HUDScoreMultiplier( HUD hud, float zDepth, string _name )
            : base( hud, zDepth, _name )
        {
            text = "";
            position = new Vector2( ObdaRix.GameCore.TitleSafeArea.X, ObdaRix.GameCore.TitleSafeArea.Y + YOFFSET );
            color = Color.White;
            drawText = false;
        }

        public override void Update( GameTime gameTime )
        {
            // Hidden at the base multiplier of 1 and once the level is ending.
            drawText = (MyGameCore.GameManager.Score.CurrentMultiplier > 1 && !this.HUD.Owner.LevelEnding );

            if ( drawText )
            {
                text = "x" + MyGameCore.GameManager.Score.CurrentMultiplier.ToString();
                color = ObdaRix.Helper.Utils.GetPulsedColor( Color.Yellow, Color.White, 0.3f, gameTime );
                // Uses the text width plus 40, never under 80: a 30-pixel "x2" gets 80, and a
                // 70-pixel string gets 110.
                backgroundWidth = (int)Math.Max( 80, this.HUD.FontLarge.MeasureString( text ).X + 40 );
            }
        }

        public override void Draw( GameTime gameTime )
        {
            if ( drawText )
            {
                this.HUD.DrawText( this.HUD.FontLarge, text, position, backgroundWidth, color );            
            }
        }
    }
}
