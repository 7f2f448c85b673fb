/*
 * Event data for a changed field value: the parameter name goes to the base class, and the value
 * held before the change is kept.
 */
using Valderel.Core.Expressions.Provider;

namespace Demat.ViewModel.Event
{
    public class FieldValueChangedEventArgs : ParameterValueChangedEventArgs
    {
        public object OldValue { get; private set; }

        public FieldValueChangedEventArgs(string parameterName, object oldValue) : base(parameterName)
        {
            this.OldValue = oldValue;
        }
    }
}
