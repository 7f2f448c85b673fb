/*
 * On construction, the settings page creates its view model and starts an asynchronous check of
 * parameters and master data, showing a loading message meanwhile. If the refreshed parameters
 * report demat mode disabled, it runs the view model's return command and alerts the user instead
 * of loading master data.
 */
using System;
using Demat.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Valderel.Core.Forms;
using Valderel.Core.Mobile.Tools;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Demat.Common.Enums;
using Demat.ViewModel.Validation;
using System.ComponentModel.DataAnnotations;
using Demat.Business;
using Valderel.Core.Forms.DependencyServices.InterfaceDependency;
using Valderel.Core.Mobile;
using Demat.Common.DomainOjects;

namespace Demat.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            this.SettingsVM = new SettingsPageViewModel();
            // CheckMasterData is async void, so the constructor does not wait for it.
            // InitializeComponent runs while the checks continue, and their exceptions do not
            // reach this caller.
            CheckMasterData();
            InitializeComponent();
        }
        #region Private Methods
        /// <summary>
        /// Vérifie si les données sont chargé en bdd (appel au check param value si necessaire).
        /// </summary>
        private async void CheckMasterData()
        {
            SettingsVM.InfoMessage = Message.Chargement;
            SettingsVM.ChargementEncours();
            if (Parametre.EnableDematAudit)
                SettingsVM.AuditSite = Valderel.Core.DependencyService.Get<AuditPhotoService>().AuditSite;

            // The parameter values are re-checked here before EnableDemat is read below.
            await DefaultData.CheckParamValue();

            // Si Parambase.ModeAudit = NOK (valeur 1) alors on quitte le mode audit pour le mode Dematerialisé. 
            if (!Parametre.EnableDemat)
            {
                SettingsVM.RetoursEcranMDL0Command.Execute(null);
                await Application.Current.MainPage.DisplayAlert("Attention", "Votre site est enregistré en mode AUDIT dans les tables de l'application. Mais votre site n'a pas la licence d'utilisation du mode AUDIT. Veuillez contacter le service IT pour débloquer la licence d'utilisation du mode AUDIT", "Annuler");

                // This return skips the reset to Message.Aucun at the end, so the loading message
                // stays set.
                return;
            }
            await SettingsVM.CheckMasterData();
            SettingsVM.InfoMessage = Message.Aucun;
            // ChargementEncours is called after each change of InfoMessage: once with Chargement
            // at the start, and here with Aucun.
            SettingsVM.ChargementEncours();
        }

        #endregion Private Methods
    }
}
