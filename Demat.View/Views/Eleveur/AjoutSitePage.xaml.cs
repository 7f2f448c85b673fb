/*
 * Code-behind for a page opened modally as the IAjoutSiteView view, whose XAML is compiled at
 * build time.
 */
using Demat.ViewModel;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using Demat.Business;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Demat.View.Views.Eleveur
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [Navigation(NavigationType.Modal)]
    public partial class AjoutSitePage : Controls.DematEleveurContentPage, IAjoutSiteView
    {
        public AjoutSitePage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Explicit IView implementation that forwards to the base page's EndEditAsync and returns
        /// its task.
        /// </summary>
        Task IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }
    }
}
