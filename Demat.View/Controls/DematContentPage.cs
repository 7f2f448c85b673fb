using System.Threading.Tasks;
using Valderel.Core.Forms.Controls;
using Xamarin.Forms;

namespace Demat.View.Controls
{
    /// <summary>
    /// Page de base des écrans Demat.
    /// </summary>
    public class DematContentPage : ValderelContentPage
    {
        /// <summary>
        /// Affiche un cadre de menu ; les pages peuvent l'animer autrement.
        /// </summary>
        protected virtual Task AnimeMenuAsync(Frame frame)
        {
            frame.IsVisible = true;
            return Task.CompletedTask;
        }
    }
}
