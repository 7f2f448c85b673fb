using System.Collections.Generic;
using System.Threading.Tasks;
using Demat.Business.WebService.Object;

namespace Demat.Business.WebService.Service.Interface
{
    /// <summary>
    /// Interface du service WEB des centres de rassemblement
    /// </summary>
    public interface ICentreRassemblementWebService : IWebService
    {
        Task<IList<RemoteCentreRassemblement>> GetCentresRassemblementAsync(string utilisateur, string password);
    }
}
