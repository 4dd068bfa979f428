using System;
using System.Windows;
using System.Windows.Input;

namespace VelnoLin.Fundamentals.UI.Controls.Docking
{
    /// <summary>
    /// Reports opening and closing as bubbling routed events raised on PlacementTarget, not on the
    /// popup. Nothing is raised while PlacementTarget is null.
    /// </summary>
    public class DockableViewPopup : System.Windows.Controls.Primitives.Popup
    {
        public static readonly RoutedEvent PopupClosedEvent =
            EventManager.RegisterRoutedEvent("PopupClosed", RoutingStrategy.Bubble, typeof(RoutedEventHandler),
                typeof(DockableViewPopup));

        public static readonly RoutedEvent PopupOpenedEvent =
            EventManager.RegisterRoutedEvent("PopupOpened", RoutingStrategy.Bubble, typeof(RoutedEventHandler),
                typeof(DockableViewPopup));

        /// <summary>
        ///     Event raised when a popup is closed.
        /// </summary>
        public event RoutedEventHandler PopupClosed
        {
            add
            {
                AddHandler(PopupClosedEvent, value);
            }
            remove
            {
                RemoveHandler(PopupClosedEvent, value);
            }
        }

        /// <summary>
        ///     Event raised when a popup is opened.
        /// </summary>
        public event RoutedEventHandler PopupOpened
        {
            add
            {
                AddHandler(PopupOpenedEvent, value);
            }
            remove
            {
                RemoveHandler(PopupOpenedEvent, value);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // The routed event follows base.OnClosed, so the Closed handlers have already run.
            base.OnClosed(e);
            RaiseClosedEvent();
            //if popup open and maybe simultaneously mouse pressed and moved out of popup control and mouse released out side of popup, then the keyboard
            //focus should be given to the PlacementTraget on closed.
            if (PlacementTarget != null)
            {
                // Focus moves to the target after PopupClosed handlers run, overriding any focus
                // change made inside them.
                PlacementTarget.Focus();
                Keyboard.Focus(PlacementTarget);
            }
        }

        /// <summary>
        ///     OnOpened override raised the PopupOpenedEvent
        /// </summary>
        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            RaiseOpenedEvent();
        }

        /// <summary>
        /// Preview MouseButtonDown event handler, which marks the e.Handled = true to avoid either
        /// its going to the popup control or if it is going to  popup control set IsOpen = false
        /// for it to raise popup closed event in the appropriate control...
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // IsOpen is read before the base handler runs. Only a click that closes the popup is
            // marked handled, so that click never reaches the control under it.
            var isOpen = IsOpen;
            base.OnPreviewMouseLeftButtonDown(e);
            if (isOpen && !IsOpen)
            {
                e.Handled = true;
            }
        }

        #region ~~~OVERRIDES~~~
        /// <summary>
        /// Preview MouseButtonDown event handler, which marks the e.Handled = true to avoid either
        /// its going to the popup control or if it is going to  popup control set IsOpen = false
        /// for it to raise popup closed event in the appropriate control...
        /// </summary>
        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            var isOpen = IsOpen;
            base.OnPreviewMouseRightButtonDown(e);
            if (isOpen && !IsOpen)
            {
                e.Handled = true;
            }
        }


        /// <summary>
        ///     RaisePopupClosedEvent
        /// </summary>
        private void RaiseClosedEvent()
        {
            if (PlacementTarget != null)
            {
                RoutedEventArgs newEventArgs = new RoutedEventArgs(PopupClosedEvent);

                PlacementTarget.RaiseEvent(newEventArgs);
            }
        }

        /// <summary>
        ///     RaisePopupOpenedEvent
        /// </summary>
        private void RaiseOpenedEvent()
        {
            if (PlacementTarget != null)
            {
                RoutedEventArgs newEventArgs = new RoutedEventArgs(PopupOpenedEvent);

                PlacementTarget.RaiseEvent(newEventArgs);
            }
        }
        #endregion
    }
}
