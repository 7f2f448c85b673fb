/*
 * Reads slaughterhouse history rows through the shared DataService. One method looks up a history
 * row by slaughterhouse id. The other runs a recent-items query that joins each history row with
 * its slaughterhouse, so the caller gets both in one object. That query fills a flat intermediate
 * type holding the joined columns, which is then split back into an AbattoirHistorique with its
 * Abattoir attached.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Valderel.Core.Dao;
using Demat.Business.BusinessObject.Implementation;

namespace Demat.Business.BusinessService.Implementation
{
    /// <summary>
    /// Gestion des méthodes d'accès aux données de la table des AbattoirHistorique
    /// </summary>
    internal class AbattoirHistoriqueService : TableServiceBase<IAbattoirHistorique, AbattoirHistorique>, IAbattoirHistoriqueService
    {
        /// <summary>
        /// Trouve l'historique pour une id d'abattoir
        /// </summary>
        public async Task<IAbattoirHistorique> FindByIDAbattoirAsync(int idAbattoir)
        {
            // Returns null when no history row has that IDAbattoir. When several rows match, it
            // returns the first one the data service yields, since no ordering is applied.
            return (await DataService.Instance.GetItemsAsync<AbattoirHistorique, string>(a => a.IDAbattoir == idAbattoir).ConfigureAwait(false)).FirstOrDefault();
        }

        /// <summary>
        /// Ajoute les informations de l'abattoir concerné
        /// </summary>
        public override async Task<IList<IAbattoirHistorique>> GetRecentsItemsAsync()
        {
            // The inner join drops history rows whose IDAbattoir has no matching Abattoir. The
            // descending sort plus LIMIT 3 keeps only the three most recently updated rows, so the
            // result holds between zero and three items.
            var result = await DataService.Instance.QueryAsync<AbattoirHistoriqueTemporaire>(@"
                    SELECT  AH.ID AS ID, AH.GUID AS GUID, AH.LastUpdateDate AS LastUpdateDate, AH.IDAbattoir AS IDAbattoir,
                            A.Nom AS Nom, A.Adresse AS Adresse, A.CodePostal AS CodePostal, A.Commune AS Commune
                    FROM AbattoirHistorique AH 
                    INNER JOIN Abattoir A on AH.IDAbattoir = A.ID
                    ORDER BY AH.LastUpdateDate DESC
                    LIMIT 3").ConfigureAwait(false);
            List<IAbattoirHistorique> listAbattoirHistorique = new List<IAbattoirHistorique>();
            foreach(AbattoirHistoriqueTemporaire abattoirHistoriqueTemporaire in result)
            {
                AbattoirHistorique abattoirHistorique = new AbattoirHistorique() {
                    ID = abattoirHistoriqueTemporaire.ID,
                    GUID = abattoirHistoriqueTemporaire.GUID,
                    LastUpdateDate = abattoirHistoriqueTemporaire.LastUpdateDate,
                    IDAbattoir = abattoirHistoriqueTemporaire.IDAbattoir
                };
                // Only the five joined columns are filled in, and every other Abattoir property
                // keeps its default value, so callers must not rely on anything beyond name and
                // address data here.
                abattoirHistorique.Abattoir = new Abattoir()
                {
                    ID = abattoirHistoriqueTemporaire.IDAbattoir,
                    Nom = abattoirHistoriqueTemporaire.Nom,
                    Adresse = abattoirHistoriqueTemporaire.Adresse,
                    CodePostal = abattoirHistoriqueTemporaire.CodePostal,
                    Commune = abattoirHistoriqueTemporaire.Commune
                };
                listAbattoirHistorique.Add(abattoirHistorique);
            }
            // When the query returns no rows, the caller receives an empty list rather than null.
            return listAbattoirHistorique;
        }
    }
}
