using ObdaRix.View;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace ObdaRix.Render {
    /// <summary>
    /// Unit cube drawn around the camera with a cube map; it is drawn first with depth writes off
    /// so every other node covers it.
    /// </summary>
    public class SkyBox : RenderNode {
        #region Fields
        private const int NUM_VERTICES = 8;
        /// <summary>
        /// Six faces of two triangles each, three indices per triangle: 6 * 2 * 3 = 36.
        /// </summary>
        private const int NUM_INDICES = 36;

        VertexDeclaration vertexDeclaration;
        VertexBuffer vertexBuffer;
        protected IndexBuffer indexBuffer;
        Effect effect;
        TextureCube texture;
        #endregion
        #region Methods
        public TextureCube Texture {
            get { return texture; }
            set { texture = value; }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public SkyBox() { 
            Reset();
        }
		/// <summary>
		/// Clears the effect and texture but keeps the buffers; Initialize loads the effect again
		/// without rebuilding them.
		/// </summary>
		public override void OnReset() {
			effect = null;
			texture = null;
			AlwaysDrawFirst = true;
		}
        public void Initialize(string textureName) {
            // Set again here because OnReset is not the only path into Initialize.
            AlwaysDrawFirst = true;
            //Load effect
            effect = GameCore.Game.Content.Load<Effect>( "effects/skybox" );

            // Geometry is created once; later calls only swap the texture.
            if( vertexBuffer == null ) {
                vertexDeclaration = new VertexDeclaration( VertexPosition.VertexElements );

                //Create the vertices
                VertexPosition[] vertices = new VertexPosition[NUM_VERTICES] {
			        new VertexPosition( new Vector3(-1, -1, -1) ),
			        new VertexPosition( new Vector3(+1, -1, -1) ),
			        new VertexPosition( new Vector3(-1, +1, -1) ),
			        new VertexPosition( new Vector3(+1, +1, -1) ),
			        new VertexPosition( new Vector3(-1, -1, +1) ),
			        new VertexPosition( new Vector3(+1, -1, +1) ),
			        new VertexPosition( new Vector3(-1, +1, +1) ),
			        new VertexPosition( new Vector3(+1, +1, +1) ),
		        };

                //Create the vertex buffer, put the vertices in it
                vertexBuffer = new VertexBuffer( GameCore.Game.GraphicsDevice, vertexDeclaration, NUM_VERTICES, BufferUsage.WriteOnly );
                vertexBuffer.SetData( vertices );

                //Create the indices
                short[] indices = new short[NUM_INDICES] {
			        0, 2, 3, 0, 3, 1,
			        1, 3, 7, 1, 7, 5,
			        4, 7, 6, 4, 5, 7,
			        4, 6, 2, 4, 2, 0,
			        2, 6, 7, 2, 7, 3,
			        0, 5, 4, 0, 1, 5
		        };
		        //Create the index buffer, put the indices in it
                indexBuffer = new IndexBuffer( GameCore.Game.GraphicsDevice, IndexElementSize.SixteenBits, NUM_INDICES, BufferUsage.WriteOnly );
		        indexBuffer.SetData( indices );
            }

            //Load texture
            if( textureName != null ) {
                texture = GameCore.Game.Content.Load<TextureCube>( textureName );
            }
        }

        /// <summary>
        /// Draws the skybox
        /// </summary>
        public override void Draw( Camera camera ) {
            //Cache the graphics device
            GraphicsDevice device = GameCore.Game.GraphicsDevice;

            //Set render states
            device.DepthStencilState = DepthStencilState.DepthRead;
		    
            //Setup buffers
            device.SetVertexBuffer(vertexBuffer);
            device.Indices = indexBuffer;

            //Set parameters and textures as relevant
            effect.CurrentTechnique = effect.Techniques["SkyBox"];
            // Translating by the camera position keeps the cube centred on the viewer, so the sky
            // never gets closer as the camera moves.
            effect.Parameters["xWorldViewProjection"].SetValue( Matrix.CreateTranslation( camera.Position ) * camera.View * camera.Projection );
            effect.Parameters["xCubeTexture"].SetValue( texture );

            //Begin drawing
                //Loop through passes
                foreach(EffectPass pass in effect.CurrentTechnique.Passes) {
                    pass.Apply();

                        //Shape-specific drawing
                        device.DrawIndexedPrimitives( PrimitiveType.TriangleList, 0, 0, NUM_VERTICES, 0, 12 );
                }

            //Restore render states
            device.DepthStencilState = DepthStencilState.Default;
        }
        #endregion

		public delegate void DelegateSetEffectParams( Effect effect, CustomRectangle shape, Camera camera );
	}
}
