/*
 * Builds a hollow circle as a hollow ellipse whose two radii are equal; each Initialize overload
 * passes its radius twice to the matching ShapeHollowEllipse overload, with optional inner and
 * outer colors and segment count.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render
{
	public class ShapeHollowCircle : ShapeHollowEllipse
	{
		public ShapeHollowCircle()
		{
		}

		public void Initialize(string textureName, float radius, float thickness)
		{
			Initialize(textureName, radius, radius, thickness);
		}

		public void Initialize(string textureName, float radius, float thickness, Color inner, Color outer)
		{
			base.Initialize(textureName, radius, radius, thickness, inner, outer);
		}

		public void Initialize(string textureName, float radius, float thickness, Color inner, Color outer, int _numSegments)
		{
			Initialize(textureName, radius, radius, thickness, inner, outer, _numSegments);
		}
	}
}
