using Demat.ViewModel;
using Valderel.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Demat.View.Controls;
using Demat.ViewModel.Base;

namespace Demat.View.Views
{
    [XamlFilePath("Views/NotificationPage.xaml")]
    public partial class NotificationPage : DematContentPage, INotificationView
    {
    }
}
