/*
 * Plain data carrier with no change notification for a quality-approach entry, keyed by ID and
 * GUID with a LastUpdateDate, holding the site's code and label as strings instead of an
 * ISiteDemarcheQualite reference.
 */
using Demat.Business.BusinessObject.Interface;
using System;

namespace Demat.Business.BusinessObject.Implementation
{
    class BonEnlevementDemarcheQualiteTemporaire
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public int IDBonEnlevement { get; set; }
        public int? IDSiteDemarcheQualite { get; set; }
        public string CodeSiteDemarcheQualite { get; set; }
        public string LibelleSiteDemarcheQualite { get; set; }
        public string LibelleDemarcheQualiteAutre { get; set; }
        public byte[] Photo { get; set; }
    }
}
