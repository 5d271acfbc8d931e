/*
 * Orbiting camera that keeps a fixed distance from a target object. The overridden UpdateView
 * always puts the position at the target minus forward times distance, so orientation and distance
 * alone decide where the camera sits. Update reapplies this every frame, so the camera follows a
 * moving target.
 */
using System;
using Microsoft.Xna.Framework;
using ObdaRix.Helper;
using ObdaRix.World;

namespace ObdaRix.View
{
    public class LookAtCamera : Camera
    {
        private WorldObject target;
        private float distance;

        public override Camera.CameraType Type { get { return Camera.CameraType.LookAt; } }

        public float Distance
        {
            get { return distance; }
            set 
            {
                distance = Math.Max(0, value);
                UpdateView();
            }
        }
        public Vector3 TargetPos
        {
            // Without a target, the camera orbits the world origin.
            get { return (target != null) ? target.WorldTranslation : Vector3.Zero; }
        }
        public WorldObject Target
        {
            get { return target; }
            set 
            { 
                target = value;
                UpdateView();
            }
        }

        /// <summary>
        /// The default placement is one unit along Vector3.Backward, which sets the starting
        /// distance to the target.
        /// </summary>
        public LookAtCamera(Camera.ViewportLocation _viewportLocation, WorldObject _target)
            : this(_viewportLocation, Vector3.Backward, Vector3.Up, _target)
        { }

        public LookAtCamera(Camera.ViewportLocation _viewportLocation, Vector3 _position, Vector3 _up, WorldObject _target)
            : base(_viewportLocation)
        {
            target = _target;
            position = _position;
            // Distance and forward come from the given position, so the orbit starts exactly where
            // the caller placed the camera.
            distance = (TargetPos - _position).Length();
            forward = (TargetPos - _position).GetNormalized();

            SetView(_position, _up, forward);
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            UpdateView();
        }
        
        protected override void UpdateView()
        {
            // For example, a target at the origin, forward (0,0,-1) and distance 10 put the camera
            // at (0,0,10). A position set elsewhere is overwritten here.
            position = TargetPos - forward * distance;
            base.UpdateView();
        }

        public void RotateAroundTarget(float yawDelta, float pitchDelta, float rollDelta)
        {
            currentYaw += yawDelta;
            currentPitch += pitchDelta;
            currentRoll += rollDelta;

            Quaternion rot = Quaternion.CreateFromAxisAngle(up, yawDelta) *
                Quaternion.CreateFromAxisAngle(right, pitchDelta) *
                Quaternion.CreateFromAxisAngle(forward, rollDelta);

            up = Vector3.Transform(up, rot).GetNormalized();
            // Turning forward swings the camera around the target once UpdateView repositions it.
            forward = Vector3.Transform(forward, rot).GetNormalized();

            right = Vector3.Cross(forward, up);

            UpdateView();
        }
    }
}
