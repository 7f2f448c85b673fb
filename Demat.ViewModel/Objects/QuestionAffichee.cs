/*
 * Display model for one question line: label, answer text, comment, plan, and an optional label
 * with its colour. It also carries flags for whether an answer exists, whether a required plan is
 * missing, and whether the answer came from an OBJECT-format question.
 */
using Demat.Business.BusinessObject.Interface.Audit;
using static Demat.Business.BusinessService.BusinessServices;
using Valderel.Core.BusinessObject;
using Newtonsoft.Json;
using Valderel.Core.Expressions;

namespace Demat.ViewModel.Objects
{
    public class QuestionAffichee
    {
        public int IdQuestion { get; set; }
        public string LibelleQuestion { get; set; }
        public bool HasReponse { get; set; }
        public string Reponse { get; set; }
        public string Commentaire { get; set; }
        public string PlanAction { get; set; }
        public string Etiquette { get; set; }
        public string ColorEtiquette { get; set; }
        public bool IsPlanActionManquant { get; set; }
        public bool IsObject { get; set; }
    }
}
