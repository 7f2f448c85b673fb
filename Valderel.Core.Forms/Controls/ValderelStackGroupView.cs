/*
 * Lays out a set of groups side by side in a Grid, each group taking one Auto-width column with
 * its header label in row 0 and its content in row 1. Groups come either from the Groups
 * collection directly or from ItemsSource, where each non-null item is turned into a group through
 * ItemTemplate. Adding a group to Groups subscribes to its IsVisible changes, and only visible
 * groups get a column. Showing a group appends a column at the right, while hiding one removes its
 * views, renumbers the remaining visible groups and drops the last column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Valderel.Core.Async;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    public class ValderelStackGroupView : Grid
    {
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public ObservableCollection<ValderelGroupView> Groups
        {
            get { return (ObservableCollection<ValderelGroupView>)GetValue(GroupsProperty); }
            set { SetValue(GroupsPropertyKey, value); }
        }

        bool InOnBindingContextChanged { get; set; }

        bool InOnItemsChanged { get; set; }

        /// <summary>
        /// Keeps the order of Groups, so a group's index in this list is the column it should
        /// occupy after renumbering.
        /// </summary>
        IEnumerable<ValderelGroupView> VisibleGroups => Groups.Where(g => g.IsVisible);

        
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            "ItemsSource",
            typeof(IEnumerable),
            typeof(ValderelStackGroupView),
            null,
            BindingMode.OneWay,
            propertyChanged: OnItemsSourceChanged);

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            "ItemTemplate",
            typeof(DataTemplate),
            typeof(ValderelStackGroupView));

        /// <summary>
        /// The key is private, so only this class can assign Groups through the bindable property
        /// system.
        /// </summary>
        static readonly BindablePropertyKey GroupsPropertyKey = BindableProperty.CreateReadOnly(
            "Groups",
            typeof(ObservableCollection<ValderelGroupView>),
            typeof(ValderelStackGroupView),
            null,
            BindingMode.OneWay);

        public static readonly BindableProperty GroupsProperty = GroupsPropertyKey.BindableProperty;

        public ValderelStackGroupView()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
            ColumnSpacing = 50;
            // Row 0 sizes to the tallest label, and row 1 takes the remaining height for the
            // content views.
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            Groups = new ObservableCollection<ValderelGroupView>();
            Groups.CollectionChanged += OnGroupsCollectionChanged;
        }

        /// <summary>
        /// Only Add notifications are acted on. A new group inherits this view's BindingContext
        /// only if it has none, so a group built from an ItemsSource item keeps that item as its
        /// context.
        /// </summary>
        void OnGroupsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Add || e.NewItems == null)
                return;

            foreach (var group in e.NewItems.Cast<ValderelGroupView>())
            {
                if (group.BindingContext == null)
                    group.BindingContext = BindingContext;
                group.PropertyChanged += OnGroupPropertyChanged;

                if (group.IsVisible)
                    InsertGroupView(group);
            }
        }

        void InsertGroupView(ValderelGroupView group)
        {
            // The column index equals the column count before the add. For example, with two
            // columns already present, the group goes into column 2.
            var newColumnIndex = ColumnDefinitions.Count;
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

            // The label is built once and then reused whenever the group is hidden and shown
            // again, so Text is copied only at creation time.
            if (group.Label == null)
                group.Label = new Label { Text = group.Text };
            SetColumn(group.Label, newColumnIndex);
            SetRow(group.Label, 0);
            Children.Add(group.Label);

            SetColumn(group.Content, newColumnIndex);
            SetRow(group.Content, 1);
            Children.Add(group.Content);
        }

        /// <summary>
        /// Checking for Content skips groups that were never placed, which avoids removing a column
        /// for nothing.
        /// </summary>
        void DeleteGroupView(ValderelGroupView group)
        {
            if (!Children.Contains(group.Content))
                return;
            
            Children.Remove(group.Label);
            Children.Remove(group.Content);
            // Renumbering comes before the column removal so the visible groups fill columns
            // 0..n-1. For example, with A, B and C in columns 0, 1 and 2, hiding B puts C into
            // column 1, and then the now-unused column 2 is removed.
            UpdateIndex();
            ColumnDefinitions.RemoveAt(ColumnDefinitions.Count - 1);
        }

        /// <summary>
        /// This must run after the hidden group's IsVisible is already false, so that the group is
        /// absent from visibleList. Children that belong to no visible group keep their current
        /// cell.
        /// </summary>
        void UpdateIndex()
        {
            var visibleList = VisibleGroups.ToList();
            foreach (var child in Children)
            {
                var label = child as Label;
                if (label != null)
                {
                    var group = visibleList.FirstOrDefault(g => g.Label == label);
                    if (group != null)
                    {
                        SetColumn(child, visibleList.IndexOf(group));
                        SetRow(child, 0);
                    }
                }
                else
                {
                    var group = visibleList.FirstOrDefault(g => g.Content == child);
                    if (group != null)
                    {
                        SetColumn(child, visibleList.IndexOf(group));
                        SetRow(child, 1);
                    }
                }
            }
        }

        void OnGroupPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsVisible")
            {
                var group = (ValderelGroupView)sender;
                if (group.IsVisible)
                    InsertGroupView(group);
                else
                    DeleteGroupView(group);
            }
        }

        /// <summary>
        /// Pushes the context down only to groups declared directly; groups built from ItemsSource
        /// keep their own item as their context.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (ItemsSource == null)
            {
                foreach (var group in Groups)
                    group.BindingContext = BindingContext;
            }

        }

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ValderelStackGroupView)bindable).OnItemsSourceChanged((IEnumerable)oldValue, (IEnumerable)newValue);
        }

        /// <summary>
        /// Row and column layout is batched and child-driven invalidation is suppressed for the
        /// whole rebuild, so measure and layout run once at the end. The old children and columns
        /// are cleared before the lock is awaited. The finally block runs only after that awaited
        /// section completes.
        /// </summary>
        async void OnItemsSourceChanged(IEnumerable oldCollection, IEnumerable newcollection)
        {
            try
            {
                InOnItemsChanged = true;
                BatchBegin();

                var oldObservableCollection = oldCollection as INotifyCollectionChanged;
                if (oldObservableCollection != null)
                    oldObservableCollection.CollectionChanged -= OnItemsSourceCollectionChanged;

                ColumnDefinitions.Clear();
                Children.Clear();

                // The Groups rebuild waits on a lock shared through ElementExtensions. The
                // disposal of the awaited result at the end of the using block releases it.
                using (await ElementExtensions.ExpensiveTaskLock.LockAsync())
                {
                    if (newcollection != null)
                    {
                        var newObservableCollection = newcollection as INotifyCollectionChanged;
                        if (newObservableCollection != null)
                            newObservableCollection.CollectionChanged += OnItemsSourceCollectionChanged;

                        // The Reset notification raised here is ignored by
                        // OnGroupsCollectionChanged. Each Add that follows places its group if
                        // that group is visible.
                        Groups.Clear();
                        foreach (var item in newcollection)
                        {
                            if (item == null)
                                continue;
                            // ItemTemplate must be set and must produce a ValderelGroupView. Null
                            // items are skipped and get no column.
                            var group = (ValderelGroupView)ItemTemplate.CreateContent();
                            group.BindingContext = item;
                            Groups.Add(group);
                        }
                    }
                }
            }
            finally
            {
                BatchCommit();
                InOnItemsChanged = false;
            }

            InvalidateMeasure();
            ForceLayout();
        }

        /// <summary>
        /// Any in-place change to a bound observable collection throws, so only replacing
        /// ItemsSource as a whole is supported.
        /// </summary>
        void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This returns false while ItemsSource is being rebuilt, so adding many children does not
        /// trigger a relayout for each one.
        /// </summary>
        protected override bool ShouldInvalidateOnChildAdded(View child)
        {
            return !InOnItemsChanged;
        }

        protected override bool ShouldInvalidateOnChildRemoved(View child)
        {
            return !InOnItemsChanged;
        }
    }

    /// <summary>
    /// Describes one column of the stack view: its header Text, the Content view shown below it,
    /// and whether it is shown at all. Content is the XAML content property, so child markup fills
    /// Content.
    /// </summary>
    [ContentProperty("Content")]
    public class ValderelGroupView : Element
    {
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public View Content
        {
            get { return (View)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        /// <summary>
        /// Set by the stack view when the group is first placed, and kept so the label can be found
        /// and removed again.
        /// </summary>
        internal Label Label { get; set; }

        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            "Text",
            typeof(string),
            typeof(ValderelGroupView));

        public static readonly BindableProperty ContentProperty = BindableProperty.Create(
            "Content",
            typeof(View),
            typeof(ValderelGroupView));

        /// <summary>
        /// Defaults to false, so a group gets no column until something sets IsVisible to true.
        /// </summary>
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(
            "IsVisible",
            typeof(bool),
            typeof(ValderelGroupView),
            false);

        /// <summary>
        /// Forwards the group's context to its Content. A group created from an ItemsSource item
        /// therefore binds its content to that item.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            Content.BindingContext = BindingContext;
        }
    }
}
