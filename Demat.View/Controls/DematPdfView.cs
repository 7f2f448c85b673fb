/*
 * Shows a 25-high PDF icon that, when tapped, opens the document named by Lien in the device
 * browser through an external viewer address built on the server's get_pdf.php URL. An empty or
 * null Lien shows a message instead.
 */
using System;
using Demat.Business.WebService;
using Demat.View.Properties;
using Valderel.Core.Navigation;
using Xamarin.Forms;

namespace Demat.View.Controls
{
	public class DematPdfView : Image
	{
		public static readonly BindableProperty LienProperty = BindableProperty.Create(
			propertyName: nameof(Lien),
			returnType: typeof(string),
			declaringType: typeof(DematPdfView),
			defaultValue: null,
			BindingMode.OneWay);

		public DematPdfView()
		{
			Source = "pdf_icon.png";
			HeightRequest = 25;
			GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(OnImageTapped) });
		}

		public string Lien
		{
			get { return (string)GetValue(LienProperty); }
			set { SetValue(LienProperty, value); }
		}

		/// <summary>
		/// Set for the duration of a tap, so a second tap arriving meanwhile returns at once
		/// instead of stacking another message or launch.
		/// </summary>
		private bool InOnItemTapped { get; set; }

		private async void OnImageTapped()
		{
			if (InOnItemTapped)
				return;

			try
			{
				InOnItemTapped = true;

				if (string.IsNullOrEmpty(Lien))
				{
					await MessageService.Instance.DisplayMessageAsync(AppResources.AucunLienEtape);
					return;
				}

				Device.OpenUri(new Uri("https://drive.google.com/viewerng/viewer?url=" + WebServiceBaseResource.UrlServeur + "get_pdf.php?lien=" + Lien + "&pid=explorer&efh=false"));
			}
			finally
			{
				// Cleared in finally, so the guard is released even when Lien is empty or the
				// message call throws.
				InOnItemTapped = false;
			}
		}
	}
}
