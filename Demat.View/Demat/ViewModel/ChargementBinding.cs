/*
 * Extension telling whether a ChargementReport counts as a favourite. It returns false if Date, Id
 * or Chargements is null or Chargements is empty; otherwise it returns whether Date[0] lies in the
 * planning singleton's selected fortnight.
 */
using Xamarin.Forms;
using Demat.Business;

namespace Demat.ViewModel
{
    public static class ChargementBinding
    {
        public static bool IsFavorite(this ChargementReport item)
        {
            if(item.Date == null || item.Id == null || item.Chargements == null || item.Chargements.Length == 0)
                return false;

            var dateQuinzaine = item.Date[0];

            return PlanningSelectedDateViewModel.Singleton.IsDateInQuinzaine(dateQuinzaine);
        }
    }
}
