/*
 * Adds to the IParametrageAppli table service a module list, a single last-sync record, a listing
 * of all records and a DeleteAll that returns no value.
 */
using Demat.Business.BusinessObject.Interface;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Demat.Business.BusinessService.Interface
{
    public interface IParametrageAppliService : ITableService<IParametrageAppli>
    {
        Task<IList<IParametrageAppli>> GetModulesAsync();

        Task<IParametrageAppli> GetDateHeureDerniereSynchroAsync();

        Task DeleteAll();

        Task<IList<IParametrageAppli>> GetAllAsync();
    }
}
