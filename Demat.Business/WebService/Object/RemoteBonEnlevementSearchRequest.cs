/*
 * Holds the search criteria sent to the server to list bons d'enlèvement, serialized by a
 * DataContract serializer under an xmlEntree root with no namespace. Members marked
 * EmitDefaultValue = false are optional: they are left out of the XML while they hold their
 * default. So an unset DateTime (DateTime.MinValue), a null string or a null type adds no element.
 * The state, credentials and version are always written.
 */
#region

using System;
using System.Runtime.Serialization;

#endregion

namespace Demat.Business.WebService.Object
{
    /// <summary>
    /// Requête : récupération des bons d'enlèvement
    /// </summary>
    [DataContract(Namespace = "", Name = "xmlEntree")]
    class RemoteBonEnlevementSearchRequest
    {
        #region Properties

        /// <summary>
        /// Each date criterion is a pair of bounds. Leaving either bound at its default drops only
        /// that bound from the request.
        /// </summary>
        [DataMember(Name = "dateCreationInferieure", EmitDefaultValue = false, Order = 1)]
        public DateTime DateCreationInferieure { get; set; }

        [DataMember(Name = "dateCreationSuperieure", EmitDefaultValue = false, Order = 2)]
        public DateTime DateCreationSuperieure { get; set; }

        [DataMember(Name = "dateChargementInferieure", EmitDefaultValue = false, Order = 3)]
        public DateTime DateChargementInferieure { get; set; }

        [DataMember(Name = "dateChargementSuperieure", EmitDefaultValue = false, Order = 4)]
        public DateTime DateChargementSuperieure { get; set; }

        [DataMember(Name = "dateDechargementInferieure", EmitDefaultValue = false, Order = 5)]
        public DateTime DateDechargementInferieure { get; set; }

        [DataMember(Name = "dateDechargementSuperieure", EmitDefaultValue = false, Order = 6)]
        public DateTime DateDechargementSuperieure { get; set; }


        /// <summary>
        /// Without EmitDefaultValue = false, etatBe is always sent, so an unset value goes out as 0
        /// rather than being omitted.
        /// </summary>
        [DataMember(Name = "etatBe", Order = 7)]
        public int EtatBonEnlevement { get; set; }

        [DataMember(Name = "paysSiteOrigine", EmitDefaultValue = false, Order = 8)]
        public string CodePaysSiteOrigine { get; set; }

        [DataMember(Name = "idmSiteOrigine", EmitDefaultValue = false, Order = 9)]
        public string IDMSiteOrigine { get; set; }

        [DataMember(Name = "paysSiteDestination", EmitDefaultValue = false, Order = 10)]
        public string CodePaysSiteDestination { get; set; }

        [DataMember(Name = "idmSiteDestination", EmitDefaultValue = false, Order = 11)]
        public string IDMSiteDestination { get; set; }

        /// <summary>
        /// The type is nullable so that "no type" can be expressed. A null value is omitted, while
        /// any set value, even the enum's first member, is sent.
        /// </summary>
        [DataMember(Name = "typeBe", EmitDefaultValue = false, Order = 12)]
        public RemoteTypeBonEnlevement? TypeBonEnlevement { get; set; }

        [DataMember(Name = "identifiantCentreRassemblement", EmitDefaultValue = false, Order = 13)]
        public string IdentifiantCentreRassemblement { get; set; }

        /// <summary>
        /// These three members have no EmitDefaultValue setting, so a null value is still
        /// serialized as an element instead of being dropped.
        /// </summary>
        [DataMember(Name = "user", Order = 14)]
        public string Utilisateur { get; set; }

        [DataMember(Name = "password", Order = 15)]
        public string Password { get; set; }

        [DataMember(Name = "version", Order = 16)]
        public string Version { get; set; }

        #endregion
    }
}
