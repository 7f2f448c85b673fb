/*
 * Extends the list view so that a bindable command runs on each tap and the selection can clear
 * when the list is hidden. The parameterless constructor picks element recycling, while subclasses
 * can pass another caching strategy through the protected constructor.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    public class ValderelListView : ListView
	{
        public static readonly BindableProperty ItemTappedCommandProperty = BindableProperty.Create(nameof(ItemTappedCommand), typeof(ICommand), typeof(ValderelListView), null, BindingMode.OneWay);

        /// <summary>
        /// A plain property, not bindable; it defaults to true.
        /// </summary>
        public bool ResetSelectedItem { get; set; } = true;

        /// <summary>
        /// Static because it is called in the constructor chain before the instance exists.
        /// </summary>
        private static ListViewCachingStrategy GetStrategy()
        {
            return ListViewCachingStrategy.RecycleElement;
        }

        public ICommand ItemTappedCommand
        {
            get
            {
                return (ICommand)GetValue(ItemTappedCommandProperty);
            }
            set
            {
                SetValue(ItemTappedCommandProperty, value);
            }
        }

        public ValderelListView() : this(GetStrategy())
        {
        }

        protected ValderelListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
            // Taps with a null item, or with no command bound, are ignored.
            this.ItemTapped += (s, e) =>
            {
                if (this.ItemTappedCommand != null && e.Item != null)
                {
                    this.ItemTappedCommand.Execute(e.Item);
                }
            };
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // Clears the selection once IsVisible turns false, so the list shows nothing selected
            // when it is displayed again.
            if (ResetSelectedItem && propertyName == nameof(IsVisible) && !IsVisible)
            {
                // Setting SelectedItem raises its own property change, but that name fails the
                // IsVisible test, so this does not loop.
                SelectedItem = null;
            }
        }
    }
}
