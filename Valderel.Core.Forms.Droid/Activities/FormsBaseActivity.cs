/*
 * Base activity for Xamarin.Forms screens that does three jobs. It registers itself with the
 * current-activity plugin and installs a device and display resolver before Forms starts up. It
 * passes permission results on to the permissions plugin. It dispatches each new intent to
 * platform-independent callbacks that other code registers at runtime. The callback list is shared
 * between registration and dispatch, so both sides work on it only under a lock.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Xamarin.Forms.Platform.Android;

using XLabs.Ioc;
using XLabs.Platform.Device;

namespace Valderel.Core.Forms.Droid.Activities
{
    public abstract class FormsBaseActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            // These two set-up steps run before base.OnCreate, so the current activity and the
            // resolver already exist while Forms initialises.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, bundle);
            InitXLabs();
            base.OnCreate(bundle);
        }

        private void InitXLabs()
        {
            // The resolver is set up once per process, so an activity that is recreated or started
            // again leaves the existing container in place.
            if (Resolver.IsSet)
                return;

            var container = new XLabs.Ioc.SimpleContainer();
            container.Register<IDevice>(t => AndroidDevice.CurrentDevice);
            // IDisplay is not stored. Each time it is resolved, it is read from whatever IDevice
            // resolves to.
            container.Register<IDisplay>(t => t.Resolve<IDevice>().Display);
            Resolver.SetResolver(container.GetResolver());
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // The base class handles the result first, and then the permissions plugin gets the
            // same data so its pending requests can complete.
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        // List to store the platform independent callbacks
        List<INewIntentCallback> NewIntentCallbacks { get; } = new List<INewIntentCallback>();

        public void RegisterNewIntentCallback(INewIntentCallback callback)
        {
            lock (NewIntentCallbacks)
            {
                // Duplicates are allowed, so a callback registered twice is called twice per
                // intent. Remove only takes out the first matching entry.
                NewIntentCallbacks.Add(callback);
            }
        }

        public void UnregisterNewIntentCallback(INewIntentCallback callback)
        {
            lock (NewIntentCallbacks)
            {
                NewIntentCallbacks.Remove(callback);
            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            INewIntentCallback[] callbacks = null;

            lock (NewIntentCallbacks)
            {
                // A snapshot is taken under the lock and the callbacks are called outside it. A
                // callback can therefore register or unregister, including itself, while the
                // dispatch is running.
                callbacks = NewIntentCallbacks.ToArray();
            }

            // Call on all potential receivers
            foreach (var receiver in callbacks)
                receiver.OnNewIntent(intent);
        }
    }

    public interface INewIntentCallback
    {
        void OnNewIntent(Intent intent);
    }
}
