using Microsoft.Xna.Framework;

namespace ObdaRix.Helper
{
    public struct Circle
    {
        public Vector2 Center;
        public float Radius;

        /// <summary>
        /// True when the rectangle's closest point to the centre lies within the radius.
        /// </summary>
        public bool Intersects(Rectangle rectangle)
        {
            Vector2 closest = new Vector2(MathHelper.Clamp(Center.X, rectangle.Left, rectangle.Right),
                MathHelper.Clamp(Center.Y, rectangle.Top, rectangle.Bottom));
            return Vector2.DistanceSquared(closest, Center) <= Radius * Radius;
        }
    }
}
