/*
 * Reads group history records through the shared DataService instance, either by group id or as
 * the most recently updated entries. The recent list comes from one SQL join into a flat temporary
 * row type, and each row is then split into a history object with its Groupement attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using Valderel.Core.Dao;

namespace Demat.Business.BusinessService.Implementation
{
    class GroupementHistoriqueService : TableServiceBase<IGroupementHistorique, GroupementHistorique>, IGroupementHistoriqueService
    {
        public async Task<IGroupementHistorique> FindByIDGroupementAsync(int idGroupement)
        {
            var results = await DataService.Instance.GetItemsAsync<GroupementHistorique, string>(g => g.IDGroupement == idGroupement).ConfigureAwait(false);

            // Several rows may match the id, so only the first is returned, or the default value
            // when none matches.
            return results.FirstOrDefault();
        }

        public override async Task<IList<IGroupementHistorique>> GetRecentsItemsAsync()
        {
            // The inner join drops history rows whose group id has no Groupement row, and the
            // order and limit return at most three rows, newest LastUpdateDate first.
            var dbResult = await DataService.Instance.QueryAsync<GroupementHistoriqueTemporaire>(
                @"
                    SELECT  GH.ID AS ID, GH.GUID AS GUID, GH.LastUpdateDate AS LastUpdateDate, GH.IDGroupement AS IDGroupement,
                            G.Nom AS Nom, G.Adresse AS Adresse, G.CodePostal AS CodePostal, G.Commune AS Commune, G.InterdictionChauffeur , G.SaisieDchChauffeur
                    FROM GroupementHistorique GH 
                    INNER JOIN Groupement G on GH.IDGroupement = G.ID 
                    ORDER BY GH.LastUpdateDate DESC 
                    LIMIT 3"
            ).ConfigureAwait(false);

            // An empty query result gives an empty list, not null.
            IList<IGroupementHistorique> returnedList = new List<IGroupementHistorique>();

            foreach (var item in dbResult)
            {
                var historique = new GroupementHistorique
                {
                    ID = item.ID,
                    GUID = item.GUID,
                    LastUpdateDate = item.LastUpdateDate,
                    IDGroupement = item.IDGroupement
                };

                var groupement = new Groupement
                {
                    ID = item.IDGroupement,
                    Nom = item.Nom,
                    Adresse = item.Adresse,
                    CodePostal = item.CodePostal,
                    Commune = item.Commune,
                    InterdictionChauffeur = item.InterdictionChauffeur,
                    SaisieDchChauffeur = item.SaisieDchChauffeur
                };

                // Each returned item carries its group's fields from the same query, with no
                // second lookup.
                historique.Groupement = groupement;

                returnedList.Add(historique);
            }

            return returnedList;
        }
    }
}
