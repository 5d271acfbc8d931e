using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ObdaRix.World
{
    /// <summary>
    /// Holds the objects of the current world ("default"). While the world is active it updates
    /// them, refreshes their bounds and render transforms, tests collisions between collidable
    /// objects and destroys the ones flagged ReadyToDestroy.
    /// </summary>
    public class WorldManager : GameComponent
    {
        /// <summary>
        /// Objects added during an update are appended and so are updated later in the same pass;
        /// removal happens only after the pass.
        /// </summary>
        private List<WorldObject> worldObjects = new List<WorldObject>();
        private string currentWorldName = "default";
        private bool isCurrentWorldActive = true;
        private WorldObject localPlayer;

        public string CurrentWorldName
        {
            get { return currentWorldName; }
        }
        /// <summary>
        /// While false, objects are neither updated nor destroyed; their render nodes are still drawn.
        /// </summary>
        public bool IsCurrentWorldActive
        {
            get { return isCurrentWorldActive; }
            set { isCurrentWorldActive = value; }
        }
        public WorldObject LocalPlayer
        {
            get { return localPlayer; }
        }
        /// <summary>
        /// Supplied by the game: returns an initialised local player for CreateLocalPlayer.
        /// </summary>
        public Func<WorldObject> LocalPlayerFactory { get; set; }

        public WorldManager()
            : base(GameCore.Game)
        {
        }

        public void AddWorldObject(WorldObject worldObject)
        {
            worldObjects.Add(worldObject);
        }

        public void CreateLocalPlayer()
        {
            localPlayer = LocalPlayerFactory();
            AddWorldObject(localPlayer);
        }

        /// <summary>
        /// Destroys every object at once, including the local player and anything flagged while
        /// the clear runs. Calling it on an empty world does nothing.
        /// </summary>
        public void ClearWorld()
        {
            while (worldObjects.Count > 0)
            {
                WorldObject worldObject = worldObjects[worldObjects.Count - 1];
                worldObjects.RemoveAt(worldObjects.Count - 1);
                worldObject.Destroy();
            }
            localPlayer = null;
        }

        /// <summary>
        /// A new list each call, so callers may keep iterating it while collisions change the world.
        /// </summary>
        public List<WorldObject> GetCollidableObjects()
        {
            List<WorldObject> collidables = new List<WorldObject>();
            foreach (WorldObject worldObject in worldObjects)
            {
                if (worldObject.IsCollidable && !worldObject.ReadyToDestroy)
                {
                    collidables.Add(worldObject);
                }
            }
            return collidables;
        }

        public override void Update(GameTime gameTime)
        {
            if (isCurrentWorldActive)
            {
                // Indexed, because updates may add objects to the end of the list.
                for (int i = 0; i < worldObjects.Count; i++)
                {
                    worldObjects[i].Update(gameTime);
                    worldObjects[i].UpdateBounds(gameTime);
                }
                // Transforms are pushed after all updates, so objects moved by others are current too.
                for (int i = 0; i < worldObjects.Count; i++)
                {
                    worldObjects[i].UpdateRenderNode();
                }
                UpdateCollisions();
                DestroyFlaggedObjects();
            }
            base.Update(gameTime);
        }

        private void UpdateCollisions()
        {
            List<WorldObject> collidables = GetCollidableObjects();
            for (int i = 0; i < collidables.Count; i++)
            {
                for (int j = i + 1; j < collidables.Count; j++)
                {
                    if (collidables[i].Intersects(collidables[j].Collider))
                    {
                        collidables[i].OnCollision(collidables[j], null);
                        collidables[j].OnCollision(collidables[i], null);
                    }
                }
            }
        }

        /// <summary>
        /// Repeats until nothing is flagged, since OnDestroy may flag further objects.
        /// </summary>
        private void DestroyFlaggedObjects()
        {
            int index;
            while ((index = worldObjects.FindIndex(IsReadyToDestroy)) >= 0)
            {
                WorldObject worldObject = worldObjects[index];
                worldObjects.RemoveAt(index);
                if (worldObject == localPlayer)
                {
                    localPlayer = null;
                }
                worldObject.Destroy();
            }
        }

        private static bool IsReadyToDestroy(WorldObject worldObject)
        {
            return worldObject.ReadyToDestroy;
        }
    }
}
