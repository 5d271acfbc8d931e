/*
 * Builds a two-vertex line-list shape from the origin to an end point, with a colour at each end.
 * The vertex and index buffers are created on the first Initialize call and reused afterwards.
 * Later calls only rewrite the vertex data before FinishInitialize runs.
 */
using ObdaRix.View;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace ObdaRix.Render {
	public class ShapeLine : Shape {
		#region Fields
		VertexPositionColor[] verts;
        short[] indices;
		#endregion
		#region Methods
		public ShapeLine() { }
		/// <summary>
		/// Creates the line
		/// </summary>
		public void Initialize(Vector3 endPoint) {
            // Both ends default to white.
            Initialize( endPoint, Color.White, Color.White );
        }
		public void Initialize(Vector3 endPoint, Color start, Color end) {
			//Setup rendering params
			primitiveType = Microsoft.Xna.Framework.Graphics.PrimitiveType.LineList;
            // Buffers are allocated only once. The index data never changes, because the two
            // vertices always keep their slots.
            if( verts == null ) {
			    verts = new VertexPositionColor[2] {
				    new VertexPositionColor( new Vector3( 0f, 0f, 0f ), start ),
				    new VertexPositionColor( endPoint, end ),
			    };
			    numVertices = verts.Length;
			    vertexElementSize = VertexPositionColor.VertexDeclaration.VertexStride;

			    //Create vertex buffer and fill it with the verts
			    vertexBuffer = new VertexBuffer(GameCore.Game.GraphicsDevice, typeof(VertexPositionColor), numVertices, BufferUsage.WriteOnly);

                //Create and fill the index buffer
                indices = new short[2] { 0, 1 };
                numIndices = indices.Length;
                indexBuffer = new IndexBuffer(GameCore.Game.GraphicsDevice, IndexElementSize.SixteenBits, numIndices, BufferUsage.WriteOnly);
                indexBuffer.SetData(indices);
            }

            // Both vertices are overwritten on every call, the first included, so re-initializing
            // moves the end point or recolours the line without creating new buffers.
            verts[0] = new VertexPositionColor( new Vector3( 0f, 0f, 0f ), start );
            verts[1] = new VertexPositionColor( endPoint, end );
            vertexBuffer.SetData(verts);
            FinishInitialize();
        }
		#endregion
	}
}
