/*
 * Declares the keyboard action button kinds and an editor contract that pairs the chosen kind with
 * a command for that action.
 */
namespace Valderel.Core.Forms.Interfaces
{
    public enum KeyboardActionType
    {
        Go,
        Next,
        Done,
        Send,
        Search
    }

    public interface ITextEditor
    {
        KeyboardActionType KeyboardActionType { get; set; }

        System.Windows.Input.ICommand KeyboardActionCommand { get; set; }

    }
}
