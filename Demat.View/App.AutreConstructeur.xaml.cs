/*
 * Sets up the application root without blocking the constructor: after the XAML loads, a
 * fire-and-forget task loads dependencies and registers the phone if the dependency manager
 * reports it unregistered. Only then does it pick the first page on the main thread: a MainPage
 * when a connection is reported, an EchecPage otherwise.
 */
using System;

using Xamarin.Forms;

using Demat.Business;
using Microsoft.Azure.Mobile.Analytics;
using Microsoft.Azure.Mobile.Crashes;
using Microsoft.Azure;
using Microsoft.Azure.Mobile;
using Valderel.Core.Forms;
using Valderel.Core.Tools;
using Demat.View.Properties;
using Plugin.Connectivity;
using Demat.View.Views;

namespace Demat.View
{
    public partial class App : ValderelApplication
    {
        public App() : base()
        {
            InitializeComponent();

            var type = Xamarin.Forms.Device.OnPlatform(iOS: TargetPlatform.iOS, Android: TargetPlatform.Android, WinPhone: TargetPlatform.WinPhone);

            TaskTools.SafeFireAndForget(async () =>
            {
                var dm = new DependencyManager();
                await dm.LoadDependencies();

                if(!dm.PhoneRegistered)
                {
                    try
                    {
                        // Any registration error is swallowed, so the page choice below still
                        // happens.
                        await dm.RegisterPhone((string)MobileApp.Id, type);
                    }
                    catch(Exception ex)
                    {
                    }
                }

                // After the awaits the task may resume off the UI thread, so the MainPage
                // assignment is marshalled back to it.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (CrossConnectivity.Current != null && CrossConnectivity.Current.IsConnected)
                    {
                        MainPage = new MainPage();
                    }
                    else
                    {
                        MainPage = new EchecPage(new ConnectedLayout());
                    }
                });
            });
        }
    }
}
