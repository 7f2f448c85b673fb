/*
 * Navigation service for Xamarin.Forms that maps view interfaces to page classes, builds pages by
 * reflection and shows them on the application's main NavigationPage. Navigate looks up the
 * registered page type, creates it with Activator from the given constructor arguments and hands
 * it to NavigateToPageAsync. That method chooses push, modal, replace or detail placement from the
 * caller or from the page's NavigationAttribute. A shared IsNavigating flag drops any Navigate or
 * DisplayAboutBox call made while another one is still running. Each navigation is logged, and
 * after the first one page and modal closings are logged too.
 */
using Valderel.Core.Forms.Controls;
using Valderel.Core.Forms.Interfaces;
using Valderel.Core.Localization;
using Valderel.Core.Navigation;
using Valderel.Core.Exceptions;
using Valderel.Core.ViewModel;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Valderel.Core.Forms.Navigation
{
    public abstract class NavigationServiceForms
        : INavigationService
    {
        /// <summary>
        /// Maps a view interface to the concrete page type that implements it; filled only through
        /// RegisterViewType.
        /// </summary>
        private Dictionary<Type, Type> ViewTypes { get; set; }
        /// <summary>
        /// Keys are compared case-insensitively, so "Order" and "order" name the same callback.
        /// </summary>
        private Dictionary<string, Action<string>> NavigateToElementMethods { get; set; }
        /// <summary>
        /// The cast assumes MainPage is a NavigationPage; any other main page makes every member
        /// that uses this property throw InvalidCastException.
        /// </summary>
        private static NavigationPage NavigationPage => (NavigationPage)ValderelApplication.Current.MainPage;
        /// <summary>
        /// Re-entrancy guard: because the navigation methods are async void, a second call during
        /// an await would otherwise start a parallel navigation; instead it returns immediately and
        /// is lost.
        /// </summary>
        private bool IsNavigating { get; set; }
        private bool PageClosedEventsRegistered { get; set; }

        public NavigationServiceForms()
        {
            this.ViewTypes = new Dictionary<Type, Type>();
            this.NavigateToElementMethods = new Dictionary<string, Action<string>>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Subscribes to pop events once per instance; the flag keeps repeated navigations from
        /// adding duplicate handlers that would log each closing several times.
        /// </summary>
        private void RegisterPageClosedEvents()
        {
            if (!PageClosedEventsRegistered)
            {
                NavigationPage.Popped += this.OnPopped;
                Application.Current.ModalPopped += this.OnModalPopped;
                this.PageClosedEventsRegistered = true;
            }
        }

        private void OnPopped(object sender, NavigationEventArgs e)
        {
            ExceptionLoggerService.Instance.LogEvent(
                "PageClosed",
                new Dictionary<string, string> { { "PageType", e.Page.GetType().Name }, { "PageTitle", e.Page.Title } });
        }

        private void OnModalPopped(object sender, ModalPoppedEventArgs e)
        {
            ExceptionLoggerService.Instance.LogEvent(
                "ModalPageClosed",
                new Dictionary<string, string> { { "PageType", e.Modal.GetType().Name }, { "PageTitle", e.Modal.Title } });
        }

        /// <summary>
        /// The About page goes through NavigateToPageAsync with an undefined type, so a
        /// NavigationAttribute on AboutPage decides how it is shown.
        /// </summary>
        public async void DisplayAboutBox()
        {
            if (this.IsNavigating) return;

            try
            {
                this.IsNavigating = true;
                AboutPage aboutPage = new AboutPage();
                await this.NavigateToPageAsync(aboutPage);
            }
            finally
            {
                this.IsNavigating = false;
            }
        }

        /// <summary>
        /// Closes the top modal if any is open; only when none is open does it pop the navigation
        /// stack.
        /// </summary>
        public async void GoBack()
        {
            if (NavigationPage.Navigation.ModalStack.Count > 0)
            {
                await NavigationPage.Navigation.PopModalAsync();
            }
            else
            {
                await NavigationPage.PopAsync();
            }
        }

        /// <summary>
        /// Returns the top modal when one is open, otherwise the top of the navigation stack; an
        /// empty navigation stack makes the index -1 and throws.
        /// </summary>
        public static Page CurrentPage
        {
            get
            {
                if (NavigationPage.Navigation.ModalStack.Count > 0)
                {
                    return NavigationPage.Navigation.ModalStack[NavigationPage.Navigation.ModalStack.Count - 1];
                }
                return NavigationPage.Navigation.NavigationStack[NavigationPage.Navigation.NavigationStack.Count - 1];
            }
        }

        /// <summary>
        /// Despite the name, this reports whether the page is anywhere in the modal or navigation
        /// stack, directly or as the Detail of a MasterDetailPage, not only whether it is on top.
        /// </summary>
        public static bool IsVisible(Page page)
        {
            foreach (Page i in NavigationPage.Navigation.ModalStack)
            {
                if (i == page || ((i as MasterDetailPage)?.Detail == page)) return true;
            }
            foreach (Page i in NavigationPage.Navigation.NavigationStack)
            {
                if (i == page || ((i as MasterDetailPage)?.Detail == page)) return true;
            }
            return false;
        }

        /// <summary>
        /// forceNewView passes Default, which pushes the page and ignores its NavigationAttribute;
        /// otherwise Undefined lets the attribute choose the placement.
        /// </summary>
        public async void Navigate(Type type, bool forceNewView = false, params object[] parameters)
        {
            if (this.IsNavigating) return;

            try
            {
                this.IsNavigating = true;

                // An interface with no registered page type throws NotSupportedException; the
                // finally block still clears the guard.
                if (!this.ViewTypes.TryGetValue(type, out Type viewType)) throw new NotSupportedException();
                if (forceNewView)
                {
                    Page page = await Task.Run(() => (Page)Activator.CreateInstance(viewType, parameters));
                    await this.NavigateToPageAsync(page, NavigationType.Default);
                }
                else
                {
                    Page page = await Task.Run(() => (Page)Activator.CreateInstance(viewType, parameters));
                    await this.NavigateToPageAsync(page, NavigationType.Undefined);
                }
            }
            finally
            {
                this.IsNavigating = false;
            }
        }

        /// <summary>
        /// Builds the page with a caller-supplied view model: the instance is registered with
        /// ViewModelInstanceLocator before the page is constructed, then set as its BindingContext.
        /// </summary>
        public async void Navigate(Type type, ValderelViewModelBase viewModel, params object[] parameters)
        {
            if (this.IsNavigating) return;

            try
            {
                this.IsNavigating = true;

                if (!this.ViewTypes.TryGetValue(type, out Type viewType)) throw new NotSupportedException();
                ViewModelInstanceLocator.RegisterViewModelInstance(viewModel);
                Page page = await Task.Run(() =>
                {
                    Page result = (Page)Activator.CreateInstance(viewType, parameters);
                    result.BindingContext = viewModel;
                    return result;
                });
                await this.NavigateToPageAsync(page, NavigationType.Undefined);
            }
            finally
            {
                this.IsNavigating = false;
            }
        }

        internal async Task NavigateToPageAsync(Page page, NavigationType navigationType = NavigationType.Undefined)
        {
            if (navigationType == NavigationType.Undefined)
            {
                // An undefined type is resolved from the page class's attribute; without the
                // attribute it stays Undefined and falls through to a normal push.
                NavigationAttribute navigationAttribute = page.GetType().GetTypeInfo().GetCustomAttribute<NavigationAttribute>();
                if (navigationAttribute != null)
                    navigationType = navigationAttribute.NavigationType;
            }
            // A page shown outside the modals would land under them and stay hidden, so the open
            // modals are closed first.
            if (navigationType != NavigationType.Modal)
            {
                while (NavigationPage.Navigation.ModalStack.Count > 0)
                    await NavigationPage.Navigation.PopModalAsync(false);
            }
            if (navigationType == NavigationType.Undefined || navigationType == NavigationType.Default)
            {
                await NavigationPage.PushAsync(page);
            }
            else if (navigationType == NavigationType.Modal)
            {
                await NavigationPage.Navigation.PushModalAsync(page, false);
            }
            else if (navigationType == NavigationType.Replace)
            {
                // Replace pushes first and removes the old page afterwards; with one page on the
                // stack the new page becomes the root, so its back button is hidden. Example:
                // stack [A], push B gives [A, B], removing A leaves [B].
                Page oldCurrentPage = NavigationPage.CurrentPage;
                if (NavigationPage.Navigation.NavigationStack.Count == 1)
                    NavigationPage.SetHasBackButton(page, false);
                await NavigationPage.PushAsync(page);
                NavigationPage.Navigation.RemovePage(oldCurrentPage);
            }
            else
            {
                // Any other navigation type swaps the Detail of the current page, which must be a
                // MasterDetailPage or InvalidOperationException is thrown.
                MasterDetailPage masterDetailPage = NavigationPage.CurrentPage as MasterDetailPage;
                if (masterDetailPage == null) throw new InvalidOperationException();
                masterDetailPage.Detail = page;
            }

            if (page is ContentPage contentPage)
            {
                // Content elements implementing IPageAppearingListener are told the page appeared
                // only after the push or swap has finished.
                foreach (IPageAppearingListener listener in contentPage.Content.GetChildren<IPageAppearingListener>())
                {
                    listener.OnPageAppearing();
                }
            }

            ExceptionLoggerService.Instance.LogEvent("NavigateToPage", new Dictionary<string, string>
            {
                {"PageType", page.GetType().Name},
                {"PageTitle", page.Title},
                {"NavigationType", navigationType.ToString()}
            });
            // Closing events are hooked only after a navigation has completed, and never more than
            // once.
            this.RegisterPageClosedEvents();

        }

        public abstract void Close();

        /// <summary>
        /// Runs the callback registered for the element type, passing the identifier; an
        /// unregistered type throws NotSupportedException.
        /// </summary>
        public void NavigateToElement(string type, string identifier)
        {
            if (this.NavigateToElementMethods.TryGetValue(type, out Action<string> method))
                method(identifier);
            else
                throw new NotSupportedException();
        }

        public void RegisterNavigateToElementMethod(string elementType, Action<string> method)
        {
            // Registering the same element type again replaces the earlier callback.
            this.NavigateToElementMethods[elementType] = method;
        }

        /// <summary>
        /// Both type checks must pass before the mapping is stored: iViewType must implement IView
        /// and viewType must implement iViewType; registering the same interface again replaces the
        /// page type.
        /// </summary>
        public void RegisterViewType(Type iViewType, Type viewType)
        {
            TypeInfo iViewTypeTypeInfo = iViewType.GetTypeInfo();
            TypeInfo iViewInfo = typeof(IView).GetTypeInfo();
            TypeInfo viewTypeInfo = viewType.GetTypeInfo();
            if (!iViewInfo.IsAssignableFrom(iViewTypeTypeInfo))
                throw new NotSupportedException($"{iViewType.Name} must implement IView !");
            if (!iViewTypeTypeInfo.IsAssignableFrom(viewTypeInfo))
                throw new NotSupportedException($"{viewType.Name} must implement {iViewType.Name} !");
            this.ViewTypes[iViewType] = viewType;
        }
    }

    /// <summary>
    /// Declares on a page class how it is shown; NavigateToPageAsync reads it only when the caller
    /// passed NavigationType.Undefined.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NavigationAttribute : Attribute
    {
        public NavigationType NavigationType { get; set; }
        public NavigationAttribute(NavigationType navigationType) { this.NavigationType = navigationType; }
    }

}
