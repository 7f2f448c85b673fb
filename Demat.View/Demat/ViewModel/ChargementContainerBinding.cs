/*
 * Holds one settable MonthBinding, Mois, and nothing else.
 */
using Demat.Business;
using Demat.Business.Model;
using Xamarin.Forms;

namespace Demat.ViewModel
{
    public class ChargementContainerBinding
    {
        public MonthBinding Mois
        {
            get; set;
        }
        
    }
}
