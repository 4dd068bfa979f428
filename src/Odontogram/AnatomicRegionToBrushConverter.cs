/*
 * Turns a tooth region into a brush. The quadrant digit picks the upper or lower key table and the
 * units digit picks the index. The brush is then read from the library's Generic.xaml, which the
 * first conversion loads and a static field keeps for every later call on any instance.
 */
namespace VelnoLin.Fundamentals.UI.Controls.Odontogram
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using VelnoLin.Fundamentals.UI.Controls.Odontogram.Model;

    /// <summary>
    /// Gives a tooth's brush from the library's theme. Brushes exist only for quadrants 1 and 4:
    /// quadrants 2, 5 and 6 take the brush of the same tooth number in quadrant 1, and quadrants
    /// 3, 7 and 8 that of quadrant 4 (the left item templates mirror it). One-way only.
    /// </summary>
    [ValueConversion(typeof(OdontogramAnatomicRegion), typeof(Brush))]
    public class AnatomicRegionToBrushConverter : IValueConverter
    {
        /// <summary>
        /// Indexed by units digit minus one: index 0 is tooth 1, index 7 is tooth 8.
        /// </summary>
        private static readonly ComponentResourceKey[] UpperJawBrushKeys =
        {
            SharedResources.Tooth11BrushKey, SharedResources.Tooth12BrushKey, SharedResources.Tooth13BrushKey, SharedResources.Tooth14BrushKey,
            SharedResources.Tooth15BrushKey, SharedResources.Tooth16BrushKey, SharedResources.Tooth17BrushKey, SharedResources.Tooth18BrushKey,
        };

        private static readonly ComponentResourceKey[] LowerJawBrushKeys =
        {
            SharedResources.Tooth41BrushKey, SharedResources.Tooth42BrushKey, SharedResources.Tooth43BrushKey, SharedResources.Tooth44BrushKey,
            SharedResources.Tooth45BrushKey, SharedResources.Tooth46BrushKey, SharedResources.Tooth47BrushKey, SharedResources.Tooth48BrushKey,
        };

        /// <summary>
        /// Stays null until the first Convert call, then holds the loaded theme for the whole
        /// process.
        /// </summary>
        private static ResourceDictionary _theme;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is OdontogramAnatomicRegion anatomicRegion))
            {
                // UnsetValue makes the binding use its fallback value instead of a null brush.
                return DependencyProperty.UnsetValue;
            }

            int toothNumber = (int)anatomicRegion.LogicalName;
            int quadrant = toothNumber / 10;
            bool isUpperJaw = quadrant == 1 || quadrant == 2 || quadrant == 5 || quadrant == 6;
            // For tooth 63: quadrant 6 is upper jaw, and 63 % 10 - 1 is 2, which gives
            // Tooth13BrushKey. A units digit of 0 or 9 gives index -1 or 8, and the array access
            // throws.
            ComponentResourceKey brushKey = (isUpperJaw ? UpperJawBrushKeys : LowerJawBrushKeys)[toothNumber % 10 - 1];

            // Loads the theme only when the cache is still null, so later conversions reuse the
            // same dictionary.
            _theme ??= (ResourceDictionary)Application.LoadComponent(
                new Uri("/VelnoLin.Fundamentals.UI.Controls;component/Themes/Generic.xaml", UriKind.Relative));
            // The indexer returns null if the key is missing from the loaded dictionary.
            return _theme[brushKey];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
