/*
 * Creates a new Site and hands it back as ISite, so callers depend only on the interface.
 */
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;

namespace Demat.Business.BusinessService.Implementation
{
    class SiteService : ISiteService
    {
        public ISite CreateSite()
        {
            return new Site();
        }
    }
}
