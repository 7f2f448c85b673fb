/*
 * A caption label styled by platform. On iOS it is centred, and on Android it is indented 57
 * units. Both get a 5-unit bottom margin, and other platforms keep the defaults.
 */
using Valderel.Core.Forms.Controls;
using Xamarin.Forms;

namespace Demat.View.Controls
{
	public class DematSearchBarCaption : Label
	{
		public DematSearchBarCaption()
        {
			switch (Device.RuntimePlatform)
			{
				case Device.iOS:
					HorizontalTextAlignment = TextAlignment.Center;

                    Margin = new Thickness(0, 0, 0, 5);
                    break;
                case Device.Android:
                    Margin = new Thickness(57, 0, 0, 5);
                    break;
            }
        }
	}
}
