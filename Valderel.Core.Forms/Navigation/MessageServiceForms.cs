namespace Valderel.Core.Forms.Navigation
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Valderel.Core.Collections;
    using Controls;
    using Xamarin.Forms;

    /// <summary>
    /// Defines a message service using forms.
    /// </summary>
    public abstract class MessageServiceForms
    {
        /// <summary>
        /// Takes care of a running popup view.
        /// </summary>
        private bool InOnClick { get; set; }

        /// <summary>
        /// Selects a displayable item from the provided list.
        /// </summary>
        /// <param name="caption">The text to display as the title of the mini-view.</param>
        /// <param name="items">The list of items provided.</param>
        /// <param name="nullItem">The <see cref="IDisplayableItem"/> to add to the list, a null if not.</param>
        /// <param name="displayType">The display type of the items.</param>
        /// <returns>The selected <see cref="IDisplayableItem"/>, a null if not.</returns>
        public Task<IDisplayableItem> SelectItemAsync(
            string caption,
            IList<IDisplayableItem> items,
            IDisplayableItem nullItem,
            DisplayType displayType)
        {
            return this.SelectItemAsync(caption, items, null, nullItem, displayType);
        }

        /// <summary>
        /// Selects a displayable item from the provided item provider.
        /// </summary>
        /// <param name="caption">The text to display as the title of the mini-view.</param>
        /// <param name="itemProvider">The item provider to call.</param>
        /// <param name="nullItem">The <see cref="IDisplayableItem"/> to add to the list, a null if not.</param>
        /// <param name="displayType">The display type of the items.</param>
        /// <returns>The selected <see cref="IDisplayableItem"/>, a null if not.</returns>
        public Task<IDisplayableItem> SelectItemAsync(
            string caption,
            IDisplayableItemProvider itemProvider,
            IDisplayableItem nullItem,
            DisplayType displayType)
        {
            return this.SelectItemAsync(caption, null, itemProvider, nullItem, displayType);
        }

        /// <summary>
        /// Selects an displayable item with the provided data.
        /// </summary>
        /// <param name="caption">The text to display as the title of the mini-view.</param>
        /// <param name="items">The list of items provided, a null if not.</param>
        /// <param name="itemProvider">The item provider to call if needed, a null if not.</param>
        /// <param name="nullItem">The <see cref="IDisplayableItem"/> to add to the list, a null if not.</param>
        /// <param name="displayType">The display type of the items.</param>
        /// <returns>The selected <see cref="IDisplayableItem"/>, a null if not.</returns>
        private async Task<IDisplayableItem> SelectItemAsync(
            string caption,
            IList<IDisplayableItem> items,
            IDisplayableItemProvider itemProvider,
            IDisplayableItem nullItem,
            DisplayType displayType)
        {
            // The completion source lets the caller wait until the popup is closed, not only until
            // it has been shown.
            TaskCompletionSource<IDisplayableItem> tcs;

            // If this was already clicked, do not open another popup
            // This function is here to prevent double click events because CellDataTemplate does not notify any event nor raise a command
            if (this.InOnClick)
            {
                // A second call made while a popup is opening returns null at once, so it looks
                // the same as no selection.
                return null;
            }

            tcs = new TaskCompletionSource<IDisplayableItem>();

            try
            {
                this.InOnClick = true;

                // With neither a list nor a provider there is nothing to show, and the flag is
                // still cleared by the finally block.
                if (itemProvider == null && items == null)
                {
                    return null;
                }

                DisplayableItemSelectionPopupView popupView = new DisplayableItemSelectionPopupView();

                // When both are given, the list takes precedence and the provider is ignored.
                if (items != null)
                {
                    popupView.FilteredItems = items;
                }
                else
                {
                    popupView.ItemProvider = itemProvider;
                }

                popupView.NullItem = nullItem;
                popupView.Caption = caption;
                popupView.DisplayType = displayType;
                
                popupView.Closed += (s, e) =>
                {
                    // TrySetResult allows the Closed event to fire more than once without
                    // throwing.
                    tcs.TrySetResult(popupView.SelectedItem);
                };

                // The size must be given, the popup is not laid out correctly without it
                NavigationServiceForms.CurrentPage.GetChild<PopupLayout>().ShowPopup(
                    popupView,
                    Constraint.Constant(0),
                    Constraint.Constant(0),
                    Constraint.RelativeToParent(p => p.Width),
                    Constraint.RelativeToParent(p => p.Height));

                // Only the showing is awaited inside the guard; the flag is cleared before the
                // user chooses, so the guard only covers the time taken to open the popup.
                await popupView.ShowAsync();
            }
            finally
            {
                this.InOnClick = false;
            }

            // Waits for the popup to close and returns the item selected at that moment, which may
            // be null.
            return await tcs.Task;
        }
    }
}
