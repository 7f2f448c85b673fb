/*
 * Shows one audit's detail page and, for questionnaires of type "LPF", adds a toolbar button that
 * opens a popup for capturing or managing a signature. The constructor hands the audit to the view
 * model and builds the toolbar. For "LPF" it also builds the popup, which has two modes: a
 * saved-signature image with cancel/delete/edit buttons, or a drawing pad with cancel/confirm
 * buttons. CheckSignature picks the mode from the audit's signature bytes; it runs when the page
 * appears and before each popup opening. Confirm turns the pad's PNG stream into bytes with
 * ReadFully and passes them to the view model. Delete asks the view model to remove the signature,
 * and both actions update the toolbar icon and close the popup.
 */
using System;
using Xamarin.Forms;
using Valderel.Core.Navigation;
using Demat.ViewModel.ViewModels.Audit;
using Demat.Business.BusinessService;
using Demat.Business.BusinessObject.Interface.Audit;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Services;
using SignaturePad.Forms;
using Demat.ViewModel;
using System.IO;
using Valderel.Core.Forms;


namespace Demat.View.Views.Audit
{
    public partial class AuditDetailPage : Controls.DematContentPage, IAuditDetailView
    
    {
        /// <summary>
        /// Kept after construction so OnAppearing and CheckSignature can read the questionnaire
        /// type and the current signature bytes.
        /// </summary>
        public IAudit Audit;
        /// <summary>
        /// Shows the saved signature; visible only in the "signature exists" mode.
        /// </summary>
        private Image img_if_exists;

        /// <summary>
        /// Row with cancel, delete and edit, shown beside the saved image. Like the row below it,
        /// it starts hidden until CheckSignature sets visibility.
        /// </summary>
        private StackLayout sl_toolbar_exist;
        /// <summary>
        /// Row with cancel and confirm, shown beside the signature pad.
        /// </summary>
        private StackLayout sl_toolbar_notexist;
        private SignaturePadView signatureView;
        /// <summary>
        /// Its icon switches between checked and unchecked to show whether the audit holds a
        /// non-empty signature.
        /// </summary>
        private ToolbarItem signatureToolbarItem;

        public AuditDetailPage(IAudit audit)
        {
            InitializeComponent();

            // Hidden by default; only the "LPF" branch below makes it visible.
            this.stack_result_audit.IsVisible = false;

            // The audit reaches the view model only when the binding context is an
            // AuditDetailViewModel; otherwise only the page field holds it.
            if (BindingContext is AuditDetailViewModel viewModel)
            {
                viewModel.Audit = audit;
            }


            this.Audit = audit;

            //Toolbar items
            this.ToolbarItems.Clear();
            var toolbarItemHome = new ToolbarItem { Icon = "home.png", Order = ToolbarItemOrder.Primary, Priority = 1 };
            var nom = BusinessServices.SettingsService.Identifiant;
            // Names longer than 8 characters are cut and get a dot, e.g. "ABCDEFGHIJ" becomes
            // "ABCDEFGH."; names of 8 or fewer characters stay unchanged.
            string nomAbrege = nom.Length > 8 ? nom.Substring(0, 8) + "." : nom;
            var toolbarItemUser = new ToolbarItem { Text = nomAbrege, Order = ToolbarItemOrder.Primary, Priority = 0 };
            this.ToolbarItems.Add(toolbarItemUser);
            if (BindingContext is AuditDetailViewModel viewModelHome) toolbarItemHome.Command = viewModelHome.AccueilCommand;
            this.ToolbarItems.Add(toolbarItemHome);


            // Created for every audit but added to the toolbar only in the "LPF" branch.
            this.signatureToolbarItem = new ToolbarItem { Icon = "signature_white.png", Order = ToolbarItemOrder.Primary, Priority = 1 };
            this.img_if_exists = new Image
            {
                IsVisible = false
            };
            var mainStack = new StackLayout
            {
                Margin = new Thickness(20, 20, 20, 20),
                Padding = new Thickness(14, 14, 14, 14),
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 300,
                VerticalOptions = LayoutOptions.Center

            };

            this.signatureView = new SignaturePadView
            {
                StrokeWidth = 3,
                StrokeColor = Color.Black,
                HeightRequest = 300,
                BackgroundColor = Color.White,
                CaptionText = "",
                CaptionTextColor = (Color)((ValderelApplication)ValderelApplication.Current).Resources["DematPink"],
                PromptTextColor = (Color)((ValderelApplication)ValderelApplication.Current).Resources["DematPink"],
            };


            this.sl_toolbar_exist = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Center
            };

