/*
 * Holds two attached-property helpers. AutomationIdHelper sets an element's AutomationId to its
 * nearest identified ancestor's id, followed by a dot and its own part. It does this when any of
 * its three attached properties changes, provided both the element switch and a global switch are
 * on. The global switch is inherited down the tree or read from the main window. ButtonClickHelper
 * runs a button's command when its PressedOnMouseOver value changes while the mouse is over it.
 * For a RepeatButton it keeps a dispatcher timer in a static table that re-executes the command at
 * the button's interval until the mouse leaves.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Media;

namespace VelnoLin.Fundamentals.UI.Controls.Helper
{
    /// <summary>
    /// All three attached properties share HandleIsEnabledChanged, so setting the id part after
    /// enabling also regenerates the id.
    /// </summary>
    public class AutomationIdHelper
    {
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached(
            "IsEnabled", typeof(bool), typeof(AutomationIdHelper), new PropertyMetadata(default(bool), HandleIsEnabledChanged));

        public static readonly DependencyProperty AutimationIdPartProperty = DependencyProperty.RegisterAttached(
            "AutimationIdPart", typeof(string), typeof(AutomationIdHelper), new PropertyMetadata(default(string), HandleIsEnabledChanged));

        //Use Inherits such that it may be set at an arbitrary parent element (e.g. window)
        public static readonly DependencyProperty IsGlobalEnabledProperty = DependencyProperty.RegisterAttached(
            "IsGlobalEnabled", typeof(bool), typeof(AutomationIdHelper), new FrameworkPropertyMetadata(default(bool), FrameworkPropertyMetadataOptions.Inherits, HandleIsEnabledChanged));

        public static void SetIsGlobalEnabled(DependencyObject element, bool value)
        {
            element.SetValue(IsGlobalEnabledProperty, value);
        }

        public static bool GetIsGlobalEnabled(DependencyObject element)
        {
            return (bool)element.GetValue(IsGlobalEnabledProperty);
        }

        public static void SetAutimationIdPart(DependencyObject element, string value)
        {
            element.SetValue(AutimationIdPartProperty, value);
        }

        public static string GetAutimationIdPart(DependencyObject element)
        {
            return (string)element.GetValue(AutimationIdPartProperty);
        }

        public static void SetIsEnabled(DependencyObject element, bool value)
        {
            element.SetValue(IsEnabledProperty, value);
        }

        public static bool GetIsEnabled(DependencyObject element)
        {
            return (bool)element.GetValue(IsEnabledProperty);
        }

        private static void HandleIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The element-level switch is checked first; without it nothing happens, whatever the
            // global setting is.
            if (!GetIsEnabled(d))
            {
                return;
            }
            if (!GetIsGlobalEnabled(d))
            {
                // A global switch set on the main window counts even when this element has not
                // inherited it; with no Application or no main window, nothing is generated.
                if (Application.Current == null || Application.Current.MainWindow == null || !GetIsGlobalEnabled(Application.Current.MainWindow))
                {
                    return;
                }
            }
            CreateAutomationId(d);
        }

        private static void CreateAutomationId(DependencyObject dependencyObject)
        {
            //Auto generate automation id from hierarchy
            var parentWithAutomationId = FindParentWithAutomationId(dependencyObject);
            // Without any ancestor that already has an id, the element keeps its current id, so
            // generation needs a root element with an explicit AutomationId.
            if (parentWithAutomationId == null)
            {
                return;
            }
            // Example: ancestor id "Main" and part "Save" give "Main.Save"; a null part gives
            // "Main.".
            AutomationProperties.SetAutomationId(dependencyObject, $"{AutomationProperties.GetAutomationId(parentWithAutomationId)}.{GetAutimationIdPart(dependencyObject)}");
        }

        private static DependencyObject FindParentWithAutomationId(DependencyObject obj)
        {
            if (obj is null)
            {
                return null;
            }

            // Tries the visual parent first, then the logical parent, and finally
            // FrameworkElement.Parent as a fallback.
            var parent = TryGetParent(obj);
            if (parent == null)
            {
                FrameworkElement element = obj as FrameworkElement;
                if (element == null)
                {
                    return null;
                }
                parent = element.Parent;
            }

            if (parent == null)
            {
                return null;
            }

            // Ids that are only whitespace count as missing, so the search goes on upward.
            if (!string.IsNullOrWhiteSpace(AutomationProperties.GetAutomationId(parent)))
            {
                return parent;
            }

            // The recursion ends at the first ancestor with an id, or at an element with no
            // parent.
            return FindParentWithAutomationId(parent);
        }

        private static DependencyObject TryGetParent(DependencyObject obj)
        {
            DependencyObject result = null;

            //Try get visual parent
            try
            {
                result = VisualTreeHelper.GetParent(obj);
            }
            catch (System.Exception)
            {
                //visual tree can throw if element is not yet connected to the visual tree
            }

            if (result != null)
            {
                return result;
            }

            //Try get logical parent
            try
            {
                // Reached when the visual lookup threw or found nothing; the logical tree also
                // covers content elements, which are not visuals.
                result = LogicalTreeHelper.GetParent(obj);
            }
            catch (System.Exception)
            {
            }
            return result;
        }
    }

    // SEE: https://stackoverflow.com/questions/46035129/loss-of-button-autocommand-when-running-over-automation-tests
    public static class ButtonClickHelper
    {
        public static bool GetPressedOnMouseOver(UIElement target)
        {
            return (bool)target.GetValue(PressedOnMouseOverProperty);
        }

        public static void SetPressedOnMouseOver(UIElement target, bool value)
        {
            target.SetValue(PressedOnMouseOverProperty, value);
        }

        /// <summary>
        /// PressedOnMouseOver Attached Dependency Property
        /// </summary>
        public static readonly DependencyProperty PressedOnMouseOverProperty =
            DependencyProperty.RegisterAttached("PressedOnMouseOver", typeof(bool), typeof(ButtonClickHelper), new UIPropertyMetadata(false, OnMouseOverChanged));

        /// <summary>
        /// Maps each running repeat timer to its RepeatButton; the ContainsValue checks keep at
        /// most one entry per button.
        /// </summary>
        private static readonly
            Dictionary<System.Windows.Threading.DispatcherTimer, System.Windows.Controls.Primitives.ButtonBase> LookUpTable
                = new Dictionary<System.Windows.Threading.DispatcherTimer, System.Windows.Controls.Primitives.ButtonBase>();

        /// <summary>
        /// The change only acts as a trigger; the new value is ignored, and IsMouseOver decides
        /// between starting and stopping.
        /// </summary>
        private static void OnMouseOverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is System.Windows.Controls.Primitives.ButtonBase sender))
            {
                return;
            }

            if (sender.IsMouseOver)
            {
                if (!(sender is System.Windows.Controls.Primitives.RepeatButton rb))
                {
                    // A plain button executes once per change while it is hovered; no timer is
                    // kept for it.
                    ExecuteButton(sender);
                    return;
                }
                if (LookUpTable.ContainsValue(rb))
                {
                    // A button that already has a timer is not given a second one.
                    return;
                }
                var timer = new System.Windows.Threading.DispatcherTimer();
                timer.Tick += OnTimeout;
                // RepeatButton.Interval is in milliseconds, so an Interval of 33 gives a tick
                // about every 33 ms.
                timer.Interval = TimeSpan.FromMilliseconds(rb.Interval);
                LookUpTable.Add(timer, rb);
                timer.Start();
                rb.Focus();
            }
            else
            {
                if (!LookUpTable.ContainsValue(sender))
                {
                    return;
                }
                // The loop breaks right after Remove, because changing a Dictionary while
                // enumerating it makes the next MoveNext throw.
                foreach (var key in LookUpTable.Keys)
                {
                    if (LookUpTable.TryGetValue(key, out var rb) && rb == sender)
                    {
                        key.Stop();
                        key.Tick -= OnTimeout;
                        LookUpTable.Remove(key);
                        break;
                    }
                }
            }
        }

        private static void OnTimeout(object sender, EventArgs e)
        {
            if (!(sender is System.Windows.Threading.DispatcherTimer timer))
            {
                return;
            }

            // Each tick re-checks hover; once the mouse has left, the timer unhooks, stops and
            // removes itself, so cleanup happens even without a second property change.
            if (LookUpTable.TryGetValue(timer, out var button))
            {
                if (button.IsMouseOver)
                {
                    ExecuteButton(button);
                }
                else
                {
                    timer.Tick -= OnTimeout;
                    timer.Stop();
                    LookUpTable.Remove(timer);
                }
            }
        }

        /// <summary>
        /// The button's CommandParameter is passed, as on a click. Nothing happens if there is no
        /// command or CanExecute returns false.
        /// </summary>
        private static void ExecuteButton(System.Windows.Controls.Primitives.ButtonBase button)
        {
            if (button == null)
            {
                return;
            }

            var command = button.Command;
            if (command == null)
            {
                return;
            }

            if (command.CanExecute(button.CommandParameter))
            {
                command.Execute(button.CommandParameter);
            }
        }
    }
}
