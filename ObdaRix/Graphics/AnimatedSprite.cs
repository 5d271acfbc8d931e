/*
 * Plays a sprite-sheet animation. The constructor loads the sheet and splits it into equal frames.
 * Update advances a frame index from the elapsed time, and Draw copies that frame's cell to the
 * sprite batch. Frames run left to right along each row, then row by row, and wrap back to the
 * first frame after the last.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix.Helper;

namespace ObdaRix.Graphics
{
    public class AnimatedSprite
    {
        string filename;
        Texture2D texture;
        /// <summary>
        /// Grid size of the sheet: X is the number of columns and Y the number of rows.
        /// </summary>
        Point frames;
        Point frameSize;

        int currentFrame;
        float timeSinceLastFrame;

        float zDepth;

        // amount of seconds pe frame, aka the number to divide 1 by to get frame rate
        // default is about 60 frames per seconds
        float secondsPerFrame;

        public bool Enabled { get; set; }

        public float Z
        {
            get { return zDepth; }
            // Kept in 0..1, the range the sprite batch takes as layer depth.
            set { zDepth = MathHelper.Clamp(value, 0, 1); }
        }
        public float FrameRate
        {
            get { return 1 / secondsPerFrame; }
            set { secondsPerFrame = 1 / value; }
        }

        public AnimatedSprite(Game game, string _filename, int columns, int rows)
        {
            filename = _filename;
            frames = new Point(columns, rows);
            currentFrame = 0;
            zDepth = 0.5f;
            Enabled = true;
            timeSinceLastFrame = 0;
            FrameRate = 60;

            LoadContent(game.Content);
        }

        /// <summary>
        /// This must run before Draw. Integer division drops leftover pixels, so a 250-pixel-wide
        /// sheet with 4 columns gives 62-pixel frames.
        /// </summary>
        public void LoadContent(ContentManager content)
        {
            texture = content.Load<Texture2D>(filename);
            // Frames are all the same size
            frameSize = new Point(texture.Width / frames.X, texture.Height / frames.Y);
        }

        public void Draw(SpriteBatch batch, Vector2 destination)
        {
            Draw(batch, destination, Color.White);
        }

        public void Draw(SpriteBatch batch, Vector2 destination, Color color)
        {
            if (Enabled)
            {
                // Maps the frame index to a cell. With 4 columns, frame 5 is column 5 % 4 = 1 and
                // row 5 / 4 = 1.
                Rectangle sourceRectangle = new Rectangle(
                    (currentFrame % frames.X) * frameSize.X,
                    (currentFrame / frames.X) * frameSize.Y,
                    frameSize.X,
                    frameSize.Y);

                batch.Draw(texture, destination.ToIntVector(), sourceRectangle, color, 0, Vector2.Zero, 1, SpriteEffects.None, zDepth);
            }
        }

        public void Update(GameTime gameTime)
        {
            if (Enabled)
            {
                timeSinceLastFrame += gameTime.GetElapsedSeconds();

                // At most one frame advances per call, and leftover time carries over to the next
                // call.
                if (timeSinceLastFrame >= secondsPerFrame)
                {
                    timeSinceLastFrame -= secondsPerFrame;
                    currentFrame = (currentFrame + 1) % (frames.X * frames.Y);
                }
            }
        }

        public void Restart()
        {
            Enabled = true;
            currentFrame = 0;
        }
    }
}
