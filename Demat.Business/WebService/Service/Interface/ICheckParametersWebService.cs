using System;
using System.Collections.Generic;
using System.ComponentModel;
using Demat.Business.BusinessObject.Interface.Audit;
using System.Threading.Tasks;
using Demat.Business.WebService.Object;
using Valderel.Core.Async;

namespace Demat.Business.WebService.Service.Interface
{
    /// <summary>
    /// Interface du service WEB de recuperation d'un critère de contrôle.
    /// </summary>
    public interface ICheckParametersWebService : IWebService, IAsyncTask, INotifyPropertyChanged
    {
        /// <summary>
        /// Récupèration du paramètres
        /// </summary>
        /// <param name="utilisateur">nom utilisateur (mail)</param>
        /// <param name="password">mot de passe</param>
        /// <param name="json">paramètre json</param>
        /// <param name="codePays">code pays du site audité</param>
        /// <returns>json de la liste des critères de la question si réussite, null dans les autres cas</returns>
        Task<String> CheckParameters(String utilisateur, String password, 
            String json, String codePays, IAsyncTaskCaller asyncTaskCaller = null);

        /// <summary>
        /// Recheche de paramètres en fonction d'un critère d'un webservice
        /// </summary>
        /// <param name="url">url du webservice à appeler</param>
        /// <param name="utilisateur">nom utilisateur (mail)</param>
        /// <param name="password">mot de passe</param>
        /// <param name="critere">critère du webservice</param>
        /// <returns>liste des parametres</returns>
        Task<IList<IResultParameter>> SearchParameters(string url, String utilisateur, String password, 
            String critere, IAsyncTaskCaller asyncTaskCaller = null);
    }
}
