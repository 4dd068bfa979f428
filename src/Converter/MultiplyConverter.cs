/*
 * Multiplies a double binding value by a number given as the converter parameter, one way only.
 */
namespace VelnoLin.Fundamentals.UI.Controls.Converter
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class MultiplyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed double passes, so an int value or a missing parameter returns
            // Binding.DoNothing. For example, value 100 with parameter "0.5" gives 50 where '.' is
            // the decimal separator.
            if (value == null || value == DependencyProperty.UnsetValue || !(value is double) || parameter == null)
                return Binding.DoNothing;

            // Parsed with the culture argument. An unparsable parameter returns the value
            // unchanged.
            if (double.TryParse(parameter.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, culture, out double multiplier))
                return (double)value * multiplier;

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws, so any binding that writes back through this converter fails.
            throw new NotSupportedException();
        }
    }
}
