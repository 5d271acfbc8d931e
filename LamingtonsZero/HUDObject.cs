/*
 * Base for HUD elements. It keeps the owning HUD, a depth clamped to 0..1 and a name, and gives
 * subclasses empty Reset, LoadContent, Update and Draw hooks. CompareByZ orders objects by
 * ascending depth, and ReadyToDestroy stays false unless a subclass overrides it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Lamingtons_Zero
{
    public class HUDObject
    {
        #region Comparison
        public static int CompareByZ( HUDObject a, HUDObject b )
        {
            if ( a.z < b.z )
                return -1;
            if ( a.z > b.z )
                return 1;
            return 0;
        }
        #endregion

        private HUD     hud;
        private float   z;
        private string  name;  // only used for debugging

        protected HUD HUD
        {
            get { return hud; }
        }

        public string Name
        {
            get { return name; }
        }

        public virtual bool ReadyToDestroy
        {
            get { return false; }
        }

        public HUDObject( HUD _hud, float zDepth, string _name)
        {
            hud = _hud;
            // Out-of-range depths are pinned, so 1.5 becomes 1 and -0.2 becomes 0.
            z = MathHelper.Clamp( zDepth, 0, 1 );
            name = _name;
        }

        public virtual void Reset()
        {
        }

        public virtual void LoadContent( ContentManager content )
        {
        }

        public virtual void Update( GameTime gameTime )
        {
        }

        public virtual void Draw( GameTime gameTime )
        {
        }
    }
}
