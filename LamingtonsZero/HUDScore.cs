/*
 * Reads the level score each update and draws it in white at the title-safe area's top-left
 * corner.
 */
using System;
using Microsoft.Xna.Framework;
using ObdaRix;

namespace Lamingtons_Zero
{
    /// <summary>
    /// Shows the level score at the top left of the title-safe area, above the multiplier.
    /// </summary>
    class HUDScore : HUDObject
    {
        private string text;
        private Vector2 position;
        private int backgroundWidth;

        public HUDScore( HUD hud, float zDepth, string _name )
            : base( hud, zDepth, _name )
        {
            text = "";
            // Set once here, so a later back buffer size change does not move it.
            position = new Vector2( GameCore.TitleSafeArea.X, GameCore.TitleSafeArea.Y );
        }

        public override void Update( GameTime gameTime )
        {
            text = MyGameCore.GameManager.Score.CurrentScore.ToString();
            // Text width plus 40, never under 200: a 180-pixel score gives 220, an 80-pixel one
            // 200.
            backgroundWidth = (int)Math.Max( 200, HUD.FontLarge.MeasureString( text ).X + 40 );
        }

        public override void Draw( GameTime gameTime )
        {
            HUD.DrawText( HUD.FontLarge, text, position, backgroundWidth, Color.White );
        }
    }
}
