/*
 * Pins down AlmostEqual's behaviour: its default tolerance scales with magnitude, it has no
 * absolute floor at zero, infinities match only the same sign, the nullable overload treats null
 * as a value, and the epsilon overload compares absolute differences.
 */
using VelnoLin.Fundamentals.UI.Controls.Extensions;
using Xunit;

namespace VelnoLin.Fundamentals.UI.Controls.Tests
{
    public class FloatingPointExtensionsTests
    {
        [Fact]
        public void ToleranceIsRelativeToTheLargerMagnitude()
        {
            // At magnitude 1e6, a gap of 1e-10 is within tolerance.
            Assert.True(1e6.AlmostEqual(1e6 + 1e-10));
            // A gap of 1e-8 at the same magnitude is outside it.
            Assert.False(1e6.AlmostEqual(1e6 + 1e-8));
            Assert.True(0d.AlmostEqual(0d));
            // With no absolute floor, even 1e-300 differs from zero.
            Assert.False(0d.AlmostEqual(1e-300));
        }

        [Fact]
        public void InfinitiesEqualOnlyTheSameSign()
        {
            Assert.True(double.PositiveInfinity.AlmostEqual(double.PositiveInfinity));
            Assert.False(double.PositiveInfinity.AlmostEqual(double.NegativeInfinity));
            Assert.False(double.MaxValue.AlmostEqual(double.PositiveInfinity));
            // Same-sign infinities match even with a finite epsilon.
            Assert.True(double.NegativeInfinity.AlmostEqual(double.NegativeInfinity, 0.1));
            // Even an infinite epsilon does not make infinity equal MaxValue.
            Assert.False(double.PositiveInfinity.AlmostEqual(double.MaxValue, double.PositiveInfinity));
        }

        [Fact]
        public void NullableOverloadComparesNullability()
        {
            // Two nulls count as equal; null against a value does not, in either order.
            Assert.True(((double?)null).AlmostEqual((double?)null));
            Assert.False(((double?)null).AlmostEqual((double?)1));
            Assert.False(((double?)1).AlmostEqual((double?)null));
            Assert.True(((double?)2).AlmostEqual((double?)2));
        }

        [Fact]
        public void EpsilonOverloadIsAbsolute()
        {
            Assert.True(1d.AlmostEqual(1.05, 0.1));
            // The difference of 0.2 exceeds 0.1 whatever the magnitude, so the epsilon is
            // absolute.
            Assert.False(1e6.AlmostEqual(1e6 + 0.2, 0.1));
        }
    }
}
