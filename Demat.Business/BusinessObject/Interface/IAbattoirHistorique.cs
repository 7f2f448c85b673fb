/*
 * Recently chosen slaughterhouse: IDAbattoir holds the local id and Abattoir the loaded object.
 */
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Abattoir choisi récemment.
    /// </summary>
    public interface IAbattoirHistorique : IBusinessObject
    {
        int IDAbattoir { get; set; }
        IAbattoir Abattoir { get; set; }
    }
}
