using System.Windows.Input;
using GalaSoft.MvvmLight.Command;

namespace Demat.ViewModel.ViewModels
{
    /// <summary>
    /// Connexion d'un auditeur (après déconnexion depuis BEEP ou PWA) : même authentification que
    /// l'écran de connexion, avec un bouton de retour.
    /// </summary>
    public class ConnexionAuditeurViewModel : ConnexionViewModel
    {
        /// <summary>
        /// Retour à l'écran précédent
        /// </summary>
        public ICommand OnBackButtonCommand { get; private set; }

        public ConnexionAuditeurViewModel() : base()
        {
            OnBackButtonCommand = new RelayCommand(() => NavigationService.GoBack());
        }
    }
}
