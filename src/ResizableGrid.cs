/*
 * Keeps its own children and row and column definitions in observable collections and, once
 * loaded, rebuilds the underlying Grid from them. Each child goes in an even cell, and the Auto
 * cell between two children holds a GridSplitter. Orientation decides whether columns (Horizontal)
 * or rows are laid out. Changes to the three collections and to Orientation all go through
 * DoUpdateLayout, which does nothing before Loaded. Column splitters freeze the other star columns
 * to pixels on mouse enter and turn them back into stars on mouse leave, sharing
 * _columnsToRestore.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VelnoLin.Fundamentals.UI.Controls.Common;
using VelnoLin.Fundamentals.UI.Controls.Extensions;

namespace VelnoLin.Fundamentals.UI.Controls
{
	/// <summary>
	/// Resizable grid
	/// </summary>
	[System.Windows.Markup.ContentProperty(nameof(Children))]
	public class ResizableGrid : Grid
	{
		/// <summary>
		/// Width of a column splitter or height of a row splitter, in pixels.
		/// </summary>
		private const double SplitterDimension = 3d;

		private readonly ObservableCollection<UIElement> _children;
		private readonly ObservableCollection<RowDefinition> _rowDefinitions;
		private readonly ObservableCollection<ColumnDefinition> _columnDefinitions;
		/// <summary>
		/// Indexes of star columns frozen to pixel widths by SplitterOnMouseEnter;
		/// SplitterOnDragCompleted turns them back into stars and empties the list.
		/// </summary>
		private readonly List<int> _columnsToRestore;

		/// <summary>
		/// Default constructor.
		/// Don't forget to set Orientation and add some elements to Children in XAML...
		/// </summary>
		public ResizableGrid()
		{
			HorizontalAlignment = HorizontalAlignment.Stretch;
			VerticalAlignment = VerticalAlignment.Stretch;
			_children = new ObservableCollection<UIElement>();
			_children.CollectionChanged += (s, e) =>
			{
				// Before load DoUpdateLayout returns at once, so new children are attached
				// directly to this grid's logical and visual trees; ProcessLayout detaches them
				// later before moving them into base.Children.
				if (!IsLoaded && e.NewItems != null)
				{
					e.NewItems.OfType<UIElement>().ToList().ForEach(uiElement =>
					{
						AddLogicalChild(uiElement);
						AddVisualChild(uiElement);
					});
				}

				// Children removed before load leave the trees they joined above.
				if (!IsLoaded && e.OldItems != null)
				{
					e.OldItems.OfType<UIElement>().ToList().ForEach(uiElement =>
					{
						RemoveLogicalChild(uiElement);
						RemoveVisualChild(uiElement);
					});
				}

				// Passing true makes DoUpdateLayout clear base.Children and refill it from
				// _children.
				DoUpdateLayout(true);
			};
			_rowDefinitions = new ObservableCollection<RowDefinition>();
			// Definition changes pass false: children stay in base.Children and only the
			// definitions and splitters are rebuilt.
			_rowDefinitions.CollectionChanged += (s, e) => DoUpdateLayout(false);
			_columnDefinitions = new ObservableCollection<ColumnDefinition>();
			_columnDefinitions.CollectionChanged += (s, e) => DoUpdateLayout(false);
			_columnsToRestore = new List<int>();
			// The first real layout happens here, because every earlier call returned while not
			// loaded.
			Loaded += (s, e) => DoUpdateLayout(true);
		}

		public static readonly DependencyProperty OrientationProperty = 
			DependencyProperty.Register("Orientation", typeof(Orientation), typeof(ResizableGrid), 
				new UIPropertyMetadata(Orientation.Horizontal, (s, e) => ((ResizableGrid)s).DoUpdateLayout(false)));

		/// <summary>
		/// The orientation of the ResizableGrid
		/// </summary>
		public Orientation Orientation
		{
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}

		/// <summary>
		/// NaN, the default, means no MinWidth is set on any column.
		/// </summary>
		public static readonly DependencyProperty ColumnMinWidthProperty = DependencyPropertyUtil.Register<double, ResizableGrid>(
			o => o.ColumnMinWidth, double.NaN);

		/// <summary>
		/// Minimum width of the columns (default:auto)
		/// </summary>
		public double ColumnMinWidth
		{
			get { return (double)GetValue(ColumnMinWidthProperty); }
			set { SetValue(ColumnMinWidthProperty, value); }
		}

		/// <summary>
		/// Minimum height of the rows (default:auto)
		/// </summary>
		public static readonly DependencyProperty RowMinHeightProperty = DependencyPropertyUtil.Register<double, ResizableGrid>(
			o => o.RowMinHeight, double.NaN);

		public double RowMinHeight
		{
			get { return (double)GetValue(RowMinHeightProperty); }
			set { SetValue(RowMinHeightProperty, value); }
		}

		/// <summary>
		/// Children elements of the ResizableGrid
		/// </summary>
		public ObservableCollection<UIElement> Children => _children;

		/// <summary>
		/// RowDefinitions of the Resizable Grid
		/// </summary>
		public ObservableCollection<RowDefinition> RowDefinitions => _rowDefinitions;

		/// <summary>
		/// ColumnDefinitions of the Resizable Grid
		/// </summary>
		public ObservableCollection<ColumnDefinition> ColumnDefinitions => _columnDefinitions;

		/// <summary>
		/// Clears the base definitions and rebuilds them from the public collections for the
		/// current Orientation. With childrenChanged true, base.Children is also rebuilt from
		/// _children; otherwise only the old splitters are removed.
		/// </summary>
		private void DoUpdateLayout(bool childrenChanged)
		{
			if (!IsLoaded)
			{
				return;
			}

			base.ColumnDefinitions.Clear();
			base.RowDefinitions.Clear();
			if (childrenChanged)
			{
				base.Children.Clear();
			}
			else
			{
				// Content elements stay where they are and are given new cell indexes by
				// ProcessLayout.
				base.Children.OfType<GridSplitter>().ToList().ForEach(item => base.Children.Remove(item));
			}

			if (Orientation == Orientation.Horizontal)
			{
				ProcessLayout(_columnDefinitions,
					d =>
					{
						// The base count before the add is the index the new definition gets, so
						// only even content cells (0, 2, 4…) receive the minimum and the Auto
						// splitter cells do not.
						if (!double.IsNaN(ColumnMinWidth) && base.ColumnDefinitions.Count % 2 == 0)
						{
							d.MinWidth = ColumnMinWidth;
						}

						base.ColumnDefinitions.Add(d);
					}, gridLength => new ColumnDefinition { Width = gridLength },
					SetColumn, base.ColumnDefinitions, CreateSplitter, childrenChanged);
			}
			else
			{
				// Row splitters are built inline with no mouse handlers, so the freeze and restore
				// logic applies only to columns.
				ProcessLayout(_rowDefinitions,
					d =>
					{
						if (!double.IsNaN(RowMinHeight) && base.RowDefinitions.Count % 2 == 0)
						{
							d.MinHeight = RowMinHeight;
						}

						base.RowDefinitions.Add(d);
					}, gridLength => new RowDefinition { Height = gridLength }, SetRow,
					base.RowDefinitions, () => new GridSplitter
					{
						Height = SplitterDimension,
						ResizeDirection = GridResizeDirection.Rows,
						HorizontalAlignment = HorizontalAlignment.Stretch,
						Focusable = false,
						ResizeBehavior = GridResizeBehavior.PreviousAndNext
					}, childrenChanged);
			}
		}

		private GridSplitter CreateSplitter()
		{
			var result = new GridSplitter
			{
				Width = SplitterDimension,
				ResizeDirection = GridResizeDirection.Columns,
				VerticalAlignment = VerticalAlignment.Stretch,
				Focusable = false,
				ResizeBehavior = GridResizeBehavior.PreviousAndNext
			};

			result.MouseEnter += SplitterOnMouseEnter;
			result.MouseLeave += SplitterOnDragCompleted;

			return result;
		}

		/// <summary>
		/// Freezes every star column except the two beside this splitter and any column that holds
		/// a column splitter, fixing it at its current ActualWidth, so that dragging resizes the
		/// neighbours and leaves the other columns at their current widths.
		/// </summary>
		private void SplitterOnMouseEnter(object sender, MouseEventArgs mouseEventArgs)
		{
			var columnsToAvoid = new List<int>();
			if (!(sender is GridSplitter item))
			{
				return;
			}

			// For a splitter in column 3, columns 2 and 4 stay star-sized.
			var column = GetColumn(item);
			columnsToAvoid.Add(column + 1);
			columnsToAvoid.Add(column - 1);

			base.Children.OfType<GridSplitter>().Where(s => s.ResizeDirection == GridResizeDirection.Columns).ToList()
				.ForEach(s => columnsToAvoid.Add(GetColumn(s)));

			for (var i = 0; i < base.ColumnDefinitions.Count; i++)
			{
				if (!columnsToAvoid.Contains(i))
				{
					if (base.ColumnDefinitions[i].Width.IsStar)
					{
						_columnsToRestore.Add(i);
						base.ColumnDefinitions[i].Width = new GridLength(base.ColumnDefinitions[i].ActualWidth, GridUnitType.Pixel);
					}
				}
			}
		}

		private void SplitterOnDragCompleted(object sender, MouseEventArgs mouseEventArgs)
		{
			// Sums the star weights and pixel widths of the columns that are still star-sized
			// after the drag. This handler runs on MouseLeave.
			var totalWidth = base.ColumnDefinitions.Where(c => c.Width.IsStar).Sum(c => c.Width.Value);
			var actualWidth = base.ColumnDefinitions.Where(c => c.Width.IsStar).Sum(c => c.ActualWidth);
			foreach (var i in _columnsToRestore)
			{
				// Frozen columns become stars again, each in proportion to the star columns that
				// are left. For example, if the star total is 3 over 300px, a 100px column becomes
				// 1*. With no star width left, they share in proportion to their pixel widths.
				var newWidth = actualWidth > 0 ? base.ColumnDefinitions[i].ActualWidth / actualWidth * totalWidth : base.ColumnDefinitions[i].ActualWidth;
				base.ColumnDefinitions[i].Width = new GridLength(newWidth, GridUnitType.Star);
			}

			_columnsToRestore.Clear();
		}

		/// <summary>
		/// Works for rows or columns. The caller passes delegates that add a definition to the base
		/// grid, create an empty one, set a child's row or column index and create a splitter.
		/// </summary>
		private void ProcessLayout<T>(ICollection<T> sourceCellDefinitions, Action<T> addCellDefinitionToBase,
			Func<GridLength, T> createEmptyCellDefinition, Action<UIElement, int> setCellIndex,
			IEnumerable<T> baseCellDefinitions, Func<GridSplitter> createSplitter, bool childrenChanged)
		{
			if (sourceCellDefinitions.Any())
			{
				sourceCellDefinitions.ForEach((sourceCellDefinition, i) =>
				{
					if (sourceCellDefinition is ColumnDefinition columnDefinition)
					{
						if (columnDefinition.Width.IsStar)
						{
							// Star weights under 100 are multiplied by 10000000 and the index i is
							// added, so 1* at index 2 becomes 10000002*. All small weights scale
							// by the same factor, so their ratios stay nearly the same. Weights
							// already at 100 or more are left alone, so a later rebuild does not
							// scale them again. The caller's definition objects are changed in
							// place.
							if (columnDefinition.Width.Value < 100d)
							{
								columnDefinition.Width = new GridLength((columnDefinition.Width.Value * 10000000) + i,
									GridUnitType.Star);
							}
						}
					}
					else if (sourceCellDefinition is RowDefinition rowDefinition)
					{
						if (rowDefinition.Height.IsStar)
						{
							if (rowDefinition.Height.Value < 100d)
							{
								rowDefinition.Height = new GridLength((rowDefinition.Height.Value * 10000000) + i, GridUnitType.Star);
							}
						}
					}

					addCellDefinitionToBase(sourceCellDefinition);
					// Adds an Auto cell between items but none after the last, so three
					// definitions produce five base cells.
					if (i + 1 < sourceCellDefinitions.Count)
					{
						addCellDefinitionToBase(createEmptyCellDefinition(GridLength.Auto));
					}
				});
			}
			else
			{
				// With no definitions given, each child gets a star cell of weight 10000000 + i.
				_children.ForEach((uiElement, i) =>
				{
					addCellDefinitionToBase(createEmptyCellDefinition(new GridLength(10000000 + i, GridUnitType.Star)));
					if (i + 1 < _children.Count)
					{
						addCellDefinitionToBase(createEmptyCellDefinition(GridLength.Auto));
					}
				});
			}

			_children.ForEach((uiElement, i) =>
			{
				// Child i goes in cell 2i, which skips the odd splitter cells.
				setCellIndex(uiElement, i * 2);
				if (childrenChanged)
				{
					// Undoes the attachment made before load, so the element can be added to
					// base.Children.
					RemoveLogicalChild(uiElement);
					RemoveVisualChild(uiElement);
					base.Children.Add(uiElement);
				}
			});
			// Runs over the base definitions just added and places one splitter in each odd cell.
			baseCellDefinitions.ForEach((baseCellDefinition, i) =>
			{
				if (i % 2 == 0)
				{
					return;
				}

				var splitter = createSplitter();
				setCellIndex(splitter, i);
				base.Children.Add(splitter);
			});
		}
	}
}
