/*
 * Xamarin.Forms page where a driver enters the number of animals unloaded per lot. The constructor
 * passes the trip and stop to the view model that the XAML binds. Edits to a lot's count are
 * compared with the lot's initial count. On a mismatch the lot's death and counting-error fields
 * are reset, and the driver may open a popup to declare them. Tapping a lot opens the same popup
 * directly.
 */
using System;
using System.Threading.Tasks;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Forms.Controls;
using Demat.View.Controls;
using Demat.View.Views.Audit;
using Demat.ViewModel;
using Demat.ViewModel.Objects;
using Valderel.Core.Navigation;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Demat.ViewModel.ViewModels.Transporteur.Commun;

namespace Demat.View.Views.Transporteur.Dechargement
{

	[XamlCompilation(XamlCompilationOptions.Compile)]
    [Navigation(NavigationType.BackOff)]
	public partial class AnimauxDechargementPage : DematChauffeurContentPage , IAnimauxDechargementView
    {
        #region Constructor / Deconstructor

        #region Constructor / Deconstructor (overridables)

        public AnimauxDechargementPage(Demat.Business.BusinessObject.Interface.ITournee tournee, Demat.Business.BusinessObject.Interface.IEtape etape)
		{
			InitializeComponent();

			// BindingContext comes from the XAML set up by InitializeComponent. If it is not a
			// DematChauffeurViewModelBase, tournee and etape are not stored anywhere.
			var viewModel = this.BindingContext as DematChauffeurViewModelBase;
            if (viewModel != null)
            {
                viewModel.Tournee = tournee;
                viewModel.Etape = etape;
            }
            
		}

        #endregion

        private async void ValderelNumericEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var entry = sender as ValderelNumericEntry;
                // The lot is read from the entry's parent binding context, so the entry must sit
                // inside a container bound to a LotSaisiChauffeur.
                var lot = (LotSaisiChauffeur)entry?.Parent.BindingContext;
                // If int.Parse throws on empty or non-numeric text, or the entry or lot is null,
                // the empty catch swallows the exception. In that case no dialog appears and the
                // lot stays unchanged.
                if (int.Parse(entry.NumericText) < lot.NombreInitial)
                {
                    // The breakdown is cleared before the question is asked, so it stays cleared
                    // even if the driver answers Non. Example: initial 100, typed 98 clears every
                    // field and then prompts.
                    lot.Nombre.NombreMorts = 0;
                    lot.Nombre.NombreMortsAccident = 0;
                    lot.Nombre.NombreMortsChetifs = 0;
                    lot.Nombre.NombreMortsTransport = 0;
                    lot.Nombre.ErreurComptage = 0;
                    lot.Nombre.NombreMorts = 0;
                    var result = await DisplayAlert("Avertissement","La valeur est inférieure au nombre initial, souhaitez-vous déclarer des morts ou une erreur de comptage ?","Oui","Non");
                    if (result)
                    {
                        // The popup receives the same lot instance, so values declared there land
                        // on this lot.
                        await Navigation.PushPopupAsync(new PopupDchPage(lot));
                    }
                }

                // Same reset for a count above the initial one, such as 102 against 100; only the
                // prompt wording differs.
                if (int.Parse(entry.NumericText) > lot.NombreInitial)
                {
                    lot.Nombre.NombreMorts = 0;
                    lot.Nombre.NombreMortsAccident = 0;
                    lot.Nombre.NombreMortsChetifs = 0;
                    lot.Nombre.NombreMortsTransport = 0;
                    lot.Nombre.ErreurComptage = 0;
                    lot.Nombre.NombreMorts = 0;
                    var result1 = await DisplayAlert("Avertissement","La valeur est supérieure au nombre initial, souhaitez-vous déclarer des erreurs de comptage ?", "Oui" , "Non");
                    if (result1)
                    {
                        await Navigation.PushPopupAsync(new PopupDchPage(lot));
                    }
                }

                // The count is back at the initial value but deaths are still recorded. The
                // breakdown is cleared only if the driver confirms.
                if (int.Parse(entry.NumericText) == lot.NombreInitial && lot.Nombre.NombreMorts > 0)
                {
                    var result =
                        await
                            DisplayAlert("Avertissement",
                                "Le nombre d'animaux déchargés a été modifié, souhaitez vous supprimer la déclaration des porcs morts ?",
                                "Oui",
                                "Non");
                    if (result)
                    {
                        lot.Nombre.NombreMorts = 0;
                        lot.Nombre.NombreMortsAccident = 0;
                        lot.Nombre.NombreMortsChetifs = 0;
                        lot.Nombre.NombreMortsTransport = 0;
                        lot.Nombre.ErreurComptage = 0;
                        lot.Nombre.NombreMorts = 0;
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }

        #endregion

        #region Gestionnaires d'evenement

        #region IView

        /// <summary>
        /// Explicit interface implementation that forwards to the base page's EndEditAsync.
        /// </summary>
        Task IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }

        #endregion

        /// <summary>
        /// The tap's parameter is cast to LotSaisiChauffeur without a try, so a parameter of any
        /// other type throws here.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (this.BindingContext is DematChauffeurViewModelBase )
            {
                var tappedEvenement = e as TappedEventArgs;
                if (tappedEvenement != null)
                {
                    var lot = tappedEvenement.Parameter;
                    await Navigation.PushPopupAsync(new PopupDchPage((LotSaisiChauffeur)lot));
                }
            }
        }
        #endregion
    }
}
