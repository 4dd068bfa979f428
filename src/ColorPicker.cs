/*
 * Draws a color wheel into a bitmap on a templated canvas, lets the user pick a color by dragging
 * a marker over it with the mouse or by touch, and moves the marker when SelectedColor is set from
 * outside. The static constructor routes mouse and touch events to instance handlers. A left press
 * on the wheel image sets PickerIsClicked and captures the mouse, moves sample the pixel under the
 * pointer into SelectedColor, and the release ends the drag. The canvas, marker and sizes are only
 * set in OnApplyTemplate, so sampling and marker placement depend on the template having been
 * applied first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;

namespace VelnoLin.Fundamentals.UI.Controls
{
    /// <summary>
    /// Expects the template parts PART_CanvImage (a Canvas with equal explicit Width and Height),
    /// PART_ellipsePixel (the marker) and PART_ColorImage. A missing part is replaced by a new
    /// element that is never shown.
    /// </summary>
    public class ColorPicker : Control
    {
        /// <summary>
        /// Selects between sampling the bitmap built by FillCanvas and sampling the template's
        /// PART_ColorImage. It is only assigned in the constructor, where it is false, so the built
        /// bitmap is used.
        /// </summary>
        private readonly bool _useColorWheelImage;
        /// <summary>
        /// Side length of the square wheel bitmap, in pixels, taken from the canvas Width.
        /// </summary>
        private double _imageSize;
        /// <summary>
        /// A quarter of the image size, e.g. 50 for a 200-wide canvas. Full colors fill this disc,
        /// and the ring from here out to half the image size fades to black.
        /// </summary>
        private double _radiusOfInnerCircle;
        /// <summary>
        /// Center of the bitmap, e.g. (100,100) for a 200-wide canvas. Both wheel drawing and
        /// marker placement measure from it.
        /// </summary>
        private Vector _midpoint;
        /// <summary>
        /// Image holding the built wheel bitmap, added to the canvas by FillCanvas. A press on it
        /// starts a drag.
        /// </summary>
        private Image _colorImage;
        private System.Windows.Controls.Canvas _canvas; 
        private System.Windows.Shapes.Ellipse _selectionCircle;
        private Image _colorCircleImage; 
        /// <summary>
        /// Changes run OnSelectedColorChanged, which re-places the marker unless a mouse drag is in
        /// progress.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorPicker), new UIPropertyMetadata(OnSelectedColorChanged));
        public static readonly DependencyProperty ConfirmCommandProperty = DependencyProperty.Register("ConfirmCommand", typeof(System.Windows.Input.ICommand), typeof(ColorPicker), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ApplyButtonContentProperty = DependencyProperty.Register("ApplyButtonContent", typeof(object), typeof(ColorPicker), new PropertyMetadata("Apply"));
        public static readonly DependencyProperty CancelButtonContentProperty = DependencyProperty.Register("CancelButtonContent", typeof(object), typeof(ColorPicker), new PropertyMetadata("Cancel"));
        public static readonly DependencyProperty IsResetableProperty = DependencyProperty.Register("IsResetable", typeof(bool), typeof(ColorPicker), new PropertyMetadata(false));
        public static readonly DependencyProperty ResetColorCommandProperty = DependencyProperty.Register("ResetColorCommand", typeof(System.Windows.Input.ICommand), typeof(ColorPicker), new UIPropertyMetadata(null));
        public static readonly DependencyProperty CancelCommandProperty = DependencyProperty.Register("CancelCommand", typeof(System.Windows.Input.ICommand), typeof(ColorPicker), new UIPropertyMetadata(null));

        /// <summary>
        /// Overrides the default style key so the theme style supplies the template. The class
        /// handlers fire for every ColorPicker instance, which is why each one first casts the
        /// sender.
        /// </summary>
        static ColorPicker()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorPicker), new FrameworkPropertyMetadata(typeof(ColorPicker)));
            EventManager.RegisterClassHandler(typeof(ColorPicker), UIElement.MouseLeftButtonDownEvent, new RoutedEventHandler(HandleMouseLeftButtonDownEvent));
            EventManager.RegisterClassHandler(typeof(ColorPicker), UIElement.MouseLeftButtonUpEvent, new RoutedEventHandler(HandleMouseLeftButtonUpEvent));
            EventManager.RegisterClassHandler(typeof(ColorPicker), UIElement.MouseMoveEvent, new RoutedEventHandler(HandleMouseMoveEvent));
            EventManager.RegisterClassHandler(typeof(ColorPicker), UIElement.TouchMoveEvent, new RoutedEventHandler(HandleTouchMoveEvent));
        }

        /// <summary>
        /// Raised through RaisePropertyChanged. In this class only the IsValid setter raises it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private bool _isValid = true;
        public System.Windows.Input.ICommand ConfirmCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(ConfirmCommandProperty); }
            set { SetValue(ConfirmCommandProperty, value); }
        }

        public System.Windows.Input.ICommand CancelCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(CancelCommandProperty); }
            set { SetValue(CancelCommandProperty, value); }
        }

        public object ApplyButtonContent
        {
            get { return GetValue(ApplyButtonContentProperty); }
            set { SetValue(ApplyButtonContentProperty, value); }
        }

        public object CancelButtonContent
        {
            get { return GetValue(CancelButtonContentProperty); }
            set { SetValue(CancelButtonContentProperty, value); }
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public System.Windows.Input.ICommand ResetColorCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(ResetColorCommandProperty); }
            set { SetValue(ResetColorCommandProperty, value); }
        }

        public bool IsResetable
        {
            get { return (bool)GetValue(IsResetableProperty); }
            set { SetValue(IsResetableProperty, value); }
        }

        /// <summary>
        /// True from a left press on the wheel image until the left button is released. While it is
        /// true, mouse moves sample colors and OnSelectedColorChanged leaves the marker where the
        /// cursor put it.
        /// </summary>
        public bool PickerIsClicked { get; private set; }

        public bool IsValid
        {
            get { return _isValid; }
            private set
            {
                _isValid = value;
                RaisePropertyChanged("IsValid");
            }
        }

        public ColorPicker()
        {
            _useColorWheelImage = false;
        }

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The canvas must exist before the size fields below are computed, because everything
            // is derived from its Width.
            _canvas = GetTemplateChild("PART_CanvImage") as System.Windows.Controls.Canvas ?? new System.Windows.Controls.Canvas();
            _selectionCircle = GetTemplateChild("PART_ellipsePixel") as System.Windows.Shapes.Ellipse ?? new System.Windows.Shapes.Ellipse();
            _colorCircleImage = GetTemplateChild("PART_ColorImage") as Image ?? new Image();

            // If Width is unset it is NaN, and FillCanvas then throws, because NaN never compares
            // equal to Height.
            _imageSize = _canvas.Width;
            _radiusOfInnerCircle = _imageSize / 4d;
            _midpoint = new Vector(_imageSize / 2d, _imageSize / 2d);
            if (!_useColorWheelImage)
            {
                FillCanvas();
            }

            // A color set before the template existed had no marker to place, so it is placed now.
            OnSelectedColorChanged(this, new DependencyPropertyChangedEventArgs(SelectedColorProperty, SelectedColor, SelectedColor));
        }

        /// <summary>
        /// The event args are cast with as, so args of another type arrive as null, and each
        /// instance handler returns on null.
        /// </summary>
        private static void HandleMouseMoveEvent(object sender, RoutedEventArgs e)
        {
            var colorPicker = sender as ColorPicker;
            if (colorPicker == null)
            {
                return;
            }

            var args = e as MouseEventArgs;
            colorPicker.HandleMouseMove(sender, args);
        }

        private static void HandleMouseLeftButtonUpEvent(object sender, RoutedEventArgs e)
        {
            var colorPicker = sender as ColorPicker;
            if (colorPicker == null)
            {
                return;
            }

            var args = e as MouseButtonEventArgs;
            colorPicker.HandleMouseLeftButtonUp(sender, args);
        }

        private static void HandleMouseLeftButtonDownEvent(object sender, RoutedEventArgs e)
        {
            var colorPicker = sender as ColorPicker;
            if (colorPicker == null)
            {
                return;
            }

            var args = e as MouseButtonEventArgs;

            colorPicker.HandleMouseLeftButtonDown(sender, args);
        }

        private static void HandleTouchMoveEvent(object sender, RoutedEventArgs e)
        {
            var colorPicker = sender as ColorPicker;
            if (colorPicker == null)
            {
                return;
            }

            var args = e as TouchEventArgs;
            colorPicker.HandleTouchMove(sender, args);
        }

        /// <summary>
        /// Maps the new color to a point on the wheel and centers the marker there. Before the
        /// template is applied, the marker field is null and nothing moves.
        /// </summary>
        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var colorPicker = (ColorPicker)d;

            // During a mouse drag the marker already sits under the cursor, so recomputing it from
            // the color is skipped.
            if (colorPicker.PickerIsClicked)
            {
                return;
            }

            var pointOnCircle = colorPicker.GetVectorForColor(colorPicker.SelectedColor);

            if (colorPicker._selectionCircle == null)
            {
                return;
            }

            colorPicker._selectionCircle.SetValue(System.Windows.Controls.Canvas.LeftProperty, pointOnCircle.X - colorPicker._selectionCircle.Width / 2);
            colorPicker._selectionCircle.SetValue(System.Windows.Controls.Canvas.TopProperty, pointOnCircle.Y - colorPicker._selectionCircle.Height / 2);
        }

        private void HandleTouchMove(object sender, TouchEventArgs e)
        {
            if (e == null) return;
            OnCanvasTouchMove(sender, e);
        }

        private void HandleMouseMove(object sender, MouseEventArgs e)
        {
            if (e == null) return;
            OnCanvasMouseMove(sender, e);
        }

        private void HandleMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e == null) return;
            CanvasMouseUp(sender, e);
        }

        /// <summary>
        /// Only presses whose original source is the wheel image or the template image start a
        /// drag, so clicks on the marker or the canvas background are ignored.
        /// </summary>
        private void HandleMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e == null) return;
            var image = e.OriginalSource as Image;
            if (_colorImage == image || _colorCircleImage == image)
            {
                CanvasMouseDown(this, e);
            }
        }

        /// <summary>
        /// Returns a channel that equals the radial fade value (1 at the center, 0 at the rim) at
        /// the sector's reference direction and rises to 255 at 60 degrees away. Example: 30
        /// degrees at half the radius gives ratio 0.5, distance 0.5 and 0.5+0.25=0.75, so 191.
        /// </summary>
        private byte GetColor(double degree, double midPointToCurrentPixelLine)
        {
            var distance = 1d - midPointToCurrentPixelLine / _radiusOfInnerCircle;
            var firstColorRatio = Math.Min(60d, Math.Abs(degree)) / 60d;
            var colorComponent = firstColorRatio + distance * (1d - firstColorRatio);

            return (byte)(255 * colorComponent);
        }

        /// <summary>
        /// In the Rgb24 layout each pixel is 3 bytes in R,G,B order, and each row starts at
        /// y*stride.
        /// </summary>
        private void SetPixel(IList<byte> pixelArray, int x, int y, byte r, byte g, byte b, int stride)
        {
            var index = x * 3 + y * stride;
            pixelArray[index] = r;
            pixelArray[index + 1] = g;
            pixelArray[index + 2] = b;
        }

        /// <summary>
        /// Fills pixelArray in two passes. The first colors the inner disc; the second shades the
        /// outer ring, and it reads the colors the first pass wrote, so the passes must keep this
        /// order. Pixels beyond half the image size keep the zeros of the new array, which is
        /// black.
        /// </summary>
        private byte[] GetColorWheelArray(byte[] pixelArray, int stride)
        {
            // (size/2, size/4) minus the midpoint gives (0, -size/4), a vector pointing straight
            // up on screen.
            var vectorToColorP3 = new Vector(_imageSize / 2, _imageSize / 4) - _midpoint;

            var distanceX = _radiusOfInnerCircle * Math.Sin(45);
            var distanceY = _radiusOfInnerCircle * Math.Cos(45);

            // P1 and P2 lie at the same vertical offset from the midpoint and mirror each other
            // across the vertical line through it.
            var vectorToColorP1 = new Vector
            {
                X = _midpoint.X + distanceX,
                Y = _midpoint.Y + distanceY
            };

            var vectorToColorP2 = new Vector
            {
                X = _midpoint.X - distanceX,
                Y = _midpoint.Y + distanceY
            };

            var vectorToGreenColor = vectorToColorP1 - _midpoint;
            var vectorToBlueColor = vectorToColorP2 - _midpoint;

            for (var x = 0; x < _imageSize; x++)
            {
                for (var y = 0; y < _imageSize; y++)
                {
                    //Vector to point (x,y)
                    var vectorToCurrentPixel = new Vector(x, y) - _midpoint;

                    
                    double midPointToCurrentPixelLine = vectorToCurrentPixel.Length;

                    //degree value between P3 and (x,y)
                    var colorP3ToCurrentPixelAngle = Vector.AngleBetween(vectorToColorP3, vectorToCurrentPixel);
                    var currentPixelToColorP3 = Vector.AngleBetween(vectorToCurrentPixel, vectorToColorP3);

                    var colorP1ToCurrentPixelAngle = Vector.AngleBetween(vectorToGreenColor, vectorToCurrentPixel);
                    var currentPixelToColorP1 = Vector.AngleBetween(vectorToCurrentPixel, vectorToGreenColor);

                    var colorP2ToCurrentPixelAngle = Vector.AngleBetween(vectorToBlueColor, vectorToCurrentPixel);
                    var currentPixelTocolorP2 = Vector.AngleBetween(vectorToCurrentPixel, vectorToBlueColor);

                    if (midPointToCurrentPixelLine > _radiusOfInnerCircle)
                        continue;

                    // A pixel that no sector test matches stays white. Where sectors overlap, the
                    // later assignment wins, so reordering these blocks changes the colors at the
                    // boundaries.
                    byte red = 255;
                    byte green = 255;
                    byte blue = 255;

                    // Example: with radius 50, a pixel 10 from the center gives 0.8, so 204.
                    double relativeDistance = GetDistance(midPointToCurrentPixelLine);
                    var relativebyte = (byte)(relativeDistance * 255);


                    if (colorP3ToCurrentPixelAngle >= 0 && colorP3ToCurrentPixelAngle <= 61)
                    {
                        green = GetColor(colorP3ToCurrentPixelAngle, midPointToCurrentPixelLine);
                        blue = relativebyte;
                    }

                    if (currentPixelToColorP3 >= 0 && currentPixelToColorP3 <= 60)
                    {
                        green = relativebyte;
                        blue = GetColor(currentPixelToColorP3, midPointToCurrentPixelLine);
                    }

                    if (colorP1ToCurrentPixelAngle >= 0 && colorP1ToCurrentPixelAngle < 60)
                    {
                        red = relativebyte;
                        blue = GetColor(colorP1ToCurrentPixelAngle, midPointToCurrentPixelLine);
                    }

                    if (currentPixelToColorP1 >= 0 && currentPixelToColorP1 <= 61)
                    {
                        red = GetColor(currentPixelToColorP1, midPointToCurrentPixelLine);
                        blue = relativebyte;
                    }

                    if (colorP2ToCurrentPixelAngle > 0 && colorP2ToCurrentPixelAngle <= 62)
                    {
                        red = GetColor(colorP2ToCurrentPixelAngle, midPointToCurrentPixelLine);
                        green = relativebyte;
                    }

                    if (currentPixelTocolorP2 > 0 && currentPixelTocolorP2 < 60)
                    {
                        red = relativebyte;
                        green = GetColor(currentPixelTocolorP2, midPointToCurrentPixelLine);
                    }
                    SetPixel(pixelArray, x, y, red, green, blue, stride);
                }
            }

            for (var x = 0; x < _imageSize; x++)
            {
                for (var y = 0; y < _imageSize; y++)
                {
                    var currentPixel = new Vector(x, y);
                    var currentVector = currentPixel - _midpoint;
                    var length = currentVector.Length;
                    // Only pixels whose distance from the center lies between the inner radius and
                    // half the image size are shaded.
                    if (!(length >= _radiusOfInnerCircle) || !(length <= _imageSize / 2))
                        continue;

                    var vectorToShadedPixel = new Vector(currentPixel.X - _midpoint.X, currentPixel.Y - _midpoint.Y);

                    var vectoredLength = vectorToShadedPixel.Length - _radiusOfInnerCircle;
                    vectorToShadedPixel.Normalize();
                    // Projects the pixel back onto the radius R-2 along the same direction, so the
                    // truncated sample point falls inside the disc the first pass colored.
                    vectorToShadedPixel *= _radiusOfInnerCircle - 2;
                    var newPixel = _midpoint + vectorToShadedPixel;
                    var previousColorPixelIndex = (int)newPixel.X * 3 + (int)newPixel.Y * stride;
                    var red = pixelArray[previousColorPixelIndex];
                    var green = pixelArray[previousColorPixelIndex + 1];
                    var blue = pixelArray[previousColorPixelIndex + 2];

                    // Falls linearly from 1 at the inner radius to 0 at twice that radius (half
                    // the image size). Example: with R=50, a pixel at 75 gets 0.5 of the inner
                    // color.
                    var diffrenceToInnerLine = 1d - vectoredLength / _radiusOfInnerCircle;
                    var fadedRed = (byte)(diffrenceToInnerLine * red);
                    var fadedGreen = (byte)(diffrenceToInnerLine * green);
                    var fadedBlue = (byte)(diffrenceToInnerLine * blue);
                    SetPixel(pixelArray, x, y, fadedRed, fadedGreen, fadedBlue, stride);
                }
            }
            return pixelArray;
        }

        /// <summary>
        /// 1 at the center, 0 on the inner circle, and negative beyond it.
        /// </summary>
        private double GetDistance(double midPointToCurrentPixelLine)
        {
            return 1d - midPointToCurrentPixelLine / _radiusOfInnerCircle;
        }

        private double DegreeToRadian(double angle)
        {
            return Math.PI * angle / 180.0;
        }

        /// <summary>
        /// Places hue as a clockwise angle from straight up on screen (0 up, 90 right, 180 down,
        /// 270 left) at distance saturation times the inner radius. The HSV value does not affect
        /// the position. Example: pure blue, hue 240 with saturation 1, lands at (mid.X-0.866R,
        /// mid.Y+0.5R).
        /// </summary>
        private Vector GetVectorForColor(Color color)
        {
            double hue, saturation, value;
            ColorToHsv(color, out hue, out saturation, out value);

            var distanceX = Math.Abs(_radiusOfInnerCircle * Math.Sin(DegreeToRadian(hue)));
            var distanceY = Math.Abs(_radiusOfInnerCircle * Math.Cos(DegreeToRadian(hue)));

            var vectorToPoint = new Vector(distanceX, distanceY);
            vectorToPoint.Normalize();
            vectorToPoint *= saturation * _radiusOfInnerCircle;

            // Pure black has hue, saturation and value all 0 and gets a fixed point near the
            // canvas's top-left corner. Grays and white have saturation 0 and land on the center.
            if (hue.Equals(0) && saturation.Equals(0) && value.Equals(0))
            {
                return new Vector(5, 5);
            }

            // Absolute values were taken above, so each quadrant chooses the signs on screen,
            // where Y grows downward.
            if (hue >= 0 && hue <= 90)
            {
                return new Vector(_midpoint.X + vectorToPoint.X, _midpoint.Y - vectorToPoint.Y);
            }

            if (hue >= 90 && hue <= 180)
            {
                return new Vector(_midpoint.X + vectorToPoint.X, _midpoint.Y + vectorToPoint.Y);
            }

            if (hue >= 180 && hue <= 270)
            {
                return new Vector(_midpoint.X - vectorToPoint.X, _midpoint.Y + vectorToPoint.Y);
            }

            if (hue >= 270 && hue <= 360)
            {
                return new Vector(_midpoint.X - vectorToPoint.X, _midpoint.Y - vectorToPoint.Y);
            }

            // Reached only for a hue outside 0 to 360.
            return new Vector(0, 0);
        }

        /// <summary>
        /// Hue comes from System.Drawing.Color.GetHue in degrees, with alpha ignored. Saturation is
        /// 1-min/max and value is max/255. Example: (200,100,100) gives saturation 0.5 and value
        /// about 0.784; black gives 0 for both, because of the max==0 guard.
        /// </summary>
        private void ColorToHsv(Color color, out double hue, out double saturation, out double value)
        {
            var max = Math.Max(color.R, Math.Max(color.G, color.B));
            var min = Math.Min(color.R, Math.Min(color.G, color.B));

            var colorHue = System.Drawing.Color.FromArgb(0, color.R, color.G, color.B);
            hue = colorHue.GetHue();
            saturation = (max == 0) ? 0 : 1d - (1d * min / max);
            value = max / 255d;
        }

        /// <summary>
        /// Runs on each template application and adds one more Image child to the canvas each time.
        /// The canvas must be square because the bitmap is size by size.
        /// </summary>
        private void FillCanvas()
        {
            if (_canvas.Height != _canvas.Width)
            {
                throw new InvalidDataException();
            }
            _colorImage = new System.Windows.Controls.Image();
            var format = PixelFormats.Rgb24;
            // Bytes per row for 24-bit pixels, rounded up to whole bytes. Example: 200 pixels
            // gives (4800+7)/8 = 600.
            var stride = ((int)_imageSize * format.BitsPerPixel + 7) / 8;
            var pixelData = new byte[stride * (int)_imageSize];

            pixelData = GetColorWheelArray(pixelData, stride);

            // At 96 dpi one bitmap pixel equals one device-independent unit, so canvas coordinates
            // can index pixels directly when sampling.
            var bitmap = BitmapSource.Create((int)_imageSize, (int)_imageSize, 96, 96,
                PixelFormats.Rgb24, null, pixelData, stride);

            _colorImage.Source = bitmap;
            _canvas.Children.Add(_colorImage);
        }

        /// <summary>
        /// Unlike mouse moves, touch moves sample without checking PickerIsClicked and without
        /// capture, so any touch drag across the canvas picks colors.
        /// </summary>
        private void OnCanvasTouchMove(object sender, TouchEventArgs e)
        {
            var cursorPosition = e.GetTouchPoint(_canvas).Position;
            ReactOnMoveEvent(cursorPosition); 
        }

        private void OnCanvasMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (PickerIsClicked)
            {
                var cursorPosition = e.GetPosition(_canvas);
                ReactOnMoveEvent(cursorPosition);
            }
        }

        private void ReactOnMoveEvent(System.Windows.Point cursorPosition)
        {
            // Points on or beyond the canvas border are dropped, so the 1x1 crop starts at
            // non-negative coordinates inside the canvas's laid-out area.
            if (cursorPosition.X >= _canvas.ActualWidth || cursorPosition.X <= 0 || cursorPosition.Y <= 0 || cursorPosition.Y >= _canvas.ActualHeight)
            {
                return;
            }

            CroppedBitmap previewPixel;
            if (!_useColorWheelImage)
            {
                var source = _colorImage.Source as BitmapSource;
                if (source == null)
                {
                    return;
                }

                previewPixel = new CroppedBitmap(source, new Int32Rect((int)cursorPosition.X, (int)cursorPosition.Y, 1, 1));
            }
            else
            {
                var source = _colorCircleImage.Source as BitmapSource;
                if (source == null)
                {
                    return;
                }

                previewPixel = new CroppedBitmap(source, new Int32Rect((int)cursorPosition.X, (int)cursorPosition.Y, 1, 1));
            }

            // The buffer has room for 4 bytes, but a pixel from the built Rgb24 bitmap fills only
            // the first three, in R,G,B order. The template image branch reads the bytes as B,G,R.
            var color = new byte[4];
            previewPixel.CopyPixels(color, 4, 0);

            _selectionCircle.SetValue(System.Windows.Controls.Canvas.LeftProperty, cursorPosition.X - _selectionCircle.Width / 2);
            _selectionCircle.SetValue(System.Windows.Controls.Canvas.TopProperty, cursorPosition.Y - _selectionCircle.Height / 2);
            _canvas.InvalidateVisual();

            // Setting the color after moving the marker means the change callback sees
            // PickerIsClicked during a mouse drag and leaves the marker at the cursor.
            SelectedColor = _useColorWheelImage ? Color.FromRgb(color[2], color[1], color[0]) : Color.FromRgb(color[0], color[1], color[2]);
        }

        /// <summary>
        /// The first sample is taken before PickerIsClicked is set, so its color change still runs
        /// OnSelectedColorChanged and places the marker from the color. Later moves leave it at the
        /// cursor. Marking the event handled stops further routing of the press.
        /// </summary>
        private void CanvasMouseDown(object sender, MouseButtonEventArgs e)
        {
            var position = e.GetPosition(_canvas);
            ReactOnMoveEvent(position);
            PickerIsClicked = true;
            // Captured so the release still arrives when it happens outside the control.
            CaptureMouse();
            e.Handled = true;
        }

        private void CanvasMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Ends a drag on a left-button release anywhere, since the press captured the mouse.
            PickerIsClicked = false;
            ReleaseMouseCapture();
        }
    }
}
