/*
 * Android version of the message service. It shows alerts, questions, date and time pickers, and
 * single- and multi-choice lists with AlertDialog and picker dialogs. Each call returns a task
 * tied to a TaskCompletionSource that the dialog's button or cancel callbacks complete. Because
 * TrySetResult is used, the first button press or cancel decides the result. All dialogs are
 * attached to CurrentContext, which the current-activity plugin provides. List selection by
 * displayable items is left to the shared Forms base class.
 */
using System;
using System.Threading.Tasks;
using Valderel.Core.Async;
using Valderel.Core.Forms.Droid.Fragments;
using Valderel.Core.Forms.Navigation;
using Valderel.Core.Navigation;
using Valderel.Core.Properties;
using Plugin.CurrentActivity;
using Android.App;
using Android.Content;
using System.Linq;
using System.Collections;
using Valderel.Core.Collections;
using System.Collections.Generic;

namespace Valderel.Core.Forms.Droid.Navigation
{
    public class MessageServiceAndroid : MessageServiceForms, IMessageService
    {
        public string DefaultCaption { get; set; }

        /// <summary>
        /// Prefers the current activity and falls back to the application context when there is
        /// none. Returns null while the activity is finishing, and the alert methods then skip
        /// their dialog.
        /// </summary>
        public Context CurrentContext
        {
            get
            {
                Context context = null;
                if (CrossCurrentActivity.Current.Activity != null)
                {
                    context = CrossCurrentActivity.Current.Activity;
                }
                else
                {
                    context = Android.App.Application.Context;
                }

                // Check if activity is finishing
                if (context is Android.App.Activity && ((Android.App.Activity)context).IsFinishing)
                    return null;

                return context;
            }
        }

        /// <summary>
        /// With no usable context the question is never shown and the task completes at once with
        /// None.
        /// </summary>
        public Task<QuestionResult> AskQuestionAsync(QuestionType type, string text, string caption = null)
        {
            var context = CurrentContext;
            if (context == null)
                return Task.FromResult(QuestionResult.None);

            var tcs = new TaskCompletionSource<QuestionResult>();
            var builder = new AlertDialog.Builder(context);
            builder.SetTitle(caption ?? DefaultCaption);
            builder.SetIcon(Android.Resource.Drawable.IcDialogAlert);
            builder.SetMessage(text);
            // A question type missing from this switch gets no buttons, so its task only completes
            // when the dialog is cancelled.
            switch (type)
            {
                case QuestionType.AbortRetryIgnore:
                    // For AbortRetryIgnore, Retry is put on the neutral button, between Abort and
                    // Ignore.
                    builder.SetPositiveButton(Resources.Abort, (e, args) => tcs.TrySetResult(QuestionResult.Abort));
                    builder.SetNegativeButton(Resources.Ignore, (e, args) => tcs.TrySetResult(QuestionResult.Ignore));
                    builder.SetNeutralButton(Resources.Retry, (e, args) => tcs.TrySetResult(QuestionResult.Retry));
                    break;

                case QuestionType.OKCancel:
                    builder.SetPositiveButton(Resources.Ok, (e, args) => tcs.TrySetResult(QuestionResult.OK));
                    builder.SetNegativeButton(Resources.Cancel, (e, args) => tcs.TrySetResult(QuestionResult.Cancel));
                    break;

                case QuestionType.RetryCancel:
                    builder.SetPositiveButton(Resources.Retry, (e, args) => tcs.TrySetResult(QuestionResult.Retry));
                    builder.SetNegativeButton(Resources.Cancel, (e, args) => tcs.TrySetResult(QuestionResult.Cancel));
                    break;

                case QuestionType.YesNo:
                    builder.SetPositiveButton(Resources.Yes, (e, args) => tcs.TrySetResult(QuestionResult.Yes));
                    builder.SetNegativeButton(Resources.No, (e, args) => tcs.TrySetResult(QuestionResult.No));
                    break;

                case QuestionType.YesNoCancel:
                    builder.SetPositiveButton(Resources.Yes, (e, args) => tcs.TrySetResult(QuestionResult.Yes));
                    builder.SetNegativeButton(Resources.No, (e, args) => tcs.TrySetResult(QuestionResult.No));
                    builder.SetNeutralButton(Resources.Cancel, (e, args) => tcs.TrySetResult(QuestionResult.Cancel));
                    break;
            }
            // Dismissing the dialog without a button (back key, outside touch) answers No to a
            // yes/no question and Cancel to the others.
            builder.Show().CancelEvent += (s, e) => tcs.TrySetResult(type == QuestionType.YesNo ? QuestionResult.No : QuestionResult.Cancel);

            return tcs.Task;
        }

