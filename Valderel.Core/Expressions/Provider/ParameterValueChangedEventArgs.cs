/*
 * Event data that carries only a parameter name, set in the constructor and read-only to outside
 * code.
 */
using System;

namespace Valderel.Core.Expressions.Provider
{
    public class ParameterValueChangedEventArgs : EventArgs
    {
        public ParameterValueChangedEventArgs(string parameterName)
        {
            ParameterName = parameterName;
        }
        public string ParameterName { get; private set; }
    }
}
