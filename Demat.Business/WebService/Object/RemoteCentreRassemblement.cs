/*
 * Declares the data contracts for gathering centres: a centres list whose items are centre
 * elements, each carrying an identifier, title, name, two address lines, postal code and town.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.Helpers;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object
{
	[CollectionDataContract(Name = "centres", Namespace = "", ItemName = "centre")]
	internal class RemoteCentresRassemblement : List<RemoteCentreRassemblement>
	{
	}

	/// <summary>
    /// Classe métier des centres de rassemblement pour la gestion du Webservice.
    /// </summary>
    [DataContract(Name = "centre", Namespace = "")]
    public class RemoteCentreRassemblement : IRemoteObjectBase
    {
        #region Proprietes publiques

        /// <summary>
        /// The Order values set the element sequence the data contract serializer writes and
        /// expects when reading, from identifiant at 1 to ville at 7.
        /// </summary>
        [DataMember(Name = "identifiant", Order = 1)]
        public string ID { get; set; }

        [DataMember(Name = "civilite", Order = 2)]
        public string Civilite { get; set; }

        [DataMember(Name = "nom", Order = 3)]
        public string Nom { get; set; }

        [DataMember(Name = "adresse1", Order = 4)]
        public string AdresseLigne1 { get; set; }

        [DataMember(Name = "adresse2", Order = 5)]
        public string AdresseLigne2 { get; set; }

        [DataMember(Name = "codePostal", Order = 6)]
        public string CodePostal { get; set; }

        [DataMember(Name = "ville", Order = 7)]
        public string Commune { get; set; }

        #endregion
    }
}
