/*
 * Tints ToggleButtons with a GrayscaleEffect whose DesaturationFactor depends on whether the
 * button is checked, for buttons that opt in through the IsEnabled attached property. The static
 * constructor registers class handlers for every ToggleButton, so checking, unchecking, mouse
 * enter and mouse leave each make the same choice: checked buttons get the selected factor,
 * unchecked ones the unselected factor, and buttons whose IsChecked is null are left as they are.
 * Both factors can be overridden per button through an OdontogramConfiguration name-value
 * collection, parsed with invariant culture.
 */
namespace VelnoLin.Fundamentals.UI.Controls.Odontogram
{
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media.Effects;

    public static class OdontogramChangeSaturationHelper
    {
        public static readonly DependencyProperty IsEnabledProperty;

        /// <summary>
        /// Plain PropertyMetadata means no inheritance, so each button reads only its own value,
        /// and without one the built-in factors apply.
        /// </summary>
        public static readonly DependencyProperty OdontogramConfigurationProperty;

        static OdontogramChangeSaturationHelper()
        {
            IsEnabledProperty = DependencyProperty.RegisterAttached(
                "IsEnabled",
                typeof(bool),
                typeof(OdontogramChangeSaturationHelper),
                new PropertyMetadata(false, IsEnabledChanged));
            OdontogramConfigurationProperty = DependencyProperty.RegisterAttached(
                "OdontogramConfiguration",
                typeof(NameValueCollection),
                typeof(OdontogramChangeSaturationHelper),
                new PropertyMetadata(null));
            // These fire for every ToggleButton in the application once this class has first been
            // touched, for example by reading IsEnabledProperty; each handler skips buttons that
            // have not opted in.
            EventManager.RegisterClassHandler(typeof(ToggleButton), UIElement.MouseLeaveEvent, new RoutedEventHandler(OnMouseLeave));
            EventManager.RegisterClassHandler(typeof(ToggleButton), UIElement.MouseEnterEvent, new RoutedEventHandler(OnMouseEnter));
            EventManager.RegisterClassHandler(typeof(ToggleButton), ToggleButton.CheckedEvent, new RoutedEventHandler(OnCheckedChanged));
            EventManager.RegisterClassHandler(typeof(ToggleButton), ToggleButton.UncheckedEvent, new RoutedEventHandler(OnCheckedChanged));
        }

        private static void OnCheckedChanged(object sender, RoutedEventArgs e)
        {
            if (!(sender is ToggleButton button))
            {
                return;
            }

            if (!GetIsEnabled(button))
            {
                return;
            }

            if (button.IsChecked == null)
            {
                return;
            }

            if (button.IsChecked.Value)
            {
                SetSaturationForSelectedItem(button);
            }
            else
            {
                SetSaturationForUnSelectedItem(button);
            }
        }

        private static void OnMouseEnter(object sender, RoutedEventArgs e)
        {
            if (!(sender is ToggleButton button))
            {
                return;
            }

            if (!GetIsEnabled(button))
            {
                return;
            }

            if (button.IsChecked == null)
            {
                return;
            }

            // Hovering reapplies the factor for the current checked state rather than a hover
            // value, which also picks up a configuration changed since the last event, as that
            // property has no change callback.
            if (button.IsChecked.Value)
            {
                SetSaturationForSelectedItem(button);
            }
            else
            {
                SetSaturationForUnSelectedItem(button);
            }
        }

        private static void OnMouseLeave(object sender, RoutedEventArgs e)
        {
            if (!(sender is ToggleButton button))
            {
                return;
            }

            if (!GetIsEnabled(button))
            {
                return;
            }

            if (button.IsChecked == null)
            {
                return;
            }

            if (button.IsChecked.Value)
            {
                SetSaturationForSelectedItem(button);
            }
            else
            {
                SetSaturationForUnSelectedItem(button);
            }
        }

        public static void SetOdontogramConfiguration(DependencyObject element, NameValueCollection value)
        {
            element.SetValue(OdontogramConfigurationProperty, value);
        }

        public static NameValueCollection GetOdontogramConfiguration(DependencyObject element)
        {
            return (NameValueCollection)element.GetValue(OdontogramConfigurationProperty);
        }

        public static void SetIsEnabled(DependencyObject element, bool value)
        {
            element.SetValue(IsEnabledProperty, value);
        }

        public static bool GetIsEnabled(DependencyObject element)
        {
            return (bool)element.GetValue(IsEnabledProperty);
        }

        private static void IsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is ToggleButton button))
            {
                return;
            }

            // Turning the flag on applies the factor at once instead of waiting for an event;
            // turning it off removes only a GrayscaleEffect and leaves any other effect in place.
            if (GetIsEnabled(button))
            {
                if (button.IsChecked == null)
                {
                    return;
                }

                if (button.IsChecked.Value)
                {
                    SetSaturationForSelectedItem(button);
                }
                else
                {
                    SetSaturationForUnSelectedItem(button);
                }
            }
            else if (button.Effect is GrayscaleEffect)
            {
                button.Effect = null;
            }
        }

        private static void SetSaturationForSelectedItem(UIElement element)
        {
            // TryParse sets its out value to zero on failure, so the fallback is restored; a
            // missing key gives null, which also fails. For example, "0.7" gives 0.7 and "abc"
            // gives 1.
            double defaultValue = 1;
            NameValueCollection configuration = GetOdontogramConfiguration(element);

            if (configuration != null)
            {
                if (!double.TryParse(
                        configuration.Get("SaturationSelectedItem"),
                        NumberStyles.Any,
                        CultureInfo.InvariantCulture,
                        out defaultValue))
                {
                    defaultValue = 1;
                }
            }

            SetDesaturation(defaultValue, element);
        }

        private static void SetSaturationForUnSelectedItem(UIElement element)
        {
            // Same rule, with 0.4 as the fallback for unchecked buttons.
            double defaultValue = 0.4;
            NameValueCollection configuration = GetOdontogramConfiguration(element);
            if (configuration != null)
            {
                if (!double.TryParse(
                        configuration.Get("SaturationUnselectedItem"),
                        NumberStyles.Any,
                        CultureInfo.InvariantCulture,
                        out defaultValue))
                {
                    defaultValue = 0.4;
                }
            }

            SetDesaturation(defaultValue, element);
        }

        private static void SetDesaturation(double value, UIElement element)
        {
            // Reusing an existing GrayscaleEffect means repeated events only change the factor;
            // any other effect on the element is replaced.
            GrayscaleEffect grayscaleEffect = element.Effect as GrayscaleEffect ?? new GrayscaleEffect();
            element.Effect = grayscaleEffect;
            grayscaleEffect.DesaturationFactor = value;
        }
    }
}
