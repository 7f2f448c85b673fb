/*
 * XML data contracts for site lists. RemoteSites and RemoteStationsLavage share the <sites> and
 * <site> names but have different item types, so the type chosen for deserialization decides
 * whether each <site> becomes a full RemoteSite or the shorter RemoteStationLavage. A RemoteSite
 * can also carry a <sitesLies> block made of two lists, sitesEmetteurs and sitesRecepteurs, whose
 * items are plain siteId strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object
{
    [CollectionDataContract(Namespace = "", Name = "sites", ItemName = "site")]
    class RemoteSites : List<RemoteSite>
    {
    }

    /// <summary>
    /// Same collection and item names as RemoteSites, so both types read the same XML shape.
    /// </summary>
    [CollectionDataContract(Namespace = "", Name = "sites", ItemName = "site")]
    class RemoteStationsLavage : List<RemoteStationLavage>
    {
    }

    [DataContract(Namespace = "", Name = "sitesLies")]
    class RemoteSitesLies
    {
        [DataMember(Name = "sitesEmetteurs", Order = 1)]
        public RemoteSitesEmetteurs SitesEmetteurs { get; set; }

        [DataMember(Name = "sitesRecepteurs", Order = 2)]
        public RemoteSitesRecepteurs SitesRecepteurs { get; set; }
    }

    /// <summary>
    /// Each &lt;siteId&gt; child becomes one string in the list; no further structure is read.
    /// </summary>
    [CollectionDataContract(Namespace = "", Name= "sitesEmetteurs", ItemName = "siteId")]
    class RemoteSitesEmetteurs : List<string>
    {
    }

    [CollectionDataContract(Namespace = "", Name = "sitesRecepteurs", ItemName = "siteId")]
    class RemoteSitesRecepteurs : List<string>
    {
    }

    [DataContract(Namespace = "", Name = "site")]
    class RemoteSite
    {
        [DataMember(Name = "pays", Order = 1)]
        public string CodePays { get; set; }

        [DataMember(Name = "idm", Order = 2)]
        public string IDM { get; set; }

        [DataMember(Name = "civilite", Order = 3)]
        public string Civilite { get; set; }

        [DataMember(Name = "nom", Order = 4)]
        public string Nom { get; set; }

        [DataMember(Name = "adresse1", Order = 5)]
        public string Adresse1 { get; set; }

        [DataMember(Name = "adresse2", Order = 6)]
        public string Adresse2 { get; set; }

        [DataMember(Name = "codePostal", Order = 7)]
        public string CodePostal { get; set; }

        [DataMember(Name = "ville", Order = 8)]
        public string Commune { get; set; }

        /// <summary>
        /// Start and end dates stay as strings; no date format is parsed here.
        /// </summary>
        [DataMember(Name = "debut", Order = 9)]
        public string DateDebut { get; set; }
        
        [DataMember(Name = "fin", Order = 10)]
        public string DateFin { get; set; }

        /// <summary>
        /// Bool members expect XML Schema boolean text such as true, false, 1 or 0.
        /// </summary>
        [DataMember(Name = "indemneTrichine", Order = 11)]
        public bool EstIndemneTrichine { get; set; }

        [DataMember(Name = "pleinAir", Order = 12)]
        public bool PleinAir { get; set; }

        /// <summary>
        /// Last in order, so &lt;sitesLies&gt; is read only when it follows pleinAir.
        /// </summary>
        [DataMember(Name = "sitesLies", Order = 13)]
        public RemoteSitesLies SitesLies { get; set; }
    }

    /// <summary>
    /// Its ten members match the first ten of RemoteSite in name and order. A RemoteSite document
    /// read as a station keeps these and passes over indemneTrichine, pleinAir and sitesLies as
    /// unknown elements.
    /// </summary>
    [DataContract(Namespace = "", Name = "site")]
    class RemoteStationLavage
    {
        [DataMember(Name = "pays", Order = 1)]
        public string CodePays { get; set; }

        [DataMember(Name = "idm", Order = 2)]
        public string IDM { get; set; }

        [DataMember(Name = "civilite", Order = 3)]
        public string Civilite { get; set; }

        [DataMember(Name = "nom", Order = 4)]
        public string Nom { get; set; }

        [DataMember(Name = "adresse1", Order = 5)]
        public string Adresse1 { get; set; }

        [DataMember(Name = "adresse2", Order = 6)]
        public string Adresse2 { get; set; }

        [DataMember(Name = "codePostal", Order = 7)]
        public string CodePostal { get; set; }

        [DataMember(Name = "ville", Order = 8)]
        public string Commune { get; set; }

        [DataMember(Name = "debut", Order = 9)]
        public string DateDebut { get; set; }

        [DataMember(Name = "fin", Order = 10)]
        public string DateFin { get; set; }
    }
}
