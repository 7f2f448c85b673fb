/*
 * Registers Android implementations of the shared service interfaces in SimpleIoc.Default. Init
 * must be given the app's activity; it runs InitCore first, then adds the app-update and graphics
 * services and copies the theme's window background into SystemColors. InitCore can also run
 * alone. Two static flags make later calls return early, so each group registers once per process.
 * A flag is set only after its method finishes, so a call that throws partway is tried again next
 * time. InitXamarinInsights is separate and unguarded.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Android.App;
using Android.Content.Res;
using GalaSoft.MvvmLight.Ioc;
using Valderel.Core;
using Valderel.Core.BusinessService.Interface;
using Valderel.Core.Contact;
using Valderel.Core.Dao;
using Valderel.Core.Documents;
using Valderel.Core.Forms.Droid.BusinessService.Implementation;
using Valderel.Core.Forms.Droid.Contact;
using Valderel.Core.Forms.Droid.Dao;
using Valderel.Core.Forms.Droid.Documents;
using Valderel.Core.Forms.Droid.GeoCoordinates;
using Valderel.Core.Forms.Droid.Graphics;
using Valderel.Core.Forms.Droid.Localization;
using Valderel.Core.Forms.Droid.Navigation;
using Valderel.Core.Forms.Droid.Networking;
using Valderel.Core.Forms.Graphics;
using Valderel.Core.Forms.Interfaces;
using Valderel.Core.GeoCoordinates;
using Valderel.Core.Localization;
using Valderel.Core.Navigation;
using Valderel.Core.Networking;
using NGraphics;
using Plugin.DeviceInfo;
using Xamarin.Forms;
using Activity = Android.App.Activity;

namespace Valderel.Core.Forms.Droid
{
    public static class FormsDroid
    {
        private static bool Initialized { get; set; }

        private static bool CoreInitialized { get; set; }

        public static void InitXamarinInsights(string insightsApiKey)
        {
            // With a debugger attached, the given key is replaced by the Insights debug key.
            if (Debugger.IsAttached)
                insightsApiKey = Xamarin.Insights.DebugModeKey;

            Xamarin.Insights.Initialize(insightsApiKey, global::Android.App.Application.Context, false);
        }

        public static void Init(Activity activity)
        {
            if (Initialized)
                return;

            // The activity's concrete type locates the app assembly, which supplies the product
            // name and version.
            var assembly = activity.GetType().GetTypeInfo().Assembly;
            var asmName = new AssemblyName(assembly.FullName);

            InitCore();

            // The factory needs an AssemblyProductAttribute on that assembly, otherwise it throws
            // when it runs. The description string has the form "<platform> <version> - <model>
            // (<idiom>)".
            SimpleIoc.Default.Register<IAppUpdateService>(() => new AppUpdateServiceAndroid(assembly.GetCustomAttribute<AssemblyProductAttribute>().Product,
                                                                                             CrossDeviceInfo.Current.Id,
                                                                                             $"{CrossDeviceInfo.Current.Platform} {CrossDeviceInfo.Current.Version} - {CrossDeviceInfo.Current.Model} ({CrossDeviceInfo.Current.Idiom})",
                                                                                             asmName.Version));

            SimpleIoc.Default.Register<IPlatform>(() => NGraphics.Platforms.Current);

            using (var styledAttributes = activity.ObtainStyledAttributes(new int[] { Android.Resource.Attribute.WindowBackground }))
            {
                // The windowBackground color is read as ARGB and converted to a Forms color, with
                // 0xffffff as the fallback; that value carries a zero alpha byte.
                SystemColors.BackgroundColor = Xamarin.Forms.Color.FromUint((uint)styledAttributes.GetColor(0, 0xffffff).ToArgb());
            }

            Initialized = true;
        }


        public static void InitCore()
        {
            if (CoreInitialized)
                return;

            SimpleIoc.Default.Register<ILocalize, LocalizeAndroid>();
            SimpleIoc.Default.Register<INavigationService, NavigationServiceAndroid>();
            SimpleIoc.Default.Register<Interfaces.IDeviceInfo, Forms.Droid.DeviceInfo>();

            SimpleIoc.Default.Register<IImageService, ImageServiceAndroid>();
            SimpleIoc.Default.Register<IDocumentService, DocumentServiceAndroid>();
            SimpleIoc.Default.Register<IDataService, DataServiceAndroid>();
            SimpleIoc.Default.Register<IMessageService, MessageServiceAndroid>();
            SimpleIoc.Default.Register<INFCService, NFCServiceAndroid>();
            SimpleIoc.Default.Register<IClipboardService, ClipboardServiceAndroid>();
            SimpleIoc.Default.Register<IMapService, MapServiceAndroid>();
            SimpleIoc.Default.Register<IContactService, ContactServiceAndroid>();

            // Registered by its concrete type, so consumers resolve BluetoothInputServiceAndroid
            // directly rather than through an interface.
            SimpleIoc.Default.Register<BluetoothInputServiceAndroid, BluetoothInputServiceAndroid>();

            CoreInitialized = true;
        }
    }
}
