using System;

namespace Valderel.Core.Exceptions
{
    /// <summary>
    /// Error whose message is meant for the user; Log tells whether it should also be reported.
    /// </summary>
    public class BusinessException : Exception
    {
        public BusinessException(string message) : base(message)
        {
        }

        public BusinessException(string message, Exception innerException, bool log) : base(message, innerException)
        {
            Log = log;
        }

        /// <summary>
        /// True when the exception should be sent to the exception logger.
        /// </summary>
        public bool Log { get; }
    }
}
