/*
 * Draws a ring with outer radius Radius and a hole of InnerRadius, shown only inside a clockwise
 * wedge from 12 o'clock whose angle comes from Value within the Minimum/DefaultValue/Maximum
 * range. A change to any of those four properties runs OnHandleValueChange, which stores the
 * result of PotiButtonCalculationHelper.CalculateAngle in the private Angle property and asks for
 * a redraw. DefiningGeometry then removes the inner circle and the polygon from GetClippingShape
 * from the outer circle. Angle is the only state that the change handler and the geometry share.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using VelnoLin.Fundamentals.UI.Controls.PotiButton;

namespace VelnoLin.Fundamentals.UI.Controls.PotiButton
{
	public class CircleSegment : Shape
	{
        /// <summary>
        /// Unlike the range properties, Radius and InnerRadius register no change callback, so
        /// setting them does not recompute Angle or call InvalidateVisual.
        /// </summary>
        public static readonly DependencyProperty RadiusProperty =
        DependencyProperty.Register("Radius", typeof(double), typeof(CircleSegment), new PropertyMetadata(0.0));

        public static readonly DependencyProperty InnerRadiusProperty =
        DependencyProperty.Register("InnerRadius", typeof(double), typeof(CircleSegment), new PropertyMetadata(0.0));


        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Value, Minimum, DefaultValue and Maximum all share HandleValueChanged, so a change to
        /// any of them recomputes the angle.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(CircleSegment), new PropertyMetadata(0.0, HandleValueChanged));


        public double DefaultValue
        {
            get { return (double)GetValue(DefaultValueProperty); }
            set { SetValue(DefaultValueProperty, value); }
        }

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(CircleSegment), new PropertyMetadata(0.0, HandleValueChanged));
        public static readonly DependencyProperty DefaultValueProperty =
            DependencyProperty.Register("DefaultValue", typeof(double), typeof(CircleSegment), new PropertyMetadata(0.0, HandleValueChanged));
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(CircleSegment), new PropertyMetadata(0.0, HandleValueChanged));


        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public double InnerRadius
        {
            get { return (double)GetValue(InnerRadiusProperty); }
            set { SetValue(InnerRadiusProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                // The outer circle's bounding square runs from (0,0) to (2*Radius, 2*Radius)
                // whatever the render size. The inner circle is centred at (Radius, Radius)
                // because Bounds.Width is 2*Radius, so removing it leaves a ring.
                EllipseGeometry main = new EllipseGeometry(new Rect(new Size(Radius * 2, Radius * 2)));
                EllipseGeometry clip = new EllipseGeometry(new Point(main.Bounds.Width / 2, main.Bounds.Width / 2), InnerRadius, InnerRadius);
                CombinedGeometry geometry = new CombinedGeometry(GeometryCombineMode.Exclude, main, clip);
                // Removing the clipping polygon keeps only the wedge between 12 o'clock and Angle;
                // with Angle 0 none of the ring remains.
                PathGeometry clippingShape = new PathGeometry(new PathFigureCollection() { GetClippingShape(Angle) });
                return new CombinedGeometry(GeometryCombineMode.Exclude, geometry, clippingShape);
            }
        }
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Forces a new render so DefiningGeometry is read again for the new size.
            InvalidateVisual();
        }
        /// <summary>
        /// Degrees clockwise from the top, written only by OnHandleValueChange. It starts at 0, so
        /// nothing is drawn until a range property changes with a nonzero span.
        /// </summary>
        double Angle { get; set; } = 0;

        private static void HandleValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CircleSegment circleSegment)
            {
                circleSegment.OnHandleValueChange();
            }
        }
        void OnHandleValueChange()
        {
            // plus and minus become the bounds of a range centred on DefaultValue that uses the
            // larger half-span. For example, Minimum 0, DefaultValue 20 and Maximum 100 give
            // half-spans of 80 and 20, so minus = -60 and plus = 100.
            double plus = Maximum - DefaultValue;
            double minus = DefaultValue - Minimum;
            if (plus > minus)
            {
                minus = DefaultValue - plus;
                plus = DefaultValue + plus;
            }
            else
            {
                plus = DefaultValue + minus;
                minus = DefaultValue - minus;
            }
            // The difference is twice the larger half-span. When that half-span is within 0.0005
            // of zero, as with the registered defaults where all three are 0, Angle and the
            // drawing stay unchanged.
            if (Math.Abs(plus - minus) < 0.001) return;
            double angle = PotiButtonCalculationHelper.CalculateAngle(Maximum, DefaultValue, Minimum, Value);
            // A non-finite angle is replaced by 0, which hides the whole ring.
            if (double.IsInfinity(angle) || double.IsNaN(angle))
                Angle = 0;
            else
                Angle = angle;
            InvalidateVisual();
        }
        /// <summary>
        /// Builds a closed polygon from the top centre (Radius, 0) to the centre, then to a point
        /// on the bounding square, then round the corners back to the start. It covers everything
        /// except the wedge from 12 o'clock clockwise to angle. The point moves linearly along the
        /// square's edges, reaching a corner or an edge midpoint every 45 degrees, so it lies
        /// exactly in the given direction only at multiples of 45.
        /// </summary>
        private PathFigure GetClippingShape(double angle)
        {
            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = new Point(Radius, 0);
            var l = new LineSegment(new Point(Radius, Radius), true) { IsSmoothJoin = true };
            pathFigure.Segments.Add(l);
            // Up to 45 degrees the point slides along the top edge to the top-right corner; angle
            // 22.5 with Radius 10 gives (15, 0).
            if (angle <= 45)
            {
                l = new LineSegment(new Point(Radius + (angle * Radius / 45), 0), true) { IsSmoothJoin = true };
                pathFigure.Segments.Add(l);
                l = new LineSegment(new Point(Radius * 2, 0), true) { IsSmoothJoin = true };
                pathFigure.Segments.Add(l);
                l = new LineSegment(new Point(Radius * 2, Radius * 2), true) { IsSmoothJoin = true };
                pathFigure.Segments.Add(l);
                l = new LineSegment(new Point(0, Radius * 2), true) { IsSmoothJoin = true };
                pathFigure.Segments.Add(l);
                l = new LineSegment(new Point(0, 0), true) { IsSmoothJoin = true };
                pathFigure.Segments.Add(l);
                pathFigure.IsClosed = true;
                return pathFigure;

            }
            else if (angle > 45 && angle <= 135)
            {
                // On the right edge, y grows from 0 at 45 degrees to 2*Radius at 135, so 90
                // degrees gives (2*Radius, Radius).
                l = new LineSegment(new Point(Radius * 2, ((angle - 45) * Radius * 2) / 90), true) { IsSmoothJoin = true };
                pathFigure.Segments.Add(l);
                l = new LineSegment(new Point(Radius * 2, Radius * 2), true) { IsSmoothJoin = true };
                pathFigure.Segments.Add(l);
                l = new LineSegment(new Point(0, Radius * 2), true) { IsSmoothJoin = true };
                pathFigure.Segments.Add(l);
                l = new LineSegment(new Point(0, 0), true) { IsSmoothJoin = true };
                pathFigure.Segments.Add(l);
                pathFigure.IsClosed = true;
                return pathFigure;

            }
            else if (angle > 135 && angle <= 180)
            {
                // On the right half of the bottom edge, line shrinks from Radius at 135 degrees to
                // 0 at 180, moving the point from the corner to (Radius, 2*Radius).
                double line = Radius - ((angle - 135) * Radius / 45);
                l = new LineSegment(new Point(Radius + line, Radius * 2), true) { IsSmoothJoin = true };
                pathFigure.Segments.Add(l);
                l = new LineSegment(new Point(0, Radius * 2), true) { IsSmoothJoin = true };
                pathFigure.Segments.Add(l);
                l = new LineSegment(new Point(0, 0), true) { IsSmoothJoin = true };
                pathFigure.Segments.Add(l);
                pathFigure.IsClosed = true;
                return pathFigure;

            }
            else if (angle > 180 && angle <= 225)
            {
                // On the left half of the bottom edge, x falls from Radius at 180 degrees to 0 at
                // 225.
                l = new LineSegment(new Point(Radius - ((angle - 180) * (Radius) / 45), Radius * 2), true) { IsSmoothJoin = true };
                pathFigure.Segments.Add(l);
                l = new LineSegment(new Point(0, Radius * 2), true) { IsSmoothJoin = true };
                pathFigure.Segments.Add(l);
                l = new LineSegment(new Point(0, 0), true) { IsSmoothJoin = true };
                pathFigure.Segments.Add(l);
                pathFigure.IsClosed = true;
                return pathFigure;

            }
            else if (angle > 225 && angle <= 315)
            {
                // On the left edge, y falls from 2*Radius at 225 degrees to 0 at 315; 270 gives
                // (0, Radius).
                double line = (Radius * 2) - ((angle - 225) * (Radius * 2) / 90);
                l = new LineSegment(new Point(0, line), true) { IsSmoothJoin = true };
                pathFigure.Segments.Add(l);
                l = new LineSegment(new Point(0, 0), true) { IsSmoothJoin = true };
                pathFigure.Segments.Add(l);
                pathFigure.IsClosed = true;
                return pathFigure;

            }
            else if (angle > 315 && angle <= 360)
            {
                // On the left half of the top edge, x rises to Radius at 360 degrees, where the
                // point meets the start and the wedge is the full ring.
                l = new LineSegment(new Point((angle - 315) * Radius / 45, 0), true) { IsSmoothJoin = true };
                pathFigure.Segments.Add(l);
                pathFigure.IsClosed = true;
                return pathFigure;
            }

            // Angles above 360 arrive here with only the start point and the centre, so the figure
            // has no area and the full ring stays visible.
            pathFigure.IsClosed = true;
            return pathFigure;
        }

	}
}
