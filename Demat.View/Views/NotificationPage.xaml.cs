/*
 * Code-behind for the notifications page: it loads the compiled XAML layout, then sets its label
 * text.
 */
using Demat.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Demat.View.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class NotificationPage : Controls.DematContentPage, INotificationView
	{
        public NotificationPage()
		{
			InitializeComponent();
            // Runs after InitializeComponent, which creates the named libelle_1 element from XAML.
            libelle_1.Text = "Notifications ";
        }
	}
}
