using Demat.Business.BusinessObject.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ISite = Demat.Business.BusinessObject.Interface.ISite;
using System.Threading.Tasks;
using Valderel.Core.Async;
using System.Xml.Serialization;
using Demat.Business.WebService.Object;
using Demat.Business.WebService;
using Demat.Business.WebService.Converter;

namespace Demat.Business.WebService.Service.Interface
{
    /// <summary>
    /// Interface du service WEB de gestion des sites.
    /// </summary>
    public interface ISiteWebService : IWebService, IAsyncTask, INotifyPropertyChanged
    {
        /// <summary>
        /// Recherche d'un site en fonction de son IDM, le tout est crypté
        /// </summary>
        /// <param name="utilisateur">nom utilisateur crypté (mail)</param>
        /// <param name="password">mot de passe crypté</param>
        /// <param name="idmSiteRecherche">IDM du site recherche</param>
        /// <returns>Le site si il a été trouvée, sinon null</returns>
        Task<IList<ISite>> FindByIDM(String utilisateur, String password, String idmSiteRecherche, String codePays, IAsyncTaskCaller asyncTaskCaller = null);

        /// <summary>
        /// Recherche d'un ou plusieur site en fonction des coordonées GPS (Latitude, Longitude), le tout est crypté
        /// </summary>
        /// <param name="utilisateur">nom utilisateur crypté (mail)</param>
        /// <param name="password">mot de passe crypté</param>
        /// <param name="latitude">Latitude</param>
        /// <param name="longitude">Longitude</param>
        Task<IList<ISite>> FindByCoordonneesGPS(String utilisateur, String password, double latitude, double longitude, IAsyncTaskCaller asyncTaskCaller = null);

        Task<IList<RemoteDemarcheQualite>> GetDemarcheQualiteBySiteAsync(string utilisateur, string password, ISiteChargement site);
    }
}
