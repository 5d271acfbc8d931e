using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Graphics;

namespace ObdaRix.Render
{
    /// <summary>
    /// A regular polygon is an ellipse with equal half-axes and one segment per side. Fewer than 3
    /// sides becomes 3.
    /// </summary>
    public class ShapeRegularPolygon : ShapeEllipse
    {
        public ShapeRegularPolygon()
        {
        }

        public void Initialize(string textureName, float radius, int numSides)
        {
            Initialize(textureName, radius, radius, Color.White, Color.White, numSides);
        }

        public void Initialize(string textureName, float radius, int numSides, Color inner, Color outer)
        {
            Initialize(textureName, radius, radius, inner, outer, numSides);
        }
    }
}
