/*
 * Launcher activity that sets the tab bar and toolbar layouts and the app theme, runs the base
 * activity setup, registers the container, then initializes the popup, Forms and platform
 * libraries before loading the shared App.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Demat.View;
using Valderel.Core.Forms.Droid;
using Valderel.Core.Ioc;
using Rg.Plugins.Popup;
using Xamarin.Forms.Platform.Android;
using FormsDroid = Valderel.Core.Forms.Droid.FormsDroid;


namespace Demat.Droid
{
    [Activity(Label = "@string/ApplicationName", MainLauncher = true, Icon = "@drawable/icon", Theme = "@style/SplashTheme", Exported = true, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : Valderel.Core.Forms.Droid.Activities.FormsBaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
            FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;
            // Replaces the splash theme from the attribute before base.OnCreate runs.
            this.SetTheme(Resource.Style.MyTheme);
            base.OnCreate(bundle);
            SimpleIocContainer.Register();

         

            Popup.Init(this, bundle);

            global::Xamarin.Forms.Forms.Init(this, bundle);

            FormsDroid.Init(this);

            // Platform services are registered before App is created.
            InitializationDroid.Execute();
            LoadApplication(new App());
        }
    }
}
