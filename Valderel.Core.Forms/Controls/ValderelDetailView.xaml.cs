/*
 * A Grid that shows a supplied detail view in column 1 only while it has an item, and otherwise
 * shows the NoItemLabel defined in its XAML. Item is bound to the control's own BindingContext, so
 * a change of context drives OnItemChanged, which flips the two visibilities. Detail is the
 * content property, so a child written in XAML becomes the detail and is swapped in by
 * OnDetailChanged.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Valderel.Core.Forms.Controls
{
    [ContentProperty("Detail")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ValderelDetailView : Grid
    {
        public static readonly BindableProperty DetailProperty =
            BindableProperty.Create("Detail", typeof(View), typeof(ValderelDetailView), propertyChanged: OnDetailChanged);

        public static readonly BindableProperty ItemProperty =
            BindableProperty.Create("Item", typeof(object), typeof(ValderelDetailView), propertyChanged: OnItemChanged);

        #region Properties

        public View Detail
        {
            get { return (View)GetValue(DetailProperty); }
            set { SetValue(DetailProperty, value); }
        }

        public object Item
        {
            get { return GetValue(ItemProperty); }
            set { SetValue(ItemProperty, value); }
        }

        #endregion

        #region Constructor

        public ValderelDetailView()
        {
            InitializeComponent();

            // Binding to "." makes Item follow the BindingContext itself, so a null context shows
            // the no-item label.
            this.SetBinding(ItemProperty, ".");
        }

        #endregion

        private static void OnDetailChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ValderelDetailView view = (ValderelDetailView)bindable;

            View oldView = (View)oldValue;
            if (oldView != null)
            {
                // The old detail is removed first so two detail views never sit in column 1 at
                // once.
                view.Children.Remove(oldView);
            }

            View newView = (View)newValue;
            if (newView != null)
            {
                SetColumn(newView, 1);
                // Visibility is set here as well because Item may already have changed before any
                // Detail was assigned.
                newView.IsVisible = view.Item != null;
                view.Children.Add(newView);
            }
        }

        private static void OnItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ValderelDetailView view = (ValderelDetailView)bindable;

            // Hide "There's no selected item" label if there's an item (and hide the detail if there's no item)
            view.NoItemLabel.IsVisible = view.Item == null;
            if (view.Detail != null)
            {
                view.Detail.IsVisible = view.Item != null;
            }
        }
    }
}
