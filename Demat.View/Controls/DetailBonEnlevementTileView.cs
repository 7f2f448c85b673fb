/*
 * Sizes every tile to fit the DetailBonEnlevement with the most lots, adding a fixed step for each
 * lot beyond the first. The step is larger on narrow displays.
 */
using Demat.ViewModel.Objects;
using Valderel.Core.Forms.Controls;
using Xamarin.Forms;

namespace Demat.View.Controls
{
    public class DetailBonEnlevementTileView : DematTileView
    {
        protected override void SetTileHeight()
		{
			int maxLot = 0;
			// Every item is cast to DetailBonEnlevement, so ItemsSource must hold only that type.
			foreach (DetailBonEnlevement detail in ItemsSource)
			{
				if (detail.NombreLot > maxLot)
				{
					maxLot = detail.NombreLot;
				}
			}

            int iOSHeightPadding = Device.RuntimePlatform == Device.iOS ? 10 : 0;
            int multiplierToAdd = 15;
			int tileHeight = MinTileHeight + iOSHeightPadding;
            if (ElementExtensions.Device.Display.Width < 675)
            {
                tileHeight += System.Convert.ToInt32(MinTileHeight * 0.47);
                multiplierToAdd = 20;
            }


			if (maxLot > 1)
            {
				// Example: on a narrow non-iOS display with MinTileHeight 105 and maxLot 3, the
				// base is 105 + Convert.ToInt32(49.35) = 154. Adding 2 × 20 gives 194.
				this.TileHeight = tileHeight + (maxLot - 1) * multiplierToAdd;
			}
			else
			{
				this.TileHeight = tileHeight;
			}

			
		}
    }
}
