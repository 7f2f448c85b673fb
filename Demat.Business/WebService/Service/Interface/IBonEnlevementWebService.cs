/*
 * Declares asynchronous calls to the remote service that save, delete and look up IBonEnlevement
 * records, with user credentials passed on every call. Implementers must also expose IAsyncTask
 * and property-change notification, so callers can track the running operation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.WebService.Object;
using Demat.Business.WebService.Service.Implementation;
using Valderel.Core.Async;

namespace Demat.Business.WebService.Service.Interface
{
    public interface IBonEnlevementWebService : IAsyncTask, INotifyPropertyChanged
    {
        /// <summary>
        /// The password defaults to null, so a caller may pass only the user; where a method takes
        /// the optional asyncTaskCaller, it is always the last argument.
        /// </summary>
        Task<String> EnregistrerPourLienAsync(IBonEnlevement bonEnlevement, string utilisateur, string password = null, IAsyncTaskCaller asyncTaskCaller = null);
        Task<Boolean> EnregistrerAsync(IBonEnlevement bonEnlevement, string utilisateur, string password = null, IAsyncTaskCaller asyncTaskCaller = null);
        Task<Boolean> SupprimerAsync(IBonEnlevement bonEnlevement, string utilisateur, string password = null, IAsyncTaskCaller asyncTaskCaller = null);

        Task<IList<DateTime>> FindDatesCreationBySiteAndEtatAsync(string utilisateur, string password, string IDMSite, RemoteEtatBonEnlevement etatBonEnlevement, string codePaysSite = null, IAsyncTaskCaller asyncTaskCaller = null);
        /// <summary>
        /// The site lookup above yields bare DateTime values, while this lookup yields CleBon keys
        /// and takes no country code.
        /// </summary>
        Task<IList<CleBon>> FindDatesCreationByCentreRassemblementAndEtatAsync(string utilisateur, string password, string identifiantCentreRassemblement, RemoteEtatBonEnlevement etatBonEnlevement, IAsyncTaskCaller asyncTaskCaller = null);
        /// <summary>
        /// Yields the raw HttpStatusCode instead of a Boolean, so callers inspect the HTTP result
        /// themselves.
        /// </summary>
        Task<HttpStatusCode> DeleteByLienAsync(string utilisateur, string password,  string lien, IAsyncTaskCaller asyncTaskCaller = null);
        Task<IBonEnlevement> GetBySiteAndDateCreationAsync(string utilisateur, string password, string IDMSite, DateTime dateCreation, string identifiantCentreRassemblement = null, string codePaysSite = null, IAsyncTaskCaller asyncTaskCaller = null);

        /// <summary>
        /// Here identifiantCentreRassemblement is required, while it is optional in
        /// GetBySiteAndDateCreationAsync; this method has no asyncTaskCaller.
        /// </summary>
        Task<IList<RemoteBonEnlevementSearched>> FindBonsEnlevementBySiteAndEtatAsync(string utilisateur, string password, string IDMSite, string identifiantCentreRassemblement, RemoteEtatBonEnlevement etatBonEnlevement, string codePaysSite = null);

        /// <summary>
        /// Takes the same lookup arguments as GetBySiteAndDateCreationAsync but returns a
        /// RemoteBonEnlevement and has no asyncTaskCaller.
        /// </summary>
        Task<RemoteBonEnlevement> GetBonEnlevement(string utilisateur, string password, string IDMSite, DateTime dateCreation, string identifiantCentreRassemblement = null, string codePaysSite = null);
    }
}
