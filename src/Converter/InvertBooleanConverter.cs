/*
 * Returns the negated boolean in both directions, so two-way bindings stay inverted.
 */
namespace VelnoLin.Fundamentals.UI.Controls.Converter
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    [ValueConversion(typeof(bool), typeof(bool))]
    public class InvertBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, unset or non-bool input returns Binding.DoNothing, which leaves the target's
            // current value in place.
            if (value == null || value == DependencyProperty.UnsetValue || !(value is bool))
                return Binding.DoNothing;

            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue || !(value is bool))
                return Binding.DoNothing;

            return !(bool)value;
        }
    }
}
