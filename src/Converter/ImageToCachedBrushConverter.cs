/*
 * Turns a Uri, or any value whose string form parses as a URI, into a frozen image brush with
 * uniform stretch. Each brush is kept in a static cache keyed by URI, so later conversions of an
 * equal URI return the stored brush instead of loading the image again. Converting back is not
 * supported.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace VelnoLin.Fundamentals.UI.Controls.Converter
{
    [ValueConversion(typeof(Uri), typeof(Brush))]
    [ValueConversion(typeof(string), typeof(Brush))]
#pragma warning disable CA1716 // Identifiers should not match keywords
    public class ImageToCachedBrushConverter : IValueConverter
#pragma warning restore CA1716 // Identifiers should not match keywords
    {
        public static readonly Dictionary<Uri, Brush> BrushCache = new Dictionary<Uri, Brush>();

        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                // Binding.DoNothing leaves the target property at its current value instead of
                // clearing it.
                return Binding.DoNothing;
            }
            Uri uri = value as Uri;
            if (uri == null && !string.IsNullOrEmpty(value.ToString()))
            {
                // Relative and absolute strings are both accepted; when parsing fails, uri stays
                // null and null is returned below.
                Uri.TryCreate(value.ToString(), UriKind.RelativeOrAbsolute, out uri);
            }
            if (uri == null)
            {
                return null;
            }
            if (BrushCache.ContainsKey(uri))
            {
                return BrushCache[uri];
            }
            try
            {
                BitmapImage bmi = new BitmapImage(uri);
                if (bmi.CanFreeze)
                {
                    bmi.Freeze();
                }
                ImageBrush ib = new ImageBrush(bmi);
                // Stretch is set before Freeze because a frozen brush can no longer be changed.
                if (!ib.IsFrozen)
                {
                    ib.Stretch = Stretch.Uniform;
                }
                if (ib.CanFreeze)
                {
                    ib.Freeze();
                }
                BrushCache.Add(uri, ib);
            }
            catch (Exception)
            {
                // Load failures are not cached, so the same URI is tried again on the next
                // conversion.
                return null;
            }

            return BrushCache[uri];
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Convert back not supported");
        }
    }
}
