/*
 * Dialog fragment that shows a date picker and reports the outcome in one of two ways. One is a
 * Java listener pair passed to the dialog itself. The other is a pair of .NET event handlers,
 * where the dismiss handler is raised from the fragment's own OnDismiss. The constructor used
 * decides which pair is set.
 */
using Android.App;
using Android.Content;
using Android.OS;
using System;

namespace Valderel.Core.Forms.Droid.Fragments
{

    public class DatePickerDialogFragment : DialogFragment
    {
        readonly Context _context;
        DateTime _date;
        readonly DatePickerDialog.IOnDateSetListener _listener;
        readonly IDialogInterfaceOnDismissListener _dismissListener;

        readonly EventHandler<DatePickerDialog.DateSetEventArgs> _eventHandler;
        readonly EventHandler _dismissHandler;

        public DatePickerDialogFragment(Context context, DateTime date, DatePickerDialog.IOnDateSetListener listener, IDialogInterfaceOnDismissListener dismissListener)
        {
            _context = context;
            _date = date;
            _listener = listener;
            _dismissListener = dismissListener;
        }

        /// <summary>
        /// This constructor has no context and no callbacks, so its picker opens on today's date
        /// against the host Activity and reports nothing.
        /// </summary>
        public DatePickerDialogFragment()
        {
            _date = DateTime.Today;
        }

        public DatePickerDialogFragment(Context context, DateTime date, EventHandler<DatePickerDialog.DateSetEventArgs> eventHandler, EventHandler dismissHandler)
        {
            _context = context;
            _date = date;
            _eventHandler = eventHandler;
            _dismissHandler = dismissHandler;
        }

        public override Dialog OnCreateDialog(Bundle savedState)
        {
            DatePickerDialog picker = null;
            if (_listener != null)
            {
                // Android counts months from zero, so March (Month 3) is passed as 2. The picker
                // uses the given context, or the host activity when no context was given.
                picker = new DatePickerDialog(_context ?? Activity, _listener, _date.Year, _date.Month - 1, _date.Day);
            }
            else
            {
                // The event-handler constructor and the parameterless one both end up here. With
                // the parameterless one, _eventHandler is null.
                picker = new DatePickerDialog(_context ?? Activity, _eventHandler, _date.Year, _date.Month - 1, _date.Day);
            }

            if (_dismissListener != null)
                picker.SetOnDismissListener(_dismissListener);

            return picker;
        }

        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);
            // This fires on every dismissal, including the one that follows choosing a date.
            // Callers that want a single result must ignore the second signal.
            _dismissHandler?.Invoke(this, EventArgs.Empty);
        }
    }
}
