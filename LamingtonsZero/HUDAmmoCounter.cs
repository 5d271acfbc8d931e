/*
 * Turns a weapon's ammo into a "left/max" label each update and places it on the bottom line of
 * the title-safe area, at its left or right edge. Draw only renders what Update last computed, so
 * nothing shows before the first update.
 */
using Microsoft.Xna.Framework;
using ObdaRix;

namespace Lamingtons_Zero
{
    /// <summary>
    /// Shows a weapon's ammo as "left/max" in the weapon's colour at the bottom corner of its
    /// side. Unlimited ammo (-1) shows nothing.
    /// </summary>
    class HUDAmmoCounter : HUDObject
    {
        private Weapon weapon;
        private Color color;
        private bool rightSide;

        private string text;
        private Vector2 position;

        public HUDAmmoCounter( HUD hud, float zDepth, string _name, Weapon _weapon, Color _color, bool _rightSide )
            : base( hud, zDepth, _name )
        {
            weapon = _weapon;
            color = _color;
            rightSide = _rightSide;
            text = "";
        }

        public override void Update( GameTime gameTime )
        {
            // With 12 of 30 rounds left this gives "12/30"; -1 leaves the label empty.
            text = weapon.AmmoRemaining == -1 ? "" : weapon.AmmoRemaining + "/" + weapon.MaxAmmo;

            Rectangle titleSafeArea = GameCore.TitleSafeArea;
            // On 1280x720 the safe-area bottom is 684, so y is 684 minus the large font's line
            // spacing.
            float y = titleSafeArea.Bottom - HUD.FontLarge.LineSpacing;
            position = new Vector2( rightSide ? titleSafeArea.Right : titleSafeArea.X, y );
        }

        public override void Draw( GameTime gameTime )
        {
            if ( rightSide )
                HUD.DrawTextRight( HUD.FontLarge, text, position, 0, color );
            else
                HUD.DrawText( HUD.FontLarge, text, position, 0, color );
        }
    }
}
