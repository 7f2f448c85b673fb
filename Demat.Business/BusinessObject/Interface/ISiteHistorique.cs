using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Site saisi récemment.
    /// </summary>
    public interface ISiteHistorique : ISite
    {
        TypeSiteHistorique TypeSite { get; set; }
    }
}
