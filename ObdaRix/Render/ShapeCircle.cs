/*
 * Turns the ellipse shape into a circle. Each overload passes its single radius to the ellipse's
 * Initialize overloads as both radii, so the shape is always round.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render
{
    /// <summary>
    /// Encapsulates an independent VertexBuffer and IndexBuffer which describe
    /// a circle that can be rendered.
    /// </summary>
    public class ShapeCircle : ShapeEllipse
    {
        #region Constructors

        public ShapeCircle()
        {
        }

        #endregion

        #region Initialization

        public void Initialize(string textureName, float radius)
        {
            // Passes radius twice, so both ellipse radii are equal.
            Initialize(textureName, radius, radius);
        }

        public void Initialize(string textureName, float radius, Color inner, Color outer)
        {
            // Same pattern with inner and outer colors, which are forwarded unchanged to the
            // ellipse.
            base.Initialize(textureName, radius, radius, inner, outer);
        }

        public void Initialize(string textureName, float radius, Color inner, Color outer, int _numSegments)
        {
            // Same pattern again, this time forwarding an explicit segment count.
            Initialize(textureName, radius, radius, inner, outer, _numSegments);
        }
        #endregion
    }
}
