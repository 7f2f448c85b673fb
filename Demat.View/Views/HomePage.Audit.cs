// Membres de HomePage venus de l'application d'audit (solution nationale) : ServiceManager, UserDialogs, Module,
// TypeFormulaire, IExit, RechercherEleveurView... n'existent nulle part ; ce fichier reste hors de la compilation.
using System;
using System.Linq;
using Demat.Business.Domains;
using Demat.Business.Helpers;
using ModuleAudit = Demat.Business.Domains.Module;
using Demat.Business.Services;
using Valderel.Core.Forms;
using Valderel.Core.Forms.Controls;
using Xamarin.Forms;

namespace Demat.View.Views
{
    public partial class HomePage
    {
        protected override async void OnAppearing()
        {
            // The visit check runs only while the HomeViewModel's HomeVisite is false; the
            // BindingContext must be a HomeViewModel.
            if ((BindingContext as HomeViewModel).HomeVisite == false)
            {
                // HomeVisite becomes true only after the parameters load and any alert closes, so
                // a failure shows "Erreur" and the check runs again the next time the page
                // appears.
                try
                {

                    var message = string.Empty;
                    // The alert section depends on these parameters: it runs only when one has Id
                    // 31 and the text value "true", compared case-sensitively.
                    var parameters = await ServiceManager.Resolve<IClientService>().GetParameters();

                    //MODULE D'ALERTE
                    if (parameters.Any(x => x.Id == 31 && x.Value == "true"))
                    {
                        // The count is built from constants: 10 - 6 gives 4, which is above 1, so
                        // the alert reads "Il reste 4 visites client sans alertes."
                        if ((10 - 6) > 1)
                        {
                            message = "Il reste " + (10 - 6) + " visites client sans alertes.";
                        }
                        else
                        {
                            message = "C'est votre dernière visite sans alertes.";
                        }


                        await UserDialogs.AlertAsync(message, "Attention ! ", "Ok");


                    }

                    (BindingContext as HomeViewModel).HomeVisite = true;


                }
                catch (Exception)
                {
                    await UserDialogs.AlertAsync("Erreur");
                }
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // A back press on the root page asks before closing the app instead of popping; deeper
            // pages use the default back behaviour.
            if (Navigation.NavigationStack.Count == 1)
            {
                // The dialog is started on the main thread and not awaited, so the method returns
                // true at once and the close happens later in the continuation.
                Device.BeginInvokeOnMainThread(() =>
                {
                    UserDialogs.ConfirmAsync("Résilier l'utilisation de la tablette ?", "Fermeture de l'application", "Oui", "Non").ContinueWith(t =>
                    {
                        // Only a "Oui" answer closes the app through the platform's IExit service;
                        // "Non" leaves the page as it is.
                        if (t.Result == true)
                        {
                            DependencyService.Get<IExit>().CloseApplication();
                        }
                    });
                });
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }

        async void OpenPlayStore(object sender, EventArgs e)
        {
            // The answer is not read: the store listing opens once the dialog is dismissed,
            // whatever the choice.
            var result = await UserDialogs.ConfirmAsync("Mettez vous a jour pour pouvoir utiliser la nouvelle version du solution nationale.", "Nouvelle mise a jour", "Mettre a jour").ConfigureAwait(true);

            Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=com.example.audit"));
        }

        async void TapGestureRecognizer_OnTappedFrame(object sender, EventArgs e)
        {
            var audit = ServiceManager.Resolve<IAuditService>();
            var contexte = ServiceManager.Resolve<IContexteService>();
        }

        //EVENT UNE DES FRAME EST CLIQUEE !
        async void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            var connexionService = ServiceManager.Resolve<IConnexionService>();
            var contexte = ServiceManager.Resolve<IContexteService>();
            var clientService = ServiceManager.Resolve<IClientService>();
            var typeFormulaireService = ServiceManager.Resolve<ITypeFormulaireService>();

            ModuleAudit mod_select = new ModuleAudit();
            Demat.Business.Domains.TypeFormulaire type_select = new Demat.Business.Domains.TypeFormulaire();

            // When a sync is needed, a popup to choose the server is pushed before the module is
            // handled; the code below continues once PushAsync completes.
            if (clientService.IsSyncNecessary())
            {
                //ON REMPLIE DES VALEURS DES PARAMETERS PAR RAPPORT A LA VALEUR SELECTIONNE
                Picker picker_select = new Picker();
                var model = typeFormulaireService.GetModuleAuditSelectable();
                picker_select.ItemsSource = model;
                // Three radio buttons share the group "Serveur", with Production checked at first.
                var prod = new ValderelRadioButton { GroupName = "Serveur", Text = "Production", Value = "PROD", Checked = true };
                var pre = new ValderelRadioButton { GroupName = "Serveur", Text = "Reco", Value = "RECO" };
                var dev = new ValderelRadioButton { GroupName = "Serveur", Text = "Dev", Value = "DEV" };
                var radioButtonGroup = new ValderelRadioButtonGroup { Orientation = StackOrientation.Vertical, Children = { prod, pre, dev } };

                // Properties is a dictionary: Add would throw on an existing key, hence the
                // add-or-overwrite so the flag ends up "true" either way.
                if (!((Application)ValderelApplication.Current).Properties.ContainsKey("RUNNING_IN_DEV_MODE"))
                    ((Application)ValderelApplication.Current).Properties.Add("RUNNING_IN_DEV_MODE", "true");
                else
                    ((Application)ValderelApplication.Current).Properties["RUNNING_IN_DEV_MODE"] = "true";

                // The server is applied only when its button is clicked, not when a radio button
                // is checked.
                var popupPage = new PopupView();
                AddComment(radioButtonGroup, popupPage, dev, pre, prod);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupPage);
            }


            // The breeding frame only opens the breeder search and stops: no description alert,
            // context change or signature page follows.
            if (sender == frame_mod_elevage)
            {
                mod_select = ModuleAudit.Elevage;

                await Navigation.PushAsync<RechercherEleveurView>();

                return;
            }

            if (sender == frame_mod_biosec)
            {
                mod_select = ModuleAudit.Biosecurite;
                type_select = Demat.Business.Domains.TypeFormulaire.Biosecurite;
            }

            if (sender == frame_mod_chauffeur)
            {
                mod_select = ModuleAudit.Chauffeur;
            }

            if (sender == frame_mod_lpf)
            {
                mod_select = ModuleAudit.LPF;
            }

            // Same for the DA frame, which opens its own search page.
            if (sender == frame_mod_da)
            {
                await Navigation.PushAsync<RechercherDaView>();
                return;
            }

            // Only Biosecurite, Chauffeur and LPF go on; they share the rest of the handler.
            if (mod_select != ModuleAudit.Biosecurite && mod_select != ModuleAudit.Chauffeur && mod_select != ModuleAudit.LPF)
            {
                return;
            }



            // The module's DescriptionProfilTitulaire is the alert message and its
            // DescriptionModeAudit the title.
            await UserDialogs.AlertAsync(
                contexte.GetModuleAudit(mod_select).DescriptionProfilTitulaire,
                contexte.GetModuleAudit(mod_select).DescriptionModeAudit,
                "OK!").ConfigureAwait(true);

            // The context is switched to the chosen module before the confirmation alert and the
            // signature page, each frame reaching the same Change call.
            if (sender == frame_mod_chauffeur)
                await contexte.Change(mod_select).ConfigureAwait(true);
            if (sender == frame_mod_lpf)
                await contexte.Change(mod_select).ConfigureAwait(true);
            if (sender == frame_mod_biosec)
                await contexte.Change(mod_select).ConfigureAwait(true);

            await UserDialogs.AlertAsync("OK Mode Audit " + mod_select.GetDescription() + " sélectionné !", "OK", "OK!").ConfigureAwait(true);
            // type_select is set only for Biosecurite; Chauffeur and LPF pass a freshly
            // constructed TypeFormulaire.
            PageNavigationHelper.PushSignatureForAudit(mod_select, type_select, true);


        }

