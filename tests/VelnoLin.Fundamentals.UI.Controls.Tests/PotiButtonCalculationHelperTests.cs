/*
 * Checks that CalculateAngle maps the span's start, the default and the end to 0, 180 and 360
 * degrees.
 */
using VelnoLin.Fundamentals.UI.Controls.PotiButton;
using Xunit;

namespace VelnoLin.Fundamentals.UI.Controls.Tests
{
    public class PotiButtonCalculationHelperTests
    {
        [Fact]
        public void AngleRunsClockwiseOverTheSpanSymmetricAroundTheDefault()
        {
            // Minimum 0, Maximum 100, DefaultValue 20: the span runs from -60 to 100.
            Assert.Equal(0, PotiButtonCalculationHelper.CalculateAngle(100, 20, 0, -60), 9);
            // The half span is max(80, 20) = 80; (20 + 60) / 160 × 360 = 180.
            Assert.Equal(180, PotiButtonCalculationHelper.CalculateAngle(100, 20, 0, 20), 9);
            // (100 + 60) / 160 × 360 = 360.
            Assert.Equal(360, PotiButtonCalculationHelper.CalculateAngle(100, 20, 0, 100), 9);
        }
    }
}
