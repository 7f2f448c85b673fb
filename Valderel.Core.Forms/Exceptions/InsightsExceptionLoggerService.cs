using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valderel.Core.Forms.Exceptions
{
    using Valderel.Core.Exceptions;
    using Xamarin;

    /// <summary>
    /// Defines insights as an exception logger service.
    /// For profiling analysis in Xamarin Components
    /// </summary>
    internal class InsightsExceptionLoggerService : IExceptionLoggerService
    {
        private string _userId;

        /// <summary>
        /// Gets or sets an associated user id.
        /// </summary>
        public string UserId
        {
            get
            {
                return _userId;
            }

            set
            {
                // A blank id is treated the same as no id, and reporting switches to an anonymous
                // guest identity.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    _userId = value;

                    // ReSharper disable once ExplicitCallerInfoArgument
                    Insights.Identify(_userId, null);
                }
                else
                {
                    _userId = null;

                    // ReSharper disable once ExplicitCallerInfoArgument
                    Insights.Identify("X-Xamarin-Identify-Guest", null);
                }
            }
        }

        #region Implementation of IExceptionLogger

        /// <summary>
        /// Report an error to Insights.
        /// </summary>
        /// <param name="ex">the exception object to report</param>
        public void ReportError(Exception ex)
        {
            // Errors and warnings differ only in the severity sent with the same exception.
            Insights.Report(ex, Insights.Severity.Error);
        }

        /// <summary>
        /// Report a warning to Insights.
        /// </summary>
        /// <param name="ex">the exception object to report</param>
        public void ReportWarning(Exception ex)
        {
            Insights.Report(ex, Insights.Severity.Warning);
        }

        /// <summary>
        /// Send pending exceptions.
        /// </summary>
        /// <returns>a <see cref="Task"/></returns>
        public async Task SendPendingDataAsync()
        {
            // The two transmission switches are saved so that the user's settings are put back
            // even when the purge throws.
            bool wasDataTransmissionDisabled = Insights.DisableDataTransmission;
            bool wasDataTransmissionForced = Insights.ForceDataTransmission;

            try
            {
                // Transmission is forced on only while the pending crash reports are purged.
                Insights.DisableDataTransmission = false;
                Insights.ForceDataTransmission = true;
                await Insights.PurgePendingCrashReports();
            }
            finally
            {
                Insights.DisableDataTransmission = wasDataTransmissionDisabled;
                Insights.ForceDataTransmission = wasDataTransmissionForced;
            }
        }

        /// <summary>
        /// Report an event.
        /// </summary>
        /// <param name="eventIdentifier">identifier of the event</param>
        /// <param name="key">value identifier</param>
        /// <param name="value">value</param>
        public void LogEvent(string eventIdentifier, string key, string value)
        {
            // Events logged before Insights is initialized are dropped silently, not queued.
            if (!Insights.IsInitialized)
            {
                return;
            }

            Insights.Track(eventIdentifier, key, value);
        }

        /// <summary>
        /// Report an event.
        /// </summary>
        /// <param name="eventIdentifier">identifier of the event</param>
        /// <param name="table">table of values</param>
        public void LogEvent(string eventIdentifier, IDictionary<string, string> table = null)
        {
            if (!Insights.IsInitialized)
            {
                return;
            }

            Insights.Track(eventIdentifier, table);
        }
        #endregion
    }
}
