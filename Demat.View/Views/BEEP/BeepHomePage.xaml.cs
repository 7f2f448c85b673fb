/*
 * Home page view that loads its compiled XAML, then adds one primary toolbar button which opens a
 * fixed web address outside the app.
 */
using System;
using Valderel.Core.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Demat.View.Controls;
using Demat.ViewModel;

namespace Demat.View.Views.BEEP
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BeepHomePage : DematContentPage, IBeepHomeView, IView
    {
        public BeepHomePage()
        {
            InitializeComponent();

            var disconnectToolBarItem = new ToolbarItem
            {
                Icon = "globe.png",
                Order = ToolbarItemOrder.Primary,
                Priority = 2
            };
            ToolbarItems.Add(disconnectToolBarItem);
            disconnectToolBarItem.Clicked += (sender, e) =>
            {
                // Device.OpenUri hands the address to the platform, which opens it externally
                // rather than inside this page.
                Device.OpenUri(new Uri("https://portal.example"));
            };
        }
    }
}
