/*
 * Reads ICA question answers from DataService, either for one IDBonEnlevement or for every
 * BonEnlevement attached to a loading or unloading step. The step-based lookups first ask
 * BonEnlevementService for the slips, then pass them to one shared private query that keeps the
 * answers whose IDBonEnlevement equals the ID of any of those slips. Each result is cast to
 * IReponseQuestionICA and copied into a new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessService.Interface;
using Valderel.Core.Dao;
using System.Linq.Expressions;


namespace Demat.Business.BusinessService.Implementation
{
   internal class ReponseQuestionICAService : TableServiceBase<IReponseQuestionICA, ReponseQuestionICA>, IReponseQuestionICAService
    {

        public async Task<IList<IReponseQuestionICA>> FindReponseByIDBonEnlevementAsync(int idBonEnlevement)
        {
          

           var reponse =  await DataService.Instance.GetItemsAsync<ReponseQuestionICA, string>(r => r.IDBonEnlevement == idBonEnlevement).ConfigureAwait(false); 
             return reponse.Cast<IReponseQuestionICA>().ToList();
        }
        public async Task<IList<IReponseQuestionICA>> FindReponseByIDEtapeChargementAsync(int idetapeChargement)
		{


            // Resolves the step to its BonEnlevement records first, so answers are matched through
            // those slip IDs rather than through the step itself.
            var bons = await BusinessServices.BonEnlevementService.FindByIDEtapeChargementAsync(idetapeChargement);
            return await this.FindReponseByBonsEnlevementAsync(bons);
        }
        public async Task<IList<IReponseQuestionICA>> FindReponseByIDEtapeDechargementAsync(int idetapeDechargement)
		{


            var bons = await BusinessServices.BonEnlevementService.FindByIDEtapeDechargementAsync(idetapeDechargement);
            return await this.FindReponseByBonsEnlevementAsync(bons);
		}



        private async Task<IList<IReponseQuestionICA>> FindReponseByBonsEnlevementAsync(IList<IBonEnlevement> bons)
        {
            // An answer is kept when at least one slip in bons has its IDBonEnlevement as ID, so
            // an empty slip list matches nothing and yields an empty list.
            var reponse = await DataService.Instance.GetItemsAsync<ReponseQuestionICA, string>(r => (from b in bons
                                                                                                    where b.ID == r.IDBonEnlevement
                                                                                                    select true).Any()).ConfigureAwait(false);
          
            return reponse.Cast<IReponseQuestionICA>().ToList();
        }

    }
}
