using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valderel.Core.Exceptions
{
    /// <summary>
    /// Error reporting and event logging; UserId ties reports to a user.
    /// </summary>
    public interface IExceptionLoggerService
    {
        string UserId { get; set; }

        // Error is an unexpected behavior
        void ReportError(Exception ex);
        // Warning : a disturbing and handled message error
        void ReportWarning(Exception ex);

        /// <summary>
        /// Sends reports and events still waiting to be sent.
        /// </summary>
        Task SendPendingDataAsync();

        void LogEvent(string eventIdentifier, string key, string value);
        void LogEvent(string eventIdentifier, IDictionary<string, string> table = null);
    }
}
