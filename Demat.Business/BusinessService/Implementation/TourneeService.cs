using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using Valderel.Core.Dao;

namespace Demat.Business.BusinessService.Implementation
{
    /// <summary>
    /// Service de gestion des tournées
    /// </summary>
    internal class TourneeService : TableServiceBase<ITournee, Tournee>, ITourneeService
    {
        /// <summary>
        /// Récupérer les tournées d'un camion dans une liste d'états donnée
        /// </summary>
        /// <param name="idCamion">Id du camion</param>
        /// <param name="etatsTournee">Liste des états de tournée</param>
        /// <returns>Liste de tournées</returns>
        public async Task<IList<ITournee>> FindByCamionTypeAndEtatsAsync(int idCamion, TypeTournee typeTournee, IList<EtatTournee> etatsTournee)
        {
            // Si liste état vide ou null, on retourne une liste vide
            if (etatsTournee == null || etatsTournee.Count == 0)
            {
                // Returned at once, before any query, so an empty IN () clause is never built.
                return new List<ITournee>();
            }

            // Concaténer la liste des états séparés par une virgule
            string etatsTourneeIds = string.Join(",", etatsTournee.Select(x => (int)x).ToArray());

            // The state list is built only from integer casts of the enum, so the IN clause holds
            // digits and commas only; idCamion and the type are also ints, which is why they can
            // be formatted straight into the SQL text.
            string query = string.Format(@"
                SELECT * 
                FROM {0} 
                WHERE IDCamion = {1} AND Type = {2} AND Etat IN ({3})
                ORDER BY DateHeureCreation DESC", TableName, idCamion, (int)typeTournee, etatsTourneeIds);
            var lst = await DataService.Instance.QueryAsync<Tournee>(query).ConfigureAwait(false);

            await LoadChildDataAsync(lst).ConfigureAwait(false);

            return lst.Cast<ITournee>().ToList();
        }

        /// <summary>
        /// Récupérer les tournées d'une liste de camions dans une liste d'états donnée
        /// </summary>
        /// <param name="idsCamions">Id des camions</param>
        /// <param name="typeTournee">Type de tournée</param>
        /// <param name="etatsTournee">Liste des états de tournée</param>
        /// <returns>Liste de tournées</returns>
        public async Task<IList<ITournee>> FindByCamionsTypeAndEtatsAsync(IList<int> idsCamions, TypeTournee typeTournee, IList<EtatTournee> etatsTournee)
        {
            // Unlike the single-truck variant, an empty or null state list is not handled here,
            // the stops are not loaded and no order is applied.
            var lst = await DataService.Instance.GetItemsAsync<Tournee, string>(t =>
                t.IDCamion != null && idsCamions.Contains((int)t.IDCamion) &&
                t.Type == typeTournee &&
                etatsTournee.Contains(t.Etat)).ConfigureAwait(false);

            return lst.Cast<ITournee>().ToList();
        }

        /// <summary>
        /// Récupérer les tournées d'un chauffeur et d'un type donné
        /// </summary>
        /// <param name="idChauffeur">Id du chauffeur</param>
        /// <param name="typeTournee">Type de la tournée</param>
        /// <returns>Liste des tournées</returns>
        public async Task<IList<ITournee>> FindByChauffeurAndTypeAsync(string idChauffeur, TypeTournee typeTournee)
        {
            // No state filter: every round of this driver and type is returned, whatever its
            // state, with its stops loaded.
            var lst = await DataService.Instance.GetItemsAsync<Tournee, string>(t => t.IDChauffeur == idChauffeur && t.Type == typeTournee).ConfigureAwait(false);
            await LoadChildDataAsync(lst).ConfigureAwait(false);
            return lst.Cast<ITournee>().ToList();
        }

        public async Task<IList<ITournee>> FindByChauffeurTypeAndEtatsAsync(string idChauffeur, TypeTournee typeTournee, IList<EtatTournee> etatsTournee)
        {
            // Si liste état vide ou null, on retourne une liste vide
            if (etatsTournee == null || etatsTournee.Count == 0)
            {
                // Same guard as the truck query: no state means no round, with no database access.
                return new List<ITournee>();
            }

            // Concaténer la liste des états séparés par une virgule
            string etatsTourneeIds = string.Join(",", etatsTournee.Select(x => (int)x).ToArray());

            // The driver id is a string, so it goes through the ? parameter instead of being
            // formatted in; the states and type stay inlined as integers.
            string query = string.Format(@"
                SELECT * 
                FROM {0} 
                WHERE IDChauffeur = ? AND Type = {1} AND Etat IN ({2})
                ORDER BY DateHeureCreation DESC", TableName, (int)typeTournee, etatsTourneeIds);
            var lst = await DataService.Instance.QueryAsync<Tournee>(query, idChauffeur).ConfigureAwait(false);

            await LoadChildDataAsync(lst).ConfigureAwait(false);

            return lst.Cast<ITournee>().ToList();
        }

        /// <summary>
        /// Récupérer les tournées d'un chauffeur, d'un type pour une date donnée
        /// </summary>
        /// <param name="idChauffeur">Id du chauffeur</param>
        /// <param name="typeTournee">Type de la tournée</param>
        /// <param name="date">Date à filtrer</param>
        /// <returns>Liste des tournées</returns>
        public async Task<IList<ITournee>> FindByChauffeurTypeAndDateAsync(string idChauffeur, TypeTournee typeTournee, System.DateTime date)
        {
            // DATE() keeps only the day part of DateHeureCreation, so every round created that day
            // matches whatever its time, as long as the bound date parameter compares equal to
            // that day string.
            var lst = await DataService.Instance.QueryAsync<Tournee>(@"
                    SELECT *
                    FROM Tournee
                    WHERE IDChauffeur = ?1 AND Type == ?2 AND DATE(DateHeureCreation) = ?3", idChauffeur, (int)typeTournee, date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)).ConfigureAwait(false);

            await LoadChildDataAsync(lst).ConfigureAwait(false);

            return lst.Cast<ITournee>().ToList();
        }

        /// <summary>
        /// Stops are loaded one round at a time, one query per round, so a list of n rounds costs n
        /// + 1 queries.
        /// </summary>
        private async Task LoadChildDataAsync(IList<Tournee> tournees)
        {
            foreach (var tournee in tournees)
            {
                await LoadChildDataAsync(tournee).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Replaces Etapes on the round with what is stored for its ID, so stops held in memory and
        /// not yet saved are lost.
        /// </summary>
        private async Task LoadChildDataAsync(ITournee tournee)
        {
            // Chargement des étapes
            tournee.Etapes = await BusinessServices.EtapeService.FindByTourneeAsync(tournee.ID);
        }

        /// <summary>
        /// Récupère une tournée par son ID avec les données filles
        /// </summary>
        /// <param name="idTournee">Id de tournée</param>
        /// <returns>Une tournée</returns>
        public async Task<ITournee> GetByIDWithChildrenAsync(int idTournee)
        {
            // The stop lookup runs on the result of GetByIDAsync as is, with no check for a
            // missing round.
            ITournee tournee = await GetByIDAsync(idTournee).ConfigureAwait(false);

            // Récupérer les données filles
            await LoadChildDataAsync(tournee).ConfigureAwait(false);

            return tournee;
        }

        /// <summary>
        /// Sauvegarder une liste de tournées avec les données filles
        /// </summary>
        /// <param name="tournees">Liste de tournées</param>
        public async Task SaveWithChildDataAsync(IList<ITournee> tournees)
        {
            // Sauvegarde des tournées
            await BusinessServices.TourneeService.SaveAsync(tournees).ConfigureAwait(false);

            // Sauvegarde des données filles
            foreach (var t in tournees)
            {
                // Sauvegarde des Etapes
                if (t.Etapes != null)
                {
                    // Rounds are saved first so that each t.ID is set before it is copied onto its
                    // stops as the foreign key.
                    foreach (var e in t.Etapes)
                    {
                        e.IDTournee = t.ID;
                    }

                    var saveEtapesTask = BusinessServices.EtapeService.SaveAsync(t.Etapes);

                    // SaveAsync may hand back no task, and awaiting null would throw, so only a
                    // real task is awaited.
                    if (saveEtapesTask != null)
                    {
                        await saveEtapesTask.ConfigureAwait(false);
                    }
                }
            }
        }
    }
}
