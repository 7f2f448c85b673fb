/*
 * Named category of ICA questions. IQuestion here is the ICA one in this namespace, not the audit
 * IQuestion.
 */
using System.Collections.Generic;

namespace Demat.Business.BusinessObject.Interface
{
    /// <summary>
    /// Catégorie de questions ICA.
    /// </summary>
    public interface ICategorieQuestion
    {
        string Nom { get; set; }
        string Libelle { get; set; }
        bool ATotal { get; set; }
        IList<IQuestion> Questions { get; set; }
    }
}
