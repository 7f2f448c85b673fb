using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Valderel.Core.Dao;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using Newtonsoft.Json;

namespace Demat.Business.BusinessService.Implementation
{
    /// <summary>
    /// Classe de service de la table Nombre.
    /// </summary>
    internal class NombreService : TableServiceBase<INombre, Nombre>, INombreService
    {
        /// <summary>
        /// Retrouve les nombres par id bon enlevement.
        /// </summary>
        /// <param name="idBonEnlevement">Id du bon d'enlevement.</param>
        /// <returns>Les nombres du bon.</returns>
        public async Task<IList<INombre>> FindByIdBonEnlevementAsync(int idBonEnlevement)
        {
            // Only the driver's counts are kept; the stop counts of the slip are read by
            // FindByEtapeIdBonEnlevementAsync.
            var nombres = await this.FindByBonEnlevementAsync(idBonEnlevement, TypeNombre.Chauffeur);

            await this.MettreAJourTypePorcAsync(nombres);

            return nombres;
        }

        /// <summary>
        /// Retrouve les nombres des étapes par id bon enlevement.
        /// </summary>
        /// <param name="idBonEnlevement">Id du bon d'enlevement.</param>
        /// <returns>Les nombres des étapes liés au bon d'enlevement donné.</returns>
        public async Task<IList<INombre>> FindByEtapeIdBonEnlevementAsync(int idBonEnlevement)
        {
            var nombres = await this.FindByBonEnlevementAsync(idBonEnlevement, TypeNombre.Etape);

            await this.MettreAJourTypePorcAsync(nombres);

            return nombres;
        }
        
        /// <summary>
        /// Retrouve les nombres du chauffeur par ids bons enlevement.
        /// </summary>
        /// <param name="idsBonEnlevement">Ids des bons d'enlevement.</param>
        /// <returns>Les nombres des bons d'enlevement donnés.</returns>
        public async Task<IList<INombre>> FindByIdsBonsEnlevementAsync(IList<int> idsBonEnlevement)
        {
            var nombres = await this.FindByBonsEnlevementAsync(idsBonEnlevement, TypeNombre.Chauffeur);

            await this.MettreAJourTypePorcAsync(nombres);

            return nombres;
        }

        /// <summary>
        /// Retrouve les nombres liés à une tournée et étape de déchargement.
        /// </summary>
        /// <param name="idTournee">Id de la tournée.</param>
        /// <param name="idEtape">Id de l'étape.</param>
        /// <returns>Les nombres liés aux tournée et étape de déchargement.</returns>
        public async Task<IList<INombre>> FindByIdTourneeOrIdEtapeDechargementAsync(int idTournee, int idEtape)
        {
            // A slip with no unloading stop yet is kept as well as those unloading at the given
            // stop, so counts still on the truck are included.
            var query = @"SELECT N.*
                            FROM Nombre N
                            INNER JOIN BonEnlevement B ON B.ID = N.IDBonEnlevement
                            INNER JOIN Etape EC ON B.IDEtapeChargement = EC.ID 
                            WHERE EC.IDTournee = ?1 AND (B.IDEtapeDechargement IS NULL OR B.IDEtapeDechargement = ?2) AND N.Type = ?3";

            var resultat = await DataService.Instance.QueryAsync<Nombre>(query, idTournee, idEtape, (int)TypeNombre.Chauffeur);

            var nombres = resultat.Cast<INombre>().ToList<INombre>();

            await this.MettreAJourTypePorcAsync(nombres);

            return nombres;
        }

