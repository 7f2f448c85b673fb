/*
 * Request body that adds a typeBon element after the user elements inherited from
 * RemoteUtilisateur.
 */
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object
{

    [DataContract(Namespace = "", Name = "xmlEntree")]
    class RemoteParametrageICARequest : RemoteUtilisateur
    {
        [DataMember(Name = "typeBon")]
        public RemoteTypeBonEnlevement TypeBonEnlevement { get; set; }
    }
}
