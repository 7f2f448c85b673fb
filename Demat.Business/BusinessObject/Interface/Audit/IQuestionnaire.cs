/*
 * Versioned audit questionnaire that holds its ordered pages, and each page holds its questions
 * and their answers.
 */
using System;
using System.Collections.Generic;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Interface.Audit
{
    /// <summary>
    /// Questionnaire d'audit.
    /// </summary>
    public interface IQuestionnaire : IBusinessObject, IBdPorcObject
    {
        string CodeQuestionnaire { get; set; }
        string TypeQuestionnaire { get; set; }
        /// <summary>
        /// DateTimeOffset keeps the UTC offset of the publication time.
        /// </summary>
        DateTimeOffset DatePublication { get; set; }
        string Titre { get; set; }
        int Version { get; set; }
        int HasCommentaire { get; set; }
        bool Disponible { get; set; }
        /// <summary>
        /// Both parameter fields are held as raw strings.
        /// </summary>
        string Parametres { get; set; }
        string ParametresTypeQuestionnaire { get; set; }
        IList<IPage> ListePages { get; set; }
    }
}
