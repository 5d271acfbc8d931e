using Microsoft.Xna.Framework;

namespace Lamingtons_Zero
{
    /// <summary>
    /// Shows the blast of an explosive shot: a splat that starts at the blast's diameter, grows and
    /// fades out where the shot burst.
    /// </summary>
    class HUDExplosion : HUDDeathSplat
    {
        public HUDExplosion(HUD hud, float zDepth, string _name, Vector3 _position, float _radius)
            : base(hud, zDepth, _name, _position, Vector3.Zero, _radius * 2)
        {
        }
    }
}
