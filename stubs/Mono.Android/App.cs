// Stand-in de Mono.Android : activités, application, dialogues (texte affiché, réponse prise d'une file qu'un test
// remplit, par défaut le bouton positif), notifications affichées, alarmes sur minuterie ; membres appelés seulement.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.OS;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool Exported { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
    }

    /// <summary>L'application : son contexte est celui de tout le processus.</summary>
    public class Application : Context
    {
        private static readonly Lazy<Application> _context = new Lazy<Application>(() => new Application());

        public static Context Context => _context.Value;
    }

    /// <summary>Activité : un écran de l'application.</summary>
    public class Activity : Context
    {
        public bool IsFinishing { get; private set; }

        public FragmentManager FragmentManager { get; } = new FragmentManager();

        public Content.PM.ScreenOrientation RequestedOrientation { get; set; } = Content.PM.ScreenOrientation.Unspecified;

        /// <summary>Ce que fait le système à la création de l'activité : appelle OnCreate.</summary>
        public void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Content.PM.Permission[] grantResults)
        {
        }

        /// <summary>
        /// This only sets IsFinishing and writes a line. On Android, finishing also closes the
        /// screen and is followed by the pause, stop and destroy callbacks, none of which happen
        /// here.
        /// </summary>
        public void Finish()
        {
            IsFinishing = true;
            Console.WriteLine($"[Android] {GetType().Name} finished");
        }
    }

    /// <summary>Dialogue : affiché sur la console.</summary>
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        private IDialogInterfaceOnDismissListener _dismissListener;

        public event EventHandler CancelEvent;

        internal event EventHandler DismissEvent;

        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener)
        {
            _dismissListener = listener;
        }

        /// <summary>
        /// This base Show displays nothing, whereas Android's Dialog.show puts the window on
        /// screen.
        /// </summary>
        public virtual void Show()
        {
        }

        /// <summary>
        /// The dismiss listener and DismissEvent fire on every call here. Android's dismiss does
        /// nothing for a dialog that is not showing.
        /// </summary>
        public void Dismiss()
        {
            _dismissListener?.OnDismiss(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }
    }

    /// <summary>
    /// Dialogue d'alerte. Son texte est écrit sur la console ; la réponse, donnée ensuite sur le fil principal, est prise de <see cref="Answers"/> :
    /// un index (0 ou plus) coche ou choisit cet élément puis la réponse suivante est lue, un DialogButtonType
    /// (-1 positif, -2 négatif, -3 neutre) appuie sur ce bouton, int.MinValue annule ; file vide : bouton positif.
    /// </summary>
    public class AlertDialog : Dialog
    {
        /// <summary>Réponses que donnera l'utilisateur aux prochains dialogues.</summary>
        public static ConcurrentQueue<int> Answers { get; } = new ConcurrentQueue<int>();

        private readonly Builder _builder;

        internal AlertDialog(Builder builder)
        {
            _builder = builder;
        }

        internal static int NextAnswer() => Answers.TryDequeue(out var answer) ? answer : (int)DialogButtonType.Positive;

        public override void Show()
        {
            var b = _builder;
            Console.WriteLine("[Android] AlertDialog: " + string.Join(" - ", new[] { b.Title, b.Message }.Where(t => t != null))
                + (b.Items != null ? " [" + string.Join(" | ", b.Items.Select((item, i) => $"{i}:{item}")) + "]" : "")
                + string.Concat(b.Buttons.Select(button => $" ({button.Value.Text})")));
            // Comme sur l'appareil, l'utilisateur répond après le retour de Show.
            Looper.MainLooper.Post(Answer);
        }

        private void Answer()
        {
            var b = _builder;
            var answer = NextAnswer();
            while (answer >= 0)
            {
                if (b.Checked != null)
                {
                    b.Checked[answer] = !b.Checked[answer];
                    b.MultiChoice?.Invoke(this, new DialogMultiChoiceClickEventArgs(answer, b.Checked[answer]));
                }
                else
                {
                    b.SingleChoice?.Invoke(this, new DialogClickEventArgs(answer));
                }
                answer = NextAnswer();
            }
            if (answer == int.MinValue)
            {
                b.CancelListener?.OnCancel(this);
                Cancel();
                return;
            }
            if (b.Buttons.TryGetValue((DialogButtonType)answer, out var pressed))
            {
                Console.WriteLine($"[Android] AlertDialog: {pressed.Text}");
                pressed.Handler?.Invoke(this, new DialogClickEventArgs(answer));
                Dismiss();
            }
        }

        /// <summary>Construit un dialogue d'alerte.</summary>
        public class Builder
        {
            private readonly Context _context;

            internal string Title { get; private set; }
            internal string Message { get; private set; }
            internal string[] Items { get; private set; }
            internal bool[] Checked { get; private set; }
            internal EventHandler<DialogClickEventArgs> SingleChoice { get; private set; }
            internal EventHandler<DialogMultiChoiceClickEventArgs> MultiChoice { get; private set; }
            internal IDialogInterfaceOnCancelListener CancelListener { get; private set; }
            internal Dictionary<DialogButtonType, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons { get; } = new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>();

            public Builder(Context context)
            {
                _context = context;
            }

            public Builder SetTitle(string title) { Title = title; return this; }

            public Builder SetIcon(int iconId) => this;

            public Builder SetMessage(string message) { Message = message; return this; }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text, handler);

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, _context.GetString(textId), handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text, handler);

            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, _context.GetString(textId), handler);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Neutral, text, handler);

            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) { CancelListener = listener; return this; }

            /// <summary>
            /// checkedItem is ignored here, while Android opens the list with that item selected.
            /// </summary>
            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
            {
                Items = items;
                SingleChoice = handler;
                return this;
            }

            public Builder SetMultiChoiceItems(string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler)
            {
                Items = items;
                Checked = checkedItems;
                MultiChoice = handler;
                return this;
            }

            public AlertDialog Show()
            {
                var dialog = new AlertDialog(this);
                dialog.Show();
                return dialog;
            }

            private Builder Button(DialogButtonType type, string text, EventHandler<DialogClickEventArgs> handler)
            {
                Buttons[type] = (text, handler);
                return this;
            }
        }
    }

    /// <summary>Dialogue de choix d'une date : la date proposée est choisie par le bouton positif.</summary>
    public class DatePickerDialog : Dialog
    {
        private readonly IOnDateSetListener _listener;
        private readonly EventHandler<DateSetEventArgs> _handler;
        private readonly DateTime _date;

        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth)
        {
            _listener = listener;
            _date = new DateTime(year, monthOfYear + 1, dayOfMonth);
        }

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth)
        {
            _handler = callBack;
            _date = new DateTime(year, monthOfYear + 1, dayOfMonth);
        }

        /// <summary>
        /// The answer is taken from AlertDialog.Answers before Show returns, so the listener or
        /// handler has already run when Show returns. AlertDialog here and the device both answer
        /// after Show returns. Any answer other than positive cancels the dialog.
        /// </summary>
        public override void Show()
        {
            Console.WriteLine($"[Android] DatePickerDialog: {_date:d}");
            var answer = AlertDialog.NextAnswer();
            if (answer == (int)DialogButtonType.Positive)
            {
                // The view argument is null here; Android passes the DatePicker.
                _listener?.OnDateSet(null, _date.Year, _date.Month - 1, _date.Day);
                _handler?.Invoke(this, new DateSetEventArgs(_date));
                Dismiss();
            }
            else
            {
                Cancel();
            }
        }

        public interface IOnDateSetListener
        {
            void OnDateSet(Widget.DatePicker view, int year, int month, int dayOfMonth);
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DateTime date)
            {
                Date = date;
            }

            public DateTime Date { get; }
        }
    }

    /// <summary>Dialogue de choix d'une heure : l'heure proposée est choisie par le bouton positif.</summary>
    public class TimePickerDialog : Dialog
    {
        private readonly EventHandler<TimeSetEventArgs> _handler;
        private readonly int _hourOfDay;
        private readonly int _minute;

        public TimePickerDialog(Context context, EventHandler<TimeSetEventArgs> callBack, int hourOfDay, int minute, bool is24HourView)
        {
            _handler = callBack;
            _hourOfDay = hourOfDay;
            _minute = minute;
        }

        /// <summary>
        /// As in DatePickerDialog, the answer is read inside Show. is24HourView is ignored, and the
        /// time is always written in 24-hour form.
        /// </summary>
        public override void Show()
        {
            Console.WriteLine($"[Android] TimePickerDialog: {_hourOfDay:00}:{_minute:00}");
            if (AlertDialog.NextAnswer() == (int)DialogButtonType.Positive)
            {
                _handler?.Invoke(this, new TimeSetEventArgs(_hourOfDay, _minute));
                Dismiss();
            }
            else
            {
                Cancel();
            }
        }

        public class TimeSetEventArgs : EventArgs
        {
            public TimeSetEventArgs(int hourOfDay, int minute)
            {
                HourOfDay = hourOfDay;
                Minute = minute;
            }

            public int HourOfDay { get; }

            public int Minute { get; }
        }

        public interface IOnTimeSetListener
        {
            void OnTimeSet(Widget.TimePicker view, int hourOfDay, int minute);
        }
    }

    /// <summary>Gestionnaire de fragments d'une activité.</summary>
    public class FragmentManager : Java.Lang.Object
    {
    }

    /// <summary>Fragment qui montre un dialogue.</summary>
    public class DialogFragment : Java.Lang.Object
    {
        /// <summary>Activité qui tient le fragment ; le stand-in ne recrée pas de fragment, elle reste nulle.</summary>
        public Activity Activity { get; }

        /// <summary>
        /// The default here is null, whereas Android's DialogFragment builds a plain Dialog when
        /// this method is not overridden.
        /// </summary>
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => null;

        public virtual void OnDismiss(IDialogInterface dialog)
        {
        }

        /// <summary>
        /// The dialog is created and shown at once, with no saved state, and the tag is unused.
        /// Android instead commits a fragment transaction and creates the dialog later.
        /// </summary>
        public void Show(FragmentManager manager, string tag)
        {
            var dialog = OnCreateDialog(null);
            dialog.DismissEvent += (s, e) => OnDismiss(dialog);
            dialog.Show();
        }
    }

    [Flags]
    public enum NotificationDefaults
    {
        Sound = 1
    }

    /// <summary>Notification.</summary>
    public class Notification : Java.Lang.Object
    {
        internal string Title { get; set; }
        internal string Text { get; set; }
        internal string ChannelId { get; set; }

        public abstract class Style : Java.Lang.Object
        {
        }

        public class BigTextStyle : Style
        {
            internal string Text { get; private set; }

            public BigTextStyle BigText(string text)
            {
                Text = text;
                return this;
            }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Notification _notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder SetContentIntent(PendingIntent intent) => this;

            public Builder SetContentTitle(string title) { _notification.Title = title; return this; }

            public Builder SetContentText(string text) { _notification.Text = text; return this; }

            /// <summary>
            /// A big text replaces the content text here, so a later SetContentText overwrites it.
            /// Android keeps both and shows the big text only when the notification is expanded.
            /// </summary>
            public Builder SetStyle(Style style)
            {
                if (style is BigTextStyle big && big.Text != null)
                    _notification.Text = big.Text;
                return this;
            }

            public Builder SetSmallIcon(int icon) => this;

            public Builder SetDefaults(NotificationDefaults defaults) => this;

            public Builder SetChannelId(string channelId) { _notification.ChannelId = channelId; return this; }

            public Notification Build() => _notification;
        }
    }

    public enum NotificationImportance
    {
        Default = 3
    }

    /// <summary>Canal de notifications (Android 8 et plus).</summary>
    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
        }

        public string Id { get; }
    }

    /// <summary>Affiche les notifications sur la console ; comme Android 8 et plus, ignore celles sans canal créé.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        private static readonly HashSet<string> Channels = new HashSet<string>();

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (Channels)
                Channels.Add(channel.Id);
        }

        public void Notify(int id, Notification notification)
        {
            lock (Channels)
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O && (notification.ChannelId == null || !Channels.Contains(notification.ChannelId)))
                {
                    Console.WriteLine($"[Android] Notification {id} ignorée : pas de canal");
                    return;
                }
            Console.WriteLine($"[Android] Notification {id}: {notification.Title} - {notification.Text}");
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Immutable = 0x4000000
    }

    /// <summary>Intention différée : diffusion à un récepteur ou ouverture d'une activité.</summary>
    public sealed class PendingIntent : Java.Lang.Object
    {
        private PendingIntent(Context context, int requestCode, Intent intent)
        {
            Context = context;
            RequestCode = requestCode;
            Intent = intent;
        }

        internal Context Context { get; }
        internal int RequestCode { get; }
        internal Intent Intent { get; }

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, requestCode, intent);

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, requestCode, intent);

        /// <summary>Envoie l'intention à son récepteur.</summary>
        internal void Send()
        {
            // Each send makes a new receiver from the intent's component type and calls OnReceive
            // on the calling thread, which for alarms is the timer's thread. Android delivers
            // broadcasts on the main thread.
            var receiver = (BroadcastReceiver)Activator.CreateInstance(Intent.Component, true);
            receiver.OnReceive(Context, Intent);
        }
    }

    public enum AlarmType
    {
        ElapsedRealtimeWakeup = 2
    }

    /// <summary>Alarmes : une minuterie par intention (même code et même destinataire : l'alarme est remplacée).</summary>
    public class AlarmManager : Java.Lang.Object
    {
        public const long IntervalFifteenMinutes = 900000;

        /// <summary>
        /// Alarms are keyed only by request code and component, and each AlarmManager instance
        /// keeps its own. Android matches pending intents system-wide by request code together with
        /// the intent's action, data, type, component and categories.
        /// </summary>
        private readonly Dictionary<(int, Type), Timer> _alarms = new Dictionary<(int, Type), Timer>();

        /// <summary>
        /// The alarm type is ignored and the timer fires at the exact delay. Since Android 4.4, Set
        /// is inexact and the system may defer delivery.
        /// </summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            var key = (operation.RequestCode, operation.Intent.Component);
            var delay = Math.Max(0, triggerAtMillis - SystemClock.ElapsedRealtime());
            lock (_alarms)
            {
                if (_alarms.TryGetValue(key, out var previous))
                    previous.Dispose();
                Timer timer = null;
                timer = new Timer(_ =>
                {
                    lock (_alarms)
                        if (_alarms.TryGetValue(key, out var current) && current == timer)
                            _alarms.Remove(key);
                    Console.WriteLine($"[Android] Alarm: {operation.Intent}");
                    operation.Send();
                }, null, Timeout.Infinite, Timeout.Infinite);
                _alarms[key] = timer;
                timer.Change(delay, Timeout.Infinite);
            }
        }
    }
}
