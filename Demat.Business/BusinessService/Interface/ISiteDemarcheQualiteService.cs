/*
 * Adds one query to the ISiteDemarcheQualite table service, listing the records linked to an
 * integer site ID.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    public interface ISiteDemarcheQualiteService : ITableService<BusinessObject.Interface.ISiteDemarcheQualite>
    {
        Task<IList<ISiteDemarcheQualite>> FindBySiteAsync(int idSite);
    }
}
