/*
 * Stores per-audit key/value settings in the ParametrageAudit table. It offers reads by audit and
 * an upsert that treats keys case-insensitively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Demat.Business.BusinessObject.Implementation.Audit;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.BusinessService.Interface.Audit;
using Valderel.Core.Dao;

namespace Demat.Business.BusinessService.Implementation.Audit
{
    internal class ParametrageAuditService : TableServiceBase<IParametrageAudit, ParametrageAudit>, IParametrageAuditService
    {
        public async Task<IList<IParametrageAudit>> GetAllAsync()
        {
            var parametrages = await DataService.Instance.QueryAsync<ParametrageAudit>("SELECT * FROM ParametrageAudit").ConfigureAwait(false);
            return parametrages.Cast<IParametrageAudit>().ToList();
        }

        public async Task<IList<IParametrageAudit>> GetAllByAuditIdAsync(int AuditId)
        {
            var parametrages = await DataService.Instance.QueryAsync<ParametrageAudit>("SELECT * FROM ParametrageAudit WHERE AuditId = " + AuditId.ToString()).ConfigureAwait(false);
            return parametrages.Cast<IParametrageAudit>().ToList();
        }

        public async Task UpsertParametrage(IParametrageAudit parametrageAudit)
        {
            // Keys are matched by upper-casing both sides. A null Cle on the argument throws at
            // ToUpper.
            var query = $"SELECT * FROM ParametrageAudit WHERE AuditId = {parametrageAudit.AuditId} AND UPPER(Cle) = ?";
            var existingParametrage = await DataService.Instance.QueryAsync<ParametrageAudit>(query, parametrageAudit.Cle.ToUpper()).ConfigureAwait(false);
            var list = existingParametrage.ToList();

            // When more than one stored row has the key, all of them are deleted and the incoming
            // object is saved in their place.
            if (list.Count > 1)
            {
                await DataService.Instance.DeleteItemsAsync(list);

                DataService.Instance.SaveItem(parametrageAudit);
            }
            else if (list.Count == 1)
            {
                // A single match is updated in place and keeps its own row.
                var existing = list.Single();
                // Only Valeur is copied. So a case-only key difference, such as stored "seuil"
                // against incoming "SEUIL" with equal values, still triggers a save but keeps
                // "seuil".
                if (existing.Cle != parametrageAudit.Cle || existing.Valeur != parametrageAudit.Valeur)
                {
                    // différence, on met à jour
                    existing.Valeur = parametrageAudit.Valeur;
                    DataService.Instance.SaveItem(existing);
                }
            }
            else
            {
                // With no match, the incoming object is saved as a new row.
                DataService.Instance.SaveItem(parametrageAudit);
            }
        }
    }
}
