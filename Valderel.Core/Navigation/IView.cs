using System.Threading.Tasks;

namespace Valderel.Core.Navigation
{
    /// <summary>
    /// Handles basic methods for any View
    /// </summary>
    public interface IView
    {
        /// <summary>
        /// Plays a storyboard
        /// </summary>
        /// <param name="storyboardName"></param>
        Task PlayStoryboardAsync(string storyboardName);

        /// <summary>
        /// Vibrates and sets input as invalid
        /// </summary>
        Task EndEditAsync();
    }
}
