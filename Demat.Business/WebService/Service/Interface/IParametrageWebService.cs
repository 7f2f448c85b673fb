using System.Threading.Tasks;
using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.WebService.Service.Interface
{
    /// <summary>
    /// Interface du service WEB du paramétrage ICA
    /// </summary>
    public interface IParametrageWebService : IWebService
    {
        Task<string> GetParametrageICAAsync(string utilisateur, string password, TypeBonEnlevement typeBon);
    }
}
