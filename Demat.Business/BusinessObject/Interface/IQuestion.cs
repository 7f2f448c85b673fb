/*
 * ICA question with a TypeQuestion, a name, a label and an optional length limit.
 */
using System;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Question ICA.
    /// </summary>
    public interface IQuestion
    {
        TypeQuestion Type { get; set; }
        string Nom { get; set; }
        string Libelle { get; set; }
        int? MaxLength { get; set; }
        /// <summary>
        /// Returns the .NET type of the expected answer.
        /// </summary>
        Type GetReponseType();
    }
}
