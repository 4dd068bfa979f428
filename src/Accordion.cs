using VelnoLin.Fundamentals.UI.Controls.Common;
using VelnoLin.Fundamentals.UI.Controls.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;

namespace VelnoLin.Fundamentals.UI.Controls
{
    /// <summary>
    /// The ItemsControl used to display the Accordion's items.
    /// </summary>
    public class Accordion : ItemsControl
    {
        public static readonly DependencyProperty FillAvailableSpaceProperty = DependencyProperty.Register(nameof(FillAvailableSpace), typeof(bool), typeof(Accordion), new PropertyMetadata(false, HandleFillAvailableSpaceChanged));

        public static readonly DependencyProperty ItemHeaderTemplateProperty = DependencyProperty.Register(nameof(ItemHeaderTemplate), typeof(DataTemplate), typeof(Accordion), new PropertyMetadata(null, HandleItemHeaderTemplateChanged));

        public static readonly DependencyProperty SelectedItemProperty = DependencyPropertyUtil.Register<object, Accordion>(accordion => accordion.SelectedItem, OnSelectedItemChanged);

        public static readonly DependencyProperty IsMultiselectProperty = DependencyProperty.Register(nameof(IsMultiselect), typeof(bool), typeof(Accordion), new UIPropertyMetadata(false, HandleIsMultiSelectChanged));

        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent(nameof(SelectionChanged), RoutingStrategy.Bubble, typeof(SelectionChangedEventHandler), typeof(Accordion));

        /// <summary>
        /// Static, so every Accordion in the process shares it, keyed by
        /// IAccordionItemId.GetItemId(); the same id in two accordions shares one open state.
        /// Entries are added and updated here but never removed.
        /// </summary>
        public static readonly Dictionary<string, bool> ItemsStates = new Dictionary<string, bool>();

        public event SelectionChangedEventHandler SelectionChanged
        {
            add => AddHandler(SelectionChangedEvent, value);
            remove => RemoveHandler(SelectionChangedEvent, value);
        }

        /// <summary>
        /// Whether the Accordion should rearranges the expanded Items sizes when the control is resized instead of letting the parent manage them.
        /// </summary>
        public bool FillAvailableSpace
        {
            get => (bool)GetValue(FillAvailableSpaceProperty);
            set => SetValue(FillAvailableSpaceProperty, value);
        }

        /// <summary>
        /// Gets or sets the DataTemplate used to display each item's header.
        /// </summary>
        /// <returns>
        /// The template that specifies the visualization of the content.
        /// </returns>
        public DataTemplate ItemHeaderTemplate
        {
            get => (DataTemplate)GetValue(ItemHeaderTemplateProperty);
            set => SetValue(ItemHeaderTemplateProperty, value);
        }

        /// <summary>
        /// Gets the currently selected item, if one exists.
        /// </summary>
        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// Gets or sets whether multiple items can be open at the same time.
        /// </summary>
        /// <remarks>
        /// Enabling this setting will disable the <see cref="FillAvailableSpace"/> setting.
        /// </remarks>
        public bool IsMultiselect
        {
            get => (bool)GetValue(IsMultiselectProperty);
            set => SetValue(IsMultiselectProperty, value);
        }

