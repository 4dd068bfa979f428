/*
 * Lays out child elements around an ellipse and paints a pie menu behind them, one equal slice per
 * child, in child order. ArrangeOverride centres each child on the middle of its slice. OnRender
 * fills the ellipse, leaves a fixed hole at the centre and fills the hovered child's slice with
 * SelectedItemBackground. Both methods rebuild the same radii and angles from DesiredSize, so any
 * change to the slice maths must be made in both. Mouse and brush changes only request a repaint,
 * and OnRender reads IsMouseOver on each child to find the hovered slice.
 */
namespace VelnoLin.Fundamentals.UI.Controls.CakeMenu
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;

    internal class CakeMenuPanel : System.Windows.Controls.Panel
    {
        public static readonly DependencyProperty SelectedItemBackgroundProperty = DependencyProperty.Register("SelectedItemBackground", typeof(Brush), typeof(CakeMenuPanel));

        private const double Deg2Rad = Math.PI / 180;

        public Brush SelectedItemBackground
        {
            get { return (Brush)GetValue(SelectedItemBackgroundProperty); }
            set { SetValue(SelectedItemBackgroundProperty, value); }
        }

        /// <summary>
        /// Both brushes are painted in OnRender, so a change to either one needs a new render pass.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == BackgroundProperty ||
                e.Property == SelectedItemBackgroundProperty)
            {
                InvalidateVisual();
            }

            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Infinite space lets each child report its natural size, which ArrangeOverride then uses
        /// to centre it.
        /// </summary>
        protected override Size MeasureOverride(Size availablesize)
        {
            foreach (UIElement o in Children)
            {
                o.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }

            return availablesize;
        }

        protected override Size ArrangeOverride(Size finalsize)
        {
            double radiusX = DesiredSize.Width / 2;
            double radiusY = DesiredSize.Height / 2;

            Point centre = new Point(radiusX, radiusY);
            double previousAngle = 0;
            double desiredAngle = 0;

            if (Children.Count != 0)
            {
                // The slices are equal: 4 children give 90 degrees each. With no children the
                // angle stays 0 and the loop below does nothing.
                desiredAngle = 360d / Children.Count;
            }

            foreach (UIElement o in Children)
            {
                // This is the middle of the child's slice. With 4 children the second has
                // previousAngle 90, so 90 + 45 = 135 degrees, about 2.356 radians. Because y grows
                // downward, rising angles run clockwise on screen.
                double currentAngle = (previousAngle + desiredAngle / 2) * Deg2Rad;
                // The child's centre lands (1.05 * radius + 35) / 2 from the panel centre along
                // each axis, and half the child's size is subtracted to centre it there. A
                // 200-wide panel has radiusX 100, so the horizontal reach is (105 + 35) / 2 = 70
                // times the cosine.
                o.Arrange(new Rect(
                    Point.Add(
                        centre,
                        new Vector(
                            (1.05 * radiusX + 35) * Math.Cos(currentAngle) / 2 - o.DesiredSize.Width / 2,
                            (1.05 * radiusY + 35) * Math.Sin(currentAngle) / 2 - o.DesiredSize.Height / 2)),
                    o.DesiredSize));

                previousAngle += desiredAngle;
            }

            return finalsize;
        }

        /// <summary>
        /// The highlighted slice depends on hover state, so every mouse change below repaints the
        /// panel.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            InvalidateVisual();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            InvalidateVisual();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            InvalidateVisual();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            InvalidateVisual();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            double radiusX = DesiredSize.Width / 2;
            double radiusY = DesiredSize.Height / 2;

            Point centre = new Point(radiusX, radiusY);
            double previousAngle = 0;
            double desiredAngle = 0;

            if (Children.Count != 0)
            {
                desiredAngle = 360d / Children.Count;
            }

            // Clips all drawing to a ring: the ellipse one unit larger than the radii, minus a
            // fixed 30-unit circle, so the hole keeps its size at any panel size. The final Pop
            // removes this clip.
            dc.PushClip(new CombinedGeometry(
                GeometryCombineMode.Exclude,
                new EllipseGeometry(centre, radiusX + 1, radiusY + 1),
                new EllipseGeometry(centre, 30, 30)));

            dc.DrawEllipse(Background, null, centre, radiusX, radiusY);

            // center
            dc.DrawEllipse(null, null, centre, 21, 21);

            double selectionStartAngle = 0;
            double selectionEndAngle = 0;

            foreach (UIElement o in Children)
            {
                double angle = previousAngle * Deg2Rad;

                // Draw the mouse over 'mask'
                if (IsMouseOver && o.IsMouseOver)
                {
                    // If several children report the mouse, the last one wins. If none does, both
                    // angles stay 0.
                    selectionStartAngle = angle;
                    selectionEndAngle = selectionStartAngle + desiredAngle * Deg2Rad;
                }

                previousAngle += desiredAngle;
            }

            // This runs whenever the panel is hovered. With no hovered child, the start and end
            // points coincide, so the wedge has no area and shows nothing.
            if (IsMouseOver)
            {
                PathGeometry hover = new PathGeometry();
                PathFigure hoverFigure = new PathFigure
                {
                    StartPoint = centre,
                };
                hoverFigure.Segments.Add(new LineSegment(
                    Point.Add(
                        centre,
                        new Vector(radiusX * Math.Cos(selectionStartAngle), radiusY * Math.Sin(selectionStartAngle))),
                    true));
                hoverFigure.Segments.Add(new ArcSegment(
                    Point.Add(
                        centre,
                        new Vector(radiusX * Math.Cos(selectionEndAngle), radiusY * Math.Sin(selectionEndAngle))),
                    new Size(1, 1),
                    0,
                    false,
                    SweepDirection.Clockwise,
                    true));
                hoverFigure.Segments.Add(new LineSegment(
                    centre,
                    true));
                hover.Figures.Add(hoverFigure);

                // This clip intersects the ring clip, so the highlight also skips the centre hole.
                // The Pop below removes only this wedge.
                dc.PushClip(hover);
                dc.DrawEllipse(SelectedItemBackground, null, centre, radiusX, radiusY);

                // center
                dc.DrawEllipse(null, null, centre, 35, 35);

                dc.Pop();
            }

            dc.Pop();
        }
    }
}
