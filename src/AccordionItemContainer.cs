/*
 * A header-and-content container whose IsSelected flag drives a "Selected" or "Unselected" visual
 * state and whose ExpandedHeight is copied onto the template's PART_Container border.
 * OnApplyTemplate caches the content, header and header-border parts. A mouse press on the header,
 * or Space while the header border has focus, is handed to the owning Accordion's
 * ContainerMouseDown, which flips IsSelected and updates SelectedItem. The Accordion reads
 * HeaderSize and ContentUIElement when it shares out its height, and writes ExpandedHeight back.
 * The focus overrides only write the focused element to the console.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VelnoLin.Fundamentals.UI.Controls.Common;

namespace VelnoLin.Fundamentals.UI.Controls
{
    /// <summary>
    /// Container control used in the <see cref="Accordion"/> to group header and content controls.
    /// </summary>
    [TemplateVisualState(Name = "Unselected", GroupName = "SelectionStates")]
    [TemplateVisualState(Name = "Selected", GroupName = "SelectionStates")]
    [TemplatePart(Name = "PART_Container", Type = typeof(Border))]
    [TemplatePart(Name = "PART_HeaderContainer", Type = typeof(ContentControl))]
    [TemplatePart(Name = "PART_HeaderBorder", Type = typeof(Border))]
    [TemplatePart(Name = "PART_ContentUIElement", Type = typeof(UIElement))]
    public class AccordionItemContainer : HeaderedContentControl
    {
        /// <summary>
        /// The default is 0, and the change handler runs only on a change, so the border keeps its
        /// template height until a first value is set. The Accordion writes NaN to mean natural
        /// height.
        /// </summary>
        public static readonly DependencyProperty ExpandedHeightProperty = DependencyProperty.Register(nameof(ExpandedHeight), typeof(double), typeof(AccordionItemContainer), new PropertyMetadata(default(double), HandleExpandedHeightChanged));

        /// <summary>
        /// HeaderSize is a plain value and is never measured. The Accordion sums it as the height
        /// each header takes, so a template with taller or shorter headers must set it to match.
        /// </summary>
        public static readonly DependencyProperty HeaderSizeProperty = DependencyProperty.Register(nameof(HeaderSize), typeof(double), typeof(AccordionItemContainer), new PropertyMetadata(35d));

        /// <summary>
        /// Selection changes animate the state transition (UpdateState(true)). Template and height
        /// changes switch state without animation.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(AccordionItemContainer), new PropertyMetadata(false, HandleIsSelectedChanged));

        public double ExpandedHeight
        {
            get => (double)GetValue(ExpandedHeightProperty);
            set => SetValue(ExpandedHeightProperty, value);
        }

        public double HeaderSize
        {
            get => (double)GetValue(HeaderSizeProperty);
            set => SetValue(HeaderSizeProperty, value);
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        /// <summary>
        /// Template child
        /// </summary>
        public UIElement ContentUIElement => _contentUIElement;

        /// <summary>
        /// This is null until the template is applied. CalculateExpanderSizes reads its DesiredSize
        /// through ContentUIElement, so containers must have their templates applied before the
        /// Accordion sizes them.
        /// </summary>
        private UIElement _contentUIElement;

        /// <summary>
        /// Template child
        /// </summary>
        private UIElement _headerUIElement;

        /// <summary>
        /// Template child
        /// </summary>
        private UIElement _headerBorder;

        static AccordionItemContainer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AccordionItemContainer), new FrameworkPropertyMetadata(typeof(AccordionItemContainer)));
        }

        /// <summary>
        /// The Accordion sets this when it creates the container and clears it when the container
        /// is released. OnMouseDown fills it in lazily when it is still null.
        /// </summary>
        internal ItemsControl Owner { get; set; }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // When a part is absent, a new detached UIElement takes its place, so later reads and
            // reference comparisons never meet null. An unmeasured UIElement reports a DesiredSize
            // of zero.
            _contentUIElement = GetTemplateChild("PART_ContentUIElement") as UIElement ?? new UIElement();
            _headerUIElement = GetTemplateChild("PART_HeaderContainer") as UIElement ?? new UIElement();
            _headerBorder = GetTemplateChild("PART_HeaderBorder") as UIElement ?? new UIElement();

            // Applying the template sets the starting state, so no animation is used.
            UpdateState(false);
        }

        /// <summary>
        /// Determines whether the heigh of the expanded <see cref="AccordionItemContainer"/> has changed.
        /// </summary>
        /// <param name="dependencyObject">The container whose expanded height changed.</param>
        /// <param name="args">The change event args</param>
        private static void HandleExpandedHeightChanged(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs args)
        {
            if (!(dependencyObject is AccordionItemContainer container))
            {
                return;
            }

            // Only a Border named PART_Container receives the height. A value of NaN gives it
            // automatic height, so it sizes to its content.
            if (container.GetTemplateChild("PART_Container") is Border content)
            {
                content.Height = container.ExpandedHeight;
            }

            container.UpdateState(false);
        }

        private static void HandleIsSelectedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            if (!(dependencyObject is AccordionItemContainer container))
            {
                return;
            }

            container.UpdateState(true);
        }

        private void UpdateContentVisibility(FrameworkElement element, bool isSelected)
        {
            var visibility = Visibility.Collapsed;
            if (isSelected)
            {
                visibility = Visibility.Visible;
            }

            element.Visibility = visibility;
            element.IsEnabled = isSelected;
        }

        /// <summary>
        /// Updates the <see cref="AccordionItemContainer"/> visual states.
        /// </summary>
        /// <param name="isAnimated">Whether to animate the visual state change.</param>
        private void UpdateState(bool isAnimated)
        {
            var stateName = IsSelected ? "Selected" : "Unselected";
            VisualStateManager.GoToState(this, stateName, isAnimated);

            // When the template has no PART_ContentHostChrome element, only the visual state
            // changes.
            if (!(GetTemplateChild("PART_ContentHostChrome") is FrameworkElement contentHostChrome))
            {
                return;
            }

            // Only selection is pushed to the chrome, which makes it visible and enabled.
            // Deselecting leaves its Visibility and IsEnabled unchanged here.
            if (IsSelected)
            {
                UpdateContentVisibility(contentHostChrome, IsSelected);
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs args)
        {
            base.OnMouseDown(args);

            if (args.Handled)
            {
                return;
            }

            if (Owner == null)
            {
                Owner = ItemsControl.ItemsControlFromItemContainer(this);
            }

            // A press counts only when the ContentControl that TryFindParent finds above the
            // clicked element is the cached header part, or when the clicked element is the header
            // border itself. Presses in the content area fall through.
            var parent = VisualTreeTools.TryFindParent<ContentControl>(args.OriginalSource as FrameworkElement, this);
            if (parent != _headerUIElement && args.OriginalSource != _headerBorder)
            {
                return;
            }

            if (Owner is Accordion accordion)
            {
                // Marking the press handled first makes any enclosing AccordionItemContainer stop
                // at its own Handled check, so only the innermost header toggles.
                args.Handled = true;
                accordion.ContainerMouseDown(this, args);
            }
        }

        protected override void OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);

            // Only the Space key toggles a section from the keyboard.
            if (args.Key != Key.Space) return;

            var window = Window.GetWindow(this);
            if (window is null) return;

            var focusElement = FocusManager.GetFocusedElement(window);
            var headerBorder = GetTemplateChild("PART_HeaderBorder");

            // This is a reference comparison between the window's logical focus and the
            // header-border part. It matches only when focus sits exactly on that border.
            if (focusElement == headerBorder)
            {
                var owner = ItemsControl.ItemsControlFromItemContainer(this);

                if (owner is Accordion accordion)
                {
                    args.Handled = true;
                    // ContainerMouseDown does not read its event arguments, so passing null lets
                    // the keyboard path reuse the mouse toggle.
                    accordion.ContainerMouseDown(this, null);
                }
            }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            var window = Window.GetWindow(this);
            if (window is null) return;

            // This logs the window's focused element and changes no state.
            Console.WriteLine(FocusManager.GetFocusedElement(window));
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);

            var window = Window.GetWindow(this);
            if (window is null) return;

            Console.WriteLine(FocusManager.GetFocusedElement(window));
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            var window = Window.GetWindow(this);
            if (window is null) return;

            Console.WriteLine(FocusManager.GetFocusedElement(window));
        }
    }
}
