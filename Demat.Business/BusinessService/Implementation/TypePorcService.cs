/*
 * Lists pig types for one movement type. It queries the table named by the base class's TableName
 * and sorts the results by Libelle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Valderel.Core.Dao;

using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessService.Interface;

namespace Demat.Business.BusinessService.Implementation
{
    class TypePorcService : TableServiceBase<ITypePorc, TypePorc>, ITypePorcService
    {
        #region ITypePorcService implementation
        /// <summary>
        /// Obtient la liste des types d'enlèvement en fonction du type de mouvement
        /// </summary>
        /// <returns></returns>
        public async Task<IList<ITypePorc>> GetByTypeBonEnlevementAsync(TypeMouvementPorcs typeMouvement)
        {
            // The enum goes into the SQL as its integer value, so the TypeMouvement column must
            // hold those numbers. For an enum member whose value is 2, the filter reads
            // TypeMouvement = 2.
            string sqlQuery = string.Format("SELECT * FROM {0} WHERE TypeMouvement = {1} ORDER BY Libelle", TableName, (int)typeMouvement);
            return (await DataService.Instance.QueryAsync<TypePorc>(sqlQuery).ConfigureAwait(false)).Cast<ITypePorc>().ToList();
        }
        #endregion
    }
}
