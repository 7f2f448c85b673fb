/*
 * Page of an audit questionnaire that holds its ordered questions, with a local id and a BDPorc
 * string id through IBdPorcObject.
 */
using System.Collections.Generic;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface.Audit
{
    /// <summary>
    /// Page d'un questionnaire d'audit.
    /// </summary>
    public interface IPage : IBusinessObject, IBdPorcObject
    {
        int QuestionnaireId { get; set; }
        string CodePage { get; set; }
        string NomPage { get; set; }
        int Ordre { get; set; }
        /// <summary>
        /// HasCommentaire, HasPlanAction and IsAddon are int flags, not bools.
        /// </summary>
        int HasCommentaire { get; set; }
        int HasPlanAction { get; set; }
        int IsAddon { get; set; }
        IList<IQuestion> ListeQuestions { get; set; }
    }
}
