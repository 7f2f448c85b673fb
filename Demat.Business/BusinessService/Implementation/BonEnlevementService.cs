/*
 * Reads and writes BonEnlevement records through DataService.Instance. Queries use either a
 * predicate passed to GetItemsAsync, or SQL text built with String.Format or bound through ?1/?2
 * placeholders. The list finders cast the BonEnlevement rows to IBonEnlevement before returning
 * them. Several finders then call ChargerDonneesEnfantsAsync, which fills each record's child
 * collections through the other BusinessServices; the rest return the rows as queried.
 * SaveWithChildDataAsync works the other way: it saves the records first, then copies each
 * record's ID onto its children and saves those.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;

using Valderel.Core.Dao;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessService.Implementation
{
    /// <summary>
    /// Internal service over the BonEnlevement table; TableName and GetByIDAsync used below come
    /// from TableServiceBase.
    /// </summary>
    class BonEnlevementService : TableServiceBase<IBonEnlevement, BonEnlevement>, IBonEnlevementService
    {
        /// <summary>
        /// Find all les bons d'enlèvement dont le site de déchargement est un parmi les ids passés en paramètre, le type du bon
        /// est le type passé en paramètre et l'état du bon est l'un des états passés en paramètre.
        /// </summary>
        /// <param name="idsSiteDechargement">Liste de valeur chaîne de caractère correspondants aux ids des sites de déchargements.</param>
        /// <param name="typeBonEnlevement">Type des bons d'enlèvement.</param>
        /// <param name="etatsBonEnlevement">états des bons d'enlèvement.</param>
        /// <returns>Liste des bons d'enlèvements</returns>
        public async Task<IList<IBonEnlevement>> FindBySiteDechargementTypeBonAndEtatAsync(IList<int> idsSiteDechargement, TypeBonEnlevement typeBonEnlevement, IList<EtatBonEnlevement> etatsBonEnlevement)
        {
            // Returns an empty list without touching the database when either list is null or
            // empty, since joining an empty list would yield "IN ()", which SQL does not accept;
            // the site and state lists are the only inputs that need this guard.
            if (idsSiteDechargement == null || idsSiteDechargement.Count == 0 || etatsBonEnlevement == null || etatsBonEnlevement.Count == 0)
            {
                return new List<IBonEnlevement>();
            }
            // Enum states are cast to their integer values so they can be written straight into
            // the SQL text.
            int[] enumEtats = etatsBonEnlevement.Select(x => (int)x).ToArray();
            string etats = String.Join(",", enumEtats);
            // For example, ids [12, 40] become "12,40", giving "IDSiteDechargement IN (12,40)".
            string siteDechargementIDStrings = String.Join(",", idsSiteDechargement);
            string query = String.Format(@"SELECT * FROM {0}
                                             WHERE TypeBonEnlevement = {1} AND IDSiteDechargement IN ({2}) AND Etat IN ({3})",
                                             TableName, (int)typeBonEnlevement, siteDechargementIDStrings, etats);
            // No child collections are loaded here.
            IList<BonEnlevement> bons = await DataService.Instance.QueryAsync<BonEnlevement>(query).ConfigureAwait(false);
            return bons.Cast<IBonEnlevement>().ToList<IBonEnlevement>();
        }
        /// <summary>
        /// trouver les bons d'enlevements dont le groupement est l'un des groupements 
        /// passés en parametre, et dont l'etat est l'un des états passés en parametre
        /// </summary>
        /// <param name="listeIDGroupement"> liste des ids de groupements</param>
        /// <param name="listeEtatsBonEnlevement">liste d'états de bon d'enlevement</param>
        public async Task<IList<IBonEnlevement>> FindByListeIdGroupementAndEtatAsync (IList<int> listeIDGroupement, IList<EtatBonEnlevement> listeEtatsBonEnlevement)
        {
            // The null check on IDGroupement comes before the cast, so records without a
            // groupement are dropped instead of failing the (int) conversion. The result has no
            // child collections loaded.
            IList<BonEnlevement> bons = await DataService.Instance.GetItemsAsync<BonEnlevement, string>(bon => bon.IDGroupement != null
                                                                                                        && listeIDGroupement.Contains((int)bon.IDGroupement)
                                                                                                        && listeEtatsBonEnlevement.Contains(bon.Etat)).ConfigureAwait(false);
            return bons.Cast<IBonEnlevement>().ToList<IBonEnlevement>();
        }

        public async Task<IList<IBonEnlevement>> FindByListeIdSiteDemarcheQualiteAndEtatAsync (IList<int> listeIdSiteDemarcheQualite, IList<EtatBonEnlevement> listeEtatsBonEnlevement)
        {
            // Empty site or state lists return an empty list without a query, for the same reason
            // as the "IN ()" case above; null lists are not checked here.
            if (listeIdSiteDemarcheQualite.Count == 0 || listeEtatsBonEnlevement.Count == 0)
            {
                return new List<IBonEnlevement>();
            }
            // Same integer conversion of the states as in
            // FindBySiteDechargementTypeBonAndEtatAsync.
            string etats = String.Join(",", listeEtatsBonEnlevement.Select(x => (int)x).ToArray());
            string queryIDSitesDemarcheQualite = String.Join(",", listeIdSiteDemarcheQualite);
            // Only the slip's own columns are selected, so joined columns cannot overwrite them.
            // DISTINCT returns each slip once, even when it is linked to several matching
            // programmes.
            string query = String.Format(@"SELECT DISTINCT B.*
                FROM {0} B
                INNER JOIN BonEnlevementDemarcheQualite BDQ on BDQ.IDBonEnlevement = B.ID
                WHERE B.Etat IN ({1}) AND BDQ.IDSiteDemarcheQualite IS NOT NULL AND BDQ.IDSiteDemarcheQualite IN ({2})", TableName, etats, queryIDSitesDemarcheQualite);
            IList<BonEnlevement> bons = await DataService.Instance.QueryAsync<BonEnlevement>(query).ConfigureAwait(false);
            return bons.Cast<IBonEnlevement>().ToList<IBonEnlevement>();
        }

        public async Task<IList<IBonEnlevement>> FindBySiteAndEtatsAsync(int idSite, IList<EtatBonEnlevement> etatsBonEnlevement)
        {
            // Filters on the loading site (IDSiteChargement), not the unloading site used by the
            // first finder.
            IList<BonEnlevement> bons = await DataService.Instance.GetItemsAsync<BonEnlevement, string>(bon => bon.IDSiteChargement == idSite
            && etatsBonEnlevement.Contains(bon.Etat)).ConfigureAwait(false);
            // Runs the six child lookups for each returned record, one record after another.
            await ChargerDonneesEnfantsAsync(bons);
            return bons.Cast<IBonEnlevement>().ToList<IBonEnlevement>();
        }

        public async Task<IList<IBonEnlevement>> FindBySiteAndEtatAsync(int idSite, EtatBonEnlevement etatBonEnlevement)
        {
            // Matches one state only and loads no children.
            IList<BonEnlevement> bons = await DataService.Instance.GetItemsAsync<BonEnlevement, string>(bon => bon.IDSiteChargement == idSite
            && bon.Etat == etatBonEnlevement).ConfigureAwait(false);
            // Sorts in memory, oldest DateCreation first, before the cast.
            bons = bons.OrderBy(bon => bon.DateCreation).ToList();
            return bons.Cast<IBonEnlevement>().ToList<IBonEnlevement>();
        }

        public async Task<IBonEnlevement> FindBySiteAndDateCreationAsync(string idmSite, DateTime dateCreation)
        {
            // ?1 is bound once but used twice, so the site identifier can match either the joined
            // SiteChargement.IDM or the record's own IDBdPorcSiteChargement. The LEFT JOIN keeps
            // records with no matching SiteChargement row, so they can still match through the
            // second column.
            IList<BonEnlevement> bons = await DataService.Instance.QueryAsync<BonEnlevement>(@"SELECT B.* FROM BonEnlevement B
                                             LEFT JOIN SiteChargement S On S.ID = B.IDSiteChargement
                                             WHERE (S.IDM LIKE ?1 OR B.IDBdPorcSiteChargement LIKE ?1) AND B.DateCreation = ?2", idmSite, dateCreation).ConfigureAwait(false);
            // Children are loaded for every matching record, even though only the first one is
            // returned.
            await ChargerDonneesEnfantsAsync(bons);
            // Returns null when nothing matches.
            return bons.FirstOrDefault();
        }

        public async Task<int> GetNombreBonEnlevementBySiteAndEtatAsync(int idSite, EtatBonEnlevement etatBonEnlevement)
        {
            // Counts in the database and returns only the number, so no records are loaded.
            String query = String.Format("SELECT COUNT(*) FROM {0} WHERE IDSiteChargement IS NOT NULL AND IDSiteChargement = {1} AND Etat = {2}",
                                        TableName, idSite, (int)etatBonEnlevement);
            return await DataService.Instance.ExecuteScalarAsync<int>(query);
        }

        /// <summary>
        /// Récupérer les 5 derniers bons valide de façon asynchrone, respectant les filtres
        /// passés en paramètre
        /// </summary>
        /// <param name="idSite">ID du site de chargement</param>
        /// <param name="typeBon">Type de bon d'enlèvemnt</param>
        /// <returns>Liste de bon d'enlèvement</returns>
        public async Task<IList<IBonEnlevement>> GetRecentsBonsEnlevementAsync(int idSite, TypeBonEnlevement typeBon)
        {
            // The literal states 4 and 2 are written directly into the SQL. Ordering by
            // LastUpdateDate descending with LIMIT 5 keeps at most the five most recently updated
            // matching records.
            String query = String.Format(@"SELECT * FROM {0}
                                             WHERE IDSiteChargement = {1} AND (Etat = {2} OR Etat = {3}) AND TypeBonEnlevement = {4}
                                             ORDER BY LastUpdateDate DESC LIMIT 5", TableName, idSite, 
            4, 2, (int)typeBon);
            IList<BonEnlevement> bons = await DataService.Instance.QueryAsync<BonEnlevement>(query).ConfigureAwait(false);

            await ChargerDonneesEnfantsAsync(bons);

            return bons.Cast<IBonEnlevement>().ToList<IBonEnlevement>();
        }

        public async Task SaveWithChildDataAsync(IList<IBonEnlevement> bonsEnlevement)
        {
            if (bonsEnlevement != null)
            {
                // All parent records are saved and awaited before any child receives an
                // IDBonEnlevement, so each child copies bon.ID as it stands after this save.
                await BusinessServices.BonEnlevementService.SaveAsync(bonsEnlevement).ConfigureAwait(false);

                // Handles one record at a time: the five child saves for a record are started
                // together, and the next record starts only after all of them have been awaited.
                foreach (IBonEnlevement bon in bonsEnlevement)
                {
                    // Each task stays null when its collection is null, and the awaits below skip
                    // null tasks.
                    Task tasklot = null;
                    if (bon.Lots != null)
                    {
                        foreach (ILot lot in bon.Lots)
                        {
                            lot.IDBonEnlevement = bon.ID;
                        }

                        tasklot = BusinessServices.LotService.SaveAsync(bon.Lots);
                    }

                    Task taskNombre = null;
                    if (bon.Nombres != null)
                    {
                        foreach (INombre nombre in bon.Nombres)
                        {
                            nombre.IDBonEnlevement = bon.ID;
                        }

                        // Nombres and NombresEtape both go through NombreService, as two separate
                        // saves.
                        taskNombre = BusinessServices.NombreService.SaveAsync(bon.Nombres);
                    }

                    Task taskNombreEtape = null;
                    if (bon.NombresEtape != null)
                    {
                        foreach (INombre nombre in bon.NombresEtape)
                        {
                            nombre.IDBonEnlevement = bon.ID;
                        }

                        taskNombreEtape = BusinessServices.NombreService.SaveAsync(bon.NombresEtape);
                    }

                    Task taskReponseQuestionICA = null;
                    if (bon.ReponsesQuestionsICA != null)
                    {
                        foreach (IReponseQuestionICA reponse in bon.ReponsesQuestionsICA)
                        {
                            reponse.IDBonEnlevement = bon.ID;
                        }

                        taskReponseQuestionICA = BusinessServices.ReponseQuestionICAService.SaveAsync(bon.ReponsesQuestionsICA);
                    }

                    Task tasksBonEnlevementDemarcheQualite = null;
                    if (bon.DemarchesQualite != null)
                    {
                        foreach (IBonEnlevementDemarcheQualite bonEnlevementDemarcheQualite in bon.DemarchesQualite)
                        {
                            bonEnlevementDemarcheQualite.IDBonEnlevement = bon.ID;
                        }

                        tasksBonEnlevementDemarcheQualite = BusinessServices.BonEnlevementDemarcheQualiteService.SaveAsync(bon.DemarchesQualite);
                    }

                    // Awaiting each started task lets the first failing child save raise its
                    // exception out of this method, which stops the remaining records.
                    if (tasklot != null)
                    {
                        await tasklot.ConfigureAwait(false);
                    }
                    if (taskNombre != null)
                    {
                        await taskNombre.ConfigureAwait(false);
                    }
                    if (taskNombreEtape != null)
                    {
                        await taskNombreEtape.ConfigureAwait(false);
                    }
                    if (taskReponseQuestionICA != null)
                    {
                        await taskReponseQuestionICA.ConfigureAwait(false);
                    }
                    if (tasksBonEnlevementDemarcheQualite != null)
                    {
                        await tasksBonEnlevementDemarcheQualite.ConfigureAwait(false);
                    }

                    tasklot = null;
                    taskNombre = null;
                    taskNombreEtape = null;
                    taskReponseQuestionICA = null;
                    tasksBonEnlevementDemarcheQualite = null;
                }
            }
        }

        public async Task<IBonEnlevement> FindFirstByIDEtapeChargementAsync(int idEtapeChargement)
        {
            // Returns the first record for that loading step, or null when there is none.
            return (await FindByIDEtapeChargementAsync(idEtapeChargement).ConfigureAwait(false)).FirstOrDefault();
        }

        public async Task<IList<IBonEnlevement>> FindByEtapeAsync(IEtape etape)
        {
            // Any step type other than Chargement is treated as an unloading step.
            return etape.Type == TypeEtape.Chargement ? await FindByIDEtapeChargementAsync(etape.ID) : await FindByIDEtapeDechargementAsync(etape.ID);
        }
        public async Task<IList<IBonEnlevement>> FindByIDEtapeChargementAsync(int idEtapeChargement)
        {
            // Loading and unloading steps are matched through different columns, IDEtapeChargement
            // here and IDEtapeDechargement below.
            var bons = await DataService.Instance.GetItemsAsync<BonEnlevement, string>(bon => bon.IDEtapeChargement == idEtapeChargement).ConfigureAwait(false);
            await ChargerDonneesEnfantsAsync(bons);
            return bons.Cast<IBonEnlevement>().ToList();
        }

        public async Task<IList<IBonEnlevement>> FindAll()
        {
            // Loads every record in the table and runs six child lookups per record, so the cost
            // grows with table size.
            var bons = await DataService.Instance.GetItemsAsync<BonEnlevement, string>().ConfigureAwait(false);
            await ChargerDonneesEnfantsAsync(bons);
            return bons.Cast<IBonEnlevement>().ToList();
        }
        public async Task<IList<IBonEnlevement>> FindByIDEtapeDechargementAsync(int idEtapeDechargement)
        {
            var bons = await DataService.Instance.GetItemsAsync<BonEnlevement, string>(bon => bon.IDEtapeDechargement == idEtapeDechargement).ConfigureAwait(false);
            await ChargerDonneesEnfantsAsync(bons);
            return bons.Cast<IBonEnlevement>().ToList();
        }

        public async Task<IList<IBonEnlevement>> FindByIDTourneeAsync(int idTournee, bool estDecharge)
        {
            // Only the record's own columns are selected. Records without a loading step are
            // excluded by the INNER JOIN in both branches.
            System.Text.StringBuilder query = new System.Text.StringBuilder(@"SELECT B.* FROM BonEnlevement B
                                                        INNER JOIN Etape EC ON B.IDEtapeChargement = EC.ID ");
            // When true, both the loading step and the unloading step must belong to the tournee.
            // When false, the record must be loaded in the tournee and have no unloading step yet.
            if (estDecharge)
            {
                query.Append(@"INNER JOIN Etape ED ON B.IDEtapeDechargement = ED.ID 
                                 WHERE EC.IDTournee = ?1 AND ED.IDTournee = ?1");
            }
            else
            {
                query.Append(@"WHERE EC.IDTournee = ?1 AND B.IDEtapeDechargement IS NULL");
            }
            // A single parameter fills every ?1. Children are not loaded.
            var bons = await DataService.Instance.QueryAsync<BonEnlevement>(query.ToString(), idTournee).ConfigureAwait(false);
            return bons.Cast<IBonEnlevement>().ToList();
        }

        public async Task<IList<IBonEnlevement>> FindByIDTourneeAsync(int idTournee)
        {
            // The LEFT JOIN on the unloading step keeps records with a null IDEtapeDechargement,
            // so a record matches if either of its steps is in the tournee.
            string query = @"SELECT  B.* FROM BonEnlevement B
                                                INNER JOIN Etape EC ON B.IDEtapeChargement = EC.ID
                                                LEFT JOIN Etape ED ON B.IDEtapeDechargement = ED.ID
                                                WHERE EC.IDTournee = ?1 OR ED.IDTournee = ?1";
            var bons = await DataService.Instance.QueryAsync<BonEnlevement>(query, idTournee).ConfigureAwait(false);
            return bons.Cast<IBonEnlevement>().ToList();
        }

        public async Task<IBonEnlevement> FindBonEnlevementAnnonceByChauffeurAndSiteAsync(string idChauffeur, string idmSiteChargement)
        {
            // String.Format writes the literal state 5 and tournee type 1 into the SQL. LIMIT 1
            // returns at most one record.
            String query = String.Format(@"SELECT B.* FROM {0} B 
                                             INNER JOIN Etape E ON B.IDEtapeChargement = E.ID 
                                             INNER JOIN Tournee T ON E.IDTournee = T.ID    
                                             WHERE B.IDBdPorcSiteChargement LIKE ?1 AND B.Etat = {1} AND T.Type = {2} AND T.IDChauffeur LIKE ?2
                                             LIMIT 1", TableName, 5, 1);
            // Argument order matters: idmSiteChargement binds to ?1 (the site column) and
            // idChauffeur binds to ?2 (the driver column).
            var bons = await DataService.Instance.QueryAsync<BonEnlevement>(query, idmSiteChargement, idChauffeur).ConfigureAwait(false);
            await ChargerDonneesEnfantsAsync(bons);
            return bons.FirstOrDefault();
        }

        /// <summary>
        /// Récupérer le bon d'enlèvement en fonction de son ID avec ses éléménts enfants
        /// </summary>
        /// <param name="idBonEnlevement">ID du bon d'enlèvement</param>
        /// <returns>Bon d'enlèvement avec les éléments enfants</returns>
        public async Task<IBonEnlevement> GetByIDWithChildrenAsync(int idBonEnlevement)
        {
            // Uses the base-class lookup by ID, then fills the same child collections as the list
            // finders.
            var bon = await GetByIDAsync(idBonEnlevement);
            await ChargerDonneesEnfantsAsync(bon);
            return bon;
        }

        /// <summary>
        /// Processes records sequentially, so n records cost six awaited lookups each, 6n in total.
        /// </summary>
        private async Task ChargerDonneesEnfantsAsync(IList<BonEnlevement> bonsEnlevement)
        {
            foreach (var bon in bonsEnlevement)
            {
                await ChargerDonneesEnfantsAsync(bon);
            }
        }

        /// <summary>
        /// Replaces each child collection with a fresh lookup by the record's ID, discarding any
        /// values already held in memory. Contremarques are loaded here, but SaveWithChildDataAsync
        /// does not save them.
        /// </summary>
        private async Task ChargerDonneesEnfantsAsync(IBonEnlevement bonEnlevement)
        {
            bonEnlevement.ReponsesQuestionsICA = await BusinessServices.ReponseQuestionICAService.FindReponseByIDBonEnlevementAsync(bonEnlevement.ID);
            bonEnlevement.Lots = await BusinessServices.LotService.FindWithTypePorcByBonEnlevementAsync(bonEnlevement.ID);
            bonEnlevement.DemarchesQualite = await BusinessServices.BonEnlevementDemarcheQualiteService.FindByIdBonEnlevementAsync(bonEnlevement.ID);
            bonEnlevement.Contremarques = await BusinessServices.ContremarqueService.FindByIDBonEnlevementAsync(bonEnlevement.ID);
            bonEnlevement.Nombres = await BusinessServices.NombreService.FindByIdBonEnlevementAsync(bonEnlevement.ID);
            bonEnlevement.NombresEtape = await BusinessServices.NombreService.FindByEtapeIdBonEnlevementAsync(bonEnlevement.ID);
        }

    }
}
