using System;

namespace VelnoLin.Fundamentals.UI.Controls.PotiButton
{
    /// <summary>
    /// Maps a value to its clockwise angle on the dial, in degrees from the top.
    /// </summary>
    public static class PotiButtonCalculationHelper
    {
        /// <summary>
        /// The dial spans a range symmetric around defaultValue, as wide on each side as the
        /// larger of the two distances to maximum and minimum. With Minimum 0, Maximum 100 and
        /// DefaultValue 20 it runs from -60 (0 degrees) over 20 (180) to 100 (360). A zero span
        /// gives NaN or infinity.
        /// </summary>
        public static double CalculateAngle(double maximum, double defaultValue, double minimum, double value)
        {
            double halfSpan = Math.Max(maximum - defaultValue, defaultValue - minimum);
            return (value - (defaultValue - halfSpan)) / (2 * halfSpan) * 360;
        }
    }
}
