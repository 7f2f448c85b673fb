using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessService.Interface
{
    /// <summary>
    /// Trajets.
    /// </summary>
    public interface ITrajetService : ITableService<ITrajet>
    {
    }
}
