/*
 * Display model for one audit page: its label with question count, the questions shown, a
 * page-level comment and plan, and a missing-action-plan flag.
 */
using Demat.Business.BusinessObject.Interface.Audit;
using System.Collections.Generic;

namespace Demat.ViewModel.Objects
{
    public class PageAffichee
    {
        public string LibellePage { get; set; }
        public IList<QuestionAffichee> ListeQuestion { get; set; }
        public string CommentairePage { get; set; }
        public string PlanAction { get; set; }
        public bool IsPlanActionManquant { get; set; }
    }
}
