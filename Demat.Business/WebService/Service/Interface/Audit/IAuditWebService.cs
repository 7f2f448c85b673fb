using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Demat.Business.BusinessObject;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Implementation;
using Demat.Business.BusinessService.Interface;
using Demat.Business.WebService.Object;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Valderel.Core.Async;
using Demat.Business.WebService.Service.Implementation;

namespace Demat.Business.WebService.Service.Interface.Audit
{
    /// <summary>
    /// Interface du service WEB de gestion des audits
    /// </summary>
    public interface IAuditWebService : IAsyncTask, INotifyPropertyChanged
    {

        /// <summary>
        /// Envoi d'un audit au serveur distant 
        /// </summary>
        /// <param name="utilisateur">Email de l'utilisateur</param>
        /// <param name="password">Mot de passe de l'utilisateur</param>
        /// <param name="json">json des reponse du l'audit à envoyer au serveur</param>
        /// <returns></returns>
        Task<String> SendAuditAsync(String utilisateur, String password,
            String json, String message = null, IAsyncTaskCaller asyncTaskCaller = null);

        /// <summary>
        /// Récupèration d'un audit avec l'id sinon null.
        /// </summary>
        /// <param name="utilisateur">nom utilisateur (mail) </param>
        /// <param name="password">mot de passe</param>
        /// <param name="idAudit">id de l'audit</param> 
        /// <param name="newQuestionnaire">nouveau questionnaire</param> 
        /// <returns>audit trouvé sinon null</returns>
        Task<IAudit> GetAuditAsync(String utilisateur, String password, String idAudit, String newQuestionnaire,
            IAsyncTaskCaller asyncTaskCaller = null);

        /// <summary>
        /// récupération du preAudit
        /// </summary>
        /// <param name="utilisateur">Mail pour l'authentification au webservice</param>
        /// <param name="password">Mot de passe pour l'authentification au webservice</param>
        /// <param name="idm">Idm du site à auditer</param>
        ///  <param name="idQuestionnaire">Id du questionnaire à récupérer</param>
        /// <returns>Le PreAudit trouvé à récupérer par défaut, s'il n'est pas retrouver il renvoi null</returns>
        Task<IAudit> GetPreAuditAsync(String utilisateur, String password, String idm, String idQuestionnaire, 
            IAsyncTaskCaller asyncTaskCaller = null);

        /// <summary>
        /// récupération du CVAudit
        /// </summary>
        /// <param name="utilisateur">Mail pour l'authentification au webservice</param>
        /// <param name="password">Mot de passe pour l'authentification au webservice</param>
        /// <param name="AuditId">Idm du site à auditer</param>
        /// <param name="IdQuestionnaireToUse">Id du questionnaire à récupérer</param>
        /// <returns>Le CV Audit selon les info entrant s'il n'est pas retrouver il renvoi null</returns>
        Task<IAudit> GetCvAuditAsync(String utilisateur, String password, String AuditId, String IdQuestionnaireToUse, IAsyncTaskCaller asyncTaskCaller = null);

       
        /// <summary>
        ///  Supression d'un audit sinon false.
        /// </summary>
        /// <param name="utilisateur">nom utilisateur (mail)</param>
        /// <param name="password">mot de passe</param>
        /// <param name="audit">audit à supprimer</param>
        /// <returns>vrai si l'audit a été supprimé, sinon false</returns>
        Task<Boolean> DeleteAuditAsync(String utilisateur, String password, IAudit audit, IAsyncTaskCaller asyncTaskCaller = null);

        /// <summary>
        /// convertir du json le pre audit pour pouvoir l'envoyer au serveur distant
        /// </summary>
        /// <param name="auditToSend">l'audit à convertir</param>
        /// <param name="status">statut de l'audit</param>
        /// <returns>le json du pre audit</returns>
        Task<String> ConvertAuditToJson(IAudit auditToSend, string status = null);
        
        /// <summary>
        /// Sends the audit values as JSON, together with a name and a questionnaire id, to mark the
        /// audit as started on the server; returns the server response as a string.
        /// </summary>
        Task<String> StartAuditToRemoteServerAsync(String utilisateur, String password,
            String jsonvalues, String nom, String IdQuestionnaire,
            IAsyncTaskCaller asyncTaskCaller = null);
    }
}
