using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Valderel.Core.Forms.Properties;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    /// <summary>
    /// Liste simple sans défilement propre : l'en-tête, une vue par élément de ItemsSource (créée par
    /// ItemTemplate, qui peut être un sélecteur) puis le pied, empilés. Les vues suivent les changements
    /// de la collection.
    /// </summary>
    public class ValderelSimpleListView : StackLayout
    {
        /// <summary>
        /// Each new collection rebuilds every child. A collection that implements
        /// INotifyCollectionChanged also triggers a full rebuild on each change.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ValderelSimpleListView), null, BindingMode.OneWay, null, OnItemsChanged);

        /// <summary>
        /// Changing the template, the header or the footer rebuilds all children.
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ValderelSimpleListView), null, BindingMode.OneWay, null, OnLayoutChanged);

        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(View), typeof(ValderelSimpleListView), null, BindingMode.OneWay, null, OnLayoutChanged);

        public static readonly BindableProperty FooterProperty =
            BindableProperty.Create(nameof(Footer), typeof(View), typeof(ValderelSimpleListView), null, BindingMode.OneWay, null, OnLayoutChanged);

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

        public View Header
        {
            get { return (View)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public View Footer
        {
            get { return (View)GetValue(FooterProperty); }
            set { SetValue(FooterProperty, value); }
        }

        public ValderelSimpleListView()
        {
            // Header, items and footer are stacked with no gap between them.
            Spacing = 0;
        }

        private static void OnLayoutChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ValderelSimpleListView)bindable).CreateChildren();
        }

        private static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ValderelSimpleListView)bindable).OnItemsChanged((IEnumerable)oldValue, (IEnumerable)newValue);
        }

        private void OnItemsChanged(IEnumerable oldCollection, IEnumerable newCollection)
        {
            try
            {
                // Unsubscribes from the previous collection so that it no longer rebuilds this
                // view.
                if (oldCollection is INotifyCollectionChanged oldNotify)
                {
                    oldNotify.CollectionChanged -= OnItemsSourceCollectionChanged;
                }

                if (newCollection is INotifyCollectionChanged newNotify)
                {
                    newNotify.CollectionChanged += OnItemsSourceCollectionChanged;
                }

                // A failure here is rethrown with the type and count of both collections. Counting
                // enumerates each collection again.
                CreateChildren();
            }
            catch (Exception ex)
            {
                // Les nombres valent -1 pour une liste nulle.
                throw new Exception(
                    string.Format(FormsResources.OnValderelSimpleListViewItemsChangedError,
                        oldCollection?.GetType().FullName,
                        oldCollection?.Cast<object>().Count() ?? -1,
                        newCollection?.GetType().FullName,
                        newCollection?.Cast<object>().Count() ?? -1,
                        ex.Message),
                    ex);
            }
        }

        /// <summary>
        /// Any change, even a single add, rebuilds all item views and their bindings.
        /// </summary>
        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CreateChildren();
        }

        /// <summary>
        /// Refait toutes les vues : en-tête, éléments, pied. Chaque vue d'élément a l'élément pour contexte.
        /// </summary>
        private void CreateChildren()
        {
            // Cleared first because the same header and footer instances are added again below.
            Children.Clear();

            if (Header != null)
            {
                Children.Add(Header);
            }

            // Without a template no item is shown, only the header and footer.
            if (ItemsSource != null && ItemTemplate != null)
            {
                foreach (object item in ItemsSource)
                {
                    DataTemplate template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                    object content = template.CreateContent();
                    // The template may produce a View or a ViewCell, whose View is used. Any other
                    // content is skipped without error.
                    View view = content as View ?? (content as ViewCell)?.View;
                    if (view != null)
                    {
                        view.BindingContext = item;
                        Children.Add(view);
                    }
                }
            }

            if (Footer != null)
            {
                Children.Add(Footer);
            }
        }
    }
}
