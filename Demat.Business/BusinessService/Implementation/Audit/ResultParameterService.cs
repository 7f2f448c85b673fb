/*
 * Creates new ResultParameter instances and returns each one typed as IResultParameter.
 */
using Demat.Business.BusinessObject.Implementation.Audit;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface.Audit;

namespace Demat.Business.BusinessService.Implementation.Audit
{
    internal class ResultParameterService : IResultParameterService
    {
        public IResultParameter CreateResultParameter()
        {
            return new ResultParameter();
        }
    }
}
