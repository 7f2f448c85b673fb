/*
 * Finds and deletes Contremarque records whose IDBonEnlevement equals a given ID. Deletion reuses
 * the finder, then hands the loaded list to the inherited DeleteAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Valderel.Core.Dao;
using Valderel.Core.Utils;
using Demat.Business.BusinessService.Interface;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessObject.Implementation;

namespace Demat.Business.BusinessService.Implementation
{
    internal class ContremarqueService : TableServiceBase<IContremarque, Contremarque>, IContremarqueService
    {

        public async Task DeleteByIDBonEnlevementAsync(int idBonEnlevement)
        {
            // Records are loaded before deleting, so DeleteAsync receives exactly the filtered
            // set.
            var elements = await this.FindByIDBonEnlevementAsync(idBonEnlevement).ConfigureAwait(false);
            await this.DeleteAsync(elements).ConfigureAwait(false);
        }

        public async Task<IList<IContremarque>> FindByIDBonEnlevementAsync(int idBonEnlevement)
        {
           // Queries the shared DataService instance, filtering on IDBonEnlevement and passing
           // Tatouage as the string-typed key selector; results are concrete Contremarque objects,
           // cast to the interface below.
           var tmp = await DataService.Instance.GetItemsAsync<Contremarque, string>(c => c.IDBonEnlevement == idBonEnlevement, c => c.Tatouage).ConfigureAwait(false);
           return tmp.Cast<IContremarque>().ToList();
        }

       
    }
}
