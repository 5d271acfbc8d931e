/*
 * Builds a hollow regular polygon by running the hollow ellipse builder with both half-axes set to
 * the radius and one segment per side. The corners lie at the radius and the first one points
 * straight up, so four sides give a diamond rather than an axis-aligned square.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Graphics;

namespace ObdaRix.Render
{
    public class ShapeHollowRegularPolygon : ShapeHollowEllipse
    {
        public ShapeHollowRegularPolygon()
        {
        }

        public void Initialize(string textureName, float radius, float thickness, int numSides)
        {
            Initialize(textureName, radius, radius, thickness, Color.White, Color.White, numSides);
        }

        public void Initialize(string textureName, float radius, float thickness, int numSides, Color inner, Color outer)
        {
            Initialize(textureName, radius, radius, thickness, inner, outer, numSides);
        }
    }
}
