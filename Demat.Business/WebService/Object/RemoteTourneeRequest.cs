/*
 * Describes the xmlEntree request body for fetching rounds: creator, creation time, user
 * credentials, profile and version, in the sequence fixed by each Order value.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.Business.Helpers;
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object
{
    [DataContract(Name = "xmlEntree", Namespace = "")]
    internal class RemoteTourneeRequest
    {
        [DataMember(Name = "qui", Order = 1)]
        public string CreePar { get; set; }
        /// <summary>
        /// Unlike RemoteTournee.CreeLe this is a string, so the caller formats the time before
        /// setting it.
        /// </summary>
        [DataMember(Name = "quand", Order = 2)]
        public string CreeLe { get; set; }
        [DataMember(Name = "user", Order = 3)]
        public string Utilisateur { get; set; }
        [DataMember(Name = "password", Order = 4)]
        public string Password { get; set; }
        [DataMember(Name = "profil", Order = 5)]
        public RemoteProfilUtilisateur Profil { get; set; }
        [DataMember(Name = "version", Order = 6)]
        public string Version { get; set; }
    }
}
