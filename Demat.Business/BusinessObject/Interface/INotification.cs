using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Origine des porcs chargés lors d'une étape (table OriginePorc).
    /// </summary>
    public interface INotification : IBusinessObject
    {
        int IDEtape { get; set; }
        string IDM { get; set; }
        int? NombreDisponible { get; set; }
        int NombreCharge { get; set; }
        int IDTypePorc { get; set; }
        ITypePorc TypePorc { get; set; }
    }
}
