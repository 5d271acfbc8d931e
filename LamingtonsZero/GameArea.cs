/*
 * Defines the playfield as a box of plus or minus 100 by 56.25 world units, a height-to-width
 * ratio of 0.5625, and clamps positions into the ellipse inscribed in that box.
 */
using System;
using Microsoft.Xna.Framework;

namespace Lamingtons_Zero
{
    public class GameArea
    {
        const float AREA_ASPECT_RATIO = 0.5625f;
        const float AREA_MAX_X = 100f;
        const float AREA_MAX_Y = 56.25f;
        private Vector3 areaMax = new Vector3(AREA_MAX_X, AREA_MAX_Y, 0);
        private Vector3 areaMin = new Vector3(-AREA_MAX_X, -AREA_MAX_Y, 0);
        public Vector3 AreaMin { get { return areaMin; } }
        public Vector3 AreaMax { get { return areaMax; } }
        public float AreaAspectRatio { get { return AREA_ASPECT_RATIO; } }

        public GameArea()
        {
            
        }

        public Vector3 ClampToAreaEllipse(Vector3 worldPos)
        {
            Vector3 result = worldPos;
            ClampToAreaEllipse(ref result);

            return result;
        }

        public void ClampToAreaEllipse(ref Vector3 worldPos)
        {
            // The box clamp runs first; both bounds have Z 0, so Z always ends at 0.
            worldPos = Vector3.Clamp(worldPos, this.areaMin, this.areaMax);

            // Clamp to area ellipse.
            Vector3 adjustedPos = new Vector3(worldPos.X / this.areaMax.X, worldPos.Y / this.areaMax.Y, 0);
            // This is the ellipse equation, and a result above 1 means the point is outside.
            // Example: (100, 56.25) gives 2, normalizes to (1, 1) at 45°, and lands on the rim at
            // about (70.7, 39.8).
            float result = (worldPos.X * worldPos.X) / (this.areaMax.X * this.areaMax.X) + (worldPos.Y * worldPos.Y) / (this.areaMax.Y * this.areaMax.Y);
            if (result > 1.0f)
            {
                double angle = Math.Atan2(adjustedPos.Y, adjustedPos.X);
                worldPos.X = (float)(this.areaMax.X * Math.Cos(angle));
                worldPos.Y = (float)(this.areaMax.Y * Math.Sin(angle));
            }
        }
    }
}
