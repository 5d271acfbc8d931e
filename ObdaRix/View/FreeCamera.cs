/*
 * Free-flying camera whose rotations have no limits. It turns about its own current up, right and
 * forward axes, so it can reach any orientation. The running yaw, pitch and roll totals are
 * updated alongside, and each change rebuilds the view.
 */
using System;
using Microsoft.Xna.Framework;
using ObdaRix.Helper;
using ObdaRix.World;

namespace ObdaRix.View
{
    public class FreeCamera : Camera
    {
        public override Camera.CameraType Type { get { return Camera.CameraType.Free; } }

        public FreeCamera(Camera.ViewportLocation _viewportLocation)
            : base(_viewportLocation)
        {
        }

        public FreeCamera(Camera.ViewportLocation _viewportLocation, Vector3 _position, Vector3 _up, Vector3 _direction)
            : base(_viewportLocation)
        {
            SetView(_position, _up, _direction);
        }

        public void Rotate(float yawDelta, float pitchDelta, float rollDelta)
        {
            currentYaw += yawDelta;
            currentPitch += pitchDelta;
            currentRoll += rollDelta;

            // All three rotations are built from the axes as they were before this call and
            // combined into one quaternion applied to up and forward. Right is then rebuilt from
            // those two.
            Quaternion rot = Quaternion.CreateFromAxisAngle(up, yawDelta) *
                Quaternion.CreateFromAxisAngle(right, pitchDelta) *
                Quaternion.CreateFromAxisAngle(forward, rollDelta);
            
            up = Vector3.Transform(up, rot).GetNormalized();
            forward = Vector3.Transform(forward, rot).GetNormalized();

            right = Vector3.Cross(forward, up);

            UpdateView();
        }

        public void Move(Vector3 positionDelta)
        {
            position += (positionDelta.X * right + positionDelta.Y * up + positionDelta.Z * forward);

            UpdateView();
        }

        /// <summary>
        /// Places the camera at a world position without changing its orientation.
        /// </summary>
        public void SetPosition(Vector3 _position)
        {
            position = _position;

            UpdateView();
        }
    }
}
