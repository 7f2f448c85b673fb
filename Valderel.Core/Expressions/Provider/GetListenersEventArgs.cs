/*
 * Carries a parameter name plus an initially empty list that handlers can add listener objects to
 * for that parameter.
 */
using System;
using System.Collections.Generic;

namespace Valderel.Core.Expressions.Provider
{
    public class GetListenersEventArgs : EventArgs
    {
        public GetListenersEventArgs(string parameterName)
        {
            ParameterName = parameterName;
        }
        public List<object> Listeners { get; } = new List<object>();
        public string ParameterName { get; private set; }
    }
}
