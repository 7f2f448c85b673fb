/*
 * Runs the background send job when the device finishes booting or when the alarm set by
 * BackgroundService fires.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Demat.Business;
using Demat.Business.BusinessService;
using Demat.Droid.Service;
using System.Threading.Tasks;
using Valderel.Core.Forms.Droid;
using Valderel.Core.Ioc;

namespace Demat.Droid.Service
{
    [BroadcastReceiver(Enabled = true, Exported = false)]
    [IntentFilter(new[] { Intent.ActionBootCompleted })]
    class BackgroundReceiver : BroadcastReceiver
    {
        public override async void OnReceive(Context context, Intent intent)
        {
            // GoAsync keeps the broadcast alive after OnReceive returns, until Finish is called in
            // the finally block.
            var pendingResult = GoAsync();
            var pm = (PowerManager)context.GetSystemService(Context.PowerService);
            // A partial wake lock keeps the CPU running while the job works, even if the screen is
            // off.
            var wakeLock = pm.NewWakeLock(WakeLockFlags.Partial, nameof(BackgroundReceiver));

            try
            {
                wakeLock.Acquire();
                // The receiver may run without any app screen having started, so the IoC container
                // and core services are set up before the service is resolved.
                SimpleIocContainer.Register();
                FormsDroid.InitCore();
                Initialization.Execute();
                InitializationDroid.Execute();

                await Task.Run(async () =>
                {
                    await ((BackgroundService)BusinessServices.BackgroundService).ExecuteAsync(context);
                });
            }
            finally
            {
                // Releasing the lock and finishing the broadcast in finally happens on success and
                // on failure alike.
                wakeLock.Release();
                pendingResult.Finish();
            }
        }
    }
}
