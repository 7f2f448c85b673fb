namespace Valderel.Core.Navigation
{
    /// <summary>
    /// User's answer to a message box. Values are numbered explicitly, so renumbering breaks any
    /// stored or cast result; None means the box closed without any button.
    /// </summary>
    public enum QuestionResult
    {
        /// <summary>
        /// Abort
        /// </summary>
        Abort = 0,

        /// <summary>
        /// Cancel
        /// </summary>
        Cancel = 1,

        /// <summary>
        /// Ignore
        /// </summary>
        Ignore = 2,

        /// <summary>
        /// No
        /// </summary>
        No = 3,

        /// <summary>
        /// Ok
        /// </summary>
        OK = 4,

        /// <summary>
        /// Retry
        /// </summary>
        Retry = 5,

        /// <summary>
        /// Yes
        /// </summary>
        Yes = 6,

        /// <summary>
        /// No button pressed
        /// </summary>
        None = 7
    }
}
