using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using Valderel.Core.Dao;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Implementation
{
    internal class LotService : TableServiceBase<ILot, Lot>, ILotService
    {
        /// <summary>
        /// Retourne les lots associés à un bon d'enlèvement.
        /// </summary>
        /// <param name="idBonEnlevement">Identifiant du bon d'enlèvement.</param>
        /// <returns>L'ensemble des lots associés à un bon d'enlèvement.</returns>
        public async Task<IList<ILot>> FindWithTypePorcByBonEnlevementAsync(int idBonEnlevement)
        {
            string requete = ConstruireRequeteLotTemporaire(
                "WHERE L.IDBonEnlevement = ?1\r\n" +
                "ORDER BY TP.Libelle");

            IList<LotTemporaire> listeLotTemporaire = await DataService.Instance.QueryAsync<LotTemporaire>(requete, idBonEnlevement).ConfigureAwait(false);
            return ReconstruireLot(listeLotTemporaire);
        }

        /// <summary>
        /// Retourne les lots associés à une tournée.
        /// </summary>
        /// <param name="idTournee">Identifiant de la tournée.</param>
        /// <param name="idEtape">Identifiant de l'étape en cours.</param>
        /// <returns>L'ensemble des lots associés à la tournée.</returns>
        public async Task<IList<ILot>> FindWithTypePorcByTourneeOrEtapeDechargementAsync(int idTournee, int idEtape)
        {
            // A slip is kept while it has no unloading step yet, or when it is unloaded at the
            // given step, so lots already unloaded at another step of the round are left out.
            string requete = ConstruireRequeteLotTemporaire(
                "INNER JOIN BonEnlevement B ON B.ID = L.IDBonEnlevement \r\n" +
                "INNER JOIN Etape EC ON B.IDEtapeChargement = EC.ID \r\n" +
                "WHERE EC.IDTournee = ?1 AND (B.IDEtapeDechargement IS NULL OR B.IDEtapeDechargement = ?2)");

            IList<LotTemporaire> listeLotTemporaire = await DataService.Instance.QueryAsync<LotTemporaire>(requete, idTournee, idEtape).ConfigureAwait(false);
            return ReconstruireLot(listeLotTemporaire);
        }

        /// <summary>
        /// Retourne les lots associés à la liste des bons d'enlèvements.
        /// </summary>
        /// <param name="idsBonEnlevement">Liste des bons d'enlèvements.</param>
        /// <returns>L'ensemble des lots associés à la liste des bons d'enlèvements.</returns>
        public async Task<IList<ILot>> FindByBonsEnlevementAsync(IList<int> idsBonEnlevement)
        {
            // An empty IN list would be invalid SQL, so an empty or null list returns an empty
            // result without querying.
            if (idsBonEnlevement == null || idsBonEnlevement.Count == 0)
            {
                return new List<ILot>();
            }

            // The ids are written straight into the IN list rather than passed as parameters;
            // being integers they format as plain digits, for example 3, 7 and 12 give "3,7,12".
            string idsBonEnlevementSql = string.Join(",", idsBonEnlevement);
            string requete = ConstruireRequeteLotTemporaire("WHERE L.IDBonEnlevement IN (" + idsBonEnlevementSql + ")");

            IList<LotTemporaire> listeLotTemporaire = await DataService.Instance.QueryAsync<LotTemporaire>(requete).ConfigureAwait(false);
            return ReconstruireLot(listeLotTemporaire);
        }

        /// <summary>
        /// Retourne les lots regroupés associés à la liste des bons d'enlèvements.
        /// </summary>
        /// <param name="idsBonEnlevement">Liste des bons d'enlèvements.</param>
        /// <returns>L'ensemble des lots regroupés associés à la liste des bons d'enlèvements.</returns>
        public async Task<IList<IReadOnlyLotRegroupe>> FindLotsRegroupesByBonsEnlevementAsync(IList<int> idsBonEnlevement)
        {
            // An empty IN list would be invalid SQL, so an empty or null list returns an empty
            // result without querying.
            if (idsBonEnlevement == null || idsBonEnlevement.Count == 0)
            {
                return new List<IReadOnlyLotRegroupe>();
            }

            // Lots with no matching TypePorc still appear here because of the LEFT JOIN, with a
            // null LibelleTypePorc; the other lot queries use an INNER JOIN and drop them. Rows
            // are grouped per slip and per animal type, so two lots of the same type on one slip
            // give a single row with summed counts and weight.
            string requete = "\r\n" +
                "SELECT \r\n" +
                "    L.IDBonEnlevement, L.IDTypePorc, TP.Libelle AS LibelleTypePorc, \r\n" +
                "    SUM(L.NombreEleveur) AS TotalEleveur,\r\n" +
                "    SUM(L.NombrePrevu) AS TotalPrevu,\r\n" +
                "    SUM(L.NombreCharge) AS TotalCharge,\r\n" +
                "    SUM(L.NombreDecharge) AS TotalDecharge,\r\n" +
                "    SUM(L.Poids) AS TotalPoids\r\n" +
                "FROM Lot L\r\n" +
                "LEFT JOIN TypePorc TP on L.IDTypePorc = TP.ID \r\n" +
                "WHERE L.IDBonEnlevement IN (" + string.Join(",", idsBonEnlevement) + ") \r\n" +
                "GROUP BY L.IDBonEnlevement, L.IDTypePorc\r\n" +
                "ORDER BY L.IDBonEnlevement, TP.Libelle";

            IList<ReadOnlyLotRegroupe> readOnlyLotRegroupes = await DataService.Instance.QueryAsync<ReadOnlyLotRegroupe>(requete).ConfigureAwait(false);
            // The rows are copied into a new list typed on the interface, since a list of the
            // concrete type cannot be returned as a list of the interface.
            return readOnlyLotRegroupes.Cast<IReadOnlyLotRegroupe>().ToList();
        }

        /// <summary>
        /// Trouver les lots associés à une tournée.
        /// </summary>
        /// <param name="estDecharge">Indique si les lots sont déchargés (true), chargées (false) ou les deux (null).</param>
        public async Task<IList<ILot>> FindByTourneeAsync(int idTournee, bool? estDecharge = null)
        {
            StringBuilder requete = new StringBuilder("SELECT L.* \r\n" +
                                                        "FROM Lot L \r\n" +
                                                        "INNER JOIN BonEnlevement B ON B.ID = L.IDBonEnlevement \r\n" +
                                                        "INNER JOIN Etape EC ON B.IDEtapeChargement = EC.ID ");

            // With no filter, every lot loaded on the round is returned, whether unloaded or not.
            if (!estDecharge.HasValue)
            {
                requete.Append("WHERE EC.IDTournee = ?1");
            }
            else
            {
                if (estDecharge.Value)
                {
                    // The second join keeps only slips whose unloading step belongs to the same
                    // round as their loading step; a slip unloaded on another round is excluded
                    // even though it was loaded here.
                    requete.Append("INNER JOIN Etape ED ON B.IDEtapeDechargement = ED.ID \r\n" +
                                 "WHERE EC.IDTournee = ?1 AND ED.IDTournee = ?1");
                }
                else
                {
                    // Loaded but not yet unloaded means the slip has no unloading step at all.
                    requete.Append("WHERE EC.IDTournee = ?1 AND B.IDEtapeDechargement IS NULL");
                }
            }

            return (await DataService.Instance.QueryAsync<Lot>(requete.ToString(), idTournee).ConfigureAwait(false)).Cast<ILot>().ToList();
        }

        /// <summary>
        /// Construire la requête pour récupérer les lots temporaire.
        /// </summary>
        /// <param name="complementRequete">Complément de la requête</param>
        /// <returns>Requête construite.</returns>
        private string ConstruireRequeteLotTemporaire(string complementRequete = null)
        {
            // The INNER JOIN on TypePorc means a lot whose IDTypePorc has no row in TypePorc is
            // never returned by any query built here. The complement is appended right after this
            // join, so it must begin with a space, a JOIN or a WHERE clause, and any extra JOIN
            // has to come before its WHERE.
            StringBuilder requete = new StringBuilder("\r\n" +
                "                    SELECT  L.ID AS ID, L.GUID AS GUID, L.LastUpdateDate AS LastUpdateDate, L.IDBonEnlevement AS IDBonEnlevement, L.IDTypePorc AS IDTypePorc,\r\n" +
                "                            TP.Libelle AS LibelleTypePorc, TP.Libelle AS LibelleTypePorc, TP.PoidsObligatoire As PoidsObligatoire,\r\n" +
                "                            L.NombreEleveur AS NombreEleveur, L.NombrePrevu AS NombrePrevu, L.NombreCharge AS NombreCharge, L.NombreDecharge AS NombreDecharge,\r\n" +
                "                            L.Tatouage AS Tatouage, L.Poids AS Poids\r\n" +
                "                    FROM Lot L \r\n" +
                "                    INNER JOIN TypePorc TP on L.IDTypePorc = TP.ID ");

            if (!string.IsNullOrEmpty(complementRequete))
            {
                requete.Append(complementRequete);
            }

            return requete.ToString();
        }

        /// <summary>
        /// Reconstruire les lots d'un bon d'enlèvement à partir d'un lot temporaire.
        /// </summary>
        /// <param name="lotsTemporaires">Lot temproaire</param>
        /// <returns>Les lots reconstruits.</returns>
        private IList<ILot> ReconstruireLot(IList<LotTemporaire> lotsTemporaires)
        {
            IList<ILot> lots = new List<ILot>();
            foreach (LotTemporaire lotTemporaire in lotsTemporaires)
            {
                // Each row becomes a new Lot holding the stored lot fields; the columns read from
                // TypePorc are used only for the type fallback below.
                Lot lot = new Lot()
                {
                    ID = lotTemporaire.ID,
                    GUID = lotTemporaire.GUID,
                    LastUpdateDate = lotTemporaire.LastUpdateDate,
                    IDBonEnlevement = lotTemporaire.IDBonEnlevement,
                    IDTypePorc = lotTemporaire.IDTypePorc,
                    NombreEleveur = lotTemporaire.NombreEleveur,
                    NombrePrevu = lotTemporaire.NombrePrevu,
                    NombreCharge = lotTemporaire.NombreCharge,
                    NombreDecharge = lotTemporaire.NombreDecharge,
                    Tatouage = lotTemporaire.Tatouage,
                    Poids = lotTemporaire.Poids
                };

                // récupérer LE TypePorc
                lot.TypePorc = BusinessServices.TypePorcService.GetByID(lotTemporaire.IDTypePorc);
                //je le mets manuellement car il n'est pas à jour L'id du lot ne peut pas être récuperré
                if (lot.TypePorc == null)
                {
                    lot.TypePorc = new TypePorc
                    {
                        ID = lotTemporaire.IDTypePorc,
                        Libelle = lotTemporaire.LibelleTypePorc,
                        PoidsObligatoire = lotTemporaire.PoidsObligatoire
                    };
                }
                lots.Add(lot);
            }
            return lots;
        }
    }
}
