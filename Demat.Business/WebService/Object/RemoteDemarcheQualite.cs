/*
 * XML data contract for one indicator with its code, name and list of descriptors, each descriptor
 * holding a code, name and value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object
{
    [DataContract(Namespace = "", Name = "indicateur")]
    public class RemoteDemarcheQualite
    {
        [DataMember(Name = "codeIndicateur", Order = 1)]
        public string Code { get; set; }

        [DataMember(Name = "nomIndicateur", Order = 2)]
        public string Nom { get; set; }

        [DataMember(Name = "descripteur", Order = 3)]
        public List<RemoteDemarcheQualiteDescripteur> Descripteurs { get; set; }

        /// <summary>
        /// The list starts empty so the hand-written parser in RemoteSiteDemarcheQualite can add
        /// descriptors directly. DataContractSerializer does not run constructors, so instances it
        /// creates get no such list.
        /// </summary>
        public RemoteDemarcheQualite()
        {
            Descripteurs = new List<RemoteDemarcheQualiteDescripteur>();
        }
    }

    [DataContract(Namespace="", Name = "descripteur")]
    public class RemoteDemarcheQualiteDescripteur
    {
        [DataMember(Name = "codeDescripteur", Order = 1)]
        public string Code { get; set; }

        [DataMember(Name = "nomDescripteur", Order = 2)]
        public string Nom { get; set; }

        [DataMember(Name = "valeur", Order = 3)]
        public string Valeur { get; set; }
    }
}
