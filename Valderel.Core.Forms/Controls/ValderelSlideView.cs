/*
 * A content view that shows one item of a list at a time through a single template view, whose
 * BindingContext is switched to the selected item. ItemsSource, SelectedItem and CurrentIndex keep
 * each other in step. Setting the index picks the item, and selecting an item looks up its index
 * and swaps Content between the template and an empty-data label. MoveNext and MovePrevious wrap
 * the index change in a slide-out and fade-in animation. Replacing the list, or changing an
 * observable list, re-syncs the selection, and a replacement raises ListChanged.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using Valderel.Core.Forms.Properties;
using Xamarin.Forms;
using Valderel.Core.Forms.Interfaces;

namespace Valderel.Core.Forms.Controls
{
    /// <summary>
    /// Represents a control that can display a presentation of items with animation.
    /// </summary>
    [ContentProperty("ItemTemplate")]
    public class ValderelSlideView : ContentView, IPageProvider, IListProvider
    {

        #region [ Fields ]

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource",
              typeof(IList), typeof(ValderelSlideView), default(IList), propertyChanged: OnItemsSourceChanged, defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create("SelectedItem",
              typeof(object), typeof(ValderelSlideView), default(object), propertyChanged: OnSelectedItemChanged, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// This is the content property, so a view given as the XAML child becomes the template
        /// rather than Content. The same instance is reused for every item.
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create("ItemTemplate", typeof(View), typeof(ValderelSlideView), default(View), defaultBindingMode: BindingMode.OneWay);

        private EventHandler _listChanged;
        /// <summary>
        /// -1 means no item is selected.
        /// </summary>
        private int _currentIndex = -1;

        #endregion

        #region [ Events ]

        public event EventHandler CurrentIndexChanged;
        public event EventHandler ListChanged
        {
            add { _listChanged += value; }
            remove { _listChanged -= value; }
        }

        #endregion

        #region [ Constructors ]

        public ValderelSlideView()
        {
            // Shown until a selection lands on an item of the list, and again whenever the
            // selection is not found in it.
            EmptyItemView = new Label
            {
                Text = FormsResources.AucuneDonnee,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
            };

            Content = EmptyItemView;
        }
        #endregion

        #region [ Properties ]

        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public View ItemTemplate
        {
            get { return (View)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        /// <summary>
        /// Reads and writes the empty label's text, which starts as a localized resource string.
        /// </summary>
        public string EmptyText
        {
            get { return EmptyItemView.Text; }
            set { EmptyItemView.Text = value; }
        }

        private Label EmptyItemView { get; set; }

        /// <summary>
        /// 0 when there is no ItemsSource.
        /// </summary>
        public int PageCount
        {
            get { return ItemsSource?.Count ?? 0; }
        }

        /// <summary>
        /// The setter runs only when the value changes. An index of 0 or more is read directly from
        /// ItemsSource, so it must be within the list; a negative index clears SelectedItem.
        /// Setting SelectedItem re-enters through OnSelectedItemChanged, which sets the index to
        /// IndexOf that item. This is normally the same value, but with duplicates such as [A, B,
        /// A], moving from 1 to 2 settles on 0 and raises CurrentIndexChanged twice.
        /// </summary>
        public int CurrentIndex
        {
            get { return _currentIndex; }
            set
            {
                if (_currentIndex != value)
                {
                    _currentIndex = value;
                    if (_currentIndex >= 0)
                    {
                        SelectedItem = ItemsSource[_currentIndex];
                    }
                    else
                    {
                        SelectedItem = null;
                    }

                    CurrentIndexChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public IList List => ItemsSource;

        #endregion

        #region [ Methods ]

        /// <summary>
        /// Does nothing on the last page, for example with 3 items at index 2. Otherwise it slides
        /// the view left by 1.2 widths over 250 ms so it leaves the screen, hides it before
        /// snapping back to the centre so the jump is not seen, switches the item, then fades in
        /// over 250 ms. Being async void, it cannot be awaited by callers.
        /// </summary>
        public async void MoveNext()
        {
            var newIndex = CurrentIndex + 1;
            if (newIndex < PageCount)
            {
                await this.TranslateTo(-Width * 1.2, 0, 250);
                Opacity = 0;
                TranslationX = 0;
                CurrentIndex = newIndex;
                await this.FadeTo(1, 250);
            }
        }

        /// <summary>
        /// Mirror of MoveNext: stops at index 0 and slides right instead of left.
        /// </summary>
        public async void MovePrevious()
        {
            var newIndex = CurrentIndex - 1;
            if (newIndex >= 0)
            {
                await this.TranslateTo(Width * 1.2, 0, 250);
                Opacity = 0;
                TranslationX = 0;
                CurrentIndex = newIndex;
                await this.FadeTo(1, 250);
            }
        }

        private void RaiseListChangedEvent()
        {
            _listChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// For a non-empty list, the field is first reset to -1 directly, so assigning 0 always
        /// runs the setter and selects the new list's first item, even if the index was already 0.
        /// An empty list clears the selection, while a null list leaves the index and selection as
        /// they were.
        /// </summary>
        private static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ValderelSlideView)bindable;

            if (view.ItemsSource != null)
            {
                if (view.ItemsSource.Count > 0)
                {
                    view._currentIndex = -1;
                    view.CurrentIndex = 0;
                }
                else
                {
                    view.CurrentIndex = -1;
                }
            }

            // Raised on every replacement, including a replacement with null.
            view.RaiseListChangedEvent();

            // Moves the collection-change subscription from the old list to the new one, so only
            // the current list drives OnItemsSourceCollectionChanged.
            if (oldValue is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged)oldValue).CollectionChanged -= view.OnItemsSourceCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged)newValue).CollectionChanged += view.OnItemsSourceCollectionChanged;
            }
        }

        private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ValderelSlideView)bindable;
            // ItemTemplate must be set before the selection changes, because it is used here
            // without a check. Without an ItemsSource, only the BindingContext changes. An item
            // not in the list gives index -1 and shows the empty label; for example, with [A, B]
            // and A selected, selecting C sets the index to -1, which in turn sets SelectedItem to
            // null.
            view.ItemTemplate.BindingContext = newValue;
            if (view.ItemsSource != null)
            {
                view.CurrentIndex = view.ItemsSource.IndexOf(newValue);
                view.Content = view.CurrentIndex >= 0 ? view.ItemTemplate : view.EmptyItemView;
            }
        }

        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Re-locates the selected item after the list changes. An insert before it, for
            // example at index 0 when it sat at 2, moves the index to 3 without changing the item.
            // If the item was removed but others remain, nothing is updated. If the list is now
            // empty, the index becomes -1 and the selection is cleared.
            var newCurrentIndex = ItemsSource.IndexOf(SelectedItem);
            if (newCurrentIndex >= 0 || ItemsSource.Count == 0)
            {
                CurrentIndex = newCurrentIndex;
            }
        }

        #endregion

    }
}
