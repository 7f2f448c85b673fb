using Demat.View.Effects;
using Demat.ViewModel;
using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Demat.View.Views.Audit
{
    /// <summary>
    ///  Page de connexion de l'auditeur à l'application
    /// </summary>
    [NavigationAttribute(NavigationType.SimpleNavigationPage)]
    public partial class ConnexionAuditeurPage : ValderelContentPage, IConnexionAuditeurView
    {
        #region Constructeur

        /// <summary>

        /// Initialise une nouvelle instance de la classe <see cref="ConnexionAuditeurPage" />.

        /// </summary>



        public ConnexionAuditeurPage()
        {

            // InitializeComponent must run first: it creates image_logo from the XAML, so touching
            // the field before it would fail. The XAML default is the grey logo.
            InitializeComponent();
            // Only iOS swaps in the white logo; other platforms keep the grey one.
            if (Device.RuntimePlatform == "iOS")
                this.image_logo.Source="PigConnect_white.png";
        }

       
        #endregion
    }
}
