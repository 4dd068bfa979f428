using System;
using System.Windows;
using System.Windows.Data;

namespace VelnoLin.Fundamentals.UI.Controls.Converter
{
    /// <summary>
    /// False maps to Hidden, not Collapsed, so a hidden element still takes up layout space.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BooleanToVisibilityHiddenConverter : IValueConverter
    {
        /// <summary>
        /// Converts a bool value to its visibility
        /// </summary>
        /// <param name="value">The bool value</param>
        /// <param name="targetType">The target type visibility</param>
        /// <param name="parameter">Any parameters, not used</param>
        /// <param name="culture">The culture</param>
        /// <returns>Visibility.Visible or Visibility.Hidden</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null, unset or non-bool input returns UnsetValue, so the binding uses its
            // FallbackValue or the property default.
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return DependencyProperty.UnsetValue;
            }

            if (!(value is bool))
            {
                return DependencyProperty.UnsetValue;
            }

            return ((bool)value) ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Converts back
        /// </summary>
        /// <param name="value">The Visibility value</param>
        /// <param name="targetType">The target type of the convert back</param>
        /// <param name="parameter">The parameters, that will be not used</param>
        /// <param name="culture">The culture</param>
        /// <returns>A bool value based on visibility</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return DependencyProperty.UnsetValue;
            }

            if (!(value is Visibility))
            {
                return DependencyProperty.UnsetValue;
            }

            // Only Visible converts back to true, and both Hidden and Collapsed give false.
            return ((Visibility)value) == Visibility.Visible;
        }
    }
}