            this.sl_toolbar_notexist = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Center
            };

            // All signature UI and handlers are wired only for this questionnaire type; other
            // audits get no signature button.
            if (audit.Questionnaire.TypeQuestionnaire == "LPF")
            {
                this.stack_result_audit.IsVisible = true;

                if (audit.Signature != null && audit.Signature.Length > 0)
                {
                    // Sets the initial icon; CheckSignature later keeps it in step with the audit.
                    this.signatureToolbarItem.Icon = "signature_white_checked.png";
                }
                this.ToolbarItems.Add(signatureToolbarItem);

                // One popup instance is built here and pushed again on every tap of the signature
                // button.
                var popup_signature = new PopupView();

                mainStack.Children.Add(new Label
                {
                    Text = "Ajout d'une signature éleveur",
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = 17
                });

                // The stream factory reads audit.Signature when the image asks for its data, not
                // at this line.
                img_if_exists.Source = ImageSource.FromStream(() => new MemoryStream(audit.Signature));

                var btn_delete = new Controls.DematButton()
                {
                    Text = "Supprimer",
                    TextColor = Color.White,
                    BackgroundColor = Color.FromHex("#bf3737"),
                    CornerRadius = 4,
                    BorderWidth = 1,
                    BorderColor = Color.FromHex("#bf3737"),
                    Padding = new Thickness(5, 0, 5, 0)
                };

                var btn_edit = new Controls.DematButton()
                {
                    Text = "Modifier",
                    TextColor = Color.White,
                    BackgroundColor = Color.FromHex("#e3bb44"),
                    CornerRadius = 4,
                    Padding = new Thickness(5, 0, 5, 0)
                };

                var btn_confirmer = new Controls.DematButton()
                {
                    Text = "Confirmer",
                    TextColor = Color.White,
                    BackgroundColor = (Color)((ValderelApplication)ValderelApplication.Current).Resources["DematGreen"],
                    CornerRadius = 4
                };

                var btn_cancel = new Controls.DematButton()
                {
                    Text = "Annuler",
                    TextColor = Color.DarkGray,
                    BackgroundColor = Color.White,
                    CornerRadius = 4,
                    BorderWidth = 1,
                    BorderColor = Color.DarkGray,
                    Padding = new Thickness(5, 0, 5, 0)
                };

                // A second cancel button is needed because a view can belong to only one layout;
                // this one goes in the pad row.
                var btn_cancel1 = new Controls.DematButton()
                {
                    Text = "Annuler",
                    TextColor = Color.DarkGray,
                    BackgroundColor = Color.White,
                    CornerRadius = 4,
                    BorderWidth = 1,
                    BorderColor = Color.DarkGray
                };

                this.sl_toolbar_exist.Children.Add(btn_cancel);
                this.sl_toolbar_exist.Children.Add(btn_delete);
                this.sl_toolbar_exist.Children.Add(btn_edit);

                // Child order is label, saved image, its button row, pad, pad button row;
                // visibility decides which pair the user sees.
                mainStack.Children.Add(img_if_exists);
                mainStack.Children.Add(this.sl_toolbar_exist);

                this.sl_toolbar_notexist.Children.Add(btn_cancel1);
                this.sl_toolbar_notexist.Children.Add(btn_confirmer);

                mainStack.Children.Add(this.signatureView);
                mainStack.Children.Add(this.sl_toolbar_notexist);

                // Closes the popup without changing the signature.
                btn_cancel.Clicked += async (sender, args) =>
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                };

