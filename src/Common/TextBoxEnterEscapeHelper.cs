/*
 * Adds two attached behaviours to TextBox. Enter pushes the Text to its binding source at once,
 * and Escape puts back the text the box had when it last got keyboard focus. Both property
 * callbacks run the same routine, which attaches one shared KeyDown and GotKeyboardFocus handler
 * pair through weak events while either flag is true. The focus handler writes a per-box backup
 * into a private attached property, and the Escape branch of the key handler reads it.
 */
namespace VelnoLin.Fundamentals.UI.Controls.Common
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    public static class TextBoxEnterEscapeHelper
    {
        public static readonly DependencyProperty CancelOnEscapeEnabledProperty = DependencyProperty.RegisterAttached(
            "CancelOnEscapeEnabled",
            typeof(bool), typeof(TextBoxEnterEscapeHelper), new PropertyMetadata(false, HandleCancelOnEscapeChanged));
        public static readonly DependencyProperty CatchEnterEnabledProperty = DependencyProperty.RegisterAttached(
            "CatchEnterEnabled",
            typeof(bool), typeof(TextBoxEnterEscapeHelper), new PropertyMetadata(false, HandleCatchEnterEnabledChanged));

        /// <summary>
        /// Holds the per-box text saved on focus. It is private, so only this class writes it.
        /// </summary>
        private static readonly DependencyProperty BackupValueForEscapeProperty = DependencyProperty.RegisterAttached(
            "BackupValueForEscape",
            typeof(string), typeof(TextBoxEnterEscapeHelper));

        public static void SetCancelOnEscapeEnabled(UIElement element, bool value)
        {
            element.SetValue(CancelOnEscapeEnabledProperty, value);
        }

        public static bool GetCancelOnEscapeEnabled(UIElement element)
        {
            return (bool)element.GetValue(CancelOnEscapeEnabledProperty);
        }

        public static void SetCatchEnterEnabled(UIElement element, bool value)
        {
            element.SetValue(CatchEnterEnabledProperty, value);
        }

        public static bool GetCatchEnterEnabled(UIElement element)
        {
            return (bool)element.GetValue(CatchEnterEnabledProperty);
        }

        private static void SetBackupValueForEscape(UIElement element, string value)
        {
            element.SetValue(BackupValueForEscapeProperty, value);
        }

        private static string GetBackupValueForEscape(UIElement element)
        {
            return (string)element.GetValue(BackupValueForEscapeProperty);
        }

        /// <summary>
        /// Elements that are not a TextBox keep the flag value but get no handlers.
        /// </summary>
        private static void HandleCatchEnterEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox tb = d as TextBox;
            if (tb == null)
            {
                return;
            }

            if (!(e.NewValue is bool))
            {
                return;
            }

            // Removing first keeps at most one subscription when the value is set again. Weak
            // subscriptions don't keep the box alive. Both behaviours share the handlers, so they
            // stay while either one is enabled.
            WeakEventManager<TextBox, KeyEventArgs>.RemoveHandler(tb, nameof(TextBox.KeyDown), HandleKeyDown);
            WeakEventManager<TextBox, KeyboardFocusChangedEventArgs>.RemoveHandler(tb, nameof(TextBox.GotKeyboardFocus), HandleGotFocus);

            // Both flags are read after the removal, so turning one off while the other stays on
            // reattaches the handlers, and turning both off leaves none.
            if (GetCatchEnterEnabled(tb) || GetCancelOnEscapeEnabled(tb))
            {
                WeakEventManager<TextBox, KeyEventArgs>.AddHandler(tb, nameof(TextBox.KeyDown), HandleKeyDown);
                WeakEventManager<TextBox, KeyboardFocusChangedEventArgs>.AddHandler(tb, nameof(TextBox.GotKeyboardFocus), HandleGotFocus);
            }
        }

        private static void HandleKeyDown(object sender, KeyEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
            {
                return;
            }

            // UpdateSource writes the current Text to the source right away, even when the binding
            // would wait for focus loss. A box with no Text binding is skipped by ?. but the key
            // is still marked handled and goes no further.
            if (e.Key == Key.Return && GetCatchEnterEnabled(tb))
            {
                BindingExpression bindingExpression = tb.GetBindingExpression(TextBox.TextProperty);
                bindingExpression?.UpdateSource();

                e.Handled = true;
            }

            if (e.Key == Key.Escape && GetCancelOnEscapeEnabled(tb))
            {
                if (GetCancelOnEscapeEnabled(tb))
                {
                    // The backup is the Text from the last GotKeyboardFocus. If the box has not
                    // got focus since the handlers were attached, the stored value is null.
                    tb.Text = GetBackupValueForEscape(tb);
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Same steps as HandleCatchEnterEnabledChanged with the same handler delegates, so either
        /// callback can remove what the other added.
        /// </summary>
        private static void HandleCancelOnEscapeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBox tb = d as TextBox;
            if (tb == null)
            {
                return;
            }

            if (!(e.NewValue is bool))
            {
                return;
            }

            WeakEventManager<TextBox, KeyEventArgs>.RemoveHandler(tb, "KeyDown", HandleKeyDown);
            WeakEventManager<TextBox, KeyboardFocusChangedEventArgs>.RemoveHandler(tb, nameof(TextBox.GotKeyboardFocus), HandleGotFocus);

            if (GetCatchEnterEnabled(tb) || GetCancelOnEscapeEnabled(tb))
            {
                WeakEventManager<TextBox, KeyEventArgs>.AddHandler(tb, "KeyDown", HandleKeyDown);
                WeakEventManager<TextBox, KeyboardFocusChangedEventArgs>.AddHandler(tb, nameof(TextBox.GotKeyboardFocus), HandleGotFocus);
            }
        }

        /// <summary>
        /// Runs on every focus arrival, so Escape reverts only the edits made since focus last came
        /// in.
        /// </summary>
        private static void HandleGotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
            {
                return;
            }

            if (GetCancelOnEscapeEnabled(tb))
            {
                SetBackupValueForEscape(tb, tb.Text);
            }
        }
    }
}
