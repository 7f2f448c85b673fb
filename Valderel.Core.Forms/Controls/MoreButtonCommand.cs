/*
 * Wraps a bindable ICommand as one entry of a more-button menu, with display text, a destructive
 * flag and a visibility switch. When Command changes, the property-changed handler moves the
 * CanExecuteChanged subscription from the old command to the new one and then raises this object's
 * own CanExecuteChanged, so a listener re-reads CanExecute both when the command is swapped and
 * whenever the wrapped command's state changes.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Controls
{
    public class MoreButtonCommand : BindableObject
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(MoreButtonCommand), null, BindingMode.OneWay, null, OnCommandPropertyChanged);
       
        public string Text { get; set; }        

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public bool IsDestructive { get; set; }
        public bool IsVisible { get; set; } = true;

        public event EventHandler<EventArgs> CanExecuteChanged;

        /// <summary>
        /// True only when the entry is visible, a command is set and that command accepts a null
        /// parameter; any one of the three being false makes the entry unavailable.
        /// </summary>
        public bool CanExecute()
        {
            return IsVisible && Command != null && Command.CanExecute(null);
        }

        public void Execute()
        {
            if (Command.CanExecute(null))
            {
                Command.Execute(null);
            }
        }

        private void OnCanExecuteChanged(object sender, EventArgs e)
        {
            RaiseCanExecuteChanged();
        }

        private static void OnCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            MoreButtonCommand s = (MoreButtonCommand)bindable;

            ICommand oldCommand = (ICommand)oldValue;
            if (oldCommand != null)
            {                
                oldCommand.CanExecuteChanged -= s.OnCanExecuteChanged;
            }

            ICommand newCommand = (ICommand)newValue;
            if (newCommand != null)
            {                
                newCommand.CanExecuteChanged += s.OnCanExecuteChanged;
            }

            // Raised even when the new value is null, so listeners also learn that the entry has
            // become unavailable.
            s.RaiseCanExecuteChanged();            
        }

        private void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
