/*
 * Button subclass whose constructor presets a fixed background color, black text, no border or
 * rounding, and start alignment on both axes.
 */
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
	public class ValderelColorButton: ValderelButton
	{
		public ValderelColorButton()
		{
			this.BackgroundColor = Color.FromHex ("#FFDBDBDB");
			this.TextColor = Color.Black;
			this.BorderRadius = 0;
			this.BorderWidth = 0;
			this.HorizontalOptions=LayoutOptions.Start;
			this.VerticalOptions=LayoutOptions.Start;
		}
	}
}
