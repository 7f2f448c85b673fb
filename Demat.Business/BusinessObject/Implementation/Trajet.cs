using Demat.Business.BusinessObject.Interface;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Implementation
{
    /// <summary>
    /// Trajet.
    /// </summary>
    class Trajet : BusinessObjectBase, ITrajet
    {
    }
}
