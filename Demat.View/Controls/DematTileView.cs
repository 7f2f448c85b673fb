/*
 * A gap-free tile grid that mirrors its selection onto the items. On each selection change, it
 * clears EstSelectionne on the previous item, sets it on the new one, and remembers the new one.
 * Tile height is recomputed whenever ItemsSource is set to a non-null value, and subclasses can
 * override that calculation.
 */
using Demat.ViewModel.Objects;
using Valderel.Core.Forms.Controls;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Demat.View.Controls
{
    public class DematTileView : ValderelTileView
    {
        /// <summary>
        /// Holds the item whose flag must be cleared on the next change. It is remembered even when
        /// it does not implement IElementSelectionnable.
        /// </summary>
        private object LastSelectedItem { get; set; }

        public DematTileView()
        {
            ItemSelected += OnItemSelectedChanged;

            RowSpacing = 0;
            ColumnSpacing = 0;

            MinTileWidth = 375;
            MinTileHeight = 105;
        }

        private void OnItemSelectedChanged(object sender, EventArgs e)
        {
            if (LastSelectedItem != null)
            {
                var interfaceSelection = LastSelectedItem as IElementSelectionnable;
                if(interfaceSelection != null)
                {
                    interfaceSelection.EstSelectionne = false;
                }
            }

            if (SelectedItem != null)
            {
                var currentInterfaceSelection = SelectedItem as IElementSelectionnable;
                if (currentInterfaceSelection != null)
                {
                    currentInterfaceSelection.EstSelectionne = true;
                }
            }

            LastSelectedItem = SelectedItem;
        }

		protected override void  OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
			base.OnPropertyChanged(propertyName);

			if (propertyName == "ItemsSource" && ItemsSource != null)
			{
                SetTileHeight();
			}
		}

        protected virtual void SetTileHeight()
        {
            int iOSHeightPadding = Device.RuntimePlatform == Device.iOS ? 5 : 0;
            int tileHeight = MinTileHeight + iOSHeightPadding;
            if (Application.Current.MainPage != null && Application.Current.MainPage.Width < 675)
            {
                // Example: with MinTileHeight 105 on iOS and a page narrower than 675, the height
                // is 105 + 5 + Convert.ToInt32(9.45), which is 105 + 5 + 9 = 119.
                tileHeight += Convert.ToInt32(MinTileHeight * 0.09);
            }
            TileHeight = tileHeight;
        }
    }
}
