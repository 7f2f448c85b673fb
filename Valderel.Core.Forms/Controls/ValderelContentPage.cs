/*
 * A Xamarin.Forms content page base that puts the assigned content into the star row of a lazily
 * built two-row grid, wrapped in a PopupLayout when popups are allowed. It passes appearing,
 * opened and closed events on to a ValderelViewModelBase binding context. When the binding context
 * is an IAsyncTaskCaller, changes to its busy flag show or hide a full-page
 * AsyncTaskVisualizationView in the popup. Orientation flips found during layout can add margins
 * to the content. Once the page is detached from its parent, it clears its binding contexts on the
 * main thread.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Valderel.Core.Async;
using Valderel.Core.Forms.Interfaces;
using Valderel.Core.Navigation;
using Valderel.Core.Utils;
using Valderel.Core.ViewModel;
using Xamarin.Forms;
using XLabs.Ioc;
using ICommand = System.Windows.Input.ICommand;
namespace Valderel.Core.Forms.Controls
{
	[ContentProperty("PageContent")]
	public class ValderelContentPage : ContentPage, IValderelPage 
	{
		/// <summary>
		/// Defaults to false; when true, OnOrientationChanged sets margins on PageContent.
		/// </summary>
		public static readonly BindableProperty LimitWidthInLandscapeProperty = BindableProperty.Create("LimitWidthInLandscape",
			typeof(bool),
			typeof(ValderelContentPage),
			false,
			BindingMode.OneWay);

		public static readonly BindableProperty BackCommandProperty = BindableProperty.Create("BackCommand",
			typeof(ICommand),
			typeof(ValderelContentPage),
			null,
			BindingMode.OneWay);

		private View _pageContent;
		private Grid _rootGrid;


		public View PageContent
		{
			get { return _pageContent; }
			set
			{
				_pageContent = value;

				Grid.SetRow(_pageContent, 1);

				// Reading RootGrid here builds the grid and installs it as the page Content on
				// first use. Index 0 puts the content before any other grid children.
				RootGrid.Children.Insert(0, _pageContent);
			}
		}

		/// <summary>
		/// Built on first read, and that first read also sets the page's Content, so creation
		/// happens once.
		/// </summary>
		protected Grid RootGrid
		{
			get
			{
				if (_rootGrid == null)
				{
					_rootGrid = CreateRootGrid();
				}

				return _rootGrid;
			}
		}

		/// <summary>
		/// Null until the first layout pass, so that pass always counts as an orientation change.
		/// </summary>
		protected bool? Landscape { get; set; }

		public bool LimitWidthInLandscape
		{
			get { return (bool)GetValue(LimitWidthInLandscapeProperty); } 
			set { SetValue(LimitWidthInLandscapeProperty, value); } 
		}

		public ICommand BackCommand
		{
			get { return (ICommand)GetValue(BackCommandProperty); }
			set { SetValue(BackCommandProperty, value); }
		}

		AsyncTaskVisualizationView AsyncTaskVisualizationView { get; set; }

		PopupLayout PopupLayout { get; set; }

		public bool PageVisible { get; set; }

		bool AllowPopup { get; set; }

		public ValderelContentPage()
			: this(true)
		{
			
		}

		public ValderelContentPage(bool allowPopup)
		{
			AllowPopup = allowPopup;
		}
		
		/// <summary>
		/// Row 0 sizes to its children and row 1 takes the rest of the height for PageContent.
		/// Without allowPopup, PopupLayout stays null, so no busy overlay is shown and back presses
		/// never dismiss a popup.
		/// </summary>
		protected virtual Grid CreateRootGrid()
		{
			var grid = new Grid
			{
				ColumnSpacing = 0,
				RowSpacing = 0
			};

			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			
			if (AllowPopup)
			{
				PopupLayout = new PopupLayout
				{
					Content = grid
				};

				Content = PopupLayout;
			}
			else
			{
				Content = grid;
			}

			return grid;
		}

		protected void OnRootGridColumnCountChanged()
		{

		}

		protected override void LayoutChildren(double x, double y, double width, double height)
		{
			bool landscape = ElementExtensions.IsInLandscape();
			// Runs OnOrientationChanged on the first layout and then only when landscape and
			// portrait swap, not on every resize.
			if (!Landscape.HasValue || landscape != Landscape.Value)
			{
				Landscape = landscape;

				OnOrientationChanged(width, height);
			}

			base.LayoutChildren(x, y, width, height);
		}

		protected virtual void OnOrientationChanged(double width, double height)
		{
			if (LimitWidthInLandscape && Resolver.IsSet)
			{
				// In landscape the content is centred: with width 1000 and ScreenWidth 600, the
				// side margins are (1000 - 600) / 2 + 10 = 210 and the top and bottom margins are
				// 10. This needs PageContent to be set.
				PageContent.Margin = ElementExtensions.IsInLandscape()
					? new Thickness((width - ElementExtensions.ScreenWidth) / 2 + 10, 10) 
					: new Thickness(10);
			}
		}

		/// <summary>
		/// Checks run in order: a busy foreground task swallows the press, then an open popup is
		/// dismissed, then BackCommand runs. Only if none applies does the default handling run.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			// Disable back button while content page is busy with async task
			var asyncTaskCaller = this.BindingContext as IAsyncTaskCaller;
			if (asyncTaskCaller != null && asyncTaskCaller.IsCurrentAsyncTaskForegroundAndBusy)
			{
				return true;
			}

			// Dismiss popup
			if (PopupLayout != null && PopupLayout.IsPopupActive)
			{
				PopupLayout.DismissPopup();

				return true;
			}

			// Closes current page
			if (BackCommand != null)
			{
				BackCommand.Execute(null);

				return true;
			}

			return base.OnBackButtonPressed();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			var viewModel = BindingContext as ValderelViewModelBase;
			var view = this as IView;
			if (view != null && viewModel != null)
			{
				viewModel.OnViewReady(view);
			}
		}

		/// <summary>
		/// OnViewOpened runs only while PageVisible is false, but OnViewReady always runs. This
		/// method does not set PageVisible itself.
		/// </summary>
		public void OnPageOpened()
		{
			var viewModel = BindingContext as ValderelViewModelBase;
			var view = this as IView;

			if (viewModel != null && view != null)
			{
				if (!PageVisible)
				{
					viewModel.OnViewOpened(view);
				}

				viewModel.OnViewReady(view);
			}
		}

		/// <summary>
		/// Notifies OnViewClosed only if the view model still reports this view as opened. After
		/// that, the view model instance is unregistered.
		/// </summary>
		public void OnPageClosed()
		{
			AsyncTaskVisualizationView = null; // @memleak

			var viewModel = BindingContext as ValderelViewModelBase;

			if (viewModel == null)
			{
				return;
			}

			var view = this as IView;
			if (view != null && viewModel.IsViewOpened(view))
			{
				viewModel.OnViewClosed(view);
			}

			ViewModelInstanceLocator.UnregisterViewModelInstance(viewModel); // @memleak
		}

		protected override void OnParentSet()
		{
			base.OnParentSet();

			// @memleak
			if (Parent == null)
			{
				// Deferred to the main thread; it clears the binding context of the page and each
				// child found by GetChildren.
				Device.BeginInvokeOnMainThread(() =>
				{
					BindingContext = null;

					foreach (var child in this.GetChildren<Element>())
					{
						child.BindingContext = null;
					}
				});
			}
		}

		#region StoryBoard Animation

		public virtual async Task PlayStoryboardAsync(string storyboardName)
		{
			// Only "AnimationSuppression" is handled: the grid scales to half size, then slides
			// down by its own height, each step taking 500 ms. Any other name throws.
			if (StringUtils.Equals(storyboardName, "AnimationSuppression"))
			{
				await RootGrid.ScaleTo(0.5, 500, Easing.SpringIn);
				await RootGrid.TranslateTo(0, RootGrid.Height, 500, Easing.CubicIn);
			}
			else
			{
				throw new NotImplementedException(storyboardName);
			}
		}

		public async Task EndEditAsync()
		{
			Focus(); // Blocks its children from gaining the focus
			await Task.Delay(1); // Allows child to gain focus
		}

		#endregion

		#region IAsyncTaskCaller support

		/// <summary>
		/// Subscribes to the new context's property changes so the overlay follows its busy flag.
		/// </summary>
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// @memleak
			if (BindingContext is IAsyncTaskCaller)
			{
				((IAsyncTaskCaller)BindingContext).PropertyChanged += OnAsyncTaskCallerPropertyChanged;
			}
		}

		async void OnAsyncTaskCallerPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			var asyncTaskCaller = (IAsyncTaskCaller)sender;

			if (e.PropertyName == "IsCurrentAsyncTaskForegroundAndBusy")
			{
				// Shows the overlay only when a PopupLayout exists, sized to fill the parent from
				// its top-left corner.
				if (asyncTaskCaller.IsCurrentAsyncTaskForegroundAndBusy && PopupLayout != null)
				{
					AsyncTaskVisualizationView = new AsyncTaskVisualizationView();
					PopupLayout.ShowPopup(AsyncTaskVisualizationView, Constraint.Constant(0), Constraint.Constant(0),
						Constraint.RelativeToParent(p => p.Width), Constraint.RelativeToParent(p => p.Height));

					await AsyncTaskVisualizationView.ShowAsync();
				}
				else
				{
					if (AsyncTaskVisualizationView != null)
					{
						// The field is cleared before awaiting the hide, so the check at dismissal
						// time can tell whether a new overlay was shown in the meantime. The popup
						// is dismissed only if none was.
						var v = AsyncTaskVisualizationView;
						AsyncTaskVisualizationView = null; // @memleak
						await v.HideAsync();

						if (PageVisible)
						{
							// The popup is dismissed on the main UI thread so that pending gesture handling completes before it goes away.
							Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
							{
								if (AsyncTaskVisualizationView == null)
								{
									PopupLayout.DismissPopup();
								}
							});
						}
					}
				}
			}
		}

		#endregion
	}
}
