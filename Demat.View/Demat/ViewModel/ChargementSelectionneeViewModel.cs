/*
 * Process-wide holder for the currently selected ChargementPageBinding. ChargementPage reads
 * Singleton.Chargement when it appears, so the selection must be set before navigating there.
 */
using Demat.Business;
using Demat.Business.Model;
using Xamarin.Forms;

namespace Demat.ViewModel
{
    public class ChargementSelectionneeViewModel : BindableObject
    {
        public static ChargementSelectionneeViewModel Singleton = new ChargementSelectionneeViewModel();

        public ChargementPageBinding Chargement
        {
            get;
            set;
        }
    }
}
