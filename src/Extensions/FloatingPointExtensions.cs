using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace VelnoLin.Fundamentals.UI.Controls.Extensions
{
    public static class FloatingPointExtensions
    {
        /// <summary>
        /// This is a relative tolerance factor that is scaled by the larger magnitude of the two
        /// values.
        /// </summary>
        private const double EPSILON_BASE = 1e-15;

        /// <summary>
        /// Checks whether the value is equal to toCompare with an epsilon tolerance
        /// </summary>
        public static bool AlmostEqual(this double value, double toCompare)
        {
            // Do not compare infinity values
            if (double.IsInfinity(value) || double.IsInfinity(toCompare))
            {
                // Infinities are equal only to an infinity of the same sign. An infinity never
                // equals a finite value.
                return (double.IsPositiveInfinity(value) && double.IsPositiveInfinity(toCompare))
                    || (double.IsNegativeInfinity(value) && double.IsNegativeInfinity(toCompare));
            }

            // Example: 1e6 and 1e6 + 1e-10 give eps = 1e-9, so they count as equal. Zero equals
            // only exact zero, so 0 and 1e-300 differ. NaN never compares equal, not even to
            // itself.
            var eps = Math.Max(Math.Abs(value), Math.Abs(toCompare)) * EPSILON_BASE;
            return Math.Abs(value - toCompare) <= eps;
        }

        /// <summary>
        /// Checks whether the (nullable) value is equal to toCompare with an epsilon tolerance
        /// </summary>
        public static bool AlmostEqual(this double? value, double? toCompare)
        {
            // Nulls are almost equal base on the same nullability 
            if (!value.HasValue && !toCompare.HasValue)
                return true;
            // When exactly one value is null, the result is false.
            if ((value.HasValue && !toCompare.HasValue) ||
                (!value.HasValue && toCompare.HasValue))
                return false;

            return AlmostEqual(value.Value, toCompare.Value);
        }
        /// <summary>
        /// Checks whether the value is equal to toCompare with a given epsilon tolerance
        /// </summary>
        public static bool AlmostEqual(this double value, double toCompare, double epsilon)
        {
            // Do not compare infinity values
            if (double.IsInfinity(value) || double.IsInfinity(toCompare))
            {
                return (double.IsPositiveInfinity(value) && double.IsPositiveInfinity(toCompare))
                    || (double.IsNegativeInfinity(value) && double.IsNegativeInfinity(toCompare));
            }

            // This is an absolute tolerance, the same at every magnitude.
            return Math.Abs(value - toCompare) <= epsilon;
        }
        /// <summary>
        /// Checks whether the value vector is equal to toCompare vector with a given epsilon tolerance
        /// </summary>
        public static bool AlmostEqual(this System.Windows.Vector value, System.Windows.Vector toCompare, double epsilon)
        {
            // Compares each component separately, not the distance between vectors. With epsilon
            // 0.1, (0,0) and (0.1,0.1) count as equal, although their distance is about 0.141.
            return value.X.AlmostEqual(toCompare.X, epsilon) && value.Y.AlmostEqual(toCompare.Y, epsilon);
        }

        ////////////////////////    CASTING    //////////////////////////
        public static bool AlmostEqual(this double value, float toCompare)
        {
            // The float is widened exactly, without rounding to the double value. So 0.1f and 0.1
            // differ by about 1.5e-9, which is far above the relative tolerance, and the result is
            // false.
            return AlmostEqual(value, (double)toCompare);
        }

        public static bool AlmostEqual(this float value, double toCompare)
        {
            return AlmostEqual((double)value, toCompare);
        }

        public static bool AlmostEqual(this float value, float toCompare)
        {
            return AlmostEqual((double)value, (double)toCompare);
        }
    }
}
