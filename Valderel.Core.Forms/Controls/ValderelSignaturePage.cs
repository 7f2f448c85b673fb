/*
 * Page hosting a signature pad. Cancel navigates back. OK reads the pad's image, resizes it to 640
 * by 320 on white, passes the bytes to the caller's callback, then navigates back.
 */
using System;
using Valderel.Core.Forms.Extensions;
using Valderel.Core.Forms.Graphics;
using Valderel.Core.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Valderel.Core.Forms.Controls
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class ValderelSignaturePage : ContentPage
	{
		public ValderelSignaturePage(Action<byte[]> callback)
		{
			InitializeComponent ();

			this.CancelButton.Clicked += (s, e) => NavigationService.Instance.GoBack();
			this.OkButton.Clicked += (s, e) => OnOk(callback);
		}

		private void OnOk(Action<byte[]> callback)
		{
			using (var stream = this.SignaturePadView.GetImage())
			{
				if (stream == null)
				{
					// With no image to export, the page stays open and the callback is not called.
					return;
				}

				var data = new byte[stream.Length];
				stream.Read( data, 0, (int)stream.Length );
				var bytes = ImageService.Instance.ChangeSize(data, 640, 320, Color.White);
				callback(bytes);
			}

			NavigationService.Instance.GoBack();
		}
	}
}
