using System.Threading.Tasks;
using Demat.Business.WebService.Object;

namespace Demat.Business.WebService.Service.Interface
{
    /// <summary>
    /// Interface du service WEB des camions d'un chauffeur
    /// </summary>
    public interface ICamionWebService : IWebService
    {
        Task<RemoteCamions> GetCamionsByChauffeurAsync(string utilisateur, string password);
    }
}
