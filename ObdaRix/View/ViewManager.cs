using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ObdaRix.View
{
    /// <summary>
    /// Holds the cameras the RenderManager draws with and updates them every frame.
    /// </summary>
    public class ViewManager : GameComponent
    {
        private List<Camera> cameras = new List<Camera>();

        /// <summary>
        /// The single game camera; setting it replaces the cameras, null leaves none.
        /// </summary>
        public Camera Camera1
        {
            get { return (cameras.Count > 0) ? cameras[0] : null; }
            set
            {
                cameras.Clear();
                if (value != null)
                {
                    cameras.Add(value);
                }
            }
        }
        public IEnumerable<Camera> Cameras
        {
            get { return cameras; }
        }

        public ViewManager()
            : base(GameCore.Game)
        {
        }

        public override void Update(GameTime gameTime)
        {
            foreach (Camera camera in cameras)
            {
                camera.Update(gameTime);
            }
            base.Update(gameTime);
        }
    }
}