        /// <summary>
        /// Retrouve les nombres par id tournee.
        /// </summary>
        /// <param name="idTournee">Id de la tournée.</param>
        /// <param name="estDecharge">Dénote si la fiche de décharge devrait être incluse.</param>
        /// <returns>Les nombres associés à la tournée donnée.</returns>
        public async Task<IList<INombre>> FindByIdTourneeAsync(int idTournee, bool? estDecharge = null)
        {
            StringBuilder query = new StringBuilder(@"SELECT N.* 
                                                        FROM Nombre N 
                                                        INNER JOIN BonEnlevement B ON B.ID = N.IDBonEnlevement 
                                                        INNER JOIN Etape EC ON B.IDEtapeChargement = EC.ID ");

            // Null keeps all slips of the round, true keeps only those unloaded at a stop of the
            // same round, false keeps only those not yet unloaded.
            if (!estDecharge.HasValue)
            {
                query.Append("WHERE EC.IDTournee = ?1");
            }
            else if (estDecharge.Value)
            {
                // The inner join on the unloading stop drops every slip without one, so only slips
                // both loaded and unloaded within this round remain.
                query.Append(@"INNER JOIN Etape ED ON B.IDEtapeDechargement = ED.ID 
                                 WHERE EC.IDTournee = ?1 AND ED.IDTournee = ?1");
            }
            else
            {
                query.Append(@"WHERE EC.IDTournee = ?1 AND B.IDEtapeDechargement IS NULL");
            }

            // Unlike the other lookups, the animal type is not filled in here, so TypePorc is left
            // as the query returned it.
            var nombres = await DataService.Instance.QueryAsync<Nombre>(query.ToString(), idTournee).ConfigureAwait(false);
            
            return nombres.Cast<INombre>().ToList<INombre>();
        }

        /// <summary>
        /// Retrouve les nombres par id bon enlevement et type.
        /// </summary>
        /// <param name="idBonEnlevement">Id du bon d'enlevement.</param>
        /// <param name="type">Type de nombre.</param>
        /// <returns>Les nombres d'un bon d'enlevement pour le type donné.</returns>
        private async Task<IList<INombre>> FindByBonEnlevementAsync(int idBonEnlevement, TypeNombre type)
        {
            // The join on BonEnlevement drops counts whose slip row no longer exists.
            var query = @"SELECT N.* 
                            FROM Nombre N 
                            INNER JOIN BonEnlevement B ON B.ID = N.IDBonEnlevement 
                            WHERE N.IDBonEnlevement = ?1 AND N.Type = ?2";

            var nombres = await DataService.Instance.QueryAsync<Nombre>(query, idBonEnlevement, (int)type);

            return nombres.Cast<INombre>().ToList<INombre>();
        }

        /// <summary>
        /// Retrouve les nombres par ids bons enlevement et type.
        /// </summary>
        /// <param name="idsBonEnlevement">Ids des bons d'enlevement.</param>
        /// <param name="type">Type de nombre.</param>
        /// <returns>Les nombres des bons enlevement donnés selon leur type.</returns>
        private async Task<IList<INombre>> FindByBonsEnlevementAsync(IList<int> idsBonEnlevement, TypeNombre type)
        {
            // The ids are joined straight into the IN list because only one positional parameter
            // is bound; an empty list yields "IN ()".
            var query = @"SELECT N.* 
                            FROM Nombre N 
                            INNER JOIN BonEnlevement B ON B.ID = N.IDBonEnlevement 
                            WHERE N.IDBonEnlevement IN (" + string.Join(",", idsBonEnlevement) + ") AND N.Type = ?1";

            var nombres = await DataService.Instance.QueryAsync<Nombre>(query, (int)type);

            return nombres.Cast<INombre>().ToList<INombre>();
        }

        /// <summary>
        /// Met la mise à jour les types porc d'une liste de nombre.
        /// </summary>
        /// <param name="nombres">Nombres dont on veut mettre à jour les types de porc.</param>
        /// <returns>Une tâche asynchrone.</returns>
        private async Task MettreAJourTypePorcAsync(IList<INombre> nombres)
        {
            // An id of zero or below means no animal type, so TypePorc is left untouched for those
            // counts.
            foreach (var n in nombres.Where(n => n.IDTypePorc > 0))
            {
                // One lookup per count, awaited in turn; ten counts of the same type make ten
                // calls.
                n.TypePorc = await BusinessServices.TypePorcService.GetByIDAsync(n.IDTypePorc);
            }
        }

        /// <summary>
        /// Supprimes the nombres etape specified by its id.
        /// </summary>
        /// <param name="idBonEnlevement">Id of the bon enlevement.</param>
        /// <returns>An action.</returns>
        public async Task SupprimerNombresEtapeAsync(int idBonEnlevement)
        {
            // The stop counts are read first and then deleted, so the driver's counts on the same
            // slip are kept.
            var nombres = await this.FindByEtapeIdBonEnlevementAsync(idBonEnlevement);
            // Runs after the animal types have been filled in by the lookup, which adds lookups
            // before the deletion.
            await this.DeleteAsync(nombres);
        }
    }
}
