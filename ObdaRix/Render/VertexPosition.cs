/*
 * A vertex format that carries only a 3D position. It is described to the graphics device as one
 * Vector3 element at byte offset 0.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.Render
{
    /// <summary>
    /// A basic vertex format that contains position.
    /// </summary>
    public struct VertexPosition
    {
        public Vector3 position;

        public VertexPosition(Vector3 _position)
        {
            position = _position;
        }

        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            // Pos(Vector3): 12
            new VertexElement( 0, VertexElementFormat.Vector3, VertexElementUsage.Position, 0)
        };

        /// <summary>
        /// 12 bytes is three 4-byte floats, which matches the single Vector3 element; this must
        /// stay in step with VertexElements.
        /// </summary>
        public static readonly int SizeInBytes = 12;
    }
}
