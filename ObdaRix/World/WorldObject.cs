using System;
using Microsoft.Xna.Framework;
using ObdaRix.Render;

namespace ObdaRix.World
{
    /// <summary>
    /// A pooled object that lives in the WorldManager: it is updated each frame, may collide, and
    /// drives the world transform of its render node.
    /// </summary>
    public class WorldObject : IPoolable
    {
        private RenderNode renderNode;

        public Vector3 WorldTranslation { get; set; }
        public Quaternion WorldRotation { get; set; }
        public float WorldScale { get; set; }
        public bool IsCollidable { get; set; }
        /// <summary>
        /// Owned by this object; it goes back to the pool when the object is destroyed.
        /// </summary>
        public Collider Collider { get; set; }
        /// <summary>
        /// The WorldManager destroys flagged objects at the end of its update.
        /// </summary>
        public bool ReadyToDestroy { get; set; }
        public RenderNode RenderNode
        {
            get { return renderNode; }
        }

        /// <summary>
        /// Raised with this object as sender just before OnDestroy. Subscribers are cleared on
        /// reset, so a pooled object never carries handlers from its last use.
        /// </summary>
        public event EventHandler AboutToDestroy;

        public WorldObject()
        {
            WorldRotation = Quaternion.Identity;
            WorldScale = 1.0f;
        }

        public void Reset()
        {
            ReadyToDestroy = false;
            IsCollidable = false;
            Collider = null;
            renderNode = null;
            WorldTranslation = Vector3.Zero;
            WorldRotation = Quaternion.Identity;
            WorldScale = 1.0f;
            AboutToDestroy = null;
            OnReset();
        }

        public virtual void OnReset()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public virtual void UpdateBounds(GameTime gameTime)
        {
        }

        public virtual void OnCollision(WorldObject collidingObject, string hitCue)
        {
        }

        public bool Intersects(Collider other)
        {
            return (Collider != null) && Collider.Intersects(other);
        }

        /// <summary>
        /// Registers the node with the RenderManager and flags any previous node for destruction.
        /// </summary>
        public void SetRenderNode(RenderNode node)
        {
            if (renderNode != null)
            {
                renderNode.ReadyToDestroy = true;
            }
            renderNode = node;
            UpdateRenderNode();
            GameCore.RenderManager.AddRenderNode(node);
        }

        /// <summary>
        /// Copies scale, rotation and translation into the render node's world transform.
        /// </summary>
        internal void UpdateRenderNode()
        {
            if (renderNode != null)
            {
                renderNode.WorldTransform = Matrix.CreateScale(WorldScale) * Matrix.CreateFromQuaternion(WorldRotation) * Matrix.CreateTranslation(WorldTranslation);
            }
        }

        /// <summary>
        /// Leaves the world: AboutToDestroy, OnDestroy, then the node is flagged and the collider and
        /// this object go back to their pools.
        /// </summary>
        internal void Destroy()
        {
            if (AboutToDestroy != null)
            {
                AboutToDestroy(this, EventArgs.Empty);
            }
            OnDestroy();
            if (renderNode != null)
            {
                renderNode.ReadyToDestroy = true;
            }
            GameCore.PoolManager.Return(Collider);
            Collider = null;
            GameCore.PoolManager.Return(this);
        }
    }
}
