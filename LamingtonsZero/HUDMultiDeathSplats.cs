using System;
using System.Linq;
using Microsoft.Xna.Framework;
using ObdaRix;
using ObdaRix.Helper;

namespace Lamingtons_Zero
{
    /// <summary>
    /// An explosion delayed controller to spawn many splats
    /// </summary>
    class HUDMultiDeathSplats : HUDObject
    {
        /// <summary>
        /// Should this splat be destroyed?
        /// </summary>
        public override bool ReadyToDestroy
        {
            get
            {
                // The object is destroyed once the full duration has run out, no matter how many
                // splats have spawned.
                return timeRemaining <= 0;
            }
        }

        /// <summary>
        /// Our explosion position
        /// </summary>
        private Vector2 position;

        /// <summary>
        /// Amount of time remaining (official duration) of the explosion
        /// </summary>
        private float timeRemaining;

        /// <summary>
        /// Time to the next delayed spawn
        /// </summary>
        private float timeToNextSpawn;

        /// <summary>
        /// Intensity of splats
        /// </summary>
        float initialSize;
        
        /// <summary>
        /// Radius to randomly pick spawns from
        /// </summary>
        float spawnRadius;

        /// <summary>
        /// Time between spawns (seconds)
        /// </summary>
        float spawnRate;
        
        /// <summary>
        /// Duration of the around multi-spawn (seconds)
        /// </summary>
        float duration;
        
        /// <summary>
        /// Constructor, accepts XNA world space position
        /// </summary>
        public HUDMultiDeathSplats(HUD hud, float zDepth, string _name, Vector3 _position, float _initialSize, float _spawnRadius, float _duration, float _rate)
            : base(hud, zDepth, _name)
        {
            // The world position is projected into screen pixels so that the splats land over the
            // thing that exploded.
            position = GameCore.Viewport.Project(_position, GameCore.Camera.Projection, GameCore.Camera.View, Matrix.Identity).ToVector2();

            // set up size and spawn radius for this location
            Vector3 farPoint = new Vector3(_initialSize, 0, 0);
            Vector2 farPointScreen = GameCore.Viewport.Project(farPoint, GameCore.Camera.Projection, GameCore.Camera.View, Matrix.Identity).ToVector2();
            // The world-space size is converted to pixels by projecting a point that distance
            // along X from the origin. The X offset of the screen centre, measured from the
            // title-safe area, is then removed. This assumes the origin projects to that centre.
            initialSize = farPointScreen.X - GameCore.TitleSafeArea.X - GameCore.TitleSafeArea.Width * 0.5f; // don't forget to adjust X for title safe area

            farPoint = new Vector3(_spawnRadius, 0, 0);
            farPointScreen = GameCore.Viewport.Project(farPoint, GameCore.Camera.Projection, GameCore.Camera.View, Matrix.Identity).ToVector2();
            spawnRadius = farPointScreen.X - GameCore.TitleSafeArea.X - GameCore.TitleSafeArea.Width * 0.5f; // don't forget to adjust X for title safe area

            duration = _duration;
            // The rate is given in spawns per second and stored as seconds between spawns. For
            // example, a rate of 20 gives 0.05 s. A rate of zero gives infinity, which means only
            // the first splat spawns.
            spawnRate = 1.0f / _rate;

            Reset();
        }

        /// <summary>
        /// Reset time remaining
        /// </summary>
        public override void Reset()
        {
            timeRemaining = duration;
            // Starting at zero makes the first splat spawn on the first update.
            timeToNextSpawn = 0.0f;
        }

        /// <summary>
        /// Update logic, duration and delay tracking
        /// </summary>
        public override void Update( GameTime gameTime )
        {
            timeRemaining -= gameTime.GetElapsedSeconds();
            timeToNextSpawn -= gameTime.GetElapsedSeconds();

            if ( timeToNextSpawn <= 0.0f )
            {
                // random angle and distance times the base radius of the spread to get actual offset
                float angle = (float) (GameCore.Random.NextDouble() * MathHelper.TwoPi);
                float distance = (float) GameCore.Random.NextDouble() * spawnRadius;

                Vector2 middle = position + new Vector2(distance * (float) Math.Cos(angle), distance * (float) Math.Sin(angle));

                HUD.DoDeathSplat(middle, Vector2.Zero, initialSize);

                // The interval is added rather than assigned so that leftover time carries over.
                // At most one splat spawns per frame, so a long frame falls behind and catches up
                // over later frames.
                timeToNextSpawn += spawnRate;
            }
        }
    }
}
