/*
 * Holds one flat row that carries a record's ID, GUID and update date together with a group's
 * identifier, name, address fields and two integer flags, all as settable properties.
 */
using SQLite;
using System;

namespace Demat.Business.BusinessObject.Implementation
{
    /// <summary>
    /// Flat row for a joined history-plus-group query.
    /// </summary>
    class GroupementHistoriqueTemporaire
    {
        public int ID { get; set; }
        public Guid GUID { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public int IDGroupement { get; set; }
        public string Nom { get; set; }
        public string Adresse { get; set; }
        public string CodePostal { get; set; }
        public string Commune { get; set; }
        /// <summary>
        /// Typed as int rather than bool, so nothing here limits these flags to 0 or 1.
        /// </summary>
        public int InterdictionChauffeur { get; set; }
        public int SaisieDchChauffeur { get; set; }
    }
}
