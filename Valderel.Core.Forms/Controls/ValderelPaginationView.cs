/*
 * Shows a page counter with previous and next buttons for the bound IPageProvider, and the buttons
 * call MovePrevious and MoveNext on it. UpdateLabel recomputes the label and the button states
 * when the provider is swapped or its current index changes. It also runs when the exposed list
 * raises collection changes, if the provider also implements IListProvider. OnPageProviderChanged
 * moves every subscription from the old provider to the new one, so a replaced provider no longer
 * updates this view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Valderel.Core.Forms.Helpers;
using Valderel.Core.Forms.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Valderel.Core.Forms.Controls
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ValderelPaginationView : StackLayout
	{
		public static readonly BindableProperty PageProviderProperty =
			BindableProperty.Create("PageProvider", typeof(IPageProvider), typeof(Entry), null, propertyChanged: OnPageProviderChanged);

		public IPageProvider PageProvider
		{
			get { return (IPageProvider)GetValue(PageProviderProperty); }
			set { SetValue(PageProviderProperty, value); }
		}

		/// <summary>
		/// Holds the list currently subscribed to, so the handler can be detached from exactly that
		/// instance when it is replaced.
		/// </summary>
		private IList CurrentSourceList { get; set; }

		public ValderelPaginationView()
		{
			InitializeComponent();

			PreviousButton.Clicked += ( s, e ) =>
			{
				if ( PageProvider != null )
				{
					PageProvider.MovePrevious();
				}
			};

			NextButton.Clicked += ( s, e ) =>
			{
				if ( PageProvider != null )
				{
					PageProvider.MoveNext();
				}
			};
		}

		private void UpdateLabel()
		{
			if(PageProvider != null)
			{
				// CurrentIndex is zero-based and the label is one-based: index 2 of 5 pages reads
				// "3/5".
				PaginationLabel.Text = String.Format("{0}/{1}", PageProvider.CurrentIndex + 1, PageProvider.PageCount);
				PreviousButton.IsEnabled = PageProvider.CurrentIndex > 0;
				// With 5 pages, Next is disabled at index 4; with a PageCount of 0 and index 0,
				// both checks fail and both buttons are disabled.
				NextButton.IsEnabled = PageProvider.CurrentIndex < PageProvider.PageCount - 1;
			}
			else
			{
				PaginationLabel.Text = "";
				PreviousButton.IsEnabled = false;
				NextButton.IsEnabled = false;
			}
		}

		private void UpdateSourceList(IList newSourceList)
		{
			// Detaching first keeps a replaced collection from continuing to call UpdateLabel.
			if ( CurrentSourceList != null && CurrentSourceList is INotifyCollectionChanged )
			{
				((INotifyCollectionChanged)CurrentSourceList).CollectionChanged -= OnSourceCollectionChanged;
			}

			CurrentSourceList = newSourceList;

			if ( CurrentSourceList != null && CurrentSourceList is INotifyCollectionChanged )
			{
				((INotifyCollectionChanged)CurrentSourceList).CollectionChanged += OnSourceCollectionChanged;
			}
		}

		private static void OnPageProviderChanged(BindableObject bindable, object oldValue, object newValue)
		{
			ValderelPaginationView view = (ValderelPaginationView)bindable;

			IPageProvider oldProvider = (IPageProvider)oldValue;
			if ( oldProvider != null )
			{
				oldProvider.CurrentIndexChanged -= view.OnCurrentIndexChanged;

				// Passing null drops the collection subscription held for the old provider's list.
				view.UpdateSourceList(null);

				IListProvider listProvider;
				if ( (listProvider = oldProvider as IListProvider) != null )
				{
					listProvider.ListChanged -= view.OnSourceListChanged;
				}
			}

			IPageProvider newProvider = (IPageProvider)newValue;
			if ( newProvider != null )
			{
				newProvider.CurrentIndexChanged += view.OnCurrentIndexChanged;

				IListProvider listProvider;
				if ( ( listProvider = newProvider as IListProvider ) != null )
				{
					listProvider.ListChanged += view.OnSourceListChanged;
					// Only list providers get a collection subscription; plain page providers
					// refresh on index changes alone.
					view.UpdateSourceList( listProvider.List );
				}
			}

			view.UpdateLabel();
		}

		private void OnSourceListChanged(object sender, EventArgs e)
		{
			// This handler is attached only to a provider that is an IListProvider, so the cast
			// holds; it moves the subscription to the provider's replacement list.
			UpdateSourceList( ((IListProvider)PageProvider).List );
		}

		private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			UpdateLabel();
		}

		private void OnCurrentIndexChanged(object sender, EventArgs e)
		{
			UpdateLabel();
		}
	}
}
