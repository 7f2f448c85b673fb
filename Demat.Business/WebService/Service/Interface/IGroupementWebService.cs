using System.Collections.Generic;
using System.Threading.Tasks;
using Demat.Business.WebService.Object;

namespace Demat.Business.WebService.Service.Interface
{
    /// <summary>
    /// Interface du service WEB des groupements
    /// </summary>
    public interface IGroupementWebService : IWebService
    {
        Task<IList<RemoteGroupement>> GetGroupementsAsync(string utilisateur, string password);
    }
}
