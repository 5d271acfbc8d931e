/*
 * Builds a filled ellipse as an indexed triangle list. One centre vertex plus numSegments rim
 * vertices go into a vertex buffer, and three indices per segment go into an index buffer.
 * Initialize can be called again: the buffers are reallocated only when the segment count changes
 * and are otherwise rewritten in place.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Graphics;

namespace ObdaRix.Render
{
    /// <summary>
    /// Filled ellipse drawn as a fan of triangles: a center vertex, then the rim clockwise from the
    /// top.
    /// </summary>
    public class ShapeEllipse : Shape
    {
        private const int DEFAULT_SEGMENT_NUM = 64;

        private VertexPositionColorTexture[] verts;
        private short[] indices;
        private int numSegments = DEFAULT_SEGMENT_NUM;

        public int NumSegments { get { return numSegments; } }

        public ShapeEllipse()
        {
        }

        public void Initialize(string textureName, float halfWidth, float halfHeight)
        {
            Initialize(textureName, halfWidth, halfHeight, Color.White, Color.White, DEFAULT_SEGMENT_NUM);
        }

        public void Initialize(string textureName, float halfWidth, float halfHeight, Color inner, Color outer)
        {
            Initialize(textureName, halfWidth, halfHeight, inner, outer, DEFAULT_SEGMENT_NUM);
        }

        public void Initialize(string textureName, float halfWidth, float halfHeight, Color inner, Color outer, int _numSegments)
        {
            // Fewer than three segments cannot enclose an area, so the count is raised to 3. The
            // indices are 16-bit, so the vertex count must fit in a short.
            numSegments = Math.Max(3, _numSegments);
            primitiveType = PrimitiveType.TriangleList;

            float fHalfWidth = Math.Max(0, halfWidth);
            float fHalfHeight = Math.Max(0, halfHeight);

            float angle = MathHelper.PiOver2;
            float segmentAngle = MathHelper.TwoPi / numSegments;

            // The old buffers are disposed before new ones are made, so resizing does not leave
            // them allocated.
            if (verts == null || verts.Length != (numSegments + 1))
            {
                verts = new VertexPositionColorTexture[numSegments + 1];
                numVertices = verts.Length;
                vertexElementSize = VertexPositionColorTexture.VertexDeclaration.VertexStride;

                vertexBuffer?.Dispose();
                vertexBuffer = new VertexBuffer(GameCore.Game.GraphicsDevice, typeof(VertexPositionColorTexture), numVertices, BufferUsage.WriteOnly);

                // One triangle per segment: the center and two neighbouring rim vertices.
                indices = new short[numSegments * 3];
                numIndices = indices.Length;

                indexBuffer?.Dispose();
                indexBuffer = new IndexBuffer(GameCore.Game.GraphicsDevice, IndexElementSize.SixteenBits, numIndices, BufferUsage.WriteOnly);
            }

            
            // The centre vertex maps to the middle of the texture.
            verts[0] = new VertexPositionColorTexture(new Vector3(0, 0, 0), inner, new Vector2(0.5f, 0.5f));


            for (int i = 1; i < verts.Length; i++)
            {
                // Rim vertex i sits at 90° minus (i-1) steps. With 4 segments the rim vertices
                // fall at the top, right, bottom and left, and the indices form (0,1,2), (0,2,3),
                // (0,3,4) and (0,4,1).
                float x = (float)Math.Cos(angle) * fHalfWidth;
                float y = (float)Math.Sin(angle) * fHalfHeight;

                // Texture u = (cos+1)/2 and v = (1-sin)/2 turn the upward y into a downward v, so
                // the top rim point maps to (0.5, 0).
                verts[i] = new VertexPositionColorTexture(new Vector3(x,y,0), outer, new Vector2((((float)Math.Cos(angle)+1) * 0.5f), (((float)Math.Sin(angle)-1) * -0.5f)));
                indices[(i - 1) * 3] = 0;
                indices[(i - 1) * 3 + 1] = (short)i;
                // The last triangle closes the fan on the first rim vertex.
                indices[(i - 1) * 3 + 2] = (short)(i % numSegments + 1);

                // we clockwise
                angle -= segmentAngle;
            }

            vertexBuffer.SetData<VertexPositionColorTexture>(verts);
            indexBuffer.SetData<short>(indices);

            FinishInitialize(textureName);
        }
    }
}
