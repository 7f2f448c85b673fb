/*
 * Adds to the IUsagerAbatteurHistorique table service a single-record lookup taking both a BD PORC
 * ID and a name.
 */
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Interface
{
    public interface IUsagerAbatteurHistoriqueService : ITableService<BusinessObject.Interface.IUsagerAbatteurHistorique>
    {
        Task<BusinessObject.Interface.IUsagerAbatteurHistorique> FindByIDBdPorcOrNomAsync(string idBdPorc, string nom);
    }
}
