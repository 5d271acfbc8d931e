/*
 * Collects render nodes, sorts them into per-frame draw lists and draws them for each camera
 * before running post effects. Update first merges nodes queued by AddRenderNode. It then walks
 * the node tree to update active nodes and bucket the rest into always-first, opaque, alpha,
 * particle or 2D lists, sorts each list by Z, and finally destroys queued nodes. Deferring adds
 * and removals keeps the node dictionary from changing while it is enumerated. Draw renders the
 * lists from the last Update per camera viewport, 3D before 2D, inside the post-effects scene.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.View;

namespace ObdaRix.Render
{
    public class RenderManager : GameComponent
    {
        /// <summary>
        /// Sorts by ascending Z of each node's full-transform translation.
        /// </summary>
        private class AlphaSorter : IComparer<RenderNode>
        {
            public int Compare(RenderNode x, RenderNode y)
            {
                // Equal Z values, and a node compared with itself, compare as equal.
                return x.FullTransform.Translation.Z.CompareTo(y.FullTransform.Translation.Z);
            }
        }

        /// <summary>
        /// Reverses the arguments to sort by descending Z, the opposite order to AlphaSorter.
        /// </summary>
        private class OpaqueSorter : IComparer<RenderNode>
        {
            public int Compare(RenderNode x, RenderNode y)
            {
                return y.FullTransform.Translation.Z.CompareTo(x.FullTransform.Translation.Z);
            }
        }

        public Color BackgroundColor
        {
            get
            {
                return backgroundColor;
            }
            set
            {
                backgroundColor = value;
            }
        }
        public PostEffects PostEffects
        {
            get
            {
                return postEffects;
            }
        }
        public SpriteBatch SpriteBatch
        {
            get
            {
                return spriteBatch;
            }
        }

        public float MaxPointSize
        {
            get { return maxPointSize; }
        }

		/// <summary>
		/// Each dictionary maps a node to itself and serves as a set with fast duplicate checks;
		/// children are reached through ChildNodes during traversal.
		/// </summary>
		Dictionary<RenderNode, RenderNode> renderNodes = new Dictionary<RenderNode, RenderNode>();
        Dictionary<RenderNode, RenderNode> nodesToAdd = new Dictionary<RenderNode, RenderNode>();
        Dictionary<RenderNode, RenderNode> nodesToDestroy = new Dictionary<RenderNode, RenderNode>();

        private List<RenderNode> drawListAlwaysFirst = new List<RenderNode>();
        private List<RenderNode> drawListOpaque3D = new List<RenderNode>();
        private List<RenderNode> drawListAlpha3D = new List<RenderNode>();
        private List<RenderNode> drawListParticles = new List<RenderNode>();
        private List<RenderNode> drawList2D = new List<RenderNode>();
        private Color backgroundColor = Color.Black;
        /// <summary>
        /// Set while the destroy queue is flushed, so DestroyRenderNode calls made from a node's
        /// Destroy are ignored rather than changing nodesToDestroy during its enumeration.
        /// </summary>
        private bool currentlyDestroying = false;

        /// <summary>
        /// Captured once at construction and restored after the per-camera passes, before post
        /// effects draw.
        /// </summary>
        Viewport defaultViewport = GameCore.Viewport;
        private PostEffects postEffects = new PostEffects();
        private AlphaSorter alphaSort = new AlphaSorter();
        private OpaqueSorter opaqueSort = new OpaqueSorter();
        private float maxPointSize = 1.0f;
        private SpriteBatch spriteBatch;

        public RenderManager()
            : base(GameCore.Game)
        {
            spriteBatch = new SpriteBatch(GameCore.Game.GraphicsDevice);
            postEffects.Initialize();
        }

        public void LoadContent()
        {
            postEffects.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            // Nodes added since the last frame join first, so they are updated and drawn this
            // frame.
            UpdateNodesToAdd();
            drawListAlwaysFirst.Clear();
            drawListOpaque3D.Clear();
            drawListAlpha3D.Clear();
            drawListParticles.Clear();
            drawList2D.Clear();
            // Draw lists are rebuilt from scratch every frame; the traversal queues nodes flagged
            // ReadyToDestroy instead of removing them, since renderNodes is being enumerated.
            UpdateRenderNodeList(renderNodes, false, true);
            drawListAlwaysFirst.Sort(opaqueSort);
            drawListOpaque3D.Sort(opaqueSort);
            drawListAlpha3D.Sort(alphaSort);
            drawListParticles.Sort(alphaSort);
            drawList2D.Sort(alphaSort);
            // Flushed after the lists are built; nodes flagged ready to destroy were already left
            // out of them.
            UpdateNodesToDestroy();
            base.Update(gameTime);
        }

        void UpdateRenderNodeList(Dictionary<RenderNode, RenderNode> nodes, bool checkForDestroyOnly, bool parentIsActive)
        {
            foreach (RenderNode node in nodes.Keys)
            {
                if (!checkForDestroyOnly)
                {
                    // IsActive only gates Update, and an inactive parent stops updates for its
                    // whole subtree; inactive nodes are still placed in draw lists.
                    bool childrenParentIsActive = parentIsActive && node.IsActive;
                    if (childrenParentIsActive)
                    {
                        node.Update();
                    }
                    // Checks run in priority order, so a particle effect never lands in the 2D or
                    // alpha lists, and an always-first node ignores Is2D and UseAlphaBlending.
                    if (node.ReadyToDestroy)
                    {
                        DestroyRenderNode(node);
                    }
                    else if (node is ParticleEffect)
                    {
                        drawListParticles.Add(node);
                    }
                    else if (node.AlwaysDrawFirst)
                    {
                        drawListAlwaysFirst.Add(node);
                    }
                    else if(node.Is2D)
                    {
                        drawList2D.Add(node);
                    }
                    else if(node.UseAlphaBlending)
                    {
                        drawListAlpha3D.Add(node);
                    }
                    else
                    {
                        drawListOpaque3D.Add(node);
                    }
                    if (node.ChildNodes.Count > 0)
                    {
                        // Children inherit the combined active flag and are bucketed into the same
                        // lists, where they are sorted together with top-level nodes.
                        UpdateRenderNodeList(node.ChildNodes, checkForDestroyOnly, childrenParentIsActive);
                    }
                }
                else // checkForDestroyOnly
                {
                    if (node.ChildNodes.Count > 0)
                    {
                        UpdateRenderNodeList(node.ChildNodes, true, false);
                    }
                    if (node.ReadyToDestroy)
                    {
                        DestroyRenderNode(node);
                    }
                }
            }
        }

        void UpdateNodesToAdd()
        {
            if (nodesToAdd.Count > 0)
            {
                foreach (RenderNode item in nodesToAdd.Keys)
                {
                    // Skips nodes already registered, so adding a node again in a later frame does
                    // not make Dictionary.Add throw.
                    if (renderNodes.ContainsKey(item) == false)
                    {
                        renderNodes.Add(item, item);
                    }
                }
                nodesToAdd.Clear();
            }
        }

        void UpdateNodesToDestroy()
        {
            if (nodesToDestroy.Count > 0)
            {
                currentlyDestroying = true;
                foreach (RenderNode item in nodesToDestroy.Keys)
                {
                    // Removing a key that renderNodes does not hold leaves it unchanged; Destroy
                    // is still called.
                    renderNodes.Remove(item);
                    item.Destroy();
                }
                nodesToDestroy.Clear();
                currentlyDestroying = false;
            }
        }

        public void Draw(GameTime gameTime)
        {
            GraphicsDevice graphDevice = GameCore.Game.GraphicsDevice;
            // Begun before clearing and the camera passes; DrawPostEffects finishes the scene
            // after them.
            postEffects.BeginScene();
            graphDevice.Clear(backgroundColor);

            foreach (Camera camera in GameCore.ViewManager.Cameras)
            {
                graphDevice.Viewport = camera.Viewport;
                // Each camera clears its own viewport, then draws 2D over its 3D.
                graphDevice.Clear(backgroundColor);
                Draw3D(camera);
                Draw2D(camera);
            }
            graphDevice.Viewport = defaultViewport;
            DrawPostEffects();
            // Unbinds whatever vertex buffer the last node left on the device.
            GameCore.Game.GraphicsDevice.SetVertexBuffer(null);
        }

        /// <summary>
        /// State changes are cumulative: opaque lists draw with depth writes and no blending, alpha
        /// adds blending (textured shapes alpha-test themselves), and particles then stop depth
        /// writes and set their own blending.
        /// </summary>
        private void Draw3D(Camera camera)
        {
            // Always-first nodes draw before the opaque list under the same depth, blend and cull
            // state.
            SetRenderState3D();
            //Render all the beginning things.
            foreach (RenderNode node in drawListAlwaysFirst)
            {
                node.Draw(camera);
            }
            //Render all the oqaque stuff.
            foreach (RenderNode node in drawListOpaque3D)
            {
                node.Draw(camera);
            }
            ModifyRenderStateForAlpha3D();
            //Render all the alpha stuff.
            foreach (RenderNode node in drawListAlpha3D)
            {
                node.Draw(camera);
            }
            ModifyRenderStateForParticleEffects();
            //Render the particles one by one.
            foreach (RenderNode node in drawListParticles)
            {
                node.Draw(camera);
            }
        }

        private void Draw2D(Camera camera)
        {
            if (drawList2D.Count > 0)
            {
                // BackToFront makes SpriteBatch order sprites by the layer depth each node passes,
                // which takes precedence over the list's Z order.
                spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);
                foreach (RenderNode node in drawList2D)
                {
                    node.Draw2D(camera, spriteBatch);
                }
                spriteBatch.End();
            }
        }

        private void DrawPostEffects()
        {
            SetRenderStatePostEffects();
            postEffects.Draw();
        }

        private void DrawRenderNodeList(List<RenderNode> renderList, Camera camera)
        {
            foreach (RenderNode node in renderList)
            {
                node.Draw(camera);
            }
        }

        public void AddRenderNode(RenderNode renderNode)
        {
            // Null is ignored; a node queued twice before the next Update is queued once.
            if (renderNode == null)
            {
                return;
            }
            if (nodesToAdd.ContainsKey(renderNode) == false)
            {
                nodesToAdd.Add(renderNode, renderNode);
            }
        }

        public void DestroyRenderNode(RenderNode renderNode)
        {
            // Queues a node at most once per flush and flags it at once, so the next traversal
            // leaves it out of the draw lists; calls made during a flush are dropped.
            if ((renderNode != null) && (!currentlyDestroying) && (nodesToDestroy.ContainsKey(renderNode) == false))
            {
                renderNode.ReadyToDestroy = true;
                nodesToDestroy.Add(renderNode, renderNode);
            }
        }

        public void DestroyAllRenderNodes()
        {
            // Only queues, so renderNodes is not modified during this loop; the flush right after
            // destroys the nodes now instead of at the next Update. Nodes still waiting in
            // nodesToAdd are not affected.
            foreach (RenderNode node in renderNodes.Keys)
            {
                DestroyRenderNode(node);
            }
            UpdateNodesToDestroy();
        }

        protected void SetRenderState3D()
		{
			GraphicsDevice graphDevice = GameCore.Game.GraphicsDevice;
			graphDevice.DepthStencilState = DepthStencilState.Default;
			graphDevice.SamplerStates[0] = SamplerState.LinearWrap;
            graphDevice.BlendState = BlendState.Opaque;
            graphDevice.RasterizerState = RasterizerState.CullCounterClockwise;
        }

        protected void ModifyRenderStateForAlpha3D()
        {
            GraphicsDevice graphDevice = GameCore.Game.GraphicsDevice;
            graphDevice.BlendState = BlendState.NonPremultiplied;
        }

        protected void ModifyRenderStateForParticleEffects()
        {
            GraphicsDevice graphDevice = GameCore.Game.GraphicsDevice;
            // Only the depth state changes: particles test against depth but do not write it, and
            // the blend state stays as set for the alpha pass.
            graphDevice.DepthStencilState = DepthStencilState.DepthRead;
        }

        protected void SetRenderStatePostEffects()
        {
            GraphicsDevice graphDevice = GameCore.Game.GraphicsDevice;
            // Depth testing is off for the post-effects pass.
            graphDevice.DepthStencilState = DepthStencilState.None;
            graphDevice.SamplerStates[0] = SamplerState.LinearWrap;
            graphDevice.BlendState = BlendState.Opaque;
            graphDevice.RasterizerState = RasterizerState.CullCounterClockwise;
        }
    }
}
