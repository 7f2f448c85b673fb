using Demat.Business.BusinessService.Implementation;
using Demat.Business.BusinessService.Interface;
using Demat.Business.BusinessService.Interface.Audit;
using GalaSoft.MvvmLight.Ioc;

namespace Demat.Business.Dao
{
    /// <summary>
    /// Gestion de la création des tables des objets métiers
    /// </summary>
    public partial class DbStructureUpdater : Valderel.Core.Dao.DbStructureUpdaterBase
    {
    }
}
