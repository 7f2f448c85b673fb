/*
 * Site lookup request that adds the country code and IDM of the searched site after the inherited
 * user elements.
 */
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object
{
    [DataContract(Namespace = "", Name = "xmlEntree")]
    class RemoteSiteRequestByIDM : RemoteUtilisateur
    {
        [DataMember(Name = "paysSite", Order = 4)]
        public string CodePaysSite { get; set; }

        [DataMember(Name = "idmSite", Order = 5)]
        public string IDMSiteRecherche { get; set; }
    }
}
