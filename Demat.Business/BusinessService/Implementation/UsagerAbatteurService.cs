/*
 * Hands out new UsagerAbatteur instances behind their interface. Unlike the table services, it has
 * no table base class and makes no data store call.
 */
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;

namespace Demat.Business.BusinessService.Implementation
{
    class UsagerAbatteurService : IUsagerAbatteurService
    {
        #region IUsagerAbatteurService implementation
        /// <summary>
        /// Méthode pour créer un usager abatteur
        /// </summary>
        /// <returns>The usager abatteur.</returns>
        public IUsagerAbatteur CreateUsagerAbatteur()
        {
            return new UsagerAbatteur();
        }
        #endregion
    }
}
