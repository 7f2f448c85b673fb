using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using Valderel.Core.Dao;

namespace Demat.Business.BusinessService.Implementation
{
   internal  partial class TrajetService : TableServiceBase<ITrajet, Trajet>, ITrajetService
    {
    }
}
