/*
 * Builds a textured quad centred on the origin, with a colour per corner, as a four-vertex
 * triangle strip. Its colours and texture orientation can then be changed by rewriting the whole
 * vertex buffer. Initialize must run first, because SetColor and FlipTexture do nothing until the
 * vertex array exists.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Graphics;

namespace ObdaRix.Render
{
    public class ShapeRectangle : Shape
    {
        private VertexPositionColorTexture[] verts;
        private short[] indices;

        public ShapeRectangle()
        {
        }

        // Well formed rectangle with white overlay
        public void Initialize(string textureName, float width, float height)
        {
            Initialize(textureName, width, height, Color.White, Color.White, Color.White, Color.White);
        }

        // Well formed rectangle with a single color tint
        public void Initialize(string textureName, float width, float height, Color color)
        {
            Initialize(textureName, width, height, color, color, color, color);
        }

        // Well formed rectangle with color for each vertex allowing for one quad's faux radial gradient
        public void Initialize(string textureName, float width, float height, Color topLeft, Color topRight, Color bottomLeft, Color bottomRight)
        {
            primitiveType = PrimitiveType.TriangleStrip;

            // A width of 4 and a height of 2 put the corners at (±2, ±1).
            float halfWidth = width * 0.5f;
            float halfHeight = height * 0.5f;

            // The buffers and the fixed index list are created on the first call only. Later calls
            // rewrite the vertices and keep the index buffer as it is.
            if (verts == null)
            {
                verts = new VertexPositionColorTexture[4];
                numVertices = verts.Length;
                vertexElementSize = VertexPositionColorTexture.VertexDeclaration.VertexStride;

                vertexBuffer = new VertexBuffer(GameCore.Game.GraphicsDevice, typeof(VertexPositionColorTexture), numVertices, BufferUsage.WriteOnly);


                // The strip order top-left, top-right, bottom-left, bottom-right yields triangles
                // (0,1,2) and (1,2,3), which together cover the quad.
                indices = new short[] { 0, 1, 2, 3 };
                numIndices = indices.Length;

                indexBuffer = new IndexBuffer(GameCore.Game.GraphicsDevice, IndexElementSize.SixteenBits, numIndices, BufferUsage.WriteOnly);
                indexBuffer.SetData<short>(indices);
            }

            // Set the verts
            verts[0] = new VertexPositionColorTexture(new Vector3(-halfWidth, halfHeight, 0), topLeft, new Vector2(0, 0));
            verts[1] = new VertexPositionColorTexture(new Vector3(halfWidth, halfHeight, 0), topRight, new Vector2(1, 0));
            verts[2] = new VertexPositionColorTexture(new Vector3(-halfWidth, -halfHeight, 0), bottomLeft, new Vector2(0, 1));
            verts[3] = new VertexPositionColorTexture(new Vector3(halfWidth, -halfHeight, 0), bottomRight, new Vector2(1, 1));

            // Positions use y up while texture v grows downward, so the top corners get v = 0. Any
            // earlier flip or SetColor is overwritten here.
            vertexBuffer.SetData<VertexPositionColorTexture>(verts);

            FinishInitialize(textureName);
        }

        // Note this only has a affect on the last initialized color
        public void SetColor(Color color)
        {
            // Colours are changed in the cached array and the whole array is uploaded again, since
            // the write-only buffer cannot be read back.
            if (verts != null && verts.Length == 4)
            {
                verts[0].Color = color;
                verts[1].Color = color;
                verts[2].Color = color;
                verts[3].Color = color;

                vertexBuffer.SetData<VertexPositionColorTexture>(verts);
            }
        }

        /// <summary>
        /// Sets each corner separately, in the same order as the last Initialize overload.
        /// </summary>
        public void SetColor(Color topLeft, Color topRight, Color bottomLeft, Color bottomRight)
        {
            if (verts != null && verts.Length == 4)
            {
                verts[0].Color = topLeft;
                verts[1].Color = topRight;
                verts[2].Color = bottomLeft;
                verts[3].Color = bottomRight;

                vertexBuffer.SetData<VertexPositionColorTexture>(verts);
            }
        }

        public void FlipTexture(bool flipHorizontal, bool flipVertical)
        {
            if (verts != null && verts.Length == 4)
            {
                // The flip flags pick which texture edge each corner gets. With only a horizontal
                // flip, h = 1, so the left corners take u = 1 and the right ones u = 0, mirroring
                // the image.
                int h = (flipHorizontal) ? 1 : 0;
                int v = (flipVertical) ? 1 : 0;

                verts[0].TextureCoordinate = new Vector2(h, v);
                verts[1].TextureCoordinate = new Vector2(1-h, v);
                verts[2].TextureCoordinate = new Vector2(h, 1-v);
                verts[3].TextureCoordinate = new Vector2(1-h, 1-v);

                vertexBuffer.SetData<VertexPositionColorTexture>(verts);
            }
        }
    }
}
