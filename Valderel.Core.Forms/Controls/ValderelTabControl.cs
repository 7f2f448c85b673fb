/*
 * A Grid-based tab control with a header row of buttons (one column per page) and a content row.
 * Each page's Content is added there the first time the page is activated and is then shown or
 * hidden. The whole structure is built in OnParentSet from Pages, HeaderPosition and the colours,
 * so these must be set before the control gets a parent. SelectedPageIndex is a two-way bindable
 * property; tab clicks write it, and its change handler switches pages only after the build. Pages
 * whose own ValderelViewModelBase differs from the control's BindingContext receive OnViewReady
 * and OnViewClosed calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valderel.Core.Navigation;
using Valderel.Core.ViewModel;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    public class ValderelTabControl : Grid
    {
        /// <summary>
        /// The header is row 0 when HeaderPosition is Start and row 1 otherwise; DataRowIndex takes
        /// the other row.
        /// </summary>
        private int HeaderRowIndex
        {
            get
            {
                return HeaderPosition == LayoutAlignment.Start ? 0 : 1;
            }
        }

        private int DataRowIndex
        {
            get
            {
                return HeaderPosition == LayoutAlignment.Start ? 1 : 0;
            }
        }

        public List<ValderelTabPage> Pages { get; } = new List<ValderelTabPage>();

        public LayoutAlignment HeaderPosition { get; set; } = LayoutAlignment.End;

        public Color ActiveTabForegroundColor { get; set; } = Color.Black;

        public Color InactiveTabForegroundColor { get; set; } = Color.Gray;

        public Color HeaderBackgroundColor { get; set; } = Color.Transparent;

        public int SelectedPageIndex
        {
            get { return (int)GetValue(SelectedPageIndexProperty); }
            set { SetValue(SelectedPageIndexProperty, value); }
        }

        private BoxView SelectedTabIndicator { get; set; }

        private bool Initialized { get; set; }

        public ValderelTabControl()
        {
            ColumnSpacing = 0;
            RowSpacing = 0;
            Padding = 0;
        }

        /// <summary>
        /// Builds the rows, the optional header background, one button per page and the indicator,
        /// then activates the selected tab. Initialized is set last, so index changes and child
        /// additions during the build do not trigger page switches or invalidation.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();

            // The auto row fits the header and the star row gives the content the remaining
            // height.
            var autoRow = new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) };
            var starRow = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };

            if (HeaderPosition == LayoutAlignment.Start)
            {
                RowDefinitions.Add(autoRow);
                RowDefinitions.Add(starRow);
            }
            else if (HeaderPosition == LayoutAlignment.End)
            {
                RowDefinitions.Add(starRow);
                RowDefinitions.Add(autoRow);
            }
            else
            {
                // Only Start and End are supported; any other alignment stops the build here.
                throw new NotSupportedException();
            }

            // Added before the buttons so they draw over it; it spans every page column.
            if (HeaderBackgroundColor != Color.Transparent)
            {
                var headerBackground = new BoxView { BackgroundColor = HeaderBackgroundColor };
                SetRow(headerBackground, HeaderRowIndex);
                SetColumnSpan(headerBackground, Pages.Count);
                Children.Add(headerBackground);
            }

            foreach (var page in Pages)
            {
                // Each page gets an equal star-sized column, and ColumnDefinitions.Count - 1 is
                // the column just added.
                ColumnDefinitions.Add(new ColumnDefinition());

                var button = CreateTabButton(page);

                SetRow(button, HeaderRowIndex);
                SetColumn(button, ColumnDefinitions.Count - 1);
                Children.Add(button);

                // Stored on the page so clicks can be matched back to it and its colour changed on
                // activation.
                page.Button = button;

                if (page.BindingContext == null)
                {
                    page.BindingContext = BindingContext;
                }

                button.Clicked += OnTabButtonClicked;
            }

            CreateSelectedTabIndicator();

            ActivateTab(SelectedPageIndex);

            Initialized = true;
        }

        protected virtual Button CreateTabButton(ValderelTabPage page)
        {
            return new ValderelTransparentButton
            {
                IsRound = false,
                Text = page.Text,
                TextColor = InactiveTabForegroundColor
            };
        }

        protected virtual void CreateSelectedTabIndicator()
        {
            // The 3-unit bar sits on the edge of the header row that faces the content: at the
            // bottom when the header is on top, and at the top when it is below.
            SelectedTabIndicator = new BoxView
            {
                Color = ActiveTabForegroundColor,
                HeightRequest = 3,
                VerticalOptions = HeaderPosition == LayoutAlignment.Start ? LayoutOptions.End : LayoutOptions.Start
            };

            SetRow(SelectedTabIndicator, HeaderRowIndex);
            SetColumn(SelectedTabIndicator, SelectedPageIndex);
            Children.Add(SelectedTabIndicator);
        }

        private void ActivateTab(int tabIndex)
        {
            // An index outside Pages throws here, because List indexing checks its range.
            var selectedPage = Pages[tabIndex];

            selectedPage.Button.TextColor = ActiveTabForegroundColor;

            // Content is added lazily into the data row across all columns, with the page's
            // context or else the control's.
            if (!Children.Contains(selectedPage.Content))
            {
                selectedPage.Content.BindingContext = selectedPage.BindingContext ?? BindingContext;
                SetRow(selectedPage.Content, DataRowIndex);
                SetColumnSpan(selectedPage.Content, Pages.Count);
                Children.Add(selectedPage.Content);
            }

            selectedPage.Content.IsVisible = true;

            if (selectedPage.SelectedCommand != null)
            {
                selectedPage.SelectedCommand.Execute(null);
            }

            SetColumn(SelectedTabIndicator, tabIndex);
            

            // Only a page view model distinct from the control's own is notified;
            // GetParent<Page>() is passed cast to IView, or null if it is not one.
            if (selectedPage.BindingContext != this.BindingContext &&
                selectedPage.BindingContext is ValderelViewModelBase)
            {
                (selectedPage.BindingContext as ValderelViewModelBase).OnViewReady(this.GetParent<Page>() as IView);
            }
        }

        private void OnTabButtonClicked(object sender, EventArgs e)
        {
            // FindIndex gives -1 for an unknown sender, and the change handler then activates
            // nothing.
            SelectedPageIndex = Pages.FindIndex(p => p.Button == sender);
        }

        public static readonly BindableProperty SelectedPageIndexProperty =
            BindableProperty.Create(nameof(SelectedPageIndex), typeof(int), typeof(ValderelTabControl), 0, BindingMode.TwoWay, null, OnSelectedPageIndexChanged);

        private static void OnSelectedPageIndexChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ValderelTabControl)bindable).OnSelectedPageIndexChanged((int)oldValue, (int)newValue);
        }

        private void OnSelectedPageIndexChanged(int oldIndex, int newIndex)
        {
            // Changes before the build are ignored; the build later activates whatever index is
            // current.
            if (!Initialized)
            {
                return;
            }

            // For example, 0 to 2 greys tab 0, hides its content, closes its view model, then
            // activates tab 2.
            if (oldIndex >= 0)
            {
                var oldPage = Pages[oldIndex];
                oldPage.Button.TextColor = InactiveTabForegroundColor;
                oldPage.Content.IsVisible = false;

                if (oldPage.BindingContext != this.BindingContext && 
                    oldPage.BindingContext is ValderelViewModelBase)
                {
                    (oldPage.BindingContext as ValderelViewModelBase).OnViewClosed(this.GetParent<Page>() as IView);
                }
            }

            if (newIndex >= 0)
            {
                ActivateTab(newIndex);
            }
        }

        /// <summary>
        /// Child additions during the build skip invalidation until Initialized is true.
        /// </summary>
        protected override bool ShouldInvalidateOnChildAdded(View child)
        {
            return Initialized;
        }

        protected override bool ShouldInvalidateOnChildRemoved(View child)
        {
            return Initialized;
        }
    }
}
