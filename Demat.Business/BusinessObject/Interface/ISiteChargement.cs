using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Site de chargement de l'éleveur connecté.
    /// </summary>
    public interface ISiteChargement : ISite
    {
        string Password { get; set; }
    }
}
