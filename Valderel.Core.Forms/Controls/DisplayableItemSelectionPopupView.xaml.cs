/*
 * A popup for choosing one IDisplayableItem from a list. Assigning ItemProvider loads the items in
 * the background and fills the ListView through FilteredItems. The search box then narrows that
 * list, either by asking the provider again or by matching text locally. Tapping an item, or the
 * set-null button for NullItem, records SelectedItem, animates the popup away, raises Closed and
 * dismisses the enclosing PopupLayout. Cancel closes the same way but leaves SelectedItem
 * unchanged. A shared TaskCount counter keeps the search box disabled and the spinner visible
 * while any load or filter is still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Valderel.Core.Collections;
using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Converters;
using Valderel.Core.Forms.Extensions;
using Valderel.Core.Forms.Properties;
using Valderel.Core.Navigation;
using Valderel.Core.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Valderel.Core.Forms.Controls
{
	public partial class DisplayableItemSelectionPopupView : ContentView
	{
		public event EventHandler<EventArgs> Closed;
		#region Private properties

		private PopupLayout _popupLayout;
		/// <summary>
		/// The enclosing PopupLayout is found by walking up from Parent on first use and then
		/// cached, so the view must already be attached when a close path first runs.
		/// </summary>
		private PopupLayout PopupLayout => _popupLayout ?? (_popupLayout = Parent.GetParent<PopupLayout>());

		private IDisplayableItemProvider _itemProvider;
		private IDisplayableItem _nullItem;

		private DisplayType _displayType = DisplayType.Text1Text2;
		#endregion

		#region Public methods
		public DisplayableItemSelectionPopupView()
		{
			InitializeComponent();

			// Bindings declared in the XAML resolve against this view's own properties.
			BindingContext = this;

			CancelButton.Text = Valderel.Core.Properties.Resources.Cancel;
			SetNullButton.Text = FormsResources.SetNull;

			CancelButton.Clicked += (s, e) => OnCancel();
			SetNullButton.Clicked += (s, e) => OnOk(NullItem);

			ZoneRecherche.SearchButtonPressed += async (s, e) =>
			{
				await UpdateFilteredItemsAsync();
			};
			// Typing alone does not filter; a search runs on the search button. Clearing the box
			// restores the full list at once.
			ZoneRecherche.TextChanged += async (s, e) =>
			{
				if (string.IsNullOrEmpty(ZoneRecherche.Text))
				{
					await UpdateFilteredItemsAsync();
				}
			};
			Liste.ItemTapped += (s, e) => OnOk(e.Item);
		}
		/// <summary>
		/// The popup takes the screen width minus this view's horizontal padding. It is fixed at
		/// half the screen height only when no provider has been assigned.
		/// </summary>
		public async Task ShowAsync()
		{
			if (ItemProvider == null)
				PopupView.HeightRequest = ElementExtensions.ScreenHeight / 2;
			PopupView.WidthRequest = ElementExtensions.ScreenWidth - Padding.HorizontalThickness;

			await Task.WhenAll(
				this.FadeTo(1, 250),
				PopupView.FadeTo(1, 375));
		}
		#endregion

		#region Private methods
		private async void OnCancel()
		{
			// Slides the popup left by this view's full width, then fades the whole overlay out.
			await this.PopupView.TranslateTo(-this.Width, 0, 250);
			await this.FadeTo(0, 125);

			Closed?.Invoke(this, EventArgs.Empty);
			this.PopupLayout.DismissPopup();
		}
		/// <summary>
		/// A null argument does nothing. For a non-null item that is not an IDisplayableItem,
		/// SelectedItem becomes null but the popup still closes.
		/// </summary>
		private async void OnOk(object selectedItem)
		{
			if (selectedItem != null)
			{
				SelectedItem = selectedItem as IDisplayableItem;

				await Task.WhenAll(
					Task.Delay(125).ContinueWith(t => this.FadeTo(0, 125), TaskScheduler.FromCurrentSynchronizationContext()),
					PopupView.ScaleTo(0.5, 250),
					PopupView.FadeTo(0, 250));

				// Closed is raised before the popup is dismissed.
				Closed?.Invoke(this, EventArgs.Empty);
				this.PopupLayout.DismissPopup();
			}
		}

		private void UpdateListViewItemTemplate()
		{
			DataTemplate itemTemplate = null;
			// A DisplayType without a case here leaves the template null.
			switch (this.DisplayType)
			{
				case DisplayType.Text1 :
					itemTemplate = new DataTemplate(typeof(TextCell));
					itemTemplate.Bindings.Add(TextCell.TextProperty, new Binding("Text1"));
					break;
				case DisplayType.Text1Colored :
					itemTemplate = new DataTemplate(() => new ViewCell
					{
						View = this.CreateLabel("Text1", Color.Accent, coloredText : true, coloredBackground : true)
					});
					break;
				case DisplayType.Text2 :
					itemTemplate = new DataTemplate(typeof(TextCell));
					itemTemplate.Bindings.Add(TextCell.TextProperty, new Binding("Text2"));
					break;
				case DisplayType.Text2Colored :
					itemTemplate = new DataTemplate(() => new ViewCell
					{
						View = this.CreateLabel("Text2", Color.Accent, coloredText : true, coloredBackground : true)
					});
					break;
				case DisplayType.Text1Text2 :
					itemTemplate = new DataTemplate(typeof(TextCell));
					itemTemplate.Bindings.Add(TextCell.TextProperty, new Binding("Text1"));
					itemTemplate.Bindings.Add(TextCell.DetailProperty, new Binding("Text2"));
					break;
				case DisplayType.TwoLines :
					itemTemplate = new DataTemplate(() => new ViewCell
					{
						View = new StackLayout
						{
							Orientation = StackOrientation.Vertical,
							Padding = 15,
							Children =
							{
								this.CreateLabel("Text1", Color.Accent, coloredText : true, coloredBackground : true),
								this.CreateLabel("Text2", Color.Default)
							}
						}
					});
					break;
				// Both column layouts split the row 1:2 between Text1 and Text2. Only
				// ColoredColumns applies the item colours to the first column.
				case DisplayType.Columns :
				case DisplayType.ColoredColumns :
					itemTemplate = new DataTemplate(() => new ViewCell
					{
						View = new Grid
						{
							HorizontalOptions = LayoutOptions.Fill,
							Padding = 15,
							ColumnDefinitions =
							{
								new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
								new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
							},
							Children =
							{
								this.CreateLabel("Text1", Color.Accent, coloredText : this.DisplayType == DisplayType.ColoredColumns, coloredBackground : this.DisplayType == DisplayType.ColoredColumns),
								this.CreateLabel("Text2", Color.Default) .Also(view => view.SetValue(Grid.ColumnProperty, 1))
							}
						}
					});
					break;
				case DisplayType.ThreeLines :
					itemTemplate = new DataTemplate(() => new ViewCell
					{
						View = new StackLayout
						{
							Orientation = StackOrientation.Vertical,
							Padding = 15,
							Children =
							{
								this.CreateLabel("Text1", Color.Accent),
								this.CreateLabel("Text2", Color.Default, coloredText : true),
								this.CreateLabel("Text3", Color.Default)
							}
						}
					});
					break;
			}
			this.Liste.ItemTemplate = itemTemplate;
		}
		/// <summary>
		/// Calls nest. For example, LoadDataAsync raises the count to 1 and its inner
		/// UpdateFilteredItemsAsync raises it to 2. The inner call then ends back at 1, and only
		/// the outer EndTask at 0 re-enables the search box and hides the spinner.
		/// </summary>
		private void StartTask()
		{
			++TaskCount;
			if (TaskCount == 1)
			{
				this.ZoneRecherche.IsEnabled = false;
				this.ActivityIndicator.IsVisible = true;
			}
		}
		private void EndTask()
		{
			--TaskCount;
			if (TaskCount == 0)
			{
				this.ZoneRecherche.IsEnabled = true;
				this.ActivityIndicator.IsVisible = false;
			}
		}
		#endregion

		#region Public properties
		public IDisplayableItemProvider ItemProvider
		{
			get { return this._itemProvider; }
			set
			{
				this._itemProvider = value;
				// Loading is fire-and-forget, so the setter returns before Items is populated.
				// Load failures are shown through MessageService rather than thrown here.
				this.LoadDataAsync();
			}
		}
		public string Caption
		{
			get { return CaptionLabel.Text; }
			set { CaptionLabel.Text = value; }
		}
		public DisplayType DisplayType
		{
			get { return _displayType; }
			set
			{
				this._displayType = value;
				this.UpdateListViewItemTemplate();
			}
		}
		public IList<IDisplayableItem> Items { get; private set; }
		public IDisplayableItem NullItem
		{
			get { return this._nullItem; }
			set
			{
				this._nullItem = value;
				this.SetNullButton.IsVisible = this._nullItem != null;
			}
		}
		public IList<IDisplayableItem> FilteredItems
		{
			get { return (IList<IDisplayableItem>)Liste.ItemsSource; }
			set
			{
				// Reassigning the same list reference is skipped. The cast to IList requires the
				// assigned list to implement the non-generic interface.
				if (Liste.ItemsSource != value)
				{
					Liste.ItemsSource = (IList)value;
				}
			}
		}
		public IDisplayableItem SelectedItem { get; private set; }
		private int TaskCount { get; set; }
		#endregion

		#region Private helpers
		/// <summary>
		/// When coloredText is set, the ForeColor binding replaces the fixed textColor, with black
		/// as the converter fallback. When coloredBackground is set, the label is centred and
		/// wrapped in a padded ContentView bound to BackColor, with a light grey fallback.
		/// </summary>
		private View CreateLabel(string path, Color textColor, bool coloredText = false, bool coloredBackground = false)
		{
			var label = new Label();
			label.SetBinding(Label.TextProperty, new Binding(path));
			label.TextColor = textColor;
			label.VerticalTextAlignment = TextAlignment.Center;
			if (coloredText)
			{
				label.SetBinding(Label.TextColorProperty, new Binding(
					path: "ForeColor",
					converter: new IntegerToColorConverter(Color.Black)));
			}
			if (coloredBackground)
			{
				label.HorizontalTextAlignment = TextAlignment.Center;
				return new ContentView
				{
					Padding = new Thickness(5),
					Content = label,
				}.Also(view => view.SetBinding(BackgroundColorProperty, new Binding(
					path: "BackColor",
					converter: new IntegerToColorConverter(Color.FromRgb(192, 192, 192)))));
			}
			return label;
		}

		private object LastTappedItem { get; set; }
		private int LastTappedItemTickCount { get; set; }
		#endregion

		async void LoadDataAsync()
		{
			try
			{
				StartTask();

				this.Items = await this.ItemProvider.GetItemsAsync();
				// With six or more items the search box and result label become visible. Nothing
				// in this view hides them again.
				if (this.Items.Count > 5)
				{
					this.ZoneRecherche.IsVisible = true;
					this.LibelleResultatRecherche.IsVisible = true;
				}

				await this.UpdateFilteredItemsAsync();
			}
			catch (Exception ex)
			{
				await MessageService.Instance.DisplayErrorMessageAsync(ex);
			}
			finally
			{
				EndTask();
			}
		}
		private async Task UpdateFilteredItemsAsync()
		{
			try
			{
				StartTask();

				string filterText = this.ZoneRecherche.Text;
				// Whitespace-only text counts as no filter and shows every loaded item.
				if (string.IsNullOrWhiteSpace(filterText))
				{
					this.FilteredItems = this.Items;
				}
				else if (this.ItemProvider.Filterable)
				{
					var filteredItems = await this.ItemProvider.GetItemsAsync(filterText);
					this.FilteredItems = filteredItems;
				}
				else
				{
					var filteredItems = new List<IDisplayableItem>();
					// Local matching only tests the text fields that the provider's
					// MultipleLinesDisplayType shows. If neither Text1 nor Text2 is visible, no
					// item matches.
					var isText1Visible = DisplayTypeUtils.IsText1Visible(this.ItemProvider.MultipleLinesDisplayType);
					var isText2Visible = DisplayTypeUtils.IsText2Visible(this.ItemProvider.MultipleLinesDisplayType);
					foreach (var item in this.Items)
					{
						var isMatch = false;
						if (isText1Visible && isText2Visible)
						{
							isMatch = StringUtils.IsMatch(filterText, item.Text1, item.Text2);
						}
						else if (isText1Visible)
						{
							isMatch = StringUtils.IsMatch(filterText, item.Text1);
						}
						else if (isText2Visible)
						{
							isMatch = StringUtils.IsMatch(filterText, item.Text2);
						}
						if (isMatch)
						{
							filteredItems.Add(item);
						}
					}
					this.FilteredItems = filteredItems;
				}

				// The result label shows the count of whichever list was just assigned.
				this.LibelleResultatRecherche.Text = string.Format(FormsResources.LibelleResultatRecherche, this.FilteredItems.Count);

				filterText = null;
			}
			catch (Exception ex)
			{
				await MessageService.Instance.DisplayErrorMessageAsync(ex);
			}
			finally
			{
				EndTask();
			}
		}
	}
}
