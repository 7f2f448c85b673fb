/*
 * Borderless button on a transparent background whose requested width follows its Image. Each time
 * the Image property changes, WidthRequest becomes 50 if an image is set and 0 if not.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
	public class ValderelTransparentButton: ValderelButton
	{
	    public bool IsRound { get; set; } = true;

		public ValderelTransparentButton()
		{
			BackgroundColor = Color.Transparent;
			BorderWidth = 0;
		}

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == ImageProperty.PropertyName)
            {
                WidthRequest = Image != null ? 50 : 0;
            }
        }
	}
}
