/*
 * Shows one ICACategorieView per CategorieICA in a vertical stack and rebuilds those children
 * whenever Categories gets a non-null value. Each rebuild runs on the main thread, builds the
 * child views inside Task.Run, and drops its results if a newer rebuild has started. When a child
 * raises Opened, the previously opened child is closed and the enclosing ScrollView scrolls to the
 * new one.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Demat.ViewModel.Objects;
using Demat.View.Extensions;
using Xamarin.Forms;
using System.Collections.Generic;
using Valderel.Core.Forms.Controls;

namespace Demat.View.Controls
{
	public class ListeICACategorieView : StackLayout
	{
		/// <summary>
		/// Holds the last opened child, so only one child stays open at a time.
		/// </summary>
		ICACategorieView _categorieOpened;
		/// <summary>
		/// Counts rebuilds so that an older, overlapping rebuild can tell it has been replaced.
		/// </summary>
		int _rebuildVersion;
		public IList<CategorieICA> Categories
		{
			get { return (IList<CategorieICA>)GetValue(CategoriesProperty); }
			set { SetValue(CategoriesProperty, value); }
		}

		public static readonly BindableProperty CategoriesProperty =
			BindableProperty.Create(nameof(Categories), typeof(IList<CategorieICA>), typeof(ListeICACategorieView), default(IList<CategorieICA>), defaultBindingMode: BindingMode.OneWay,
									propertyChanged: OnCategoriesChanged);

		private static void OnCategoriesChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var control = (ListeICACategorieView)bindable;
			// A null value leaves the current children in place.
			if (newValue != null) Device.BeginInvokeOnMainThread(async () => await control.OnCategoriesChanged());
		}
		async Task OnCategoriesChanged()
		{
			var version = ++_rebuildVersion;
			foreach (var child in Children)
				((ICACategorieView)child).Opened -= OnCategorieOpened;
			Children.Clear();
			var children = new List<Xamarin.Forms.View>();
			await Task.Run(() =>
			{
				if (Categories != null)
				{
					foreach (var categorie in Categories)
					{
						var control = new ICACategorieView(categorie);
						control.Opened += OnCategorieOpened;
						children.Add(control);
					}
				}
			});
			// If rebuild 1 is awaiting when rebuild 2 starts, the version becomes 2, so rebuild 1
			// returns here without adding its children.
			if (version != _rebuildVersion) return;
			foreach (var child in children)
				Children.Add(child);
		}
		async void OnCategorieOpened(object sender, EventArgs e)
		{
			var categorie = (ICACategorieView)sender;
			if (_categorieOpened != null && _categorieOpened != categorie)
			{
				_categorieOpened.IsOpened = false;
			}
			var previousCategorieOpened = _categorieOpened;
			_categorieOpened = categorie;
			var scrollView = this.GetParent<ScrollView>();
			if (scrollView == null) return;
			if (Device.RuntimePlatform == Device.iOS)
			{
				var positionY = scrollView.Y + categorie.Y + categorie.Height;
				// If the previously opened category lies above this one, its height is subtracted
				// because it is being collapsed.
				if (previousCategorieOpened != null && categorie.Y > previousCategorieOpened.Y)
					positionY -= previousCategorieOpened.Height;
				// Scrolls only downward, and never past the content height.
				if (positionY > scrollView.ScrollY)
					await scrollView.ScrollToAsync(0, Math.Min(positionY, scrollView.ContentSize.Height), true);
			}
			else
			{
				await scrollView.ScrollToAsync(categorie, ScrollToPosition.Start, true);
			}
		}
	}
}
