/*
 * Declares the queries for IBonEnlevement records on top of ITableService, which already supplies
 * object creation, ID lookup, saving, deletion, the DataChanged event and transaction calls. The
 * added methods filter by site, groupement, quality-scheme site, étape, tournée or chauffeur,
 * often together with one or several EtatBonEnlevement values. Most return lists, a few return a
 * single record, and one returns only a count.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    public interface IBonEnlevementService: ITableService<IBonEnlevement>
    {
        /// <summary>
        /// Takes lists of site IDs and states but a single TypeBonEnlevement, so one call can cover
        /// several sites and states.
        /// </summary>
        Task<IList<IBonEnlevement>> FindBySiteDechargementTypeBonAndEtatAsync(IList<int> idsSiteDechargement, TypeBonEnlevement typeBonEnlevement, IList<EtatBonEnlevement> etatsBonEnlevement);
        Task<IList<IBonEnlevement>> FindByListeIdGroupementAndEtatAsync(IList<int> listeIDGroupement, IList<EtatBonEnlevement> listeEtatsBonEnlevement);
        Task<IList<IBonEnlevement>> FindByListeIdSiteDemarcheQualiteAndEtatAsync(IList<int> listeIdSiteDemarcheQualite, IList<EtatBonEnlevement> listeEtatsBonEnlevement);
        Task<IList<IBonEnlevement>> FindBySiteAndEtatsAsync(int idSite, IList<EtatBonEnlevement> etatsBonEnlevement);
        Task<IList<IBonEnlevement>> FindAll();
        Task<IList<IBonEnlevement>> FindBySiteAndEtatAsync(int idSite, EtatBonEnlevement etatBonEnlevement);
        Task<IBonEnlevement> FindBySiteAndDateCreationAsync(string idmSite, DateTime dateCreation);
        Task<int> GetNombreBonEnlevementBySiteAndEtatAsync(int idSite, EtatBonEnlevement etatBonEnlevement);
        Task<IList<IBonEnlevement>> GetRecentsBonsEnlevementAsync(int idSite, TypeBonEnlevement typeBon);
        /// <summary>
        /// Takes a list, so several bons are saved in one call, unlike the SaveAsync overloads
        /// inherited from ITableService.
        /// </summary>
        Task SaveWithChildDataAsync(IList<IBonEnlevement> bonsEnlevement);
        Task<IBonEnlevement> FindFirstByIDEtapeChargementAsync(int idEtapeChargement);
        Task<IList<IBonEnlevement>> FindByEtapeAsync(IEtape etape);
        Task<IList<IBonEnlevement>> FindByIDEtapeChargementAsync(int idEtapeChargement);
        Task<IList<IBonEnlevement>> FindByIDEtapeDechargementAsync(int idEtapeDechargement);
        /// <summary>
        /// Overload on the same tournée ID that adds an estDecharge flag; the one-argument form
        /// below takes no such flag.
        /// </summary>
        Task<IList<IBonEnlevement>> FindByIDTourneeAsync(int idTournee, bool estDecharge);
        Task<IList<IBonEnlevement>> FindByIDTourneeAsync(int idTournee);
        Task<IBonEnlevement> FindBonEnlevementAnnonceByChauffeurAndSiteAsync(string idChauffeur, string idmSiteChargement);
        Task<IBonEnlevement> GetByIDWithChildrenAsync(int idBonEnlevement);
    }
}
