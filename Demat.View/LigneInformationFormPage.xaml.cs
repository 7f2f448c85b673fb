/*
 * Page for a line's information that uses a view model supplied by the caller.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Demat.Common.DomainOjects;
using Demat.Business;
using Demat.ViewModel;
using Rg.Plugins.Popup.Services;

namespace Demat.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LigneInformationFormPage : ContentPage
    {
        public LigneInformationFormPage(Ligne ligne, LigneInformationFormPageViewModel vm)
        {
            this.LigneInformationFormPageVM = vm;
            // The list is sorted before InitializeComponent, so the XAML loads already ordered.
            this.LigneInformationFormPageVM.TriListe();            
            
            InitializeComponent();
        }
    }
}