        /// <summary>
        /// Must derive from Java.Lang.Object so it can be passed to the Java cancel-listener API.
        /// It completes the message task when the dialog is cancelled by the back key or an outside
        /// touch.
        /// </summary>
        private class Listener : Java.Lang.Object, IDialogInterfaceOnCancelListener
        {
            private TaskCompletionSource<AsyncVoid> TaskCompletionSource { get; set; }

            public Listener(TaskCompletionSource<AsyncVoid> tcs)
            {
                TaskCompletionSource = tcs;
            }

            public void OnCancel(IDialogInterface dialog)
            {
                TaskCompletionSource.TrySetResult(default(AsyncVoid));
            }
        }

        /// <summary>
        /// Error and info messages look the same, and both apply DefaultCaption when no caption is
        /// given.
        /// </summary>
        public Task DisplayErrorMessageAsync(string text, string caption = null)
        {
            return DisplayMessageAsync(text, caption ?? DefaultCaption);
        }

        public Task DisplayInfoMessageAsync(string text, string caption = null)
        {
            return DisplayMessageAsync(text, caption ?? DefaultCaption);
        }

        public Task DisplayMessageAsync(string text, string caption = null)
        {
            var context = CurrentContext;
            if (context == null)
                return Task.FromResult(typeof(AsyncVoid));

            var tcs = new TaskCompletionSource<AsyncVoid>();
            var builder = new AlertDialog.Builder(context);
            // The caption is used as given. DefaultCaption is only applied by the error and info
            // wrappers above, not by this method.
            builder.SetTitle(caption);
            builder.SetIcon(Android.Resource.Drawable.IcDialogAlert);
            builder.SetMessage(text);
            builder.SetPositiveButton(Resources.Ok, (e, args) => tcs.TrySetResult(default(AsyncVoid)));
            builder.SetOnCancelListener(new Listener(tcs));
            builder.Show();

            return tcs.Task;
        }

        public Task<DateTime?> SelectDateAsync(DateTime date)
        {
            // Requires the current context to be an activity that is not finishing, because the
            // fragment is shown through its FragmentManager.
            var currentActivity = (Activity)CurrentContext;
            var tcs = new TaskCompletionSource<DateTime?>();
            // The dismiss handler also runs after a date is chosen. Since the date handler
            // completes the task first, TrySetResult(null) then has no effect, so null only comes
            // back when the dialog is closed without a choice.
            var fragment = new DatePickerDialogFragment(currentActivity, date, (s, args) => tcs.TrySetResult(args.Date),
            (s, args) => tcs.TrySetResult(null));
            fragment.Show(currentActivity.FragmentManager, null);
            return tcs.Task;
        }

        /// <summary>
        /// Returns the chosen time on the given day, or null when the dialog is cancelled.
        /// </summary>
        public Task<DateTime?> SelectTimeAsync(DateTime date)
        {
            var tcs = new TaskCompletionSource<DateTime?>();
            // The result is that day's midnight plus the chosen hour and minute, so picking 14:30
            // keeps the day and drops seconds. The dialog uses 24-hour mode.
            var dialog = new TimePickerDialog(CurrentContext, (s, args) => tcs.TrySetResult(date.Date.AddHours(args.HourOfDay).AddMinutes(args.Minute)), date.Hour, date.Minute, true);
            dialog.CancelEvent += (s, e) => tcs.TrySetResult(null);
            dialog.Show();
            return tcs.Task;
        }