                btn_cancel1.Clicked += async (sender, args) =>
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                };

                btn_confirmer.Clicked += async (sender, e) =>
                {
                    try
                    {
                        // If no stream comes back, nothing is saved and the icon stays as it was,
                        // but the popup still closes.
                        var param = await this.signatureView.GetImageStreamAsync(SignatureImageFormat.Png);
                        if (param != null)
                        {
                            // ReadFully returns null if reading fails, and that null is passed to
                            // the view model unchanged.
                            var bytes = ReadFully(param);

                            if (this.BindingContext is AuditDetailViewModel audit_viewModel)
                            {
                                await audit_viewModel.SetSignatureToCurrentAuditAsync(bytes);
                            }
                            // Set whether or not the binding context was the view model.
                            this.signatureToolbarItem.Icon = "signature_white_checked.png";
                        }
                    }
                    catch (Exception err)
                    {
                    }
                    // Runs after success and after any caught exception, so the popup always
                    // closes after confirm.
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                };

                btn_delete.Clicked += async (sender, e) =>
                {
                    if (this.BindingContext is AuditDetailViewModel delete_viewModel)
                    {
                        // The icon is reset and the popup closed even when the binding context is
                        // not the view model.
                        await delete_viewModel.DeleteSignatureToCurrentAuditAsync();
                    }
                    this.signatureToolbarItem.Icon = "signature_white.png";
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                };

                // Switches the open popup to pad mode without saving anything; the change is kept
                // only through confirm.
                btn_edit.Clicked += async (sender, args) =>
                {
                    img_if_exists.IsVisible = false;
                    sl_toolbar_exist.IsVisible = false;
                    signatureView.IsVisible = true;
                    sl_toolbar_notexist.IsVisible = true;
                };

                popup_signature.Content = mainStack;

                this.signatureToolbarItem.Clicked += async (v, o) =>
                {
                    try
                    {
                        // Resets the mode before each opening, so a popup left in pad mode by edit
                        // then cancel shows the saved image again next time. Exceptions from this
                        // call or from the push are swallowed.
                        CheckSignature();
                        await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup_signature);

                    }
                    catch
                    {

                    }
                };
            }
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();


            // Refreshes popup mode and icon whenever the page comes back into view.
            if (this.Audit.Questionnaire.TypeQuestionnaire == "LPF")
            {
                this.CheckSignature();                
            }

            if (this.BindingContext is AuditDetailViewModel viewModel)
            {
                try
                {                    
                    // The synchronisation check is queued onto the main thread; the surrounding
                    // try covers only the queuing, not the awaited CheckSynchro call.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await viewModel.CheckSynchro();
                    });
                }
                catch (Exception e)
                {

                }
            }
        }

        /// <summary>
        /// Back is routed to the view model's home command.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (this.BindingContext is AuditDetailViewModel viewModel) viewModel.AccueilCommand.Execute(this);
            // Returning true stops the platform's own back navigation.
            return true;
        }

        /// <summary>
        /// Chooses popup mode from the audit: image mode only when the signature is non-null and
        /// non-empty. An empty array gives already_signed true and signed false, so it falls to pad
        /// mode.
        /// </summary>
        private void CheckSignature()
        {
            var already_signed = this.Audit.Signature != null;
            // The null-conditional yields null for a missing signature, and null > 0 is false.
            var signed = this.Audit.Signature?.Length > 0;

            if (already_signed && signed)
            {
                this.img_if_exists.IsVisible = true;
                this.sl_toolbar_exist.IsVisible = true;
                this.signatureView.IsVisible = false;
                this.sl_toolbar_notexist.IsVisible = false;

                this.signatureToolbarItem.Icon = "signature_white_checked.png";
            }
            else
            {
                this.img_if_exists.IsVisible = false;
                this.sl_toolbar_exist.IsVisible = false;
                this.signatureView.IsVisible = true;
                this.sl_toolbar_notexist.IsVisible = true;

                this.signatureToolbarItem.Icon = "signature_white.png";
            }
        }

        /// <summary>
        /// Copies the stream from its current position in 16 KB chunks until Read returns 0. For
        /// example, a 40,000-byte stream is read as 16,384 + 16,384 + 7,232 bytes. Returns null if
        /// any read throws.
        /// </summary>
        private static byte[] ReadFully(Stream input)
        {
            try
            {
                var buffer = new byte[16 * 1024];
                using (var ms = new MemoryStream())
                {
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        ms.Write(buffer, 0, read);
                    }
                    return ms.ToArray();
                }
            }
            catch (Exception e)
            {

            }
            return null;
        }

    }
}
