using System;       // for Math functions
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace ObdaRix.Helper
{
    public sealed class Utils
    {
        /// <summary>
        /// Returns boolean to identify if the app is running on an Xbox 360
        /// </summary>
        /// <value>
        /// True if the app is running on an Xbox 360, false otherwise.
        /// </value>
        public static bool IsXBox360()
        {
            // This build runs on the desktop, never on an Xbox 360.
            return false;
        }

        #region Trial Mode Test
        /// <summary>
        /// Returns boolean to identify if the build is running in trial mode
        /// </summary>
        /// <value>
        /// True if the build is running in trial mode, false otherwise.
        /// </value>
        public static bool IsTrialMode()
        {
            bool isTrialMode = false;
            try
            {
                // Reading Guide can throw when gamer services are unavailable; in that case the
                // result falls back to false.
                isTrialMode = Guide.IsTrialMode;
            }
            catch
            {
                // Guide component could not be created
                // Assume we're in release mode
            }
            return isTrialMode;
        }

        /// <summary>
        /// Returns boolean to identify of the Xbox guide is currently visible
        /// </summary>
        /// <value>
        /// True if the guide is visible, false otherwise.
        /// </value>
        public static bool IsGuideVisible()
        {
            bool isVisible = false;
            try
            {
                isVisible = Guide.IsVisible;
            }
            catch
            {
            }
            return isVisible;
        }
        #endregion

        public static void DrawTiledTexture(
            SpriteBatch batch,
            Texture2D texture,
            ref Rectangle destinationRectangle,
            Color color,
            float z
        )
        {
            var sourceRectangle = new Rectangle(0, 0, texture.Width, texture.Height);
            var realDestinationRectangle = destinationRectangle;

            // One extra tile is added on each axis to cover any remainder; when a size is an exact
            // multiple of the texture, the extra row or column has zero size.
            int width = destinationRectangle.Width / texture.Width + 1;
            int height = destinationRectangle.Height / texture.Height + 1;

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    // The last tile is cropped in both source and destination, so the texture is
                    // cut off rather than stretched.
                    sourceRectangle.Width = Math.Min(texture.Width, destinationRectangle.Width - x * texture.Width);
                    sourceRectangle.Height = Math.Min(texture.Height, destinationRectangle.Height - y * texture.Height);

                    realDestinationRectangle.X = destinationRectangle.X + x * texture.Width;
                    realDestinationRectangle.Y = destinationRectangle.Y + y * texture.Height;
                    realDestinationRectangle.Width = sourceRectangle.Width;
                    realDestinationRectangle.Height = sourceRectangle.Height;

                    batch.Draw(texture, realDestinationRectangle, sourceRectangle, color, 0.0f, Vector2.Zero, SpriteEffects.None, z);
                }
            }
        }

        public static void DrawPulsingText(
            SpriteBatch batch,
            SpriteFont font,
            string text,
            ref Vector2 pos,
            Color color1, Color color2,
            float pulseTime, GameTime gameTime,
            float zDepth
        )
        {
            // generate a new color, interpolate between oldColor and effectEndColor,
            // using effectTime as the frame of reference.
            Color newColor = GetPulsedColor(color1, color2, pulseTime, gameTime);

            // The position is snapped to whole pixels so the text renders sharply.
            batch.DrawString(font, text, pos.ToIntVector(), newColor, 0f, Vector2.Zero, 1.0f, SpriteEffects.None, zDepth);
        }

        public static Color GetPulsedColor(Color color1, Color color2, float pulseTime, GameTime gameTime)
        {
            return Color.Lerp(color1, color2, GetPulseInterpolation(pulseTime, gameTime));
        }

        /// <summary>
        /// Get the color to use based off the total time of the game.
        /// </summary>
        /// <param name="pulseTime">The length of time for two color pulses (color1, color2 then back again).</param>
        /// <param name="gameTime"></param>
        /// <returns>Returns values between 0 and exclusively under 1.</returns>
        public static float GetPulseInterpolation(float pulseTime, GameTime gameTime)
        {
            // figure out the total amount of time that has elapsed since we first called this method.
            // there is no explicit initialization though, so assume zero is the start of the game.
            float timeDivision = (float)gameTime.TotalGameTime.TotalSeconds % pulseTime;
            // This gives a triangle wave: 1 at the start of each period, 0 at the midpoint, then
            // back toward 1. For example, with a period of 1 second at 0.25 s it gives 0.5.
            return Math.Abs(timeDivision / (pulseTime * 0.5f) - 1f);
        }

        public static float GetPulseInterpolation(float pulseTime, GameTime gameTime, float min, float max)
        {
            return MathHelper.Lerp(min, max, GetPulseInterpolation(pulseTime, gameTime));
        }

        /// <summary>
        /// Convert from degrees to radians.
        /// </summary>
        /// <param name="degrees">Value in degress (0-360 or 0 to 2pi)</param>
        /// <returns>Value in radians</returns>
        public static float Deg2Rad(float degrees)
        {
            return degrees * 0.0174533f;
        }

        /// <summary>
        /// Converts from radians to degrees.
        /// </summary>
        /// <param name="radians">Value in radians</param>
        /// <returns>Value in degrees (0-360 or 0 to 2pi)</returns>
        public static float Rad2Deg(float radians)
        {
            return radians * 57.29578f;
        }

        /// <summary>
        /// Utility method to make a timer string for display, has hours, minutes,
        /// seconds (i.e. 00:03:05  represents 3 minutes and 5 seconds)
        /// </summary>
        /// <param name="totalTimeSeconds"></param>
        /// <returns></returns>
        public static string MakeTimeString(float totalTimeSeconds)
        {
            // Fractional seconds are truncated, not rounded.
            int seconds = (int)totalTimeSeconds % 60;
            int minutes = ((int)totalTimeSeconds / 60) % 60;
            int hours = ((int)totalTimeSeconds / 3600);

            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("{0}:{1}:{2}",
                hours.ToString("D2"),
                minutes.ToString("D2"),
                seconds.ToString("D2"));

            return sb.ToString();
        }

        public static int RoundDown(float value, int zeros)
        {
            // For example, zeros of 2 gives 100, and 1234.5 rounds down to 1200.
            int remove = (int)Math.Pow(10, zeros);
            var d = (float)Math.Floor(value / remove);

            return (int)(d * remove);
        }

        public static int RoundUp(float value, int zeros)
        {
            int remove = (int)Math.Pow(10, zeros);

            float d = value / remove;
            // For example, zeros of 2 turns 1201 into 1300, while 1200 stays 1200.
            return (int)(Math.Ceiling(d) * remove);
        }
    }
}
