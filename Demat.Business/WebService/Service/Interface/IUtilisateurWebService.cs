using System;
using System.ComponentModel;
using Demat.Business.BusinessObject.Interface;
using System.Threading.Tasks;
using Demat.Business.BusinessService.Interface;
using Demat.Business.WebService.Object;
using Valderel.Core.Async;

namespace Demat.Business.WebService.Service.Interface
{
    /// <summary>
    /// Interface du service WEB de gestion des utilisateurs
    /// </summary>
    public interface IUtilisateurWebService : IWebService, IAsyncTask, INotifyPropertyChanged
    {
        /// <summary>
        /// Authentifie un utilisateur (login / mot de passe) par rapport $à la plateforme distante (mobilité)
        /// </summary>
        /// <param name="utilisateur">Email de l'utilisateur</param>
        /// <param name="password">Mot de passe de l'utilisateur</param>
        /// <param name="escape_profil">Permet de savopir si on peut récupérer les objet d'escape ou pas ect</param>
        /// <returns></returns>
        Task<String> AuthentifierAsync(String utilisateur, String password, Boolean escape_profil, IAsyncTaskCaller asyncTaskCaller = null);

        /// <summary>
        /// Envoyer l'ajout d'un site au serveur distant 
        /// </summary>
        /// <param name="utilisateur">Email de l'utilisateur</param>
        /// <param name="password">Mot de passe de l'utilisateur</param>
        /// <param name="idm">IDM du nouveau site</param>
        /// <returns></returns>
        Task<String> AjoutSiteAsync(String utilisateur, String password, String idm, Module module, IAsyncTaskCaller asyncTaskCaller = null);
    }
}
