using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using ObdaRix;

namespace Lamingtons_Zero
{
    /// <summary>
    /// Holds the HUD objects: loads each one as it is added, updates them, drops the expired ones
    /// and draws them in z order.
    /// </summary>
    public class BaseHUD
    {
        private List<HUDObject> hudObjects = new List<HUDObject>();

        protected GameManager GameManager
        {
            get { return MyGameCore.GameManager; }
        }

        public void AddHUDObject( HUDObject hudObject )
        {
            hudObject.LoadContent( GameCore.Game.Content );
            hudObjects.Add( hudObject );
        }

        public virtual void Reset()
        {
            hudObjects.Clear();
        }

        public void Update( GameTime gameTime )
        {
            // Indexed, because objects may add others while they update (multi death splats).
            for ( int i = 0; i < hudObjects.Count; i++ )
            {
                hudObjects[i].Update( gameTime );
            }
            hudObjects.RemoveAll( hudObject => hudObject.ReadyToDestroy );
        }

        public void Draw( GameTime gameTime )
        {
            // OrderBy is stable, so objects of equal depth keep the order they were added in.
            foreach ( HUDObject hudObject in hudObjects.OrderBy( hudObject => hudObject, Comparer<HUDObject>.Create( HUDObject.CompareByZ ) ) )
            {
                hudObject.Draw( gameTime );
            }
        }
    }
}
