// Stand-in de Rg.Plugins.Popup (paquet non servi ici) : pile des popups ouvertes, avec Appearing/Disappearing des pages.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    /// <summary>Navigation des popups.</summary>
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }

    /// <summary>Point d'accès à la pile des popups.</summary>
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();
    }

    internal class PopupNavigationImpl : IPopupNavigation
    {
        private readonly List<PopupPage> _pile = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => _pile.AsReadOnly();

        /// <summary>
        /// The animate flag is ignored and the returned task is already complete, whereas the
        /// library waits for the popup's animation.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (_pile.Contains(page))
                throw new System.InvalidOperationException("La popup est déjà ouverte.");
            if (page.Parent == null && Application.Current != null)
                page.Parent = Application.Current;
            _pile.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (_pile.Count == 0)
                throw new System.IndexOutOfRangeException("Aucune popup ouverte.");
            return RemovePageAsync(_pile[_pile.Count - 1], animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            while (_pile.Count > 0)
                await PopAsync(animate);
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            // A page that is not in the stack is silently ignored here; the library throws
            // InvalidOperationException for it.
            if (_pile.Remove(page))
            {
                page.SendDisappearing();
                if (page.Parent == Application.Current)
                    page.Parent = null;
            }
            return Task.CompletedTask;
        }
    }
}
