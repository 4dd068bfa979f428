namespace VelnoLin.Fundamentals.UI.Controls.Converter
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    [ValueConversion(typeof(bool?), typeof(Visibility))]
    public class NullableBoolToVisiblityHiddenConverter : IValueConverter
    {
        /// <summary>
        /// Only false maps to Visible. True, null and non-bool input all map to Hidden, so the
        /// element keeps its layout space.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool? val = value as bool?;
            if (val.HasValue && !val.Value)
            {
                return Visibility.Visible;
            }

            return Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
