/*
 * Data contracts for XML read as a <groupements> element holding <groupement> items. Each item has
 * an identifier, label, address, postal code, town and two integer settings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object
{
    [CollectionDataContract(Namespace = "", Name = "groupements", ItemName = "groupement")]
    class RemoteGroupements : List<RemoteGroupement>
    {
    }

    [DataContract(Namespace = "", Name = "groupement")]
    public class RemoteGroupement : IRemoteObjectBase
    {
        /// <summary>
        /// Elements are expected in the sequence set by Order; DataContractSerializer does not read
        /// an element that arrives out of that sequence.
        /// </summary>
        [DataMember(Name = "identifiant", Order = 1)]
        public string ID { get; set; }

        [DataMember(Name = "libelle", Order = 2)]
        public string Nom { get; set; }

        [DataMember(Name = "adresse", Order = 3)]
        public string Adresse { get; set; }

        [DataMember(Name = "codePostal", Order = 4)]
        public string CodePostal { get; set; }

        [DataMember(Name = "ville", Order = 5)]
        public string Commune { get; set; }

        [DataMember(Name="interdictionChauffeur", Order = 6)]
        public int InterdicationChauffeur { get; set; }

        [DataMember(Name="saisieDchChauffeur", Order = 7)]
        public int SaisieDchChauffeur { get; set; }
    }

}
