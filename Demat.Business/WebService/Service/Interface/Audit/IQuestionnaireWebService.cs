using System.Collections.Generic;
using System.Threading.Tasks;
using Demat.Business.WebService.Object.Audit;
using Valderel.Core.Async;

namespace Demat.Business.WebService.Service.Interface.Audit
{
    /// <summary>
    /// Interface du service WEB des questionnaires d'audit
    /// </summary>
    public interface IQuestionnaireWebService : IWebService, IAsyncTask
    {
        Task<IList<RemoteQuestionnaire>> GetQuestionnaireAsync(string utilisateur, string password);
    }
}
