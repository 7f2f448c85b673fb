/*
 * Adds a settable Selected flag to the business Reponse type.
 */
using Demat.Business.BusinessObject.Implementation.Audit;

namespace Demat.ViewModel.Objects.Audit
{
    public class ReponseAffichee : Reponse
    {
        public bool Selected { get; set; }
    }
}
