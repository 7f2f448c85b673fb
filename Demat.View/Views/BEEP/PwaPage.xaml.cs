/*
 * Xamarin.Forms page that loads its compiled XAML and answers IView's edit-ending call by passing
 * it to the DematContentPage base.
 */
using Demat.ViewModel;
using Xamarin.Forms;
using Valderel.Core.Navigation;
using Demat.View.Controls;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace Demat.View.Views.BEEP
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PwaPage : DematContentPage, IPwaView, IView
	{
      
        public PwaPage()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Explicit implementation, so callers need an IView reference; it returns the base task as
        /// is.
        /// </summary>
        Task IView.EndEditAsync()
        {
            return base.EndEditAsync();
        }
    }
}
