using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Valderel.Core.Collections;

namespace Valderel.Core.Navigation
{
    /// <summary>
    /// Service that display different types of message boxes
    /// </summary>
    public interface IMessageService
    {
        /// <summary>
        /// Gets or sets the default caption.
        /// </summary>
        /// <value>
        /// The default caption.
        /// </value>
        string DefaultCaption { get; set; }

        /// <summary>
        /// Asks the question.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="text">The text.</param>
        /// <param name="caption">The caption.</param>
        /// <returns>The user response</returns>
        Task<QuestionResult> AskQuestionAsync(QuestionType type, string text, string caption = null);

        /// <summary>
        /// Displays the error message.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="caption">The caption.</param>
        Task DisplayErrorMessageAsync(string text, string caption = null);

        /// <summary>
        /// Displays the information message.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="caption">The caption.</param>
        Task DisplayInfoMessageAsync(string text, string caption = null);

        /// <summary>
        /// Diplays a simple message.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="caption">The caption.</param>
        Task DisplayMessageAsync(string text, string caption = null);

        /// <summary>
        /// Selects a date.
        /// </summary>
        /// <param name="date">The initial date.</param>
        /// <returns>The selected date</returns>
        Task<DateTime?> SelectDateAsync(DateTime date);

        /// <summary>
        /// Selects a time.
        /// </summary>
        /// <param name="date">The initial date.</param>
        /// <returns>The selected time</returns>
        Task<DateTime?> SelectTimeAsync(DateTime date);

        /// <summary>
        /// Selects a timeSpan.
        /// </summary>
        /// <returns>The selected time span</returns>
        Task<TimeSpan?> SelectTimeSpanAsync(TimeSpan timeSpan);

        /// <summary>
        /// Selects one item in a list.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="items">The items.</param>
        /// <param name="selectedItem">The selected item.</param>
        /// <param name="caption">The caption.</param>
        /// <returns>The id of the selected item</returns>
        Task<int> SelectItemAsync(string text, IEnumerable items, int selectedItem = 0, string caption = null);

        /// <summary>
        /// Selects multiple items in a list.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="items"></param>
        /// <param name="selectedItems"></param>
        /// <param name="caption"></param>
        /// <returns>The ids of the selected items; null if the user cancels</returns>
        Task<int[]> SelectItemsAsync(string text, IList items, IEnumerable<int> selectedItems, string caption = null);

        /// <summary>
        /// Selects an item in a list.
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="items"></param>
        /// <param name="nullItem">The item that represents no selection</param>
        /// <param name="displayType">Type of display</param>
        /// <returns></returns>
        Task<IDisplayableItem> SelectItemAsync(string caption, IList<IDisplayableItem> items, IDisplayableItem nullItem,
                                   DisplayType displayType);

        /// <summary>
        /// Selects an item in a list, using a displayable items provider.
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="itemProvider"></param>
        /// <param name="nullItem">The item that represents no selection</param>
        /// <param name="displayType">Type of display</param>
        /// <returns></returns>
        Task<IDisplayableItem> SelectItemAsync(string caption, IDisplayableItemProvider itemProvider,
                                   IDisplayableItem nullItem, DisplayType displayType);

        /// <summary>
        /// Displays the error message.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <param name="caption">The caption.</param>
        Task DisplayErrorMessageAsync(Exception exception, string caption = null);
    }
}
