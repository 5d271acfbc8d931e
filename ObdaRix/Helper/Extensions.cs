/*
 * Extension helpers for XNA math and graphics types: time-step seconds, whole-pixel truncation,
 * normalizing with a fallback for degenerate vectors, picking a 2D dominant axis, the closest
 * point on a ray and viewport centers. The 2D GetClosestPoint lifts its point to Z = 0 and reuses
 * the 3D version.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.View;

namespace ObdaRix.Helper
{
    public static class GameTimeExtensions
    {
        public static float GetElapsedSeconds(this GameTime gameTime)
        {
            return (float)gameTime.ElapsedGameTime.TotalSeconds;
        }
    }
    
    public static class RectangleExtensions
    {
        /// <summary>
        /// Delegates to Circle.Intersects so the test can be written either way round.
        /// </summary>
        public static bool Intersects(this Rectangle rectangle, Circle circle)
        {
            return circle.Intersects(rectangle);
        }
    }
    
    public static class Vector2Extensions
    {
        public static Vector3 ToVector3(this Vector2 v)
        {
            return new Vector3(v.X, v.Y, 0.0f);
        }
        
        public static Vector2 ToIntVector(this Vector2 v)
        {
            // Casting to int truncates toward zero, so (1.7, -1.7) becomes (1, -1), not (1, -2).
            return new Vector2((float)((int)v.X), (float)((int)v.Y));
        }
        
        public static Vector2 GetNormalized(this Vector2 v)
        {
            return Vector2.Normalize(v);
        }
        
        public static Vector2 GetNormalizedSafe(this Vector2 v, Vector2 safeVector)
        {
            Vector2 ReturnVector = Vector2.Normalize(v);
            // Normalizing a zero vector divides by a zero length and yields NaN components, which
            // IsValid rejects, so safeVector is returned instead.
            if (ReturnVector.IsValid() == false)
            {
                ReturnVector = safeVector;
            }
            return ReturnVector;
        }
        
        public static bool IsValid(this Vector2 v)
        {
            return (float.IsNaN(v.X) == false) && (float.IsNaN(v.Y) == false) && (float.IsInfinity(v.X) == false) && (float.IsInfinity(v.Y) == false);
        }
        
        /// <summary>
        /// Returns the unsigned unit axis of the component with the larger absolute value: (-3, 1)
        /// gives UnitX and (1, -3) gives UnitY. Equal components, including zero, give
        /// Vector2.Zero, as does any NaN; when absolute values tie with opposite signs, (-2, 2)
        /// gives UnitX and (2, -2) gives UnitY.
        /// </summary>
        public static Vector2 GetDominantAxis(this Vector2 v)
        {
            if (v.Y > v.X)
            {
                if (v.Y <= -v.X)
                {
                    return Vector2.UnitX;
                }
                else
                {
                    return Vector2.UnitY;
                }
            }
            else if (v.X > v.Y)
            {
                if (v.Y <= -v.X)
                {
                    return Vector2.UnitY;
                }
                else
                {
                    return Vector2.UnitX;
                }
            }
            else
            {
                return Vector2.Zero;
            }
        }
    }

    public static class Vector3Extensions
    {
        public static Vector2 ToVector2(this Vector3 v)
        {
            return new Vector2(v.X, v.Y);
        }
        
        public static Vector3 ToIntVector(this Vector3 v)
        {
            return new Vector3((float)((int)v.X), (float)((int)v.Y), (float)((int)v.Z));
        }
        
        public static Vector3 GetNormalized(this Vector3 v)
        {
            return Vector3.Normalize(v);
        }
        
        public static Vector3 GetNormalizedSafe(this Vector3 v, Vector3 safeVector)
        {
            Vector3 ReturnVector = Vector3.Normalize(v);
            if (ReturnVector.IsValid() == false)
            {
                ReturnVector = safeVector;
            }
            return ReturnVector;
        }
        
        public static bool IsValid(this Vector3 v)
        {
            return (float.IsNaN(v.X) == false) && (float.IsNaN(v.Y) == false) && (float.IsNaN(v.Z) == false) && (float.IsInfinity(v.X) == false) && (float.IsInfinity(v.Y) == false) && (float.IsInfinity(v.Z) == false);
        }
    }
    
    public static class RayExtensions
    {
        /// <summary>
        /// Projects pos onto the ray's line and clamps to the origin; dividing by Dot(v, v) means
        /// Direction need not be unit length. With origin (0,0,0), direction (2,0,0) and pos
        /// (3,4,0), the factor is 6 / 4 = 1.5, giving (3,0,0).
        /// </summary>
        public static Vector3 GetClosestPoint(this Ray ray, Vector3 pos)
        {
            Vector3 v = ray.Direction;
            Vector3 w = pos - ray.Position;
            float dot_wv = Vector3.Dot(w, v);
            if (dot_wv <= 0.0f)
            {
                return ray.Position; // pos is behind the ray origin
            }
            float dot_vv = Vector3.Dot(v, v);
            return ray.Position + (v * (dot_wv / dot_vv));
        }
        
        public static Vector2 GetClosestPoint(this Ray ray, Vector2 pos)
        {
            return ray.GetClosestPoint(pos.ToVector3()).ToVector2();
        }
    }
    
    public static class ViewportExtensions
    {
        public static Vector2 GetCenter(this Viewport viewport)
        {
            // Adds half the size to the viewport origin, so a viewport at (640, 0) sized 640 by
            // 720 centers at (960, 360).
            return new Vector2((float)viewport.X + (float)viewport.Width * 0.5f, (float)viewport.Y + (float)viewport.Height * 0.5f);
        }
    }
}
