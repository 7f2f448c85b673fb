using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessObject.Implementation
{
    /// <summary>
    /// Site saisi récemment (table SiteHistorique), distingué par son type.
    /// </summary>
    class SiteHistorique : Site, ISiteHistorique
    {
        private TypeSiteHistorique _typeSite;

        public TypeSiteHistorique TypeSite
        {
            get { return _typeSite; }
            set { Set(ref _typeSite, value); }
        }
    }
}
