/*
 * Drives an unloading step form where the driver enters three counts of dead animals. OnViewOpened
 * builds three optional integer fields seeded from Etape and subscribes each one to
 * OnFieldValueChanged. It then runs the validity check and clears the modified flag. After that,
 * every edit marks the step modified and re-runs the check. The input is valid only when all three
 * fields hold valid values and their sum is above zero. Before the step is saved,
 * AvantEnregistrementEtape copies the counts back onto Etape and appends them to its comment.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.ViewModel.Event;
using Demat.ViewModel.Properties;
using Demat.ViewModel.ValidationSaisie;
using Demat.ViewModel.ViewModels.Transporteur.Commun;
using Valderel.Core.Navigation;

namespace Demat.ViewModel.ViewModels.Transporteur.Dechargement
{
	public class AnimauxMortsTransportViewModel : DematChauffeurViewModelBase
	{
		#region champs mappés
		private ValidationSaisieEntier _nombreMortsChetifs;
		/// <summary>
		/// Nombre de mort chétifs.
		/// Champ de formulaire validé au modèle métier
		/// </summary>
		public ValidationSaisieEntier NombreMortsChetifs
		{
			get { return _nombreMortsChetifs; }
			set { Set(ref _nombreMortsChetifs, value); }
		}
		
		private ValidationSaisieEntier _nombreMortsTransport;
		/// <summary>
		/// Nombre de morts en transport.
		/// Champ de formulaire validé au modèle métier
		/// </summary>
		public ValidationSaisieEntier NombreMortsTransport
		{
			get { return _nombreMortsTransport; }
			set { Set(ref _nombreMortsTransport, value); }
		}

        private ValidationSaisieEntier _nombreMortsAccident;
        /// <summary>
        /// Nombre de morts d'accident.
        /// Champ de formulaire validé au modèle métier
        /// </summary>
        public ValidationSaisieEntier NombreMortsAccident
        {
            get { return _nombreMortsAccident; }
            set { Set(ref _nombreMortsAccident, value); }
        }

		#endregion
        
        #region Surcharges des méthodes du building process

        public override void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);

            // Starts blocked, so the form cannot move on until ControlerValiditeSaisie has run.
            SaisieValide = false;
            
            // Minimum 0 and not mandatory. It is seeded with the count already stored on the step.
            NombreMortsChetifs = new ValidationSaisieEntier
            {
                ValeurMin = 0,
                EstObligatoire = false,
                ParentPropertyName = nameof(NombreMortsChetifs),
                ValeurSaisie = Etape.NombreMortsChetifs
            };
            // The handler is attached after the object initializer has set ValeurSaisie, so the
            // seeded value does not itself mark the step as modified.
            NombreMortsChetifs.FieldValueChanged += OnFieldValueChanged;

            NombreMortsTransport = new ValidationSaisieEntier
            {
                ValeurMin = 0,
                EstObligatoire = false,
                ParentPropertyName = nameof(NombreMortsTransport),
                ValeurSaisie = Etape.NombreMortsTransport
            };
            NombreMortsTransport.FieldValueChanged += OnFieldValueChanged;

            NombreMortsAccident = new ValidationSaisieEntier()
            {
                ValeurMin = 0,
                EstObligatoire = false,
                ParentPropertyName = nameof(NombreMortsAccident),
                ValeurSaisie = Etape.NombreMortsAccident
            };
            NombreMortsAccident.FieldValueChanged += OnFieldValueChanged;
            
            // Runs only once all three fields exist, because the check reads every one of them.
            ControlerValiditeSaisie();
            // Reset so freshly loaded values are not treated as unsaved edits.
            _modifie = false;
        }
        
        protected override void AllerPagePrecedente()
        {
            NavigationService.Navigate(typeof(IDetailDechargementView), false, new object[] { Tournee, Etape });
        }

        protected override void AllerPageSuivanteAsync()
        {
            // Passes the tour, the step, the unloading state awaiting signature confirmation and
            // this view's interface type, followed by two null arguments.
            NavigationService.Navigate(typeof(IConfirmationEnvoiEtapeView), false, new object[] { Tournee, Etape, EtatBonEnlevement.Dechargement_EnAttenteConfirmSignature, typeof(IAnimauxMortsTransportView), null, null });
        }

        #endregion

        /// <summary>
        /// Contrôle de la validité.
        /// </summary>
        private void ControlerValiditeSaisie()
        {
            SaisieValide = false;

            // Any invalid field short-circuits here, leaving SaisieValide false.
            if (NombreMortsChetifs.ValeurInvalide
                || NombreMortsTransport.ValeurInvalide
                || NombreMortsAccident.ValeurInvalide) return;

            // Example: counts 0, 0, 0 leave the input invalid, while 2, 0, 1 sum to 3 and make it
            // valid.
            if ((int)NombreMortsChetifs.ObtenirValeur() + (int)NombreMortsAccident.ObtenirValeur() + (int)NombreMortsTransport.ObtenirValeur()>0)
            {
                SaisieValide = true;
            }
        }
        
        protected override bool AvantEnregistrementEtape()
        {
            // récupération des valeurs scaisies dans les champs
            Etape.NombreMortsChetifs = (int)NombreMortsChetifs.ObtenirValeur();
            Etape.NombreMortsTransport = (int)NombreMortsTransport.ObtenirValeur();
            Etape.NombreMortsAccident = (int)NombreMortsAccident.ObtenirValeur();

            // Uses += so every save appends another block. For example, counts 1, 0 and 2 add
            // ";label:1,\nlabel:0,\nlabel:2" to any existing text.
            Etape.Commentaire +=
                   $";{Resources.MortsChetifs}:{Etape.NombreMortsChetifs.ToString()},\n" +
                   $"{Resources.MortsTransport}:{Etape.NombreMortsTransport.ToString()},\n" +
                   $"{Resources.MortsAccident}:{Etape.NombreMortsAccident.ToString()}";

            // Always allows the save to continue.
            return true;
        }

        #region Evenements
        
        private void OnFieldValueChanged(object sender, FieldValueChangedEventArgs e)
        {
            // la donnée a été modifiée, on redemande une sauvegarde
            _modifie = true;
            // Re-runs the check so SaisieValide reflects each edit.
            ControlerValiditeSaisie();
        }
        #endregion
    }

}
