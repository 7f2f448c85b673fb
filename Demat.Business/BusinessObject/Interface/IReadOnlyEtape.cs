using System.Collections.Generic;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Etape lue avec le nom de son opérateur de transport et ses nombres.
    /// </summary>
    public interface IReadOnlyEtape : IEtape
    {
        string NomOperateurTransport { get; set; }
        IList<INombre> Nombres { get; set; }
    }
}
