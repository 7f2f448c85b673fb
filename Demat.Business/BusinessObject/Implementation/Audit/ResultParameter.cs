/*
 * Holds one audit parameter search result: a main parameter, a name, four description texts and
 * two optional dates. It implements IResultParameter and has no behaviour of its own, only
 * settable properties.
 */
using Demat.Business.BusinessObject.Interface.Audit;
using System;

namespace Demat.Business.BusinessObject.Implementation.Audit
{
    /// <summary>
    /// Résultat d'une recherche de paramètre d'audit (non enregistré en base).
    /// </summary>
    class ResultParameter : IResultParameter
    {
        public string ParamPrinc { get; set; }
        public string Nom { get; set; }
        public string Description { get; set; }
        public string Description1 { get; set; }
        public string Description2 { get; set; }
        public string Description3 { get; set; }
        public DateTime? Date1 { get; set; }
        public DateTime? Date2 { get; set; }
    }
}
