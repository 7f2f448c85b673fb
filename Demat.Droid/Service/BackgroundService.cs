/*
 * Sends pending offline data in three passes: bons, then tournees, then audits. After each pass it
 * posts a success notification with the count, using a singular or plural message. A pass that
 * does not send everything schedules a retry through an alarm that fires BackgroundReceiver, which
 * calls ExecuteAsync again. A network WebServiceException also schedules a retry, but silently.
 * Any other exception ends the run early and posts an error notification without rescheduling.
 * Start and Stop only track whether an alarm has been scheduled through the _started flag.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Demat.Business;
using Demat.Business.BusinessService.Implementation;
using Demat.Business.BusinessService.Interface;
using Demat.Business.Properties;
using Demat.Business.WebService;
using System;
using System.Threading.Tasks;

namespace Demat.Droid.Service
{
    [Service(Enabled = true, Exported = false)]
    class BackgroundService : BackgroundServiceBase, IBackgroundService
    {
        /// <summary>
        /// All three passes post their send confirmations with this one id, so a later confirmation
        /// replaces an earlier one.
        /// </summary>
        private const int SUCCESS_SEND_NOTIFICATION_ID = 9000;
        private const int SUCCESS_DELETE_NOTIFICATION_ID = 9001;
        private const int ERROR_NOTIFICATION_ID = 9002;
        private const string NOTIFICATION_CHANNEL_ID = "background_service";

        /// <summary>
        /// Set by SetAlarm and cleared by Stop; Start uses it to avoid scheduling twice.
        /// </summary>
        private bool _started;

        public void Start()
        {
            if (_started)
            {
                return;
            }

            // Start uses the static Forms context, while ExecuteAsync uses the context passed in
            // by the receiver.
            SetAlarm(Xamarin.Forms.Forms.Context);
        }

        /// <summary>
        /// Only clears the flag; an alarm already scheduled is not cancelled here.
        /// </summary>
        public void Stop()
        {
            _started = false;
        }

        public async Task ExecuteAsync(Context context)
        {
            try
            {
                var bonsEnvoyes = await base.EnvoyerTousLesBonsAsync();

                if (bonsEnvoyes != null)
                {
                    if (bonsEnvoyes.NombreEnvoye > 0)
                    {
                        // A count of 1 picks the singular resource and 3 picks the plural, with
                        // the count filled into the format string.
                        var message = string.Format(bonsEnvoyes.NombreEnvoye <= 1 ? BusinessResources.ConfirmationEnvoiBonDeconnecteSingulier : BusinessResources.ConfirmationEnvoiBonDeconnectePluriel, bonsEnvoyes.NombreEnvoye);
                        PushNotification(context, SUCCESS_SEND_NOTIFICATION_ID, message, false);
                    }

                    if (bonsEnvoyes.NombreSupprime > 0)
                    {
                        var message = string.Format(bonsEnvoyes.NombreSupprime <= 1 ? BusinessResources.ConfirmationSuppressionBonDeconnecteSingulier : BusinessResources.ConfirmationSuppressionBonDeconnectePluriel, bonsEnvoyes.NombreSupprime);
                        PushNotification(context, SUCCESS_DELETE_NOTIFICATION_ID, message, false);
                    }

                    if (!bonsEnvoyes.ToutEnvoye)
                    {
                        // Several passes can call SetAlarm in one run, but each call uses the same
                        // PendingIntent, so the last one replaces the earlier alarm rather than
                        // adding another.
                        SetAlarm(context);
                    }
                }

                var tourneesEnvoyees = await base.EnvoyerToutesLesTourneesAsync();

                if (tourneesEnvoyees != null)
                {
                    if (tourneesEnvoyees.NombreEnvoye > 0)
                    {
                        var message = string.Format(tourneesEnvoyees.NombreEnvoye <= 1 ? BusinessResources.ConfirmationEnvoiTourneeDeconnecteSingulier : BusinessResources.ConfirmationEnvoiTourneeDeconnectePluriel, tourneesEnvoyees.NombreEnvoye);
                        PushNotification(context, SUCCESS_SEND_NOTIFICATION_ID, message, false);
                    }

                    if (!tourneesEnvoyees.ToutEnvoye)
                    {
                        SetAlarm(context);
                    }
                }

                var resultatEnvoi = await base.EnvoyerTousLesAuditsAEnvoyerAsync();

                if (resultatEnvoi != null)
                {
                    if (resultatEnvoi.NombreEnvoye > 0)
                    {
                        var message = string.Format(resultatEnvoi.NombreEnvoye <= 1 ? BusinessResources.ConfirmationEnvoiAuditDeconnecteSingulier : BusinessResources.ConfirmationEnvoiAuditDeconnectePluriel, resultatEnvoi.NombreEnvoye);
                        PushNotification(context, SUCCESS_SEND_NOTIFICATION_ID, message, false);
                    }

                    if (!resultatEnvoi.ToutEnvoye)
                    {
                        SetAlarm(context);
                    }
                }
            }
            catch (WebServiceException e)
            {
                if (e.TypeErreur == TypeErreurWebService.Reseau)
                {
                    // A network failure is treated as temporary: a retry is scheduled and no
                    // notification is shown.
                    SetAlarm(context);
                    return;
                }

                PushNotification(context, ERROR_NOTIFICATION_ID, e.Message, true);
            }
            catch (Exception e)
            {
                PushNotification(context, ERROR_NOTIFICATION_ID, e.Message, true);
            }
        }

        private void SetAlarm(Context context)
        {
            var intent = new Intent(context, typeof(BackgroundReceiver));
            var pendingIntent = PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.Immutable);

            var alarmManager = context.GetSystemService(Context.AlarmService).JavaCast<AlarmManager>();
            // IntervalFifteenMinutes is 900000 ms, so dividing by 6 gives 150000 ms; the alarm
            // fires 2.5 minutes from now and wakes the device if needed.
            alarmManager.Set(AlarmType.ElapsedRealtimeWakeup, Android.OS.SystemClock.ElapsedRealtime() + (AlarmManager.IntervalFifteenMinutes / 6), pendingIntent);

            _started = true;
        }

        private void PushNotification(Context context, int idNotification, string message, bool isError)
        {
            var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);

            // Tapping the notification opens MainActivity.
            var back = new Intent(context, typeof(MainActivity));
            var pendingIntent = PendingIntent.GetActivity(context, 1, back, PendingIntentFlags.Immutable);

            var bigStyle = new Notification.BigTextStyle();

            if (isError)
            {
                // Error text is wrapped in a resource format before being shown in both the short
                // and the expanded text.
                message = string.Format(BusinessResources.NotificationErreurEnvoiBonDeconnecte, message);
            }
            
            bigStyle.BigText(message);

            var builder = new Notification.Builder(context)
            .SetContentIntent(pendingIntent)
            .SetContentTitle(context.GetString(Resource.String.notification_title))
            .SetContentText(message)
            .SetStyle(bigStyle)
            .SetSmallIcon(isError ? Resource.Drawable.ic_error : Resource.Drawable.ic_schedule)
            .SetDefaults(NotificationDefaults.Sound);

            // From Android O on, notifications need a channel; recreating an existing channel with
            // the same id does not duplicate it.
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O)
            {
                notificationManager.CreateNotificationChannel(new NotificationChannel(NOTIFICATION_CHANNEL_ID, context.GetString(Resource.String.notification_title), NotificationImportance.Default));
                builder.SetChannelId(NOTIFICATION_CHANNEL_ID);
            }

            // Notifying with an id that is already shown replaces that notification.
            notificationManager.Notify(idNotification, builder.Build());
        }
    }
}
