using System.ComponentModel;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Totaux des lots d'un bon d'enlèvement regroupés par type de porc.
    /// </summary>
    public interface IReadOnlyLotRegroupe : INotifyPropertyChanged
    {
        int IDBonEnlevement { get; set; }
        int IDTypePorc { get; set; }
        string LibelleTypePorc { get; set; }
        int? TotalEleveur { get; set; }
        int? TotalPrevu { get; set; }
        int? TotalCharge { get; set; }
        int? TotalDecharge { get; set; }
        int? TotalPoids { get; set; }
    }
}
