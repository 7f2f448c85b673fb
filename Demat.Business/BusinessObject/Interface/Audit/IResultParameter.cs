/*
 * Row returned by an audit parameter search. Unlike the audit business objects, it does not extend
 * IBusinessObject.
 */
using System;

namespace Demat.Business.BusinessObject.Interface.Audit
{
    /// <summary>
    /// Résultat d'une recherche de paramètre d'audit.
    /// </summary>
    public interface IResultParameter
    {
        string ParamPrinc { get; set; }
        string Nom { get; set; }
        string Description { get; set; }
        string Description1 { get; set; }
        string Description2 { get; set; }
        string Description3 { get; set; }
        /// <summary>
        /// Both dates are nullable, so a row may carry no date.
        /// </summary>
        DateTime? Date1 { get; set; }
        DateTime? Date2 { get; set; }
    }
}
