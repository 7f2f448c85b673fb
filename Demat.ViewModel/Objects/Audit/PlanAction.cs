/*
 * Plain data holder that pairs a description with its creation date.
 */
using System;

namespace Demat.ViewModel.Objects.Audit
{
    public class PlanAction
    {
        public string Description { get; set; }
        public DateTime DateCreation { get; set; }
    }
}
