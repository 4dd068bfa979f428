/*
 * Sizes a border to the largest box with a RatioX to RatioY width-to-height shape that fits the
 * space offered, 25 by 72 by default; either ratio changing triggers a new measure.
 */
namespace VelnoLin.Fundamentals.UI.Controls.Odontogram
{
    using System.Windows;
    using System.Windows.Controls;

    public class RatioBorder : Border
    {
        public static readonly DependencyProperty RatioYProperty =
            DependencyProperty.Register(
                "RatioY",
                typeof(double),
                typeof(RatioBorder),
                    new PropertyMetadata(
                        72d,
                        HandleRatioChanged));

        public static readonly DependencyProperty RatioXProperty =
            DependencyProperty.Register(
                "RatioX",
                typeof(double),
                typeof(RatioBorder),
                new PropertyMetadata(
                    25d,
                    HandleRatioChanged));
        public double RatioX
        {
            get => (double)GetValue(RatioXProperty);

            set => SetValue(RatioXProperty, value);
        }

        public double RatioY
        {
            get => (double)GetValue(RatioYProperty);

            set => SetValue(RatioYProperty, value);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // A zero or NaN ratio would divide by zero or spread NaN, so the border asks for no
            // space.
            if (RatioX == 0 || RatioY == 0 || double.IsNaN(RatioX) || double.IsNaN(RatioY))
            {
                return default;
            }

            double widthResult = constraint.Width;
            double heightResult = constraint.Height;
            // For example, 100 by 100 offered at 25:72 gives heightForWidth 288 and widthForHeight
            // about 34.7; height is the limit, so the first branch narrows the width and the
            // result is about 34.7 by 100.
            double heightForWidth = widthResult * RatioY / RatioX;
            double widthForHeight = heightResult * RatioX / RatioY;

            if (heightForWidth > constraint.Height && widthForHeight < widthResult)
            {
                widthResult = widthForHeight;
            }

            // Width is the limiting side here, so height shrinks. With one unbounded side the
            // infinite value fails the comparison, and that side takes the bounded one's ratio.
            if (widthForHeight > constraint.Width && heightForWidth < heightResult)
            {
                heightResult = heightForWidth;
            }

            // With both sides unbounded no ratio size fits, so the border sizes to its child.
            if (double.IsInfinity(widthResult) && double.IsInfinity(heightResult))
            {
                return base.MeasureOverride(constraint);
            }

            return new Size(widthResult, heightResult);
        }

        private static void HandleRatioChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is RatioBorder ratioBorder))
            {
                return;
            }

            // Re-running MeasureOverride makes the new shape take effect.
            ratioBorder.InvalidateMeasure();
        }
    }
}
