/*
 * Code-behind for a page that captures, shows, replaces and deletes two signatures on an audit,
 * each slot having its own signature pad, image and toolbar. The constructor hands the audit to
 * the view model taken from BindingContext, builds the toolbar buttons in code and loads any
 * stored signature bytes into the images. Validate handlers turn the pad drawing into PNG bytes
 * through ReadFully, then either store them on the audit through the view model or run
 * NextCommand. They then swap the pad for the image by setting the view model's visibility flags.
 * Cancel handlers swap back, some after deleting the stored signature.
 */
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.View.Controls;
using Demat.View.Extensions;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Audit;
using SignaturePad.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Demat.View.Views.Audit
{
    public partial class FeuilleEngagementPage : DematContentPage, IFeuilleEngagementView, Valderel.Core.Navigation.IView
    {
        public FeuilleEngagementPage(IAudit audit)
        {
            InitializeComponent();
            
            // The view model is read after InitializeComponent; if the context is not a
            // FeuilleEngagementViewModel, the page gets no toolbar buttons and no stored
            // signatures are shown.
            var vm = BindingContext as FeuilleEngagementViewModel;
           
            if(vm != null)
            {
                vm.Audit = audit;

                // Each toolbar gets its own pair of buttons, because one view cannot sit in two
                // layouts.
                DematButton btnSupprimerSignature = new DematButton { Text = "Supprimer", TextColor = Color.White, BackgroundColor = Color.FromHex("#bf3737"), CornerRadius = 4, BorderWidth = 1, BorderColor = Color.FromHex("#bf3737"), Padding = new Thickness(5, 0, 5, 0) };
                DematButton btnSupprimerSignature2 = new DematButton { Text = "Supprimer", TextColor = Color.White, BackgroundColor = Color.FromHex("#bf3737"), CornerRadius = 4, BorderWidth = 1, BorderColor = Color.FromHex("#bf3737"), Padding = new Thickness(5, 0, 5, 0) };
                DematButton btnModiferSignature = new DematButton { Text = "Modifier", TextColor = Color.White, BackgroundColor = Color.FromHex("#e3bb44"), CornerRadius = 4, Padding = new Thickness(5, 0, 5, 0) };
                DematButton btnModiferSignature2 = new DematButton { Text = "Modifier", TextColor = Color.White, BackgroundColor = Color.FromHex("#e3bb44"), CornerRadius = 4, Padding = new Thickness(5, 0, 5, 0) };
                
                btnModiferSignature.Clicked += ModifierSignatureClicked;
                btnModiferSignature2.Clicked += ModifierSignature2Clicked;
                btnSupprimerSignature.Clicked += SupprimerSignatureClicked;
                btnSupprimerSignature2.Clicked += SupprimerSignature2Clicked;

                // Children are added in order, so Supprimer comes before Modifier in each toolbar.
                sl_toolbar_exist.Children.Add(btnSupprimerSignature);
                sl_toolbar_exist.Children.Add(btnModiferSignature);

                sl_toolbar_exist2.Children.Add(btnSupprimerSignature2);
                sl_toolbar_exist2.Children.Add(btnModiferSignature2);


                // A stored signature is shown only when its byte array is non-null and non-empty;
                // otherwise the image keeps its XAML source.
                if (audit.Signature1 != null)
                {
                    if (audit.Signature1.Length > 0)
                    {
                        // FromStream takes a factory, so each load gets a fresh MemoryStream over
                        // the same bytes instead of a stream already read to its end.
                        ImgSignature.Source = ImageSource.FromStream(() => new MemoryStream(audit.Signature1));
                       
                    }
                }
                if (audit.Signature2 != null)
                {
                    if (audit.Signature2.Length > 0)
                    {
                        ImgSignature2.Source = ImageSource.FromStream(() => new MemoryStream(audit.Signature2));

                    }
                }
            }
        }

        /// <summary>
        /// Clears the first image and the four signature properties on the view model and closes
        /// the popup. Then it points the image at whatever GetSignature returns after that.
        /// </summary>
        private async void ModifierSignatureClicked(object sender, EventArgs e)
        {
            var viewModel = BindingContext as FeuilleEngagementViewModel;
            if (viewModel != null)
            {
                ImgSignature.Source = "";
                viewModel.ClientSignature = null;
                viewModel.DemandeSignature = null;
                viewModel.FaitSignature = null;
                viewModel.FaitAccordSignature = null;
                await NavigationExtension.PopupNavigation.PopAsync();
                ImgSignature.Source = ImageSource.FromStream(() => viewModel.GetSignature());
            }
        }
        /// <summary>
        /// Same steps as ModifierSignatureClicked, but the reloaded result goes into the second
        /// image.
        /// </summary>
        private async void ModifierSignature2Clicked(object sender, EventArgs e)
        {
            var viewModel = BindingContext as FeuilleEngagementViewModel;
            if (viewModel != null)
            {
                ImgSignature2.Source = "";
                viewModel.ClientSignature = null;
                viewModel.DemandeSignature = null;
                viewModel.FaitSignature = null;
                viewModel.FaitAccordSignature = null;
                await NavigationExtension.PopupNavigation.PopAsync();
                ImgSignature2.Source = ImageSource.FromStream(() => viewModel.GetSignature());
            }
        }
        /// <summary>
        /// The "Supprimer" handler for the first signature. It asks for confirmation, then clears
        /// the image and the signature stored on the audit.
        /// </summary>
        private async void SupprimerSignatureClicked(object sender, EventArgs e)
        {
            var viewModel = BindingContext as FeuilleEngagementViewModel;
            if (viewModel != null)
            {
                // Only an OK answer deletes; Cancel leaves both the image and the stored signature
                // unchanged.
                bool canDelete = await Valderel.Core.Navigation.MessageService.Instance.AskQuestionAsync(Valderel.Core.Navigation.QuestionType.OKCancel, "Êtes-vous sûr de vouloir supprimer la signature de l'auditeur ?", "Validation") == Valderel.Core.Navigation.QuestionResult.OK;
                if (canDelete)
                {
                    ImgSignature.Source = "";
                    await viewModel.DeleteSignatureCurrentAuditAsync();
                }
            }
        }
        /// <summary>
        /// Same confirmation as the first slot, but it clears the second image and calls the
        /// Auditeur deletion on the view model.
        /// </summary>
        private async void SupprimerSignature2Clicked(object sender, EventArgs e)
        {
            var viewModel = BindingContext as FeuilleEngagementViewModel;
            if (viewModel != null)
            {
                bool canDelete = await Valderel.Core.Navigation.MessageService.Instance.AskQuestionAsync(Valderel.Core.Navigation.QuestionType.OKCancel, "Êtes-vous sûr de vouloir supprimer la signature de l'auditeur ?", "Validation") == Valderel.Core.Navigation.QuestionResult.OK;
                if (canDelete)
                {
                    ImgSignature2.Source = "";
                    await viewModel.DeleteSignatureAuditeurCurrentAuditAsync();
                }
            }
        }

        /// <summary>
        /// Accepts the first pad only when it holds more than 11 points, so at least 12. With 11 or
        /// fewer, or if anything throws, it shows the validation message and keeps the popup open.
        /// </summary>
        private async void ValiderSignature_Clicked(object sender, EventArgs e)
        {
            try
            {
                IReadOnlyList<SignaturePoint> lst = null;
                lst = mySignaturePad.Points.ToList();
                if (lst.Count > 11)
                {
                    var viewModel = BindingContext as FeuilleEngagementViewModel;
                    if (viewModel != null)
                    {

                        var sourceStream = await mySignaturePad.GetImageStreamAsync(SignatureImageFormat.Png);
                        // The PNG bytes go to ClientSignature, and the image then reads them back
                        // through GetSignature before the popup is closed.
                        viewModel.ClientSignature = ReadFully(sourceStream);
                        ImgSignature.Source = ImageSource.FromStream(() => viewModel.GetSignature());
                        await NavigationExtension.PopupNavigation.PopAsync();
                    }
                }
                else
                {
                    await Valderel.Core.Navigation.MessageService.Instance.DisplayMessageAsync("La signature doit contenir plus de 10 mots", "Validation");
                }

            }
            catch (Exception ex)
            {
                await Valderel.Core.Navigation.MessageService.Instance.DisplayMessageAsync("La signature doit contenir plus de 10 mots", "Validation");
            }

        }
        /// <summary>
        /// Mirrors ValiderSignature_Clicked for the second pad and image, with the same 12-point
        /// minimum. It also writes to ClientSignature.
        /// </summary>
        private async void ValiderSignature2_Clicked(object sender, EventArgs e)
        {
            try
            {
                IReadOnlyList<SignaturePoint> lst = null;
                lst = mySignaturePad2.Points.ToList();
                if (lst.Count > 11)
                {
                    var viewModel = BindingContext as FeuilleEngagementViewModel;
                    if (viewModel != null)
                    {

                        var sourceStream = await mySignaturePad2.GetImageStreamAsync(SignatureImageFormat.Png);
                        viewModel.ClientSignature = ReadFully(sourceStream);
                        ImgSignature2.Source = ImageSource.FromStream(() => viewModel.GetSignature());
                        await NavigationExtension.PopupNavigation.PopAsync();
                    }
                }
                else
                {
                    await Valderel.Core.Navigation.MessageService.Instance.DisplayMessageAsync("La signature doit contenir plus de 10 mots", "Validation");
                }

            }
            catch (Exception ex)
            {
                await Valderel.Core.Navigation.MessageService.Instance.DisplayMessageAsync("La signature doit contenir plus de 10 mots", "Validation");
            }

        }

        /// <summary>
        /// Copies the stream into memory at most 16,384 bytes per Read until Read returns 0. For
        /// example, a 40,000-byte PNG needs at least three passes. A null input returns null
        /// instead of an empty array.
        /// </summary>
        private static byte[] ReadFully(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                if (input != null)
                {
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        ms.Write(buffer, 0, read);
                    }
                    return ms.ToArray();
                }
            }

            return null;
        }

		/// <summary>
		/// Only flips the second slot's flags back to the pad; the stored signature and the drawn
		/// points stay as they were.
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

		/// <summary>
		/// The first-slot counterpart of btn_Annuler, which only switches flags.
		/// </summary>
		async private void btn_Annuler_1(object sender, EventArgs e)
		{
			var context = BindingContext as FeuilleEngagementViewModel;
			if (context != null)
			{
				context.IsSignaturePadVisible = true;
				context.IsSignatureImageVisible = false;
			}
		}

		/// <summary>
		/// Deletes the second signature from the audit before showing the pad again. It then clears
		/// the drawn strokes and gives the image an empty stream, so nothing old stays visible.
		/// </summary>
		async private void btn_Annuler_2(object sender, EventArgs e)
		{
			var context = BindingContext as FeuilleEngagementViewModel;
			if (context != null)
			{
				await context.DeleteSignatureAuditeurCurrentAuditAsync();

				context.IsSignaturePad2Visible = true;
				context.IsSignatureImage2Visible = false;

				mySignaturePad2.Clear();
				ImgSignature2.Source = ImageSource.FromStream(() => { return new MemoryStream(); });
			}
		}

		/// <summary>
		/// The first-slot counterpart of btn_Annuler_2, using the non-Auditeur deletion.
		/// </summary>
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

		/// <summary>
		/// The pad is read before the view model is checked, so imagebyte is null only when the pad
		/// returns no stream.
		/// </summary>
		async private void btn_Valider_2(object sender, EventArgs e)
		{
			var signature = await mySignaturePad2.GetImageStreamAsync(SignatureImageFormat.Png);

			byte[] imagebyte = ReadFully(signature);

			var context = BindingContext as FeuilleEngagementViewModel;
			if (context != null)
			{
				// When the pad is showing, this tap stores the drawing. When the image is already
				// showing, it runs NextCommand with the page as its parameter instead.
				if (context.IsSignaturePad2Visible)
				{
					await context.SetSignatureAuditeurToCurrentAuditAsync(imagebyte);
				}
				else
				{
					context.NextCommand.Execute(this);
				}

				// The image is rebuilt from the same bytes in either branch.
				ImgSignature2.Source = ImageSource.FromStream(() => { return new MemoryStream(imagebyte); });
			}

			// The slot switches from pad to image only when bytes were read.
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

		/// <summary>
		/// The first-slot counterpart of btn_Valider_2, storing through
		/// SetSignatureToCurrentAuditAsync and using the non-2 visibility flags.
		/// </summary>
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
		/// The explicit IView implementation hands the call to the base page's EndEditAsync.
		/// </summary>
		async System.Threading.Tasks.Task Valderel.Core.Navigation.IView.EndEditAsync()
		{
			await base.EndEditAsync();
		}
    }
}
