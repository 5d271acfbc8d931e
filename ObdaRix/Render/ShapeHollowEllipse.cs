/*
 * Builds a ring-shaped ellipse as a triangle strip. For each rim angle, an outer vertex and an
 * inner vertex, thickness apart along each axis, are stored side by side. The strip zig-zags
 * between the two rings, and two extra indices repeat the first pair to close the loop. The
 * buffers are reallocated only when the segment count changes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Graphics;

namespace ObdaRix.Render
{
    public class ShapeHollowEllipse : Shape
    {
        private const int DEFAULT_SEGMENT_NUM = 64;

        private VertexPositionColorTexture[] verts;
        private short[] indices;
        private int numSegments = DEFAULT_SEGMENT_NUM;

        public int NumSegments { get { return numSegments; } }

        public ShapeHollowEllipse()
        {
        }

        public void Initialize(string textureName, float halfWidth, float halfHeight, float thickness)
        {
            Initialize(textureName, halfWidth, halfHeight, thickness, Color.White, Color.White, DEFAULT_SEGMENT_NUM);
        }

        public void Initialize(string textureName, float halfWidth, float halfHeight, float thickness, Color inner, Color outer)
        {
            Initialize(textureName, halfWidth, halfHeight, thickness, inner, outer, DEFAULT_SEGMENT_NUM);
        }

        public void Initialize(string textureName, float halfWidth, float halfHeight, float thickness, Color inner, Color outer, int _numSegments)
        {
            // At least three segments are used. Vertex indices up to 2×segments−1 must fit in the
            // 16-bit index buffer's short.
            numSegments = Math.Max(3, _numSegments);
            primitiveType = PrimitiveType.TriangleStrip;

            float fHalfWidth = Math.Max(0, halfWidth);
            float fHalfHeight = Math.Max(0, halfHeight);
            // keep the thickness from going outside the shape
            float fThickness = Math.Min(thickness, Math.Min(halfHeight, halfWidth));
            // The ratio of thickness to each half-axis draws the inner vertices' texture
            // coordinates in, to match their positions. A half-axis of 0 puts them at the centre.
            float thicknessPercentWidth = fHalfWidth > 0 ? fThickness / fHalfWidth : 1;
            float thicknessPercentHeight = fHalfHeight > 0 ? fThickness / fHalfHeight : 1;

            float angle = MathHelper.PiOver2;
            float segmentAngle = MathHelper.TwoPi / numSegments;

            // Buffer sizes: with 4 segments there are 8 vertices and 10 indices (0..7, then 0 and
            // 1).
            if (verts == null || verts.Length != (numSegments * 2))
            {
                verts = new VertexPositionColorTexture[numSegments * 2];
                numVertices = verts.Length;
                vertexElementSize = VertexPositionColorTexture.VertexDeclaration.VertexStride;

                vertexBuffer?.Dispose();
                vertexBuffer = new VertexBuffer(GameCore.Game.GraphicsDevice, typeof(VertexPositionColorTexture), numVertices, BufferUsage.WriteOnly);


                // degenerate extra two indices
                indices = new short[(numSegments * 2) + 2];
                numIndices = indices.Length;

                indexBuffer?.Dispose();
                indexBuffer = new IndexBuffer(GameCore.Game.GraphicsDevice, IndexElementSize.SixteenBits, numIndices, BufferUsage.WriteOnly);
            }

            for (int i = 0; i < (numSegments * 2); i += 2)
            {
                float outX = (float)Math.Cos(angle) * fHalfWidth;
                float outY = (float)Math.Sin(angle) * fHalfHeight;
                // Each inner half-axis is the outer half-axis minus the thickness, so the ring is
                // equally thick across both axes.
                float inX = (float)Math.Cos(angle) * (fHalfWidth - fThickness);
                float inY = (float)Math.Sin(angle) * (fHalfHeight - fThickness);
                verts[i] = new VertexPositionColorTexture(new Vector3(outX, outY, 0), outer, new Vector2((((float)Math.Cos(angle) + 1) * 0.5f), (((float)Math.Sin(angle) - 1) * -0.5f)));
                // Inner texture coordinates shrink by the same ratio as the positions. Half-width
                // 10 and thickness 2 give a ratio of 0.2, so at angle 0 the inner u is (0.8+1)/2 =
                // 0.9. That matches x = 8 on a scale where x = 10 maps to u = 1.
                verts[i + 1] = new VertexPositionColorTexture(new Vector3(inX, inY, 0), inner, new Vector2((((float)Math.Cos(angle) * (1 - thicknessPercentWidth) + 1) * 0.5f), (((float)Math.Sin(angle) * (1 - thicknessPercentHeight) - 1) * -0.5f)));

                // Even indices are outer vertices and odd ones are inner, so each consecutive
                // triple of the strip is one triangle of the ring.
                indices[i] = (short)i;
                indices[i + 1] = (short)(i + 1);

                // we clockwise
                angle -= segmentAngle;
            }


            // Repeating vertices 0 and 1 joins the last pair back to the first, closing the ring.
            indices[(numSegments * 2)] = 0;
            indices[(numSegments * 2) + 1] = 1;

            vertexBuffer.SetData<VertexPositionColorTexture>(verts);
            indexBuffer.SetData<short>(indices);

            FinishInitialize(textureName);
        }
    }
}
