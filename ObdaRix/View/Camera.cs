/*
 * Keeps a camera's position and axes and turns them into a look-at view matrix and a 45 degree
 * perspective projection. Subclasses move the camera through SetView, which recomputes right and
 * then the view. Setting NearPlane or FarPlane rebuilds the projection at once. GetWorldPos
 * unprojects a screen point through both matrices to find a point along the view ray.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ObdaRix.View
{
    /// <summary>
    /// Base of the cameras: keeps the position and axes, builds the view from them and a
    /// perspective projection that subclasses may replace.
    /// </summary>
    public abstract class Camera
    {
        public enum CameraType
        {
            FirstPerson,
            Free,
            LookAt,
            Orthographic
        }

        /// <summary>
        /// Where on screen the camera draws. With a single camera UpperLeft covers the whole screen.
        /// </summary>
        public enum ViewportLocation
        {
            UpperLeft
        }

        protected Vector3 position = Vector3.Zero;
        protected Vector3 forward = Vector3.Forward;
        protected Vector3 up = Vector3.Up;
        protected Vector3 right = Vector3.Right;
        protected float currentYaw;
        protected float currentPitch;
        protected float currentRoll;
        private Matrix view = Matrix.Identity;
        protected Matrix projection = Matrix.Identity;
        private float nearPlane = 0.1f;
        private float farPlane = 1000.0f;

        public abstract CameraType Type { get; }

        public Vector3 Position { get { return position; } }
        public Vector3 Forward { get { return forward; } }
        public Vector3 Up { get { return up; } }
        public Vector3 Right { get { return right; } }
        public Matrix View { get { return view; } }
        public Matrix Projection { get { return projection; } }
        public Viewport Viewport { get { return GameCore.Viewport; } }

        public float NearPlane
        {
            get { return nearPlane; }
            set { nearPlane = value; UpdateProjection(); }
        }
        public float FarPlane
        {
            get { return farPlane; }
            set { farPlane = value; UpdateProjection(); }
        }

        protected Camera(ViewportLocation _viewportLocation)
        {
            // The projection is built from the viewport's aspect ratio at construction and rebuilt
            // only when a plane changes or an override calls it again.
            UpdateProjection();
        }

        protected void SetView(Vector3 _position, Vector3 _up, Vector3 _direction)
        {
            position = _position;
            up = _up;
            forward = Vector3.Normalize(_direction);
            // Right is forward cross up: forward (0,0,-1) and up (0,1,0) give (1,0,0). Up is kept
            // as given, so right is unit length only when up is perpendicular to forward.
            right = Vector3.Cross(forward, up);
            UpdateView();
        }

        protected virtual void UpdateView()
        {
            view = Matrix.CreateLookAt(position, position + forward, up);
        }

        protected virtual void UpdateProjection()
        {
            // Because the base constructor calls this, a subclass override runs before the
            // subclass constructor body.
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, Viewport.AspectRatio, nearPlane, farPlane);
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        /// <summary>
        /// The point distance along the view ray through a viewport position.
        /// </summary>
        public virtual Vector3 GetWorldPos(Vector2 viewportPos, float distance)
        {
            // Depths 0 and 1 give points on the near and far planes, and their difference is the
            // ray direction. The distance is measured from the camera position, not from the near
            // plane.
            Vector3 nearPos = Viewport.Unproject(new Vector3(viewportPos, 0), projection, view, Matrix.Identity);
            Vector3 farPos = Viewport.Unproject(new Vector3(viewportPos, 1), projection, view, Matrix.Identity);
            return position + Vector3.Normalize(farPos - nearPos) * distance;
        }
    }
}
