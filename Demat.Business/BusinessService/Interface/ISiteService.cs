/*
 * Not a table service: its only method creates an ISite.
 */
using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    public interface ISiteService
    {
        ISite CreateSite();
    }
}
