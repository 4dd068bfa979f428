/*
 * Shows dental regions as a multi-select list box and keeps the list box's own SelectedItems and
 * the bindable SelectedRegions collection in step, matching entries by LogicalName rather than by
 * instance. OnSelectionChanged copies user clicks into SelectedRegions, and
 * SelectedAnatomicRegionsCollectionChanged rebuilds SelectedItems from SelectedRegions. The shared
 * _isSynchronizingSelection flag stops each direction from echoing back into the other.
 * IsMixedDention chooses which of the two region lists becomes ItemsSource, and after each swap
 * the selection is rebuilt from SelectedRegions, so regions whose LogicalName exists in both lists
 * stay selected. With AutoSelectDentitionEnabled, IsMixedDention itself follows the current
 * selection.
 */
namespace VelnoLin.Fundamentals.UI.Controls.Odontogram
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using VelnoLin.Fundamentals.UI.Controls.Odontogram.Model;

    /// <summary>
    /// The reset button is optional; OnApplyTemplate falls back to a detached Button when the
    /// template has no part of this name.
    /// </summary>
    [TemplatePart(Name = TEMPLATE_PART_NAMING_PART_RESET_BUTTON, Type = typeof(ButtonBase))]
    public class Odontogram : ListBox
    {
        /// <summary>
        /// IsColorDifferenceActive and IsDentalChartFDI have no change callback here, so setting
        /// them does not touch ItemsSource or the selection.
        /// </summary>
        public static readonly DependencyProperty IsMixedDentionProperty;
        public static readonly DependencyProperty IsColorDifferenceActiveProperty;
        public static readonly DependencyProperty AutoSelectDentitionEnabledProperty;
        public static readonly DependencyProperty SelectedRegionsProperty;
        public static readonly DependencyProperty IsDentalChartFDIProperty;
        public static readonly DependencyProperty MixedDentionRegionsProperty;
        public static readonly DependencyProperty PermanentDentionRegionProperty;

        /// <summary>
        /// Names of the twenty regions that auto-selection counts as mixed dentition; a non-empty
        /// selection made only of these switches IsMixedDention on.
        /// </summary>
        private static readonly List<OdontogramAnatomicRegionName> _mixedDentitionAnatomicRegionNames;

        private const string TEMPLATE_PART_NAMING_PART_RESET_BUTTON = "PART_ResetButton";

        /// <summary>
        /// Groups the marked properties under one category in designer property grids.
        /// </summary>
        private const string PROPERTY_CATEGORY_EVVOVIK_PROPERTIES = "Evvovik.Properties";

        static Odontogram()
        {
            // Swapping the dentition replaces ItemsSource with the other region list and then
            // reselects items by LogicalName.
            IsMixedDentionProperty =
                DependencyProperty.Register(
                    nameof(IsMixedDention),
                    typeof(bool),
                    typeof(Odontogram),
                    new PropertyMetadata(
                        false,
                        (dobject, eventArgs) => ((Odontogram)dobject).UpdateAnatomicRegionsData(true)));
            IsColorDifferenceActiveProperty =
                DependencyProperty.Register(
                    nameof(IsColorDifferenceActive),
                    typeof(bool),
                    typeof(Odontogram),
                    new PropertyMetadata(true));

            // Turning auto-selection on or off re-evaluates IsMixedDention against the current
            // selection at once.
            AutoSelectDentitionEnabledProperty =
                DependencyProperty.Register(
                    nameof(AutoSelectDentitionEnabled),
                    typeof(bool),
                    typeof(Odontogram),
                    new PropertyMetadata(
                        false,
                        (dobject, eventArgs) => ((Odontogram)dobject).PerformAutoSelectDentitionEnabled()));

            SelectedRegionsProperty =
                DependencyProperty.Register(
                    nameof(SelectedRegions),
                    typeof(ObservableCollection<OdontogramAnatomicRegion>),
                    typeof(Odontogram),
                    new PropertyMetadata(
                        new ObservableCollection<OdontogramAnatomicRegion>(),
                        OnSelectedRegionsChanged));
            IsDentalChartFDIProperty =
                DependencyProperty.Register(
                    nameof(IsDentalChartFDI),
                    typeof(bool),
                    typeof(Odontogram),
                    new PropertyMetadata(false));
            // Both region lists share one callback, which reloads ItemsSource from whichever list
            // IsMixedDention picks, even when the changed list is not the active one.
            MixedDentionRegionsProperty =
                DependencyProperty.Register(
                    nameof(MixedDentionRegions),
                    typeof(IEnumerable<OdontogramAnatomicRegion>),
                    typeof(Odontogram),
                    new PropertyMetadata(
                        null,
                        HandleDentionRegionsChanged));
            PermanentDentionRegionProperty =
                DependencyProperty.Register(
                    nameof(PermanentDentionRegion),
                    typeof(IEnumerable<OdontogramAnatomicRegion>),
                    typeof(Odontogram),
                    new PropertyMetadata(
                        null,
                        HandleDentionRegionsChanged));
            _mixedDentitionAnatomicRegionNames = new List<OdontogramAnatomicRegionName>
                                                     {
                                                         OdontogramAnatomicRegionName.Tooth51,
                                                         OdontogramAnatomicRegionName.Tooth52,
                                                         OdontogramAnatomicRegionName.Tooth53,
                                                         OdontogramAnatomicRegionName.Tooth54,
                                                         OdontogramAnatomicRegionName.Tooth55,
                                                         OdontogramAnatomicRegionName.Tooth61,
                                                         OdontogramAnatomicRegionName.Tooth62,
                                                         OdontogramAnatomicRegionName.Tooth63,
                                                         OdontogramAnatomicRegionName.Tooth64,
                                                         OdontogramAnatomicRegionName.Tooth65,
                                                         OdontogramAnatomicRegionName.Tooth71,
                                                         OdontogramAnatomicRegionName.Tooth72,
                                                         OdontogramAnatomicRegionName.Tooth73,
                                                         OdontogramAnatomicRegionName.Tooth74,
                                                         OdontogramAnatomicRegionName.Tooth75,
                                                         OdontogramAnatomicRegionName.Tooth81,
                                                         OdontogramAnatomicRegionName.Tooth82,
                                                         OdontogramAnatomicRegionName.Tooth83,
                                                         OdontogramAnatomicRegionName.Tooth84,
                                                         OdontogramAnatomicRegionName.Tooth85
                                                     };
            // Makes the control look up a theme style keyed by its own type instead of the ListBox
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(Odontogram),
                new FrameworkPropertyMetadata(typeof(Odontogram)));
        }

        public Odontogram()
        {
            // Both sync directions return early outside Multiple mode, so SelectedRegions only
            // tracks the list while this stays Multiple.
            SelectionMode = SelectionMode.Multiple;
            // A collection of its own, so controls don't share the default one. Its change callback
            // subscribes to it.
            SetCurrentValue(SelectedRegionsProperty, new ObservableCollection<OdontogramAnatomicRegion>());
            // Loads ItemsSource from the list IsMixedDention currently picks and syncs the
            // selection; later changes to the lists or the flag repeat this through their
            // callbacks.
            UpdateAnatomicRegionsData(true);
        }

        public IEnumerable<OdontogramAnatomicRegion> PermanentDentionRegion
        {
            get => (IEnumerable<OdontogramAnatomicRegion>)GetValue(PermanentDentionRegionProperty);

            set => SetValue(PermanentDentionRegionProperty, value);
        }

        public IEnumerable<OdontogramAnatomicRegion> MixedDentionRegions
        {
            get => (IEnumerable<OdontogramAnatomicRegion>)GetValue(MixedDentionRegionsProperty);

            set => SetValue(MixedDentionRegionsProperty, value);
        }

        public bool IsDentalChartFDI
        {
            get => (bool)GetValue(IsDentalChartFDIProperty);

            set => SetValue(IsDentalChartFDIProperty, value);
        }

        [Category(PROPERTY_CATEGORY_EVVOVIK_PROPERTIES)]
        public bool IsMixedDention
        {
            get => (bool)GetValue(IsMixedDentionProperty);

            set => SetValue(IsMixedDentionProperty, value);
        }

        [Category(PROPERTY_CATEGORY_EVVOVIK_PROPERTIES)]
        public bool IsColorDifferenceActive
        {
            get => (bool)GetValue(IsColorDifferenceActiveProperty);

            set => SetValue(IsColorDifferenceActiveProperty, value);
        }

        [Category(PROPERTY_CATEGORY_EVVOVIK_PROPERTIES)]
        public bool AutoSelectDentitionEnabled
        {
            get => (bool)GetValue(AutoSelectDentitionEnabledProperty);

            set => SetValue(AutoSelectDentitionEnabledProperty, value);
        }

        [Category(PROPERTY_CATEGORY_EVVOVIK_PROPERTIES)]
        public ObservableCollection<OdontogramAnatomicRegion> SelectedRegions
        {
            get => (ObservableCollection<OdontogramAnatomicRegion>)GetValue(SelectedRegionsProperty);

            set => SetValue(SelectedRegionsProperty, value);
        }

        private static void HandleDentionRegionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is Odontogram odontogram))
            {
                return;
            }

            odontogram.UpdateAnatomicRegionsData(true);
        }

        /// <summary>
        /// CollectionChangedEventManager subscribes weakly, so a long-lived collection does not
        /// keep the control alive; detaching from the old collection first stops a replaced
        /// collection from still driving this control.
        /// </summary>
        private static void OnSelectedRegionsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is Odontogram odontogram))
            {
                return;
            }

            ObservableCollection<OdontogramAnatomicRegion> oldValue = e.OldValue as ObservableCollection<OdontogramAnatomicRegion>;
            ObservableCollection<OdontogramAnatomicRegion> newValue = e.NewValue as ObservableCollection<OdontogramAnatomicRegion>;
            if (oldValue != null)
            {
                CollectionChangedEventManager.RemoveHandler(oldValue, odontogram.SelectedAnatomicRegionsCollectionChanged);
            }

            if (newValue != null)
            {
                CollectionChangedEventManager.AddHandler(newValue, odontogram.SelectedAnatomicRegionsCollectionChanged);
            }

            // A new collection may hold a different selection, so the dentition check and the
            // SelectedItems rebuild run again.
            odontogram.PerformAutoSelectDentitionEnabled();
        }

        /// <summary>
        /// Set while one sync direction is writing, so the change events it raises in the other
        /// direction return at once; also set around the ItemsSource swap.
        /// </summary>
        private bool _isSynchronizingSelection;

        private ButtonBase _resetButton;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Unhooks the previous button so a reapplied template does not leave an old button
            // clearing the selection.
            if (_resetButton != null)
            {
                _resetButton.Click -= HandleResetButtonClicked;
            }

            // The fallback keeps the field non-null, so the unhook above and the hook below need
            // no null check.
            _resetButton = GetTemplateChild(TEMPLATE_PART_NAMING_PART_RESET_BUTTON) as ButtonBase ?? new Button();
            _resetButton.Click += HandleResetButtonClicked;
        }

        public void ClearSelection()
        {
            // Clearing SelectedItems first lets OnSelectionChanged drop the matching regions;
            // clearing SelectedRegions afterwards also removes entries with no item in the current
            // list, such as teeth of the other dentition.
            SelectedItems.Clear();
            SelectedRegions.Clear();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            // Nothing is copied back outside Multiple mode, or while SelectedRegions or an
            // ItemsSource swap is driving the selection.
            if (SelectionMode.Multiple != SelectionMode || _isSynchronizingSelection)
            {
                return;
            }

            _isSynchronizingSelection = true;

            // Every item must be an OdontogramAnatomicRegion or the loop cast throws. For example,
            // with items A and B shown, A just checked, and SelectedRegions holding B plus a
            // region C from the other list, the loop adds A, removes B and leaves C, so a
            // selection from the other dentition survives.
            foreach (OdontogramAnatomicRegion anatomicRegion in this.Items)
            {
                // Matching by LogicalName, not by reference, lets the same tooth from the other
                // region list count as selected.
                OdontogramAnatomicRegion matchingRegion =
                    SelectedRegions.FirstOrDefault(selectedRegion => selectedRegion.LogicalName == anatomicRegion.LogicalName);

                if (SelectedItems.Contains(anatomicRegion) && matchingRegion == null)
                {
                    SelectedRegions.Add(anatomicRegion);
                }
                else if (!SelectedItems.Contains(anatomicRegion) && matchingRegion != null)
                {
                    // Removes the stored instance, which may differ from the list item, and only
                    // the first one with that name.
                    SelectedRegions.Remove(matchingRegion);
                }
            }

            _isSynchronizingSelection = false;
        }

        private void HandleResetButtonClicked(object sender, RoutedEventArgs e)
        {
            ClearSelection();
        }

        /// <summary>
        /// Runs whenever the selection or the auto-select flag changes, and on every path ends with
        /// SelectedItems rebuilt from SelectedRegions.
        /// </summary>
        private void PerformAutoSelectDentitionEnabled()
        {
            if (AutoSelectDentitionEnabled)
            {
                bool oldIsDentitionMixedValue = IsMixedDention;
                // An empty selection counts as permanent dentition. For example, Tooth51 and
                // Tooth62 give true, while adding any region outside the list gives false.
                IsMixedDention = SelectedRegions.Any()
                                 && SelectedRegions.All(anatomicRegion => _mixedDentitionAnatomicRegionNames.Contains(anatomicRegion.LogicalName));

                // A changed value has already run UpdateAnatomicRegionsData(true) through the
                // IsMixedDention callback, so the resync here covers only the unchanged case and
                // avoids a second rebuild.
                if (oldIsDentitionMixedValue == IsMixedDention)
                {
                    UpdateAnatomicRegionsData(false);
                }
            }
            else
            {
                UpdateAnatomicRegionsData(false);
            }
        }

        /// <summary>
        /// Passing true swaps ItemsSource to the list chosen by IsMixedDention; either way
        /// SelectedItems is then rebuilt from SelectedRegions.
        /// </summary>
        private void UpdateAnatomicRegionsData(bool updateItemsSource)
        {
            if (updateItemsSource)
            {
                // Replacing ItemsSource makes the ListBox drop its selected items; the flag stops
                // OnSelectionChanged from removing those regions from SelectedRegions, so they can
                // be reselected in the new list below.
                _isSynchronizingSelection = true;
                ItemsSource = IsMixedDention ? MixedDentionRegions : PermanentDentionRegion;
                _isSynchronizingSelection = false;
            }

            // The handler reads neither argument, so null is passed for both.
            SelectedAnatomicRegionsCollectionChanged(null, null);
        }

        /// <summary>
        /// Rebuilds SelectedItems from scratch instead of applying the event's delta, so the same
        /// method serves both the collection event and direct calls.
        /// </summary>
        private void SelectedAnatomicRegionsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (SelectionMode != SelectionMode.Multiple || SelectedRegions == null || _isSynchronizingSelection)
            {
                return;
            }

            // The flag makes OnSelectionChanged return while SelectedItems is cleared and
            // refilled; otherwise the clear would empty SelectedRegions midway.
            _isSynchronizingSelection = true;
            SelectedItems.Clear();

            // Selects each item whose LogicalName appears anywhere in SelectedRegions; entries
            // with no matching item select nothing.
            foreach (OdontogramAnatomicRegion anatomicRegion in from anatomicRegion in Items.Cast<OdontogramAnatomicRegion>()
                                                                let currentRegion = SelectedRegions.FirstOrDefault(
                                                                    selectedRegion => selectedRegion.LogicalName == anatomicRegion.LogicalName)
                                                                where currentRegion != null
                                                                select anatomicRegion)
            {
                SelectedItems.Add(anatomicRegion);
            }

            _isSynchronizingSelection = false;
        }
    }
}
