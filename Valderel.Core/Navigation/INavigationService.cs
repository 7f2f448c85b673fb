using System;
using Valderel.Core.ViewModel;

namespace Valderel.Core.Navigation
{
    /// <summary>
    /// Service that allow to open a View, depending both on the View interface and on the underlying ViewModel
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// Registers a view implementation.
        /// </summary>
        /// <param name="iViewType">Type of the i view.</param>
        /// <param name="viewType">Type of the view.</param>
        void RegisterViewType(Type iViewType, Type viewType);

        /// <summary>
        /// Registers a navigate to element method.
        /// </summary>
        /// <param name="elementType">The element type.</param>
        /// <param name="method">The method.</param>
        void RegisterNavigateToElementMethod(string elementType, Action<string> method);

        /// <summary>
        /// Navigates to a specific ViewModel. Only used for ViewModel that are part of the same view ("pages")
        /// </summary>
        /// <param name="type">The type of View to display</param>
        /// <param name="viewModel">The ViewModel</param>
        /// <param name="parameters">The list of parameters to pass to the constructor</param>
        void Navigate(Type type, ValderelViewModelBase viewModel, params object[] parameters);

        /// <summary>
        /// Navigates to the specified type.
        /// </summary>
        /// <param name="viewType">Type of the view.</param>
        /// <param name="forceNewView">if set to <c>true</c> [force new view].</param>
        /// <param name="parameters">The parameters.</param>
        void Navigate(Type viewType, bool forceNewView = false, params object[] parameters);

        /// <summary>
        /// Navigates to element.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="identifier">The identifier.</param>
        void NavigateToElement(string type, string identifier);

        /// <summary>
        /// Displays the about box.
        /// </summary>
        void DisplayAboutBox();

        /// <summary>
        /// Goes to the previous page.
        /// </summary>
        void GoBack();

        /// <summary>
        /// Closes the application
        /// </summary>
        void Close();
    }
}
