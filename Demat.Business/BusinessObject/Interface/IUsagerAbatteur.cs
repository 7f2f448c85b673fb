using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Usager de l'abattoir.
    /// </summary>
    public interface IUsagerAbatteur : IBusinessObject
    {
        string Nom { get; set; }
    }
}
