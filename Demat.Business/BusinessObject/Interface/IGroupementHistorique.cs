/*
 * Recently chosen producers' group: the local IDGroupement plus the loaded IGroupement.
 */
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Groupement choisi récemment.
    /// </summary>
    public interface IGroupementHistorique : IBusinessObject
    {
        int IDGroupement { get; set; }
        IGroupement Groupement { get; set; }
    }
}
