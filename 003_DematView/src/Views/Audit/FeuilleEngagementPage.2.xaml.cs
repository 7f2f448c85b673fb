using System;
using System.IO;

using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using SignaturePad.Forms;

using Demat.ViewModel.ViewModels.Audit;
using Demat.View.Controls;
using Demat.ViewModel;

namespace Demat.View.Views.Audit
{
	public partial class FeuilleEngagementPage : DematContentPage, IFeuilleEngagementView, Valderel.Core.Navigation.IView
	{
		/// <summary>
		/// Shows the auditor pad again without deleting the stored signature or clearing the pad.
		/// </summary>
		async private void btn_Annuler(object sender, EventArgs e)
		{
			var context = BindingContext as FeuilleEngagementViewModel;
			if (context != null)
			{
				context.IsSignaturePad2Visible = true;
				context.IsSignatureImage2Visible = false;
			}
		}

		async private void btn_Annuler_1(object sender, EventArgs e)
		{
			var context = BindingContext as FeuilleEngagementViewModel;
			if (context != null)
			{
				context.IsSignaturePadVisible = true;
				context.IsSignatureImageVisible = false;
			}
		}

		async private void btn_Annuler_2(object sender, EventArgs e)
		{
			var context = BindingContext as FeuilleEngagementViewModel;
			if (context != null)
			{
				// The stored auditor signature is deleted before the view switches back to the
				// pad, so the pad never reappears while the signature is still saved.
				await context.DeleteSignatureAuditeurCurrentAuditAsync();

				context.IsSignaturePad2Visible = true;
				context.IsSignatureImage2Visible = false;

				mySignaturePad2.Clear();
				// The image gets an empty stream, so the old signature is not shown the next time
				// the image becomes visible.
				ImgSignature2.Source = ImageSource.FromStream(() => { return new MemoryStream(); });
			}
		}

		async private void btn_Annuler_3(object sender, EventArgs e)
		{
			var context = BindingContext as FeuilleEngagementViewModel;
			if (context != null)
			{
				await context.DeleteSignatureCurrentAuditAsync();

				context.IsSignaturePadVisible = true;
				context.IsSignatureImageVisible = false;

				mySignaturePad.Clear();
				ImgSignature.Source = ImageSource.FromStream(() => { return new MemoryStream(); });
			}
		}

		async private void btn_Valider_2(object sender, EventArgs e)
		{
			var signature = await mySignaturePad2.GetImageStreamAsync(SignatureImageFormat.Png);

			byte[] imagebyte = ReadFully(signature);

			var context = BindingContext as FeuilleEngagementViewModel;
			if (context != null)
			{
				// While the pad is showing, the drawing is stored on the audit; once the saved
				// image is showing, this button moves on to the next step.
				if (context.IsSignaturePad2Visible)
				{
					await context.SetSignatureAuditeurToCurrentAuditAsync(imagebyte);
				}
				else
				{
					context.NextCommand.Execute(this);
				}

				// The factory is called each time the image loads, so a new stream over the same
				// bytes is made every time.
				ImgSignature2.Source = ImageSource.FromStream(() => { return new MemoryStream(imagebyte); });
			}

			// Whenever the pad returned image bytes, switch to the saved image, even if no view
			// model is bound.
			if (imagebyte != null)
			{
				var context2 = BindingContext as FeuilleEngagementViewModel;
				if (context2 != null)
				{
					context2.IsSignaturePad2Visible = false;
					context2.IsSignatureImage2Visible = true;
				}
			}
		}

		async private void btn_Valider_3(object sender, EventArgs e)
		{
			var signature = await mySignaturePad.GetImageStreamAsync(SignatureImageFormat.Png);

			byte[] imagebyte = ReadFully(signature);

			var context = BindingContext as FeuilleEngagementViewModel;
			if (context != null)
			{
				if (context.IsSignaturePadVisible)
				{
					await context.SetSignatureToCurrentAuditAsync(imagebyte);
				}
				else
				{
					context.NextCommand.Execute(this);
				}

				ImgSignature.Source = ImageSource.FromStream(() => { return new MemoryStream(imagebyte); });
			}

			if (imagebyte != null)
			{
				var context2 = BindingContext as FeuilleEngagementViewModel;
				if (context2 != null)
				{
					context2.IsSignaturePadVisible = false;
					context2.IsSignatureImageVisible = true;
				}
			}
		}

		/// <summary>
		/// Explicit interface member that forwards to the base page's EndEditAsync.
		/// </summary>
		async System.Threading.Tasks.Task Valderel.Core.Navigation.IView.EndEditAsync()
		{
			await base.EndEditAsync();
		}
	}
}