        public async Task<TimeSpan?> SelectTimeSpanAsync(TimeSpan timeSpan)
        {
            // Goes through a DateTime on today's date, so spans of a day or more wrap around. A
            // span of 25 hours opens the picker at 01:00, and only the time of day comes back.
            return (await SelectTimeAsync(DateTime.Today.Add(timeSpan)))?.TimeOfDay;
        }

        public Task<int> SelectItemAsync(string text, IEnumerable items, int selectedItem = default(int), string caption = null)
        {
            var tcs = new TaskCompletionSource<int>();

            var builder = new AlertDialog.Builder(CurrentContext);
            // The text becomes the title, and the caption is only used when text is null.
            builder.SetTitle(text ?? caption);
            var which = selectedItem;
            // The index is updated on each tap, and OK returns the last one tapped. If nothing is
            // tapped it returns selectedItem. Cancel, back or an outside touch return -1.
            builder.SetSingleChoiceItems(items.Cast<object>().Select(o => o.ToString()).ToArray(), which, (s, args) => which = args.Which);
            builder.SetPositiveButton(Android.Resource.String.Ok, (s, e) => tcs.TrySetResult(which));
            builder.SetNegativeButton(Android.Resource.String.Cancel, (s, e) => tcs.TrySetResult(-1));

            builder.Show().CancelEvent += (s, e) => tcs.TrySetResult(-1);
            return tcs.Task;
        }

        /// <summary>
        /// Both explicit implementations pass the displayable-item selection to the shared
        /// MessageServiceForms version, which is used instead of the string-list dialog.
        /// </summary>
        Task<IDisplayableItem> IMessageService.SelectItemAsync(string caption, IList<IDisplayableItem> items, IDisplayableItem nullItem, DisplayType displayType)
        {
            return base.SelectItemAsync(caption, items, nullItem, displayType);
        }

        Task<IDisplayableItem> IMessageService.SelectItemAsync(string caption, IDisplayableItemProvider itemProvider, IDisplayableItem nullItem, DisplayType displayType)
        {
            return base.SelectItemAsync(caption, itemProvider, nullItem, displayType);
        }

        public Task<int[]> SelectItemsAsync(string text, IList items, IEnumerable<int> selectedItems, string caption = null)
        {
            var tcs = new TaskCompletionSource<int[]>();

            var builder = new AlertDialog.Builder(CurrentContext);
            builder.SetTitle(text ?? caption);
            var source = items.Cast<object>().Select(o => o.ToString()).ToArray();
            var itemSelection = new bool[source.Length];

            // The selection is marked by position, and indices in selectedItems that fall outside
            // the list are ignored.
            if (selectedItems != null)
            {
                for (var i = 0; i < source.Length; i++)
                {
                    itemSelection[i] = selectedItems.Contains(i);
                }
            }

            builder.SetMultiChoiceItems(source, itemSelection, (s, args) => itemSelection[args.Which] = args.IsChecked);
            // Returns the checked positions in ascending order, so a selection of [false, true,
            // true] gives [1, 2]. Cancelling gives null.
            builder.SetPositiveButton(Android.Resource.String.Ok, (s, e) => tcs.SetResult(itemSelection.Select((v, i) => v ? i : -1).Where(i => i >= 0).ToArray()));
            builder.SetNegativeButton(Android.Resource.String.Cancel, (s, e) => tcs.TrySetResult(null));

            builder.Show().CancelEvent += (s, e) => tcs.TrySetResult(null);
            return tcs.Task;
        }

        public Task DisplayErrorMessageAsync(Exception exception, string caption = null)
        {
            return DisplayMessageAsync(GetErrorMessage(exception), caption);
        }

        /// <summary>
        /// Flattens nested AggregateExceptions into one line per innermost exception and drops the
        /// aggregate's own message. An aggregate of A("x") and another aggregate holding B("y")
        /// gives "x" and "y" on separate lines.
        /// </summary>
        private static string GetErrorMessage(Exception ex)
        {
            var aggrEx = ex as AggregateException;
            if (aggrEx != null)
            {
                return string.Join(Environment.NewLine, aggrEx.InnerExceptions.Select(innerEx => GetErrorMessage(innerEx)).ToArray());
            }

            return ex.Message;
        }
    }
}
