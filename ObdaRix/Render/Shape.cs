using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.View;

namespace ObdaRix.Render
{
    /// <summary>
    /// Base of the shapes: subclasses fill the vertex and index buffers, and the shape draws them
    /// with its texture and vertex colours at FullTransform.
    /// </summary>
    public class Shape : RenderNode
    {
        private static BasicEffect basicEffect;
        /// <summary>
        /// Textured shapes drop fully transparent pixels, as XNA's alpha test did, so their empty
        /// corners do not write depth over what is drawn after them.
        /// </summary>
        private static AlphaTestEffect alphaTestEffect;

        protected PrimitiveType primitiveType;
        protected int numVertices;
        protected int vertexElementSize;
        protected VertexBuffer vertexBuffer;
        protected int numIndices;
        protected IndexBuffer indexBuffer;

        public Texture2D Texture { get; set; }

        public Shape()
        {
        }

        /// <summary>
        /// A null name clears the texture; callers then assign Texture themselves.
        /// </summary>
        protected void FinishInitialize(string textureName)
        {
            Texture = null;
            if (textureName != null)
            {
                SetTexture(textureName);
            }
        }

        protected void FinishInitialize()
        {
            FinishInitialize(null);
        }

        public void SetTexture(string contentName)
        {
            Texture = GameCore.Game.Content.Load<Texture2D>(contentName);
        }

        public override void Draw(Camera camera)
        {
            if (basicEffect == null)
            {
                basicEffect = new BasicEffect(GameCore.Game.GraphicsDevice);
                basicEffect.VertexColorEnabled = true;
                alphaTestEffect = new AlphaTestEffect(GameCore.Game.GraphicsDevice);
                alphaTestEffect.VertexColorEnabled = true;
                alphaTestEffect.AlphaFunction = CompareFunction.Greater;
                alphaTestEffect.ReferenceAlpha = 0;
            }
            if (Texture != null)
            {
                alphaTestEffect.World = FullTransform;
                alphaTestEffect.View = camera.View;
                alphaTestEffect.Projection = camera.Projection;
                alphaTestEffect.Texture = Texture;
                DrawShape(alphaTestEffect);
            }
            else
            {
                basicEffect.World = FullTransform;
                basicEffect.View = camera.View;
                basicEffect.Projection = camera.Projection;
                DrawShape(basicEffect);
            }
        }

        /// <summary>
        /// Draws the buffers once per pass of the effect's current technique.
        /// </summary>
        protected void DrawShape(Effect effect)
        {
            GraphicsDevice device = GameCore.Game.GraphicsDevice;
            device.SetVertexBuffer(vertexBuffer);
            device.Indices = indexBuffer;
            int primitiveCount = (primitiveType == PrimitiveType.TriangleStrip) ? numIndices - 2 :
                (primitiveType == PrimitiveType.LineList) ? numIndices / 2 : numIndices / 3;
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                device.DrawIndexedPrimitives(primitiveType, 0, 0, primitiveCount);
            }
        }
    }
}
