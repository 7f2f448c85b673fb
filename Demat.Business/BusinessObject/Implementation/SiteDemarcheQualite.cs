/*
 * Ties a site to a quality-programme entry by IDSiteChargement, with that entry's Code and
 * displayed Libelle.
 */
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Implementation
{
    class SiteDemarcheQualite : BusinessObjectBase, ISiteDemarcheQualite
    {
        #region Properties
        /// <summary>
        /// Every setter goes through BusinessObjectBase's Set helper. Nothing here checks that the
        /// site identifier refers to an existing site.
        /// </summary>
        private int _idSiteChargement;
        public int IDSiteChargement
        {
            get { return _idSiteChargement; }
            set { Set(ref _idSiteChargement, value); }
        }

        private string _code;
        public string Code
        {
            get { return _code; }
            set { Set(ref _code, value); }
        }

        private string _libelle;
        public string Libelle
        {
            get { return _libelle; }
            set { Set(ref _libelle, value); }
        }
        #endregion Properties
    }
}
