/*
 * First-person camera. Yaw turns freely about a fixed yaw axis, while pitch and roll are kept
 * inside limits. Moves run along either the camera's own axes or the world axes, and each change
 * rebuilds the view through UpdateView.
 */
using System;
using Microsoft.Xna.Framework;
using ObdaRix.Helper;
using ObdaRix.World;

namespace ObdaRix.View
{
    public class FPCamera : Camera
    {
        private float minPitch = MathHelper.ToRadians(-45);
        private float maxPitch = MathHelper.ToRadians(80);
        private float maxRoll = MathHelper.ToRadians(45);

        /// <summary>
        /// The axis that yaw turns about. Both constructors set it from up before any rotation, so
        /// yaw keeps using that axis after later rolls and pitches.
        /// </summary>
        private Vector3 yawAxis;

        public override Camera.CameraType Type { get { return Camera.CameraType.FirstPerson; } }

        public float MinPitch
        {
            get { return minPitch; }
            set { minPitch = value; }
        }
        public float MaxPitch
        {
            get { return maxPitch; }
            set { maxPitch = value; }
        }
        public float MaxRoll
        {
            get { return maxRoll; }
            set { maxRoll = value; }
        }
        public Vector3 YawAxis
        {
            get { return yawAxis; }
            set { yawAxis = value; }
        }

        public FPCamera(Camera.ViewportLocation _viewportLocation)
            : base(_viewportLocation)
        {
            yawAxis = up;
        }

        public FPCamera(Camera.ViewportLocation _viewportLocation, Vector3 _position, Vector3 _up, Vector3 _direction)
            : base(_viewportLocation)
        {
            yawAxis = up;
            SetView(_position, _up, _direction);
        }

        public void Rotate(float yawDelta, float pitchDelta, float rollDelta)
        {
            // Deltas are cut so the running angle stays within its limits. For example, a pitch of
            // 70° plus a 20° delta clamps to 80°, leaving a 10° delta.
            pitchDelta = MathHelper.Clamp(currentPitch + pitchDelta, minPitch, maxPitch) - currentPitch;
            rollDelta = MathHelper.Clamp(currentRoll + rollDelta, -maxRoll, maxRoll) - currentRoll;

            currentPitch += pitchDelta;
            currentRoll += rollDelta;
            currentYaw += yawDelta;

            Matrix yawRot = Matrix.CreateFromAxisAngle(yawAxis, yawDelta);
            Matrix rollRot = Matrix.CreateFromAxisAngle(forward, rollDelta);
            // The pitch axis is perpendicular to forward and the yaw axis, and is taken from
            // forward before this call changes it.
            Matrix pitchRot = Matrix.CreateFromAxisAngle(Vector3.Cross(forward, yawAxis).GetNormalized(), pitchDelta);

            // With XNA's row vectors, yawRot * rollRot applies yaw first and then roll. Forward
            // likewise takes yaw and then pitch.
            up = Vector3.Transform(up, yawRot * rollRot);
            forward = Vector3.Transform(forward, yawRot * pitchRot).GetNormalized();

            right = Vector3.Cross(forward, up);

            UpdateView();
        }

        public void Move(Vector3 positionDelta)
        {
            // The delta's X, Y and Z move along right, up and forward respectively; MoveAbsolute
            // instead adds the delta along the world axes.
            position += (positionDelta.X * right + positionDelta.Y * up + positionDelta.Z * forward);

            UpdateView();
        }

        public void MoveAbsolute(Vector3 positionDelta)
        {
            position += positionDelta;

            UpdateView();
        }
    }
}
