/*
 * An orthographic camera whose visible area is a width-by-height rectangle centred on Center in
 * world X and Y. Setting Width, Height or Center rebuilds the projection immediately. GetWorldPos
 * maps viewport pixels back into that same rectangle. The view matrix keeps only the depth, so
 * panning moves the projection bounds rather than the view.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Helper;

namespace ObdaRix.View
{
    public class OrthographicCamera : Camera
    {
        #region Fields
        private float width;
        private float height;
        private Vector2 center = Vector2.Zero;
        #endregion

        #region Properties

        public override CameraType Type 
        {
            get{ return CameraType.Orthographic; }
        }

        public float Width 
        { 
            get{ return width; }
            // Negative sizes are clamped to zero before the projection is rebuilt.
            set { width = Math.Max(0, value); UpdateProjection(); }
        }

        public float Height
        { 
            get{ return height; }
            set { height = Math.Max(0, value); UpdateProjection(); } 
        }

        public Vector2 Center
        {
            get{ return center; }
            set{ center = value; UpdateProjection(); }
        }

        #endregion

        #region Intialization

        /// <summary>
        /// Defaults the position to Vector3.Backward, which is (0,0,1), so the camera is centred on
        /// the origin.
        /// </summary>
        public OrthographicCamera(ViewportLocation _viewportLocation, float _width, float _height)
            : this(_viewportLocation, _width, _height, Vector3.Backward)
        {
        }

        public OrthographicCamera(ViewportLocation _viewportLocation, float _width, float _height, Vector3 _position)
            : base(_viewportLocation)
        {
            width = _width;
            height = _height;
            center = new Vector2(_position.X, _position.Y);

            // The view keeps only the depth; the projection is centred on the position's X and Y.
            SetView(new Vector3(0, 0, _position.Z), Up, Forward);
            UpdateProjection();
        }
        #endregion

        #region Update
        protected override void UpdateProjection()
        {
            // For example, center (10,0) with width 20 gives a left edge of 0 and a right edge of
            // 20.
            projection = Matrix.CreateOrthographicOffCenter(center.X - width * 0.5f,
                center.X + width * 0.5f, center.Y - height * 0.5f, center.Y + height * 0.5f, NearPlane, FarPlane);
        }
        #endregion

        // Get the world space position of the supplied plane.
        public override Vector3 GetWorldPos(Vector2 viewportPos, float distance)
        {
            var viewport = Viewport;

            float xCoord = MathHelper.Lerp(center.X - width * 0.5f, center.X + width * 0.5f, viewportPos.X / viewport.Width);
            // Y runs from top to bottom because viewport rows grow downward. With height 10
            // centred at 0, row 0 maps to 5 and the last row maps to -5.
            float yCoord = MathHelper.Lerp(center.Y + height * 0.5f, center.Y - height * 0.5f, viewportPos.Y / viewport.Height);

            return new Vector3(xCoord, yCoord, Position.Z) + Forward * distance;
        }
    }
}
