/*
 * Request body that adds nothing to RemoteUtilisateur and sends only its user elements under the
 * xmlEntree root.
 */
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object.Audit
{
    [DataContract(Namespace = "", Name = "xmlEntree")]
    class RemoteUtilisateurQuestionnaireRequest : RemoteUtilisateur
    {
    }
}
