/*
 * Popup for one unloading lot that edits four death counts and a counting error, and shows the sum
 * of the four death counts. The constructor fills the entries from the lot, reads the driver's
 * count once, then attaches one change handler to the four death entries. Each change recomputes
 * the sum and writes the valid values back into the lot. When the driver's count is positive and
 * the sum exceeds it, the entries are reset to 0. The validate button stores the counts, the error
 * and the sum into the lot, then closes the popup.
 */
using Demat.ViewModel.Objects;
using Demat.ViewModel.ValidationSaisie;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Demat.View.Views.Transporteur.Dechargement {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupDchPage : PopupPage  {
		private LotSaisiChauffeur lot;
		private int TotalPorcsMorts;
		private int NombreChauffeur;
		public PopupDchPage(LotSaisiChauffeur lot)  {
			InitializeComponent ();

			this.lot = lot;

            int chauffeurs;

            // A missing, non-numeric or negative driver count becomes 0, which turns off the cap
            // in both the change handler and the validate button.
            if (int.TryParse(lot.NombreChauffeur.ValeurSaisie.ToString(), out chauffeurs) && chauffeurs >= 0){
                this.NombreChauffeur = chauffeurs;
            }else{
                this.NombreChauffeur = 0;
            }

			// When lot.Nombre is null, the conditional access yields null, so the entry shows "0".
			NombreMort1.Text = string.IsNullOrEmpty(lot.Nombre?.NombreMortsTransport.ToString()) ? "0" : lot.Nombre?.NombreMortsTransport.ToString() ;
			NombreMort2.Text = string.IsNullOrEmpty(lot.Nombre?.NombreMortsChetifs.ToString()) ? "0" : lot.Nombre?.NombreMortsChetifs.ToString() ;
			NombreMort3.Text = string.IsNullOrEmpty(lot.Nombre?.NombreMortsAccident.ToString()) ? "0" : lot.Nombre?.NombreMortsAccident.ToString() ;
			NombreMort4.Text = string.IsNullOrEmpty(lot.Nombre?.NombreMortsEuthanasie.ToString()) ? "0" : lot.Nombre?.NombreMortsEuthanasie.ToString() ;
			ErreurComptage0.Text = string.IsNullOrEmpty(lot.Nombre?.ErreurComptage.ToString()) ? "0" : lot.Nombre?.ErreurComptage.ToString() ;
			popup_title.Text = "Lot "+lot.Description.Replace("\n"," - ");

			// Handlers are attached after the initial texts are set, so filling the entries does
			// not run the sum.
			NombreMort1.TextChanged += NombreMort_TextChanged;
			NombreMort2.TextChanged += NombreMort_TextChanged;
			NombreMort3.TextChanged += NombreMort_TextChanged;
			NombreMort4.TextChanged += NombreMort_TextChanged;

			TotalPorcsMorts = 0;
			// Besides setting the total, this writes the parsed entry values back into lot.Nombre.
			CalculerSomme();

			NombreMort0.Text = TotalPorcsMorts.ToString();

		}

		/// <summary>
		/// Skips entries that are empty, non-numeric or negative; these add 0 and leave the lot's
		/// value unchanged. Example: 3, empty, 2 and -1 give a total of 5, and only the first and
		/// third counts are written.
		/// </summary>
		private void CalculerSomme(){
			int somme = 0;

			int nombre;

			if (int.TryParse(NombreMort1.Text, out nombre) && nombre >= 0){
				lot.Nombre.NombreMortsTransport = nombre;
				somme += nombre;
			}

			if (int.TryParse(NombreMort2.Text, out nombre) && nombre >= 0){
				lot.Nombre.NombreMortsChetifs = nombre;
				somme += nombre;
			}

			if (int.TryParse(NombreMort3.Text, out nombre) && nombre >= 0){
				lot.Nombre.NombreMortsAccident = nombre;
				somme += nombre;
			}

			if (int.TryParse(NombreMort4.Text, out nombre) && nombre >= 0){
				lot.Nombre.NombreMortsEuthanasie = nombre;
				somme += nombre;
			}

			TotalPorcsMorts = somme;
		}

		void NombreMort_TextChanged(object sender, TextChangedEventArgs e){
			CalculerSomme();
			button_valider.TextColor = Color.White;
			button_valider.IsEnabled = true;
			NombreMort0.Text = TotalPorcsMorts.ToString();

            // Example: with a driver count of 5, entries of 3 and 3 give 6, so validation is
            // blocked.
            if (NombreChauffeur > 0 && NombreChauffeur < TotalPorcsMorts){
                button_valider.IsEnabled = false;
                button_valider.TextColor = Color.Red;
            }

            // Each assignment that changes a text raises this handler again, so the sum, the lot's
            // counts and the button state are recomputed from the zeroed entries.
            if (NombreChauffeur > 0 && NombreChauffeur < TotalPorcsMorts){
                NombreMort0.Text = "0";
                NombreMort1.Text = "0";
                NombreMort2.Text = "0";
                NombreMort3.Text = "0";
                NombreMort4.Text = "0";
            }
		}

		async void Button_Clicked(object sender, EventArgs e){
            // The totals and the counting error are written to the lot only when the total is
            // within the driver's count, or when that count is 0.
            if (NombreChauffeur == 0 || NombreChauffeur >= TotalPorcsMorts)
            {
                int nombre;

                if (int.TryParse(NombreMort1.Text, out nombre) && nombre >= 0)
                {
                    lot.Nombre.NombreMortsTransport = nombre;
                }

                if (int.TryParse(NombreMort2.Text, out nombre) && nombre >= 0)
                {
                    lot.Nombre.NombreMortsChetifs = nombre;
                }

                if (int.TryParse(NombreMort3.Text, out nombre) && nombre >= 0)
                {
                    lot.Nombre.NombreMortsAccident = nombre;
                }

                if (int.TryParse(NombreMort4.Text, out nombre) && nombre >= 0)
                {
                    lot.Nombre.NombreMortsEuthanasie = nombre;
                }

                // The counting error is stored only here and is not part of TotalPorcsMorts.
                if (int.TryParse(ErreurComptage0.Text, out nombre) && nombre >= 0)
                {
                    lot.Nombre.ErreurComptage = nombre;
                }

                // TotalPorcsMorts holds the sum computed at the last entry change or at
                // construction.
                lot.Nombre.NombreMorts = TotalPorcsMorts;
            }
            else
            {
                NombreMort0.Text = "0";
                NombreMort1.Text = "0";
                NombreMort2.Text = "0";
                NombreMort3.Text = "0";
                NombreMort4.Text = "0";
            }
			// The popup closes in both branches.
			await Navigation.PopPopupAsync();
		}
	}
}
