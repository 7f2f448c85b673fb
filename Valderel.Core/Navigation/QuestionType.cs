namespace Valderel.Core.Navigation
{
    /// <summary>
    /// Specifies the type of question
    /// </summary>
    public enum QuestionType
    {
        /// <summary>
        /// The message box contains three push buttons: Abort, Retry, and Ignore. 
        /// </summary>
        AbortRetryIgnore = 0,

        /// <summary>
        /// The message box contains two push buttons: OK and Cancel.    
        /// </summary>
        OKCancel = 1,

        /// <summary>
        /// The message box contains two push buttons: Retry and Cancel.
        /// </summary>
        RetryCancel = 2,

        /// <summary>
        /// The message box contains two push buttons: Yes and No.
        /// </summary>
        YesNo = 3,

        /// <summary>
        /// The message box contains three push buttons: Yes, No, and Cancel.
        /// </summary>
        YesNoCancel = 4
    }
}
