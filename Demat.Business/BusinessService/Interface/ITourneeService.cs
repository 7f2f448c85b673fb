/*
 * Extends the ITournee table service with tournée lookups by camion, list of camions or chauffeur.
 * Each is narrowed by TypeTournee, and some also take a list of states or a date. A
 * load-with-children by ID and a list save with child data complete it.
 */
using Demat.Business.BusinessObject.Interface;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Demat.Business.BusinessService.Interface
{
    public interface ITourneeService : ITableService<BusinessObject.Interface.ITournee>
    {
        Task<IList<BusinessObject.Interface.ITournee>> FindByCamionTypeAndEtatsAsync(int idCamion, TypeTournee typeTournee, IList<EtatTournee> etatsTournee);
        /// <summary>
        /// Plural counterpart of the method above, taking a list of camion IDs instead of one.
        /// </summary>
        Task<IList<BusinessObject.Interface.ITournee>> FindByCamionsTypeAndEtatsAsync(IList<int> idsCamions, TypeTournee typeTournee, IList<EtatTournee> etatsTournee);
        Task<IList<BusinessObject.Interface.ITournee>> FindByChauffeurAndTypeAsync(string idChauffeur, TypeTournee typeTournee);
        Task<IList<BusinessObject.Interface.ITournee>> FindByChauffeurTypeAndEtatsAsync(string idChauffeur, TypeTournee typeTournee, IList<EtatTournee> etatsTournee);
        Task<IList<BusinessObject.Interface.ITournee>> FindByChauffeurTypeAndDateAsync(string idChauffeur, TypeTournee typeTournee, DateTime date);
        Task<BusinessObject.Interface.ITournee> GetByIDWithChildrenAsync(int idTournee);
        Task SaveWithChildDataAsync(IList<BusinessObject.Interface.ITournee> tournees);
    }
}
