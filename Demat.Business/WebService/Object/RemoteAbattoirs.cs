/*
 * Data contracts for abattoir records exchanged as XML with no namespace. A list serializes as an
 * <abattoirs> element holding <abattoir> items, each with identifier, label, address, postal code
 * and town. The request body is named <xmlEntree>.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object
{
    [CollectionDataContract(Namespace = "", Name = "abattoirs", ItemName = "abattoir")]
    internal class RemoteAbattoirs : List<RemoteAbattoir>
    {
       
    }

    [DataContract(Namespace = "", Name = "abattoir")]
    public class RemoteAbattoir : IRemoteObjectBase
    {
        /// <summary>
        /// Order fixes the sequence of the elements, and DataContractSerializer expects them in
        /// this order when it reads.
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
    }

    [DataContract(Namespace = "", Name = "xmlEntree")]
    internal class RemoteAbattoirRequest : RemoteUtilisateur
    {
       
    }
}
