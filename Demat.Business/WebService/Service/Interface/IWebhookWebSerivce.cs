using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Valderel.Core.Async;

namespace Demat.Business.WebService.Service.Interface
{
    /// <summary>
    /// webservice gérant les appels sur un webhook
    /// </summary>
    public interface IWebhookWebSerivce : IWebService, IAsyncTask, INotifyPropertyChanged
    {
        /// <summary>
        /// Recupère les infos sur un webhook à partir du code site et de l'id du webhook
        /// </summary>
        /// <param name="utilisateur">mail pour authentification au webservice</param>
        /// <param name="password">mot de passe pour authentification au webservice</param>
        /// <param name="url">url du webservice à appeler</param>
        /// <param name="idQuestion">Id de la question à traiter</param>
        /// <param name="json">informations nécessaires de l'appel du webservice</param>
        /// <returns>chaine de caractère de l'info à modifier</returns>
        Task<String> RechercherInfoAsync(String utilisateur, String password, String url, 
            int idQuestion, String json, IAsyncTaskCaller asyncTaskCaller = null);

        /// <summary>
        /// récupère le resultat de l'appel d'un webhook pour une question avec une valeur (json)
        /// </summary>
        /// <param name="utilisateur">mail pour authentification au webservice</param>
        /// <param name="password">mot de passe pour authentification au webservice</param>
        /// <param name="url">url du webservice à appeler</param>
        /// <param name="idQuestion">Id de la question à traiter</param>
        /// <param name="json">informations nécessaires de l'appel du webservice</param>
        /// <returns>Texte contenu dans la balise web_result du webhook</returns>
        Task<String> GetWebresultAsync(String utilisateur, String password, String url, int idQuestion, 
            String json, IAsyncTaskCaller asyncTaskCaller = null);
    }
}
