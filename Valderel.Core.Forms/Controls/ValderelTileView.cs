/*
 * Shows one templated view per item of a bound collection as equal-sized tiles in a wrapping grid.
 * Tiles can be capped with a trailing tappable label, and tapping a tile sets SelectedItem and
 * runs the tap command. Setting ItemsSource rebuilds all tiles under a shared async lock, then
 * forces a layout pass. Later collection-change events are marshalled to the main thread and
 * either rebind tiles in place or rebuild them. Measuring and layout both derive the row and
 * column counts from the minimum tile size along the wrapping axis and the number of children.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Valderel.Core.Forms;
using Valderel.Core.Forms.Properties;
using Valderel.Core.Async;

namespace Valderel.Core.Forms.Controls
{
	public class ValderelTileView : Layout<View>
	{
		public static readonly BindableProperty ItemsSourceProperty =
			BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ValderelTileView), null, BindingMode.OneWay, null, OnItemsChanged);

		public static readonly BindableProperty SelectedItemProperty =
			BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ValderelTileView), null, BindingMode.TwoWay, null, OnSelectedItemChanged);

		public static readonly BindableProperty ItemTemplateProperty =
			BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ValderelTileView), null, BindingMode.OneWay);

		public static readonly BindableProperty ItemTappedCommandProperty =
			BindableProperty.Create(nameof(ItemTappedCommand), typeof(ICommand), typeof(ValderelTileView), null, BindingMode.OneWay);

		public static readonly BindableProperty SeeMoreItemsTappedCommandProperty =
			BindableProperty.Create(nameof(SeeMoreItemsTappedCommand), typeof(ICommand), typeof(ValderelTileView), null, BindingMode.OneWay);

		EventHandler _itemTapped;

		public event EventHandler ItemTapped
		{
			add { _itemTapped += value; }
			remove { _itemTapped -= value; }
		}

		EventHandler _itemSelected;

		public event EventHandler ItemSelected
		{
			add { _itemSelected += value; }
			remove { _itemSelected -= value; }
		}

		public IEnumerable ItemsSource
		{
			get { return (IEnumerable)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		public object SelectedItem
		{
			get { return GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		public DataTemplate ItemTemplate
		{
			get { return (DataTemplate)GetValue(ItemTemplateProperty); }
			set { SetValue(ItemTemplateProperty, value); }
		}

		public ICommand ItemTappedCommand
		{
			get { return (ICommand)GetValue(ItemTappedCommandProperty); }
			set { SetValue(ItemTappedCommandProperty, value); }
		}

		public ICommand SeeMoreItemsTappedCommand
		{
			get { return (ICommand)GetValue(SeeMoreItemsTappedCommandProperty); }
			set { SetValue(SeeMoreItemsTappedCommandProperty, value); }
		}

		/// <summary>
		/// Horizontal fills each row left to right and wraps, so width comes from the constraint
		/// and height grows with the rows; Vertical fills columns top to bottom and grows in width.
		/// </summary>
		public StackOrientation Orientation { get; set; }

		public int ColumnSpacing { get; set; } = 10;

		public int RowSpacing { get; set; } = 10;

		/// <summary>
		/// The minimum sizes only set how many tiles fit along the wrapping axis, while TileWidth
		/// and TileHeight set the tile size across it. With the defaults of -1, the divisor in
		/// GetColumnCount is -1 + 10 = 9.
		/// </summary>
		public int MinTileWidth { get; set; } = -1;

		public int MinTileHeight { get; set; } = -1;

		public int TileWidth { get; set; } = -1;

		public int TileHeight { get; set; } = -1;

		/// <summary>
		/// -1 disables the cap; any value from 0 up limits the item tiles, as CreateTiles shows.
		/// </summary>
		public int MaxTilesNumber { get; set; } = -1;

		/// <summary>
		/// These hold the last Width or Height that UpdateLayout acted on, so it can skip repeats.
		/// </summary>
		public double CurrentWidth { get; set; }

		public double CurrentHeight { get; set; }

		public int ColumnCount
		{
			get
			{
				return GetColumnCount(Width, Height);
			}
		}

		public int RowCount
		{
			get
			{
				return GetRowCount(Width, Height);
			}
		}

		private bool InOnItemTapped { get; set; }

		private bool InOnSeeMoreItemTapped { get; set; }

		/// <summary>
		/// This is true while OnItemsChanged swaps children, so per-child invalidation is
		/// suppressed until the single forced update at its end.
		/// </summary>
		private bool InOnItemsChanged { get; set; }

		public ValderelTileView()
		{
			HorizontalOptions = LayoutOptions.FillAndExpand;

			// Only a change along the wrapping axis leads to a new measure; UpdateLayout filters
			// out the rest.
			SizeChanged += (s, e) => UpdateLayout(false);
		}

		/// <summary>
		/// Each orientation computes one count directly and derives the other from it, so the
		/// mutual call with GetRowCount ends after one step. Example: Horizontal, width 300,
		/// MinTileWidth 90, ColumnSpacing 10 gives floor(300/100) = 3 columns, clamped to at least
		/// 1.
		/// </summary>
		private int GetColumnCount(double width, double height)
		{
			if (double.IsNaN(width) || double.IsNaN(height)) return 1;

			if (Orientation == StackOrientation.Horizontal)
				return Convert.ToInt32(
					Math.Max(Math.Floor(width * 1.0 / (MinTileWidth + ColumnSpacing)), 1));
			else
				return Convert.ToInt32(Math.Ceiling(Children.Count * 1.0 / GetRowCount(width, height)));
		}

		private int GetRowCount(double width, double height)
		{
			if (double.IsNaN(width) || double.IsNaN(height))
				return 1;

			// Example: 7 children over 3 columns gives ceil(7/3) = 3 rows; no children gives 0
			// rows.
			if (Orientation == StackOrientation.Horizontal)
				return Convert.ToInt32(Math.Ceiling(Children.Count * 1.0 / GetColumnCount(width, height)));
			else
				return Convert.ToInt32(Math.Max(Math.Floor(height * 1.0 / (MinTileHeight + RowSpacing)), 1));
		}

		/// <summary>
		/// A finite constraint on the wrapping axis is kept, and the other side is sized to fit the
		/// tiles. Example: TileHeight 100, 3 rows, RowSpacing 10 gives 320; 0 rows gives max(-10,
		/// 1) = 1.
		/// </summary>
		protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			if (Orientation == StackOrientation.Horizontal && widthConstraint > 0 && widthConstraint < double.PositiveInfinity)
			{
				var rowCount = GetRowCount(widthConstraint, heightConstraint);
				return new SizeRequest(
					new Size(widthConstraint, Math.Max(TileHeight * rowCount + RowSpacing * (rowCount - 1), 1)));
			}

			if (Orientation == StackOrientation.Vertical && heightConstraint > 0 && heightConstraint < double.PositiveInfinity)
			{
				int columnCount = GetColumnCount(widthConstraint, heightConstraint);
				return new SizeRequest(
					new Size(
						Math.Max(TileWidth * columnCount + ColumnSpacing * (columnCount - 1), 1),
						heightConstraint));
			}

			return base.OnMeasure(widthConstraint, heightConstraint);
		}

		private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var tileView = (ValderelTileView)bindable;
			tileView._itemSelected?.Invoke(tileView, EventArgs.Empty);
		}

		private static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var tileView = (ValderelTileView)bindable;
			tileView.OnItemsChanged((IEnumerable)oldValue, (IEnumerable)newValue);
		}

		/// <summary>
		/// Rebuilding runs under ElementExtensions.ExpensiveTaskLock, so it does not run alongside
		/// other work that takes the same lock. Any failure is rethrown with both collections'
		/// types and counts added to the message.
		/// </summary>
		private async void OnItemsChanged(IEnumerable oldCollection, IEnumerable newcollection)
		{
			try
			{
				InOnItemsChanged = true;

				using (await ElementExtensions.ExpensiveTaskLock.LockAsync())
				{
					// The handler is detached from the old collection so that its later changes no
					// longer alter these tiles.
					if (oldCollection is INotifyCollectionChanged)
					{
						((INotifyCollectionChanged)oldCollection).CollectionChanged -= OnItemsSourceCollectionChanged;
					}

					for (int i = Children.Count - 1; i >= 0; i--)
						Children.RemoveAt(i);

					if (newcollection != null)
					{
						if (newcollection is INotifyCollectionChanged)
						{
							((INotifyCollectionChanged)newcollection).CollectionChanged += OnItemsSourceCollectionChanged;
						}

						CreateTiles(newcollection);
					}
				}

				// A selection that is missing from the new items is cleared, which raises
				// ItemSelected through the property callback.
				if (SelectedItem != null)
					if (!Contains(newcollection, SelectedItem))
						SelectedItem = null;
			}
			catch (Exception ex)
			{
				throw new Exception(
					string.Format(FormsResources.OnItemsChangedError,
						oldCollection?.GetType().FullName,
						Count(oldCollection),
						newcollection?.GetType().FullName,
						Count(newcollection),
						ex.Message),
					ex);
			}
			finally
			{
				InOnItemsChanged = false;
			}

			// Child adds and removes did not invalidate while the flag was set, so one forced
			// update replaces them.
			UpdateLayout(true);
		}

		/// <summary>
		/// Returns -1 for null so that the error message can tell a missing collection from an
		/// empty one. ICollection is counted directly; anything else is enumerated.
		/// </summary>
		private static int Count(IEnumerable source)
		{
			if (source == null)
				return -1;

			var c = source as ICollection;
			if (c != null)
				return c.Count;

			return source.Cast<object>().Count();
		}

		private static bool Contains(IEnumerable source, object value)
		{
			if (source == null)
				return false;

			var c = source as IList;
			if (c != null)
				return c.Contains(value);

			return source.Cast<object>().Contains(value);
		}

		/// <summary>
		/// Only the dimension along the wrapping axis is tracked. force skips the unchanged-size
		/// test but not the test for a positive size.
		/// </summary>
		private void UpdateLayout(bool force)
		{
			if (Orientation == StackOrientation.Horizontal)
			{
				if (Width <= 0 || (Width == CurrentWidth && !force))
					return;

				CurrentWidth = Width;
			}
			else
			{
				if (Height <= 0 || (Height == CurrentHeight && !force))
					return;

				CurrentHeight = Height;
			}

			InvalidateMeasure();
			ForceLayout();
		}

		private double GetRowHeight(double height, int rowCount)
		{
			if (Orientation == StackOrientation.Horizontal)
				return TileHeight;
			else
				return (height - ((rowCount - 1) * RowSpacing)) / rowCount;
		}

		private double GetColumnWidth(double width, int columnCount)
		{
			if (Orientation == StackOrientation.Vertical)
				return TileWidth;
			else
				return (width - ((columnCount - 1) * ColumnSpacing)) / columnCount;
		}

		void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Collection events can come from any thread, so handling is queued on the main thread
			// before Children is touched.
			Device.BeginInvokeOnMainThread(() => OnItemsSourceCollectionChanged(e));
		}

		void OnItemsSourceCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Replace)
			{
				BatchBegin();

				// Rebinding is capped at the existing children. Example: 5 children,
				// NewStartingIndex 4 and 3 new items give min(3, 1) = 1 rebound tile.
				int num = Math.Min(e.NewItems.Count, Children.Count - e.NewStartingIndex);

				for (int i = 0; i < num; i++)
					Children[i + e.NewStartingIndex].BindingContext = e.NewItems[i];

				BatchCommit();
			}
			else if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove)
			{
				// The tiles are rebuilt from the source, so their order and the tile cap follow it.
				BatchBegin();
				Children.Clear();
				if (ItemsSource != null)
					CreateTiles(ItemsSource);
				BatchCommit();
			}
			else if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				// Reset only removes the tiles and does not rebuild them from ItemsSource.
				Children.Clear();
			}
			else
			{
				// Move and any other action are not handled.
				throw new NotSupportedException();
			}
		}

		private void OnSizeChanged(object s, EventArgs e)
		{
			UpdateLayout(false);
		}

		void CreateTiles(IEnumerable items)
		{
			// The cap is checked only when one more item arrives, so the label appears only if
			// items exceed the cap. Example: MaxTilesNumber 4 with 6 items gives 4 tiles plus the
			// label; with exactly 4 items there is no label.
			foreach (var item in items)
			{
				if (MaxTilesNumber > -1 && Children.Count >= MaxTilesNumber)
				{
					CreateSeeMoreLabel();
					break;
				}

				Children.Add(CreateViewItem(item));
			}
		}

		View CreateViewItem(object item)
		{
			// ItemTemplate must be set before any items arrive, because a null template fails
			// here.
			var view = (View)ItemTemplate.CreateContent(item, this);

			view.BindingContext = item;

			// The tile itself is passed as the parameter, so a tap reads its BindingContext at tap
			// time, which reflects any in-place Replace rebinding.
			view.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command<VisualElement>(OnItemTapped),
				CommandParameter = view
			});

			return view;
		}

		async void OnItemTapped(VisualElement visualElement)
		{
			// Taps that arrive while the action animation of an earlier tap is still playing are
			// dropped.
			if (InOnItemTapped)
				return;

			try
			{
				InOnItemTapped = true;

				await visualElement.PlayActionAnimation();

				// Tapping the already selected item leaves the value unchanged, so ItemSelected
				// does not fire again, but ItemTapped and the command still do.
				SelectedItem = visualElement.BindingContext;

				_itemTapped?.Invoke(this, EventArgs.Empty);

				ItemTappedCommand?.Execute(visualElement.BindingContext);
			}
			finally
			{
				InOnItemTapped = false;
			}
		}

		void CreateSeeMoreLabel()
		{
			var seeMoreItem = new Label
			{
				Text = FormsResources.SeeMore,
				HorizontalTextAlignment = TextAlignment.End
			};

			seeMoreItem.GestureRecognizers.Add(new TapGestureRecognizer
			{
				Command = new Command<Label>(OnSeeMoreItemTapped),
				CommandParameter = seeMoreItem
			});

			Children.Add(seeMoreItem);
		}

		async void OnSeeMoreItemTapped(Label seeMoreLabel)
		{
			if (InOnSeeMoreItemTapped)
				return;

			try
			{
				InOnSeeMoreItemTapped = true;

				await seeMoreLabel.PlayActionAnimation();

				// The label raises the same ItemTapped event as item tiles but leaves SelectedItem
				// unchanged, and its command runs with a null parameter.
				_itemTapped?.Invoke(this, EventArgs.Empty);

				if (SeeMoreItemsTappedCommand != null)
					SeeMoreItemsTappedCommand.Execute(null);
			}
			finally
			{
				InOnSeeMoreItemTapped = false;
			}
		}

		protected override void LayoutChildren(double x, double y, double width, double height)
		{
			// Counts come from the view's own Width and Height, while tile sizes come from the
			// passed bounds.
			int row = 0, column = 0,
				rowCount = RowCount, columnCount = ColumnCount;

			// Across the wrapping axis, tiles take the fixed tile size; along it, they share the
			// space. Example: width 300, 3 columns, ColumnSpacing 10 gives (300 - 20) / 3 ≈ 93.3
			// per tile.
			double thisTileHeight = GetRowHeight(height, rowCount),
			thisTileWidth = GetColumnWidth(width, columnCount);

			for (int i = 0; i < Children.Count; i++)
			{
				LayoutChildIntoBoundingRegion(Children[i],
					new Rectangle(
						x + (column * (thisTileWidth + ColumnSpacing)),
						y + (row * (thisTileHeight + RowSpacing)),
						thisTileWidth,
						thisTileHeight));

				// Horizontal places children row by row and Vertical column by column, wrapping at
				// the computed count.
				if (Orientation == StackOrientation.Horizontal)
				{
					column++;
					if (column >= columnCount)
					{
						column = 0;
						row++;
					}
				}
				else
				{
					row++;
					if (row >= rowCount)
					{
						row = 0;
						column++;
					}
				}
			}
		}

		protected override bool ShouldInvalidateOnChildAdded(View child)
		{
			//if it's adding on a ItemsChange event, it will handle the layout there so it doesn't need to be layouted this way
			return !InOnItemsChanged;
		}

		protected override bool ShouldInvalidateOnChildRemoved(View child)
		{
			//if it's removing on a ItemsChange event, it will handle the layout there so it doesn't need to be layouted this way
			return !InOnItemsChanged;
		}
	}
}
