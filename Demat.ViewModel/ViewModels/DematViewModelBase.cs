using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Plugin.Connectivity;
using Valderel.Core.Navigation;
using Valderel.Core.ViewModel;
using Demat.ViewModel.Properties;

namespace Demat.ViewModel.ViewModels
{
    /// <summary>
    /// Base des view models des écrans Demat : boutons de l'en-tête (accueil, précédent, suivant),
    /// validité de la saisie, numéro d'étape et enregistrement des données saisies.
    /// </summary>
    public class DematViewModelBase : ValderelViewModelBase
    {
        /// <summary>
        /// Positionné lorsque l'utilisateur a choisi un abattoir inconnu.
        /// </summary>
        public static bool _abattoirInconnuG;

        /// <summary>
        /// Les données de l'écran ont été modifiées depuis leur chargement.
        /// </summary>
        protected bool _modifie;

        /// <summary>
        /// Un enregistrement est en cours (empêche les clics multiples).
        /// </summary>
        protected bool _enregistrementEnCours;

        private bool _saisieValide = true;
        private bool _backButtonIsEnabled = true;
        private string _numeroEtape;

        /// <summary>
        /// Par défaut, le bouton précédent va à la page précédente et le bouton suivant enregistre
        /// la saisie puis va à la page suivante si l'enregistrement a réussi.
        /// </summary>
        public DematViewModelBase() : base()
        {
            BackButtonCommand = new RelayCommand(AllerPagePrecedente);
            NextButtonCommand = new RelayCommand(async () =>
            {
                if (await EnregistrerAsync())
                {
                    AllerPageSuivanteAsync();
                }
            });
        }

        /// <summary>
        /// Retour à l'écran d'accueil du module.
        /// </summary>
        public ICommand AccueilCommand { get; protected set; }

        /// <summary>
        /// Bouton précédent de l'en-tête.
        /// </summary>
        public ICommand BackButtonCommand { get; protected set; }

        /// <summary>
        /// Bouton suivant de l'en-tête.
        /// </summary>
        public ICommand NextButtonCommand { get; protected set; }

        /// <summary>
        /// Modification du profil (barre d'outils).
        /// </summary>
        public ICommand ProfilCommand { get; protected set; }

        public bool BackButtonIsEnabled
        {
            get { return _backButtonIsEnabled; }
            set { Set(ref _backButtonIsEnabled, value); }
        }

        /// <summary>
        /// La saisie de l'écran est valide (active le bouton suivant).
        /// </summary>
        public bool SaisieValide
        {
            get { return _saisieValide; }
            set { Set(ref _saisieValide, value); }
        }

        /// <summary>
        /// Libellé de l'étape en cours ("Etape n/N").
        /// </summary>
        public string NumeroEtape
        {
            get { return _numeroEtape; }
            set { Set(ref _numeroEtape, value); }
        }

        /// <summary>
        /// Aucune connexion internet (bandeau d'alerte des pages).
        /// </summary>
        public bool IsNotConnected
        {
            get { return !CrossConnectivity.Current.IsConnected; }
        }

        public override void OnViewOpened(IView view)
        {
            base.OnViewOpened(view);
            RaisePropertyChanged(nameof(IsNotConnected));
        }

        /// <summary>
        /// Enregistre les données de l'écran ; renvoie vrai si l'on peut continuer.
        /// </summary>
        protected virtual Task<bool> EnregistrerAsync()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Avant de quitter la saisie : si des données ont été modifiées, demande s'il faut les
        /// enregistrer. Renvoie vrai si l'on peut quitter l'écran.
        /// </summary>
        protected virtual async Task<bool> DemanderConfirmationEnregistrementAsync()
        {
            if (_modifie)
            {
                QuestionResult result = await MessageService.Instance.AskQuestionAsync(QuestionType.YesNoCancel, Resources.ConfirmationEnregistrement, Resources.DemandeConfirmation);

                if (result == QuestionResult.Yes)
                {
                    return SaisieValide && await EnregistrerAsync();
                }

                return result == QuestionResult.No;
            }

            return true;
        }

        /// <summary>
        /// Va à la page précédente.
        /// </summary>
        protected virtual void AllerPagePrecedente()
        {
        }

        /// <summary>
        /// Va à la page suivante.
        /// </summary>
        protected virtual void AllerPageSuivanteAsync()
        {
        }
    }
}