        static Accordion()
        {
            EventManager.RegisterClassHandler(typeof(Accordion), SizeChangedEvent, new SizeChangedEventHandler(HandleSizeChanged));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Accordion), new FrameworkPropertyMetadata(typeof(Accordion)));
        }

        /// <summary>
        /// Determines if SelectedItem changed and updates the relevant AccordionContainer's IsSelected property.
        /// </summary>
        /// <param name="accordion"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private static void OnSelectedItemChanged(Accordion accordion, object oldValue, object newValue)
        {
            foreach (object item in accordion.Items)
            {
                var accordionItemContainer = accordion.ItemContainerGenerator.ContainerFromItem(item) as AccordionItemContainer;
                if (accordionItemContainer == null)
                {
                    continue;
                }

                // A null value closes every generated container in both modes. In multiselect a
                // non-null value only opens its match and leaves the others as they are. Items
                // with no generated container are skipped.
                if (newValue == null)
                {
                    accordionItemContainer.IsSelected = false;
                }
                else if (accordion.IsMultiselect && item == newValue)
                {
                    accordionItemContainer.IsSelected = true;
                }
                else if (!accordion.IsMultiselect)
                {
                    // Uses reference equality on object, so an equal but distinct instance or a
                    // separately boxed value will not match.
                    accordionItemContainer.IsSelected = item == newValue;
                }
            }
        }

        /// <summary>
        /// Handler for When the FillAvailableSpace property is changed.
        /// If set to false, the size of the Expanded items will no longer be managed by the Accordion and must be done by the parent.
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <param name="args"></param>
        private static void HandleFillAvailableSpaceChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            // The change handlers for FillAvailableSpace and IsMultiselect each clear the other
            // only when their own new value is true, so setting one never bounces back and loops.
            if (dependencyObject is Accordion accordion == false)
            {
                return;
            }

            if (args.NewValue is bool fillAvailableSpace && fillAvailableSpace == true)
            {
                accordion.IsMultiselect = false;
                accordion.CalculateExpanderSizes();
            }
            else
            {
                foreach (var item in accordion.Items)
                {
                    var accordionItemContainer = accordion.ItemContainerGenerator.ContainerFromItem(item) as AccordionItemContainer;
                    if (accordionItemContainer == null || accordionItemContainer.Visibility == Visibility.Collapsed)
                    {
                        continue;
                    }

                    // NaN gives the height back to the container's own layout.
                    accordionItemContainer.ExpandedHeight = double.NaN;
                }
            }
        }

        /// <summary>
        /// Handler for when the IsMultiSelect property is changed.
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <param name="args"></param>
        private static void HandleIsMultiSelectChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            if (dependencyObject is Accordion accordion == false)
            {
                return;
            }

            if (args.NewValue is bool isMultiselect && isMultiselect == true)
            {
                accordion.FillAvailableSpace = false;
            }
        }

        /// <summary>
        /// Handler for when the Header Template is updated.
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <param name="args"></param>
        private static void HandleItemHeaderTemplateChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args)
        {
            if (dependencyObject is Accordion accordion == false)
            {
                return;
            }

            foreach (var item in accordion.Items)
            {
                var accordionItemContainer = accordion.ItemContainerGenerator.ContainerFromItem(item) as AccordionItemContainer;
                if (accordionItemContainer == null)
                {
                    continue;
                }

                accordionItemContainer.HeaderTemplate = accordion.ItemHeaderTemplate;
            }
        }

        /// <summary>
        /// Handler for when the Accordion control is resized.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void HandleSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only height changes matter; width-only resizes return here. _oldHeight is tracked
            // even while FillAvailableSpace is off.
            if (sender is Accordion accordion == false || (Math.Abs(accordion.ActualHeight - accordion._oldHeight) <= 0))
            {
                return;
            }

            accordion._oldHeight = accordion.ActualHeight;

            if (accordion.FillAvailableSpace == false)
            {
                return;
            }

            accordion.CalculateExpanderSizes();
        }

        /// <summary>
        /// Backup field to store the old Height in case the FillAvailableSpace property is true.
        /// </summary>
        private double _oldHeight;

        public Accordion()
        {
            // At design time nothing is subscribed, so saved states and sizing do not run in the
            // designer.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            ItemContainerGenerator.StatusChanged += HandleStatusChanged;
            if (Items is INotifyCollectionChanged items)
            {
                items.CollectionChanged += HandleItemsChanged;
            }
        }

        ~Accordion()
        {
            if (ItemContainerGenerator != null)
            {
                ItemContainerGenerator.StatusChanged -= HandleStatusChanged;
            }
        }

        /// <summary>
        /// Calculates all the expanders height s while keeping the total sum of the expanders desired heights to be less or equal to the available height.
        /// </summary>
        public void CalculateExpanderSizes()
        {
            // Before the first layout pass ActualHeight is 0, so there is no space to share.
            if (ActualHeight.AlmostEqual(0))
            {
                return;
            }

            // Determines the list of contained expanded
            var allExpanders = new List<AccordionItemContainer>();
            foreach (var item in Items)
            {
                if (!(ItemContainerGenerator.ContainerFromItem(item) is AccordionItemContainer itemContainer)
                || itemContainer.Visibility == Visibility.Collapsed)
                {
                    continue;
                }

                // Resetting to NaN and forcing layout makes the content's DesiredSize its natural
                // size rather than the height assigned last time, so the comparison below is fair.
                // UpdateLayout runs synchronously for each container.
                itemContainer.ExpandedHeight = double.NaN;
                itemContainer.UpdateLayout();

                allExpanders.Add(itemContainer);
            }

            // Determines the amount of space currently used by the collapsed Header controls.
            var currentHeaderHeight = 0d;

            // Collect the list of expanders we calculated the size of.
            var calculatedContainers = new List<AccordionItemContainer>();
            foreach (var itemContainer in allExpanders)
            {
                // Each container is offered the full height minus every header, so all get the
                // same offer. For example, 300 high with three 35 headers gives 300 - 35 - 35 - 35
                // = 195 each. This fits only one open section at a time, which FillAvailableSpace
                // enforces by turning IsMultiselect off.
                var unusableContainersSpace = allExpanders.Where(c => c != itemContainer && !calculatedContainers.Contains(c)).Sum(c => c.HeaderSize);
                if (double.IsNaN(unusableContainersSpace))
                {
                    unusableContainersSpace = 0;
                }

                // Finds out how much space we got left after deducting space occupied by uncalculated expanders and occupied by calculated expanders at the current expanders.
                var availableSpace = Math.Max(0, ActualHeight - currentHeaderHeight - itemContainer.HeaderSize - unusableContainersSpace);

                // Makes sure available space does not exceed actual height.
                availableSpace = Math.Min(ActualHeight, availableSpace);

                // Makes sure that expanders that only takes half the space it needs only take the actual 
                // size it needs and not more.
                if (itemContainer.ContentUIElement.DesiredSize.Height < availableSpace ||
                    availableSpace.AlmostEqual(0))
                {
                    // Content smaller than the offer, or no room at all, keeps its natural height.
                    // Only taller content is held to the offer.
                    itemContainer.ExpandedHeight = double.NaN;
                }
                else
                {
                    itemContainer.ExpandedHeight = availableSpace;
                }

                // Update what the next expanders has available to it.
                // This should not include the actual expanded size of itemContainer
                // since we actually calculated that into the avaliableSpace.
                currentHeaderHeight += itemContainer.HeaderSize;

                // Keeping track of what expanders we already calculated.
                calculatedContainers.Add(itemContainer);
            }
        }

        /// <summary>
        /// Gets the container wrapper used to display each item; determines if item can reside inside its own container.
        /// </summary>
        /// <param name="item">Item to Evaluate</param>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that are already containers skip GetContainerForItemOverride, so they get no
            // Owner or header template from it. OnMouseDown looks up the Owner on first click.
            return item is AccordionItemContainer;
        }

        /// <summary>
        /// Clears the specified element that was used to display the specified item.
        /// </summary>
        /// <param name="element">Element that was used to display the specified item.</param>
        /// <param name="item">Item that was displayed.</param>
        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            // The Owner is cleared on release. OnMouseDown looks it up again if the container is
            // reused.
            if (element is AccordionItemContainer accordionItemContainer)
                accordionItemContainer.Owner = null;

            base.ClearContainerForItemOverride(element, item);
        }

        /// <summary>
        /// Creates or identifies the element that is used to display the given item.
        /// </summary>
        /// <returns>
        /// The element that is used to display the given item.
        /// </returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            var container = new AccordionItemContainer { Owner = this };
            // The template is copied only when set, so a template from the container's own style
            // is otherwise kept. Later changes arrive through HandleItemHeaderTemplateChanged.
            if (ItemHeaderTemplate != null)
            {
                container.HeaderTemplate = ItemHeaderTemplate;
            }

            return container;
        }

        public void UpdateSelectedVisualStates()
        {
            if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                foreach (var item in Items)
                {
                    if (!(ItemContainerGenerator.ContainerFromItem(item) is AccordionItemContainer accordionItemContainer))
                    {
                        continue;
                    }

                    // Update save item expanded state.
                    if (item is IAccordionItemId itemModel)
                    {
                        var itemId = itemModel.GetItemId();

                        // A newly seen id gets IsMultiselect as its default, so new items open in
                        // multiselect and stay closed in single mode.
                        if (!ItemsStates.ContainsKey(itemId))
                        {
                            ItemsStates.Add(itemId, IsMultiselect);
                        }

                        if (IsMultiselect)
                        {
                            accordionItemContainer.IsSelected = ItemsStates[itemId];
                        }
                        else
                        {
                            // In single mode the first item saved as open becomes SelectedItem and
                            // the loop stops. Later items, including those without ids, are not
                            // visited.
                            if (!ItemsStates[itemId])
                            {
                                continue;
                            }

                            SelectedItem = item;
                            accordionItemContainer.IsSelected = true;
                            break;
                        }
                    }
                    else
                    {
                        // Items without an id have no saved state and are always opened, in either
                        // mode.
                        accordionItemContainer.IsSelected = true;
                    }
                }
            }
            else
            {
                // Removing before adding keeps repeated calls from stacking handlers. The weak
                // subscription keeps the generator from holding this control alive.
                WeakEventManager<ItemContainerGenerator, EventArgs>.RemoveHandler(ItemContainerGenerator, nameof(ItemContainerGenerator.StatusChanged), HandleContainerGeneratorStatusChanged);
                WeakEventManager<ItemContainerGenerator, EventArgs>.AddHandler(ItemContainerGenerator, nameof(ItemContainerGenerator.StatusChanged), HandleContainerGeneratorStatusChanged);
            }
        }

        /// <summary>
        /// Handler for the ItemContainerGenerator's StatusChanged event while waiting for the containers to be generated.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleContainerGeneratorStatusChanged(object sender, EventArgs e)
        {
            if (ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                return;
            }

            // One-shot: unsubscribed once containers exist. HandleStatusChanged also calls
            // UpdateSelectedVisualStates on the same status.
            WeakEventManager<ItemContainerGenerator, EventArgs>.RemoveHandler(ItemContainerGenerator, nameof(ItemContainerGenerator.StatusChanged), HandleContainerGeneratorStatusChanged);
            UpdateSelectedVisualStates();
        }

        /// <summary>
        /// Handler for when the Accordion's ItemsSource changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (FillAvailableSpace)
            {
                CalculateExpanderSizes();
            }
        }

        /// <summary>
        /// Handler for the ItemContainerGenerator's StatusChanged event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleStatusChanged(object sender, EventArgs e)
        {
            if (ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                return;
            }

            UpdateSelectedVisualStates();
        }

        /// <summary>
        /// Called from a header click and from Space. The keyboard path passes null for e, so this
        /// method and overrides must not read it.
        /// </summary>
        public virtual void ContainerMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var element = sender as AccordionItemContainer;
            if (element == null)
            {
                return;
            }

            var previouslySelected = SelectedItem;

            if (IsMultiselect == false)
            {
                if (element.IsSelected)
                {
                    // Closing the open section in single mode raises SelectionChanged and returns.
                    element.IsSelected = !element.IsSelected;
                    SelectedItem = null;
                    RaiseEvent(new SelectionChangedEventArgs(SelectionChangedEvent, new List<object> { previouslySelected }, new List<object> { SelectedItem }));
                    return;
                }
                else if (SelectedItem != null)
                {
                    var selectedItemContainer = ItemContainerGenerator.ContainerFromItem(SelectedItem) as AccordionItemContainer;
                    if (selectedItemContainer != null)
                    {
                        selectedItemContainer.IsSelected = false;
                    }

                    SelectedItem = null;
                }
            }
            else if (ItemContainerGenerator.ItemFromContainer(element) is IAccordionItemId itemModel)
            {
                var itemId = itemModel.GetItemId();
                // Stores the state the container is about to take, since the toggle below comes
                // after.
                ItemsStates[itemId] = !element.IsSelected;
            }

            element.IsSelected = !element.IsSelected;

            if (element.IsSelected)
            {
                // This assignment runs OnSelectedItemChanged, which in single mode closes every
                // other container. In multiselect, closing a section leaves SelectedItem
                // unchanged.
                SelectedItem = ItemContainerGenerator.ItemFromContainer(element);
            }

            // Either list can hold null when nothing was selected before or after.
            RaiseEvent(new SelectionChangedEventArgs(SelectionChangedEvent, new List<object> { previouslySelected }, new List<object> { SelectedItem }));
        }
    }
}
