using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessService.Interface;
using System.Text;
using Valderel.Core.Dao;

namespace Demat.Business.BusinessService.Implementation
{
    internal class EtapeService : TableServiceBase<IEtape, Etape>, IEtapeService
    {
        /// <summary>
        /// Récupère les étapes d'une tournée.
        /// </summary>
        /// <param name="idTournee">idTournee</param>
        /// <returns>List<IEtape></returns>
        public async Task<IList<IEtape>> FindByTourneeAsync(int idTournee)
        {
            var items = await DataService.Instance.GetItemsAsync<Etape, string>(e => e.IDTournee == idTournee).ConfigureAwait(false);
            return items.Cast<IEtape>().ToList();
        }
        
        /// <summary>
        /// Recupére toutes les étapes d'une tournée (chargement et déchargement). 
        /// Si plusieurs lots sont présent sur un meme chargement, ils sont regroupés
        /// </summary>
        /// <param name="idTournee">idTournee</param>
        /// <returns>IList</returns>
        public async Task<IList<IReadOnlyEtape>> FindWithLotsRegroupesByTourneeAsync(int idTournee)
        {
            // ?1 is the stop type whose counts come from the slips where the stop is the loading
            // stop; any other type takes them from the slips where it is the unloading stop. ?2
            // filters the count rows by type.
            var etapesTemporaires = await DataService.Instance.QueryAsync<ReadOnlyEtapeTemporaire>(
                @"
                    SELECT
                        E.ID, E.GUID, E.LastUpdateDate, E.IDTournee, E.Type, E.Etat, E.IDOperateurTransport,
                        E.TypeSite, E.IDBdPorcSite, E.NomImmatriculationSite, E.CodePaysSite, E.RaisonSocialeSite, E.AdresseSite, E.CodePostalSite, E.CommuneSite,
                        E.DateHeureEtape, E.Duree, E.Commentaire, E.Photo, E.CamionVideAvant, E.CamionVideApres,
                        E.NombreMortsChetifs, E.NombreMortsTransport, E.NombreMortsAccident,
                        E.Longitude, E.Latitude,E.Lien,
                        G.Nom AS NomOperateurTransport,
                        CASE WHEN E.Type = ?1 THEN NC.IDTypePorc ELSE ND.IDTypePorc END AS IDTypePorc,
                        CASE WHEN E.Type = ?1 THEN TPC.Libelle ELSE TPD.Libelle END AS LibelleTypePorc,    
                        CASE WHEN E.Type = ?1 THEN SUM(NC.NombreAnimaux) ELSE SUM(ND.NombreAnimaux) END AS NombreAnimaux,
                        CASE WHEN E.Type = ?1 THEN SUM(NC.NombreAnnonces) ELSE SUM(ND.NombreAnnonces) END AS NombreAnnonces,
                        CASE WHEN E.Type = ?1 THEN SUM(NC.NombreMorts) ELSE SUM(ND.NombreMorts) END AS NombreMorts     
                    FROM Etape E 
                    LEFT JOIN Groupement G ON E.IDOperateurTransport = G.ID 
                    LEFT JOIN BonEnlevement BC ON BC.IDEtapeChargement = E.ID                
                    LEFT JOIN Nombre NC ON NC.IDBonEnlevement = BC.ID AND NC.Type = ?2 
                    LEFT JOIN TypePorc TPC on NC.IDTypePorc = TPC.ID 
                    LEFT JOIN BonEnlevement BD ON BD.IDEtapeDechargement = E.ID 
                    LEFT JOIN Nombre ND ON ND.IDBonEnlevement = BD.ID AND ND.Type = ?2 
                    LEFT JOIN TypePorc TPD on ND.IDTypePorc = TPD.ID  
                    WHERE E.IDTournee = ?3
                    GROUP BY E.ID, CASE WHEN E.Type = ?1 THEN NC.IDTypePorc ELSE ND.IDTypePorc END 
                    ORDER BY E.DateHeureEtape, E.ID, LibelleTypePorc", (int)TypeEtape.Chargement, (int)TypeNombre.Chauffeur, idTournee)
                .ConfigureAwait(false);

            // The query returns one row per stop and pig type, ordered by stop time then stop ID,
            // so rows of the same stop are adjacent; this rebuilds one stop per ID with one count per pig
            // type.
            return ReconstruireEtape(etapesTemporaires);
        }
        
        /// <summary>
        /// Récupère les étapes d'une tournée avec un type donné.
        /// </summary>
        /// <param name="idTournee">idTournee</param>
        /// <param name="typeEtape">TypeEtape</param>
        /// <returns>List<IEtape></returns>
        public async Task<IList<IEtape>> FindByTourneeAndTypeAsync(int idTournee, TypeEtape typeEtape)
        {
            // Both sides are cast to int so the filter compares the stored integer value of the
            // type.
            var items = await DataService.Instance.GetItemsAsync<Etape, string>(e => e.IDTournee == idTournee && (int)e.Type == (int)typeEtape).ConfigureAwait(false);
            return items.Cast<IEtape>().ToList();
        }

        /// <summary>
        /// Récupération d'une étape de chargement à partir du bon d'enlevement passé en paramètre.
        /// </summary>
        /// <param name="idBonEnlevement"> Identifiant du bon d'enlevement</param>
        /// <returns> L'étape de chargement correspondante </returns>
        public async Task<IEtape> FindEtapeChargementByBonEnlevementAsync(int idBonEnlevement)
        {
            var etapes = await DataService.Instance.QueryAsync<Etape>(@"
                    SELECT E.*
                    FROM Etape E 
                    INNER JOIN BonEnlevement B ON B.IDEtapeChargement = E.ID 
                    WHERE B.ID = ?1", idBonEnlevement)
                .ConfigureAwait(false);

            // Returns null when the slip does not exist or has no loading stop.
            return etapes.FirstOrDefault();
        }
        
        /// <summary>
        /// Récupère une liste d'etape d'une tournée et d'un site précis
        /// </summary>
        /// <param name="idTournee">idTournee</param>
        /// <param name="idBdPorc">IdBdPorc</param>
        /// <param name="nomSite">Nom d'immatriculation du site</param>
        /// <param name="typeEtape">Type d'étape (facultatif)</param>
        /// <returns> liste des étapes </returns>
        public async Task<IList<IEtape>> FindByTourneeTypeAndSiteAsync(int idTournee, string idBdPorc, string nomSite, TypeEtape? typeEtape = null)
        {
            // The tour ID and the stop type are inlined as integers, so only the site value goes
            // through a parameter.
            var sql = new StringBuilder($"SELECT * FROM {TableName} WHERE IDTournee = {idTournee} ");
            var parameters = new List<object>();

            // The registry ID takes precedence: the site name is used only when no registry ID is
            // given.
            if (!string.IsNullOrEmpty(idBdPorc))
            {
                // LIKE without wildcards compares for equality, but any % or _ in the value acts
                // as a wildcard, and SQLite compares ASCII letters without regard to case.
                sql.Append("AND IDBdPorcSite LIKE ? ");
                parameters.Add(idBdPorc);
            }
            else
            {
                sql.Append("AND NomImmatriculationSite LIKE ? ");
                // A null name is matched as an empty string, which with LIKE matches only sites
                // whose registry name is empty.
                parameters.Add(nomSite ?? string.Empty);
            }

            if (typeEtape.HasValue)
            {
                // Without a type, stops of every type at the site are returned.
                sql.Append($"AND Type = {(int)typeEtape.Value}");
            }

            var items = await DataService.Instance.QueryAsync<Etape>(sql.ToString(), parameters.ToArray()).ConfigureAwait(false);

            return items.Cast<IEtape>().ToList();
        }

        
        /// <summary>
        /// Permet de reconstruire une étape à partir d'une liste d'étape regroupé
        /// </summary>
        /// <param name="etapesTemporaires">List d'étapes temporaires</param>
        /// <returns>Etape reconstruite</returns>
        private IList<IReadOnlyEtape> ReconstruireEtape(IList<ReadOnlyEtapeTemporaire> etapesTemporaires)
        {
            IList<IReadOnlyEtape> etapes = new List<IReadOnlyEtape>();
            IReadOnlyEtape etapeReconstruite = null;

            foreach (var etapeBase in etapesTemporaires)
            {
                // Relies on rows of the same stop being consecutive; if the ORDER BY stopped
                // keeping them together, one stop would appear several times in the result.
                if (etapeReconstruite == null || etapeBase.ID != etapeReconstruite.ID)
                {
                    etapeReconstruite = etapeBase;
                    etapeReconstruite.Nombres = new List<INombre>();
                    etapes.Add(etapeReconstruite);
                }

                // A stop with no pickup slip or no counts of the requested type still yields one
                // row with a null pig type, read here as 0, so it is kept with an empty count
                // list.
                if (etapeBase.IDTypePorc != 0)
                {
                    INombre nombre = new Nombre
                    {
                        IDTypePorc = etapeBase.IDTypePorc,
                        TypePorc = BusinessServices.TypePorcService.GetByID(etapeBase.IDTypePorc),
                        NombreAnimaux = etapeBase.NombreAnimaux,
                        NombreAnnonces = etapeBase.NombreAnnonces,
                        NombreMorts = etapeBase.NombreMorts
                    };

                    etapeReconstruite.Nombres.Add(nombre);
                }
            }

            return etapes;
        }
    }
}
