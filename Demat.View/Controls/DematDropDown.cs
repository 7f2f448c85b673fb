using System;
using System.Collections;
using Xamarin.Forms;

namespace Demat.View.Controls
{
    /// <summary>
    /// Liste déroulante (Spinner natif sur Android, via DematDropdownRenderer).
    /// </summary>
    public class DematDropDown : Xamarin.Forms.View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(DematDropDown));

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(DematDropDown), -1, BindingMode.TwoWay);

        /// <summary>Élément choisi (position dans ItemsSource).</summary>
        public event EventHandler<int> ItemSelected;

        public IList ItemsSource
        {
            get { return (IList)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>Position choisie, -1 si aucune.</summary>
        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        /// <summary>Appelé par le rendu natif quand l'utilisateur choisit un élément.</summary>
        public void OnItemSelected(int position)
        {
            ItemSelected?.Invoke(this, position);
        }
    }
}
