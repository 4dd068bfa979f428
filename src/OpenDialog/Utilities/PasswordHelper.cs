/*
 * Attached properties that let a PasswordBox's password take part in data binding. Setting Attach
 * to true subscribes to PasswordChanged, which copies the box's Password into the Password
 * attached property. A change to that property from a binding is written back into the box.
 * IsUpdating is raised around the copy so the change callback does not write the same value
 * straight back into the box.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelnoLin.Fundamentals.UI.Controls.OpenDialog.Utilities
{
    public static class PasswordHelper
    {
        /// <summary>
        /// Default is an empty string. The metadata does not bind two-way by default, so a binding
        /// needs Mode=TwoWay to receive typed text.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached("Password",
            typeof (string), typeof (PasswordHelper), new FrameworkPropertyMetadata(string.Empty, OnPasswordPropertyChanged));

        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached("Attach",
            typeof (bool), typeof (PasswordHelper), new PropertyMetadata(false, Attach));

        private static readonly DependencyProperty IsUpdatingProperty =
            DependencyProperty.RegisterAttached("IsUpdating", typeof (bool), typeof (PasswordHelper));


        public static void SetAttach(DependencyObject dp, bool value)
        {
            dp.SetValue(AttachProperty, value);
        }

        public static bool GetAttach(DependencyObject dp)
        {
            return (bool) dp.GetValue(AttachProperty);
        }

        public static string GetPassword(DependencyObject dp)
        {
            return (string) dp.GetValue(PasswordProperty);
        }

        public static void SetPassword(DependencyObject dp, string value)
        {
            dp.SetValue(PasswordProperty, value);
        }

        private static bool GetIsUpdating(DependencyObject dp)
        {
            return (bool) dp.GetValue(IsUpdatingProperty);
        }

        private static void SetIsUpdating(DependencyObject dp, bool value)
        {
            dp.SetValue(IsUpdatingProperty, value);
        }

        /// <summary>
        /// The handler is removed before writing so setting box.Password does not re-enter
        /// PasswordChanged, then re-added; removing first keeps it from being subscribed twice.
        /// </summary>
        private static void OnPasswordPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            passwordBox.PasswordChanged -= PasswordChanged;

            // When the change came from PasswordChanged, the box already holds this value, so it
            // is left alone.
            if (!GetIsUpdating(passwordBox))
            {
                passwordBox.Password = (string) e.NewValue;
            }
            passwordBox.PasswordChanged += PasswordChanged;
        }

        /// <summary>
        /// Turning Attach off removes the handler and turning it on adds it; any element other than
        /// a PasswordBox is ignored.
        /// </summary>
        private static void Attach(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            var passwordBox = sender as PasswordBox;

            if (passwordBox == null)
                return;

            if ((bool) e.OldValue)
            {
                passwordBox.PasswordChanged -= PasswordChanged;
            }

            if ((bool) e.NewValue)
            {
                passwordBox.PasswordChanged += PasswordChanged;
            }
        }

        /// <summary>
        /// Copies the typed password into the attached property, raising IsUpdating for the
        /// duration so the property callback skips writing it back.
        /// </summary>
        private static void PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            SetIsUpdating(passwordBox, true);
            SetPassword(passwordBox, passwordBox.Password);
            SetIsUpdating(passwordBox, false);
        }
    }
}
