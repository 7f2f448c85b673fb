/*
 * Not a table service: its only method creates an IUsagerAbatteur.
 */
using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    public interface IUsagerAbatteurService
    {
        IUsagerAbatteur CreateUsagerAbatteur();
    }
}
