/*
 * Base request body sent as the <xmlEntree> root, with user, password, profile and version in that
 * order; the derived requests extend it with their own elements.
 */
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object
{
    [DataContract(Namespace = "", Name = "xmlEntree")]
    class RemoteUtilisateur
    {
        [DataMember(Name = "user", Order = 1)]
        public string Utilisateur { get; set; }

        [DataMember(Name = "password", Order = 2)]
        public string Password { get; set; }

        [DataMember(Name = "profil", Order=3)]
        public RemoteProfilUtilisateur Profil { get; set; }

        [DataMember(Name = "version", Order = 4)]
        public string Version { get; set; }
    }
}
