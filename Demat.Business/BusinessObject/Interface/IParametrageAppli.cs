using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Paramètre de l'application (clé, valeur).
    /// </summary>
    public interface IParametrageAppli : IBusinessObject
    {
        string Cle { get; set; }
        string Valeur { get; set; }
    }
}
