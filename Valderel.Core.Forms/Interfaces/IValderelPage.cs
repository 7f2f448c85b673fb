/*
 * Declares a page contract with a visibility flag and callbacks for when the page opens and
 * closes.
 */
namespace Valderel.Core.Forms.Interfaces
{
    public interface IValderelPage
    {
        bool PageVisible { get; set; }

        void OnPageOpened();
        void OnPageClosed();

    }
}
