using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessService.Interface;
using Demat.Business.WebService;
using Demat.Business.BusinessObject.Implementation;
using Valderel.Core.Exception;
using Newtonsoft.Json;
using Demat.Business.Properties;
using Demat.Business.WebService.WebService;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.Helpers;
using Demat.Business.WebService.Object;
using Demat.Business.BusinessObject.Filter;
using Demat.Business.WebService.Service.Interface;
using Demat.Business.WebService.Converter;
using GalaSoft.MvvmLight;
using Demat.Business.BusinessServices;

namespace Demat.Business.BusinessService.Implementation
{
    internal partial class SyncService : ObservableObject, ISyncService
    {
        private async Task<bool> _getChangeAsync(ISiteChargement site, string utilisateur = null, string password = null)
        {
            Description = string.Format(BusinessResources.MajBonsEnlevement, site.IDM);

            // Without explicit credentials, the user name is the site's IDM in upper case.
            if (utilisateur == null)
            {
                utilisateur = site.IDM.ToUpper();
            }

            // Without an explicit password, the site's stored password is decrypted.
            if (password == null)
            {
                password = CryptographyUtils.Decrypt(site.Password);
            }

            // The three remote requests are started here and awaited later, so they run
            // concurrently with each other and with the local query.
            var getRemoteBonsSaisisEleveurTask = WebServices.BonEnlevementWebService
                .FindBonsEnlevementBySiteAndEtatAsync(utilisateur, password, site.IDM,
                    null, RemoteEtatBonEnlevement.SaisieEleveur, null);
            var getRemoteBonsAnnonceTask = WebServices.BonEnlevementWebService
                .FindBonsEnlevementBySiteAndEtatAsync(utilisateur, password, site.IDM,
                    null, RemoteEtatBonEnlevement.Annonce, null);
            var getRemoteBonsCompleterICATask = WebServices.BonEnlevementWebService
                .FindBonsEnlevementBySiteAndEtatAsync(utilisateur, password, site.IDM,
                    null, RemoteEtatBonEnlevement.CompleterICA, null);

            var localEtats = new List<EtatBonEnlevement> { EtatBonEnlevement.SaisiEleveur, EtatBonEnlevement.Annonce, EtatBonEnlevement.ICAACompleter };
            var getLocalBonsSaisisEleveurTask = BonEnlevementService.FindBySiteAndEtatsAsync(site.ID, localEtats).ConfigureAwait(false);
            var localBonsByEtat = await getLocalBonsSaisisEleveurTask;

            var bonsTraites = new List<IBonEnlevement>();
            // A separate list is built so later merges change this list rather than the query
            // result.
            var bonsNonTraites = localBonsByEtat.ToList();

            var modifiedRemoteBons=new List<RemoteBonEnlevement>();
            var remoteBonsSaisisEleveur = await getRemoteBonsSaisisEleveurTask.ConfigureAwait(false);
            var success = await GetChangeBonsEnlevementAsync(site.ID, utilisateur, password, remoteBonsSaisisEleveur, modifiedRemoteBons, bonsTraites, bonsNonTraites);

            var remoteBonsAnnonce = await getRemoteBonsAnnonceTask.ConfigureAwait(false);
            // The await comes before "&& success" so every state is still merged after an earlier
            // merge fails; the three calls share the same lists and accumulate into them.
            success= await GetChangeBonsEnlevementAsync(site.ID, utilisateur, password, remoteBonsAnnonce, modifiedRemoteBons, bonsTraites, bonsNonTraites) && success;

            var remoteBonsCompleterICA = await getRemoteBonsCompleterICATask.ConfigureAwait(false);
            success = await GetChangeBonsEnlevementAsync(site.ID, utilisateur, password, remoteBonsCompleterICA, modifiedRemoteBons, bonsTraites, bonsNonTraites) && success;

            // If any merge failed, nothing is saved or deleted, so local slips stay as they were.
            if (success)
            {
                //Recuperation des bons modifiés
                var webServiceConverter = new RemoteBonEnlevementConverter();
                // Every list starts empty so the converter can add to it and each delete call
                // below gets a non-null list.
                var childrenToDelete = new BonsEnlevementDonneesEnfantsToDelete
                {
                    LotsToDelete = new List<ILot>(),
                    DemarchesQualiteToDelete = new List<IBonEnlevementDemarcheQualite>(),
                    ReponseQuestionICAToDelete = new List<IReponseQuestionICA>(),
                    ContremarquesToDelete = new List<IContremarque>(),
                    NombresToDelete = new List<INombre>(),
                    NombresEtapeToDelete = new List<INombre>()
                };
                await webServiceConverter.UpdateLocalObjectsAsync(bonsTraites, modifiedRemoteBons,childrenToDelete);

                // The save is started without awaiting so it runs while the deletions proceed; it
                // is awaited at the end so its failure still surfaces before returning.
                var saveTask =
                    BonEnlevementService.SaveWithChildDataAsync(bonsTraites);

                // Whatever is still in bonsNonTraites after all three merges is deleted locally.
                await BonEnlevementService.DeleteAsync(bonsNonTraites).ConfigureAwait(false);
                await LotService.DeleteAsync(childrenToDelete.LotsToDelete).ConfigureAwait(false);
                await NombreService.DeleteAsync(childrenToDelete.NombresToDelete).ConfigureAwait(false);
                await NombreService.DeleteAsync(childrenToDelete.NombresEtapeToDelete).ConfigureAwait(false);
                await ReponseQuestionICAService.DeleteAsync(childrenToDelete.ReponseQuestionICAToDelete).ConfigureAwait(false);
                await BonEnlevementDemarcheQualiteService.DeleteAsync(childrenToDelete.DemarchesQualiteToDelete).ConfigureAwait(false);
                await ContremarqueService.DeleteAsync(childrenToDelete.ContremarquesToDelete).ConfigureAwait(false);

                await saveTask.ConfigureAwait(false);
            }

            return success;
        }
    }
}
