/*
 * Builds a modal transport page for a pickup slip, plus a signature popup that is assembled in
 * code once per page. The constructors pass the loading site, the slip and the next-page flag to
 * the bound TransportViewModel. InitView then builds the popup and wires btn_sign, declared in the
 * page markup, to open it. Inside the popup, four shared fields switch between two modes: the
 * stored signature image with Cancel/Delete/Modify buttons, or a drawing pad with Cancel/Confirm
 * buttons. Confirmed strokes are exported as PNG, copied into a byte array by ReadFully and handed
 * to the view model.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Interface;
using Demat.View.Controls;
using Demat.ViewModel;
using Demat.ViewModel.ViewModels.Eleveur;
using Valderel.Core.Forms;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;
using Demat.View.Converters;
using Demat.View.Effects;
using Demat.View.Views.Audit;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using SignaturePad.Forms;

namespace Demat.View.Views.Eleveur
{
    [Navigation(NavigationType.Modal)]
    public partial class TransportPage : DematEleveurContentPage, ITransportView, IView
    {
        /// <summary>
        /// Slip whose SignatureDestinataire bytes decide which popup mode is shown and feed the
        /// image source.
        /// </summary>
        private IBonEnlevement bonEnlevement;
		/// <summary>
		/// Guards InitView so the popup is built and btn_sign gets its Clicked handler only once,
		/// even though both constructors call it.
		/// </summary>
		bool isViewInitialized = false;

		/// <summary>
		/// These four controls are created in InitView and then shown or hidden together by every
		/// button handler, so each handler sets all four to keep the popup in one consistent mode.
		/// </summary>
		Image img_if_exists;
		StackLayout sl_toolbar_exist;
		StackLayout sl_toolbar_notexist;
		SignaturePadView signatureView;

		/// <summary>
		/// Chains to the three-argument constructor with isNextPage false; its own InitView call
		/// returns at once because the flag is already set.
		/// </summary>
		public TransportPage(ISiteChargement site, IBonEnlevement bon) : this(site, bon, false)
        {
            this.bonEnlevement = bon;
			InitView();
        }

        public TransportPage(ISiteChargement site, IBonEnlevement bon, bool isNextPage)
        {
            this.bonEnlevement = bon;
            // InitializeComponent must run before InitView, because InitView subscribes to
            // btn_sign, which only exists after the markup is loaded.
            InitializeComponent();
            InitView();
            // When BindingContext is not a TransportViewModel, the cast yields null and the site,
            // slip and flag are not passed on.
            var viewModel = BindingContext as TransportViewModel;
            if (viewModel != null)
            {
                viewModel.SiteChargement = site;
                viewModel.BonEnlevement = bon;
                viewModel.IsNextPage = isNextPage;
            }
        }

		void InitView() {
			if (!isViewInitialized)
            {
                StackLayout sl = new StackLayout
                {
                    Margin = new Thickness(20),
                    Padding = new Thickness(14),
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = 300,
                    VerticalOptions = LayoutOptions.Center
                };

                // Stays hidden by default, so an absent signature leaves room for the drawing pad.
                img_if_exists = new Image
                {
                    IsVisible = false,//pas de signature = cache pas le signatureView
                };

                signatureView = new SignaturePadView
                {
                    StrokeWidth = 3,
                    StrokeColor = Color.Black,
                    HeightRequest = 300,
                    BackgroundColor = Color.White,
                    CaptionText = "",//on met pas le logo v
                    CaptionTextColor = (Color)Application.Current.Resources["DematPink"],
                    PromptTextColor = (Color)Application.Current.Resources["DematPink"]
            };
                sl_toolbar_exist = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    IsVisible = false,
                    HorizontalOptions = LayoutOptions.Center,
                    
                };
                
                sl_toolbar_notexist = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    IsVisible = false,
                    HorizontalOptions = LayoutOptions.Center
                };

                // One popup instance is built here and pushed again on every btn_sign click, so
                // its controls keep their state between openings.
                var popup_signature = new Demat.View.Views.Audit.PopupView();

                sl.Children.Add(new Label
                {
                    Text = "Ajout d'une signature éleveur",
                    FontAttributes = FontAttributes.Bold,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = 17
                });

                // The lambda runs when the image asks for its stream, so it reads
                // SignatureDestinataire at load time rather than now.
                img_if_exists.Source = ImageSource.FromStream(() => { return new System.IO.MemoryStream(bonEnlevement.SignatureDestinataire); });

                var suppr = new DematButton
                {
                    Text = "Supprimer",
                    TextColor = Color.White,
                    BackgroundColor = Color.FromHex("#bf3737"),
                    CornerRadius = 4,
                    BorderWidth = 1,
                    BorderColor = Color.FromHex("#bf3737"),
                    Padding = new Thickness(5,0,5,0)
                };
                    // Removes the signature through the view model and closes the popup, then
                    // leaves the layout in drawing mode. The btn_sign handler resets all four
                    // controls on the next open, so this layout lasts only until then.
                    suppr.Clicked += async (sender, e) =>
                {
                    var viewModel = BindingContext as TransportViewModel;
                    if (viewModel != null)
                    {
                        viewModel.DeleteSignatureToCurrentBonEnlevement();                        
                    }
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);

                    img_if_exists.IsVisible = false;
                    sl_toolbar_exist.IsVisible = false;
                    signatureView.IsVisible = true;
                    sl_toolbar_notexist.IsVisible = true;
                };
                
                var modif = new DematButton
                {
                    Text = "Modifier",
                    TextColor = Color.White,
                    BackgroundColor = Color.FromHex("#e3bb44"),
                    CornerRadius = 4,                    
                    Padding = new Thickness(5, 0, 5, 0)
                };
                // Only switches to drawing mode inside the open popup; the stored signature is
                // untouched until Confirm sends a new one.
                modif.Clicked += (sender, args) =>
                {
                    img_if_exists.IsVisible = false;
                    sl_toolbar_exist.IsVisible = false;
                    signatureView.IsVisible = true;
                    sl_toolbar_notexist.IsVisible = true;
                };
                
                var cancel = new DematButton
                {
                    Text = "Annuler",
                    TextColor = Color.DarkGray,
                    BackgroundColor = Color.White,
                    CornerRadius = 4,
                    BorderWidth = 1,
                    BorderColor = Color.DarkGray,
                    Padding = new Thickness(5, 0, 5, 0)
                };
                // Closes the popup and changes no visibility, so the mode shown at close is reset
                // by the next btn_sign click.
                cancel.Clicked += async (sender, e) =>
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                };
                
                sl_toolbar_exist.Children.Add(cancel);
                sl_toolbar_exist.Children.Add(suppr);
                sl_toolbar_exist.Children.Add(modif);

                sl.Children.Add(img_if_exists);
                // Defaults to image mode; the check below then chooses between the image and the
                // drawing toolbar from whether the slip already holds signature bytes.
                sl_toolbar_exist.IsVisible = true;
                signatureView.IsVisible = false;
                sl.Children.Add(sl_toolbar_exist);



                if (bonEnlevement.SignatureDestinataire != null)
                {
                    img_if_exists.IsVisible = true;
                    sl_toolbar_notexist.IsVisible = false;
                }
                else
                {
                    img_if_exists.IsVisible = false;
                    sl_toolbar_notexist.IsVisible = true;
                }

                var confirmMeasure = new DematButton
                {
                    Text = "Confirmer",
                    TextColor = Color.White,
                    BackgroundColor = (Color)Application.Current.Resources["DematGreen"],
                    CornerRadius = 4
                };

                var cancelMeasure = new DematButton
                {
                    Text = "Annuler",
                    TextColor = Color.DarkGray,
                    BackgroundColor = Color.White,
                    CornerRadius = 4,
                    BorderWidth = 1,
                    BorderColor = Color.DarkGray
                };
                
                sl_toolbar_notexist.Children.Add(cancelMeasure);
                sl_toolbar_notexist.Children.Add(confirmMeasure);

                // Closes the popup and hides all four controls; the next open restores one mode
                // from the slip's data.
                cancelMeasure.Clicked += async (sender, args) =>
                {
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    img_if_exists.IsVisible = false;
                    sl_toolbar_exist.IsVisible = false;
                    signatureView.IsVisible = false;
                    sl_toolbar_notexist.IsVisible = false;
                };

                confirmMeasure.Clicked += async (sender, args) =>
                {                    
                    try
                    {
                        // Any exception from capturing, copying or storing is swallowed. In that
                        // case the popup still closes and the layout still switches to image mode
                        // below.
                        var img = await signatureView.GetImageStreamAsync(SignatureImageFormat.Png);
                        if (img != null)
                        {
                            // ReadFully returns null if reading fails, and that null is passed to
                            // the view model as is.
                            var data = ReadFully(img);
                            var viewModel = BindingContext as TransportViewModel;
                            if (viewModel != null)
                            {
                                viewModel.SetSignatureToCurrentAudit(data);                                
                            }
                        }                        
                    }
                    catch (Exception)
                    {
                 
                    }
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
                    img_if_exists.IsVisible = true;
                    sl_toolbar_exist.IsVisible = true;
                    signatureView.IsVisible = false;
                    sl_toolbar_notexist.IsVisible = false;

                };
                
                sl.Children.Add(signatureView);
                sl.Children.Add(sl_toolbar_notexist);

                popup_signature.Content = sl;


                // On each tap, the handler pushes the popup and then picks the mode from the slip.
                // With signature bytes present it shows the image and the exist toolbar; with null
                // it shows the pad and the Confirm toolbar. A failing push is swallowed, and the
                // visibility settings are skipped.
                btn_sign.Clicked += async (s, e) =>
                {
                    //peut deja existé : gerer sa suppression
                    CheckSignature();

                    try
                    {
                        await PopupNavigation.Instance.PushAsync(popup_signature, true);

                        //cache si existe
                        if (bonEnlevement.SignatureDestinataire != null) {
                            img_if_exists.IsVisible = true;
                            sl_toolbar_exist.IsVisible = true;
                            signatureView.IsVisible = false;
                            sl_toolbar_notexist.IsVisible = false;
                        } else {
                            img_if_exists.IsVisible = false;
                            sl_toolbar_exist.IsVisible = false;
                            signatureView.IsVisible = true;
                            sl_toolbar_notexist.IsVisible = true;
                        }
                    }
                    catch (Exception) {}


                };

                isViewInitialized = true;
			}
		}

        /// <summary>
        /// Reads the signature length only when the bytes are non-null.
        /// </summary>
        void CheckSignature() {
            if(bonEnlevement.SignatureDestinataire !=null){
            var nb = bonEnlevement.SignatureDestinataire.Length;
		}
        }

        /// <summary>
        /// Copies a stream to its end into a new byte array. For example, a 40,000-byte PNG is read
        /// as 16,384, 16,384 and 7,232 bytes, then a read of 0 ends the loop, and ToArray returns
        /// all 40,000 bytes.
        /// </summary>
        private static byte[] ReadFully(System.IO.Stream input)
        {
            try
            {
                byte[] buffer = new byte[16 * 1024];
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    int read;
                    // Loops until Read returns 0, because a single Read may return fewer bytes
                    // than the buffer holds before the end.
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        ms.Write(buffer, 0, read);
                    }
                    return ms.ToArray();
                }
            }
            catch (Exception)
            {

            }
            // Reached only when reading or copying throws, so callers get null instead of a
            // partial array.
            return null;

        }

        /// <summary>
        /// Satisfies IView explicitly by forwarding to the base page's EndEditAsync and returning
        /// its task unchanged.
        /// </summary>
        Task IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }                  
    }

}
