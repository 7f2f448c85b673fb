using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Trajet.
    /// </summary>
    public interface ITrajet : IBusinessObject
    {

    }
}
