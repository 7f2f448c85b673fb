using System.Collections.Generic;
using System.Threading.Tasks;
using Demat.Business.WebService.Object;

namespace Demat.Business.WebService.Service.Interface
{
    /// <summary>
    /// Interface du service WEB des abattoirs
    /// </summary>
    public interface IAbattoirWebService : IWebService
    {
        Task<IList<RemoteAbattoir>> GetAbattoirsAsync(string utilisateur, string password);
    }
}
