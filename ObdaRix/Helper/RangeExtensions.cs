using PellaRen;

namespace ObdaRix.Helper
{
    public static class RangeExtensions
    {
        /// <summary>
        /// A uniform random value in [min, max].
        /// </summary>
        public static float Next(this PellaRen.Range range)
        {
            return range.min + (float)GameCore.Random.NextDouble() * (range.max - range.min);
        }

        /// <summary>
        /// An unset range (min stored as infinity) gives infinity, a time that never comes.
        /// </summary>
        public static float Next(this PositiveRange range)
        {
            if (float.IsPositiveInfinity(range.min))
            {
                return range.min;
            }
            return range.min + (float)GameCore.Random.NextDouble() * (range.max - range.min);
        }
    }
}
