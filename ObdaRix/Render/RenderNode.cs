using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.View;

namespace ObdaRix.Render
{
    /// <summary>
    /// A pooled node of the tree the RenderManager updates and draws. FullTransform is
    /// LocalTransform, then WorldTransform, then the parent's FullTransform when RelativeToParent.
    /// </summary>
    public class RenderNode : IPoolable
    {
        /// <summary>
        /// Keys and values are the same node, as in the RenderManager.
        /// </summary>
        private Dictionary<RenderNode, RenderNode> childNodes = new Dictionary<RenderNode, RenderNode>();

        public Matrix LocalTransform { get; set; }
        public Matrix WorldTransform { get; set; }
        public Matrix FullTransform
        {
            get
            {
                Matrix full = LocalTransform * WorldTransform;
                return (RelativeToParent && Parent != null) ? full * Parent.FullTransform : full;
            }
        }
        /// <summary>
        /// Setting Parent does not add this node to the parent's ChildNodes.
        /// </summary>
        public RenderNode Parent { get; set; }
        public bool RelativeToParent { get; set; }
        public Dictionary<RenderNode, RenderNode> ChildNodes
        {
            get { return childNodes; }
        }
        public bool Is2D { get; protected set; }
        public bool UseAlphaBlending { get; set; }
        public bool AlwaysDrawFirst { get; set; }
        /// <summary>
        /// Inactive nodes and their children are not updated, but are still drawn.
        /// </summary>
        public bool IsActive { get; set; }
        public bool ReadyToDestroy { get; set; }

        public RenderNode()
        {
            LocalTransform = Matrix.Identity;
            WorldTransform = Matrix.Identity;
            IsActive = true;
        }

        public void Reset()
        {
            LocalTransform = Matrix.Identity;
            WorldTransform = Matrix.Identity;
            Parent = null;
            RelativeToParent = false;
            childNodes.Clear();
            Is2D = false;
            UseAlphaBlending = false;
            AlwaysDrawFirst = false;
            IsActive = true;
            ReadyToDestroy = false;
            OnReset();
        }

        public virtual void OnReset()
        {
        }

        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// Runs OnDestroy and hands the node back to its pool.
        /// </summary>
        public void Destroy()
        {
            OnDestroy();
            GameCore.PoolManager.Return(this);
        }

        public virtual void Update()
        {
        }

        public virtual void Draw(Camera camera)
        {
        }

        public virtual void Draw2D(Camera camera, SpriteBatch spriteBatch)
        {
        }
    }
}