        // Ancien contenu du clic « Sélectionner » de AddComment :
        private void ChoisirServeurAudit(ValderelRadioButton dev, ValderelRadioButton preprod, ValderelRadioButton prod)
        {
                // Applies the checked server to the client service and to the sync service's app
                // id and credentials.
                var ClientService = ServiceManager.Resolve<IClientService>();
                var SynchroService = ServiceManager.Resolve<ISynchroService>();
                // The three checks are independent and run PROD, DEV, RECO; if several buttons
                // were checked, the last matching block's values would stay.
                if (prod.Checked == true)
                {
                    ClientService.changeServer("PROD");
                    SynchroService.UrlService.IdApp = "<APP_ID_PROD>";
                    SynchroService.UrlService.LoginService = "Demat.WebApi.Service";
                    SynchroService.UrlService.PasswordService = "<PASSWORD_PROD>";

                }
                if (dev.Checked == true)
                {
                    ClientService.changeServer("DEV");
                    SynchroService.UrlService.IdApp = "<APP_ID_DEV>";
                    SynchroService.UrlService.LoginService = "Demat.WebApi.Service";
                    SynchroService.UrlService.PasswordService = "<PASSWORD>";

                }
                if (preprod.Checked == true)
                {
                    ClientService.changeServer("RECO");
                    SynchroService.UrlService.IdApp = "<APP_ID_RECO>";
                    SynchroService.UrlService.LoginService = "Demat.WebApi.Service";
                    SynchroService.UrlService.PasswordService = "<PASSWORD>";

                }

        }
    }
}
