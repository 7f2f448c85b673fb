/*
 * Reads the quality approaches recorded on a pickup slip (bon d'enlèvement) from the database and
 * turns the flat joined rows into BonEnlevementDemarcheQualite objects, each linked to its
 * SiteDemarcheQualite when it has one. Both finders run one parameterised query through
 * DataService.Instance, read the results as BonEnlevementDemarcheQualiteTemporaire rows, and map
 * each row the same way. The second finder also merges the site's approaches with the slip's
 * free-text ones. A separate check decides from approach labels whether extra counter-marks may be
 * entered.
 */
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using Valderel.Core.Dao;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Implementation
{
    /// <summary>
    /// Query-based service for the slip/approach link table; the generic TableServiceBase is given
    /// both the interface and the concrete entity type.
    /// </summary>
    internal class BonEnlevementDemarcheQualiteService
        : TableServiceBase<IBonEnlevementDemarcheQualite, BonEnlevementDemarcheQualite>, IBonEnlevementDemarcheQualiteService
    {
        /// <summary>
        /// Returns only the approaches already saved for the slip, ordered by site approach label;
        /// an unknown slip yields an empty list.
        /// </summary>
        public async Task<IList<IBonEnlevementDemarcheQualite>> FindByIdBonEnlevementAsync(int idBonEnlevement)
        {
            // The LEFT JOIN keeps free-text approaches, whose IDSiteDemarcheQualite is null, so
            // their site columns come back empty.
            IList<BonEnlevementDemarcheQualiteTemporaire> resultatsTemporaires = await DataService.Instance.QueryAsync<BonEnlevementDemarcheQualiteTemporaire>(@"
                    SELECT SDQ.ID AS IDSiteDemarcheQualite, SDQ.Code AS CodeSiteDemarcheQualite, SDQ.Libelle AS LibelleSiteDemarcheQualite,
                           BDQ.ID AS ID, BDQ.GUID AS GUID, BDQ.LastUpdateDate AS LastUpdateDate, BDQ.LibelleDemarcheQualiteAutre AS LibelleDemarcheQualiteAutre,
                           BDQ.Photo AS Photo
                    FROM BonEnlevementDemarcheQualite BDQ
                    LEFT JOIN SiteDemarcheQualite SDQ on BDQ.IDSiteDemarcheQualite = SDQ.ID
                    WHERE BDQ.IDBonEnlevement = ?1
                    ORDER BY SDQ.Libelle", idBonEnlevement).ConfigureAwait(false);

            IList<IBonEnlevementDemarcheQualite> resultats = new List<IBonEnlevementDemarcheQualite>();
            foreach (BonEnlevementDemarcheQualiteTemporaire objetTemporaire in resultatsTemporaires)
            {
                var demarcheQualite = new BonEnlevementDemarcheQualite()
                {
                    ID = objetTemporaire.ID,
                    GUID = objetTemporaire.GUID,
                    LastUpdateDate = objetTemporaire.LastUpdateDate,
                    IDBonEnlevement = idBonEnlevement,
                    IDSiteDemarcheQualite = objetTemporaire.IDSiteDemarcheQualite,
                    LibelleDemarcheQualiteAutre = objetTemporaire.LibelleDemarcheQualiteAutre,
                    Photo = objetTemporaire.Photo
                };
                // A SiteDemarcheQualite is attached only for rows tied to a site approach;
                // free-text rows keep SiteDemarcheQualite null and carry their text in
                // LibelleDemarcheQualiteAutre.
                if (objetTemporaire.IDSiteDemarcheQualite.HasValue)
                {
                    demarcheQualite.SiteDemarcheQualite = new SiteDemarcheQualite()
                    {
                        ID = objetTemporaire.IDSiteDemarcheQualite.Value,
                        Code = objetTemporaire.CodeSiteDemarcheQualite,
                        Libelle = objetTemporaire.LibelleSiteDemarcheQualite
                    };
                }
                resultats.Add(demarcheQualite);
            }
            return resultats;
        }

        /// <summary>
        /// Retourne la liste des démarches qualité associée au site de chargement, et renseigne les démarches qualité
        /// du bon d'enlèvement si elles ont déjà été renseignées.
        /// </summary>
        /// <param name="idBonEnlevement">L'ID du bon d'enlèvement.</param>
        /// <param name="idSiteChargement">L'ID du site de chargement du bon d'enlèvement.</param>
        /// <returns>Liste des démarches qualité du site initialisées avec les démarches qualité du bon d'enlèvement.</returns>
        public async Task<IList<IBonEnlevementDemarcheQualite>> FindAllByBonEnlevementAndSiteAsync(int idBonEnlevement, int idSiteChargement)
        {
            // Le LEFT JOIN permet de savoir lesquelles des démarches du site sont cochées (celles dont la démarche du bon d'enlèvement n'est pas nulle)
            // Le deuxième SELECT du UNION concerne les démarches qualité saisies par l'utilisateur, qui ne sont pas associées au site
            IList<BonEnlevementDemarcheQualiteTemporaire> resultatsTemporaires = await DataService.Instance.QueryAsync<BonEnlevementDemarcheQualiteTemporaire>(@"
                    SELECT SDQ1.ID AS IDSiteDemarcheQualite, SDQ1.Code AS CodeSiteDemarcheQualite, SDQ1.Libelle AS LibelleSiteDemarcheQualite,
                           BDQ1.ID AS ID, BDQ1.GUID AS GUID, BDQ1.LastUpdateDate AS LastUpdateDate, BDQ1.LibelleDemarcheQualiteAutre AS LibelleDemarcheQualiteAutre,
                           BDQ1.Photo AS Photo
                    FROM SiteDemarcheQualite SDQ1
                    LEFT JOIN BonEnlevementDemarcheQualite BDQ1 on (BDQ1.IDSiteDemarcheQualite = SDQ1.ID AND BDQ1.IDBonEnlevement = ?2)
                    WHERE SDQ1.IDSiteChargement = ?1
                    UNION ALL
                    SELECT SDQ2.ID AS IDSiteDemarcheQualite, SDQ2.Code AS CodeSiteDemarcheQualite, SDQ2.Libelle AS LibelleSiteDemarcheQualite,
                           BDQ2.ID AS ID, BDQ2.GUID AS GUID, BDQ2.LastUpdateDate AS LastUpdateDate, BDQ2.LibelleDemarcheQualiteAutre AS LibelleDemarcheQualiteAutre,
                           BDQ2.Photo AS Photo
                    FROM BonEnlevementDemarcheQualite BDQ2
                    LEFT JOIN SiteDemarcheQualite SDQ2 on BDQ2.IDSiteDemarcheQualite = SDQ2.ID
                    WHERE BDQ2.IDBonEnlevement = ?2 AND BDQ2.IDSiteDemarcheQualite IS NULL
                    ORDER BY BDQ1.LibelleDemarcheQualiteAutre, SDQ1.Libelle", idSiteChargement, idBonEnlevement).ConfigureAwait(false);

            IList<IBonEnlevementDemarcheQualite> resultats = new List<IBonEnlevementDemarcheQualite>();
            // Arguments bind by position, so ?1 is idSiteChargement and ?2 is idBonEnlevement.
            // Nullable keys sort with null below any value, so descending order handles site rows
            // first and free-text rows last. The sort is stable, so the SQL order survives only
            // among rows with equal keys, such as the free-text rows.
            foreach (BonEnlevementDemarcheQualiteTemporaire objetTemporaire in resultatsTemporaires.OrderByDescending(dq => dq.IDSiteDemarcheQualite))
            {
                // Merges a free-text entry into an already added site approach whose label equals
                // the typed text. For example, if the site offers an unchecked "ISO" (added with
                // ID 0) and the slip holds free text "ISO" with ID 42, the second row finds the
                // first and gives it ID 42.
                IBonEnlevementDemarcheQualite demarcheQualite = resultats.FirstOrDefault(dq => dq.SiteDemarcheQualite?.Libelle == objetTemporaire.LibelleDemarcheQualiteAutre);
                if (null == demarcheQualite)
                {
                    demarcheQualite = new BonEnlevementDemarcheQualite()
                    {
                        ID = objetTemporaire.ID,
                        GUID = objetTemporaire.GUID,
                        LastUpdateDate = objetTemporaire.LastUpdateDate,
                        IDBonEnlevement = idBonEnlevement,
                        IDSiteDemarcheQualite = objetTemporaire.IDSiteDemarcheQualite,
                        LibelleDemarcheQualiteAutre = objetTemporaire.LibelleDemarcheQualiteAutre,
                        Photo = objetTemporaire.Photo
                    };
                    // Same mapping as in FindByIdBonEnlevementAsync; a site row whose approach is
                    // not checked keeps the default ID and GUID values from its empty join
                    // columns.
                    if (objetTemporaire.IDSiteDemarcheQualite.HasValue)
                    {
                        demarcheQualite.SiteDemarcheQualite = new SiteDemarcheQualite()
                        {
                            ID = objetTemporaire.IDSiteDemarcheQualite.Value,
                            Code = objetTemporaire.CodeSiteDemarcheQualite,
                            Libelle = objetTemporaire.LibelleSiteDemarcheQualite
                        };
                    }
                    // Rows are appended in loop order, so the returned list follows the descending
                    // site id order rather than the SQL ORDER BY.
                    resultats.Add(demarcheQualite);
                }
                // Si le résultat correspondant a déjà été ajouté sans ID, on l'initialise avec l'ID et le GUID de l'élément temporaire.
                else if (0 == demarcheQualite.ID)
                {
                    // Only ID and GUID are copied, so the entry appears checked but keeps the site
                    // row's other values, such as its Photo. When the matched entry already has a
                    // non-zero ID, the duplicate row is dropped.
                    demarcheQualite.ID = objetTemporaire.ID;
                    demarcheQualite.GUID = objetTemporaire.GUID;
                }
            }
            return resultats;
        }

        /// <summary>
        /// Indique si dans les démarches qualité il y a une démarche qui autorise à afficher le champ de démarche qualité supplémentaire (champ ContremarquesSupplementaires)
        /// </summary>
        public bool AutoriserSaisieContremarques(IList<string> libellesDemarchesQualite)
        {
            // A null or empty list returns false.
            bool resultat = false;
            if (libellesDemarchesQualite != null)
            {
                foreach (string libelleDemarcheQualite in libellesDemarchesQualite)
                {
                    // Labels are compared under the current culture, ignoring case. For example,
                    // ["vpf", "QT"] gives false, while ["VPF", "ISO"] gives true once "ISO" is
                    // reached, and the loop stops there.
                    if (!libelleDemarcheQualite.Equals("VPF", StringComparison.CurrentCultureIgnoreCase)
                        && !libelleDemarcheQualite.Equals("QT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        resultat = true;
                        break;
                    }
                }
            }
            return resultat;
        }
    }
}
