/*
 * Reads and replaces the stored user answers of an audit in the UtilisateurReponse table by
 * running raw SQL through the shared DataService instance. The audit id is written into the query
 * text, while text filters are passed as "?" parameters. Every finder except FindAll joins to
 * Audit, so it returns only rows whose AuditId has a matching Audit row, and casts the concrete
 * rows to an interface list. A QuestionId of 0 marks an answer given to a page, and a PageId and
 * QuestionId both 0 mark an answer given to the whole questionnaire. The two upsert methods treat
 * the (AuditId, QuestionId, PageId) triple as the key to clear before saving through the base
 * class's DeleteByIDAsync and SaveAsync.
 */
namespace Demat.Business.BusinessService.Implementation.Audit
{
    using Demat.Business.BusinessObject.Implementation.Audit;
    using Demat.Business.BusinessObject.Interface.Audit;
    using Demat.Business.BusinessService.Interface.Audit;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    internal class UtilisateurReponseService : TableServiceBase<IUtilisateurReponse, UtilisateurReponse>, IUtilisateurReponseService
    {
        public async Task<IList<IUtilisateurReponse>> FindByAudit(int id)
        {
            var utilisateurReponses = await Valderel.Core.Dao.DataService.Instance
                .QueryAsync<UtilisateurReponse>("SELECT R.* FROM UtilisateurReponse R, Audit A WHERE R.AuditId = " + id + " AND R.AuditId = A.ID")
                .ConfigureAwait(false);

            return utilisateurReponses.Cast<IUtilisateurReponse>().ToList();
        }

        /// <summary>
        /// Type is wrapped in wildcards, so "abc" becomes "%abc%" and matches any Attribut that
        /// contains it. The default poidsMin of -1 turns the weight filter off. With poidsMin 2,
        /// the query also joins Reponse on R.ReponseId and keeps only answers whose Poids is at
        /// least 2. Because that join is an inner join, an answer whose ReponseId matches no
        /// Reponse row is then dropped, although the query without a weight filter would keep it.
        /// </summary>
        public async Task<IList<IUtilisateurReponse>> FindByQuestionType(int AuditId, string Type, int poidsMin = -1)
        {
            IList<UtilisateurReponse> utilisateurReponses = null;

            if (poidsMin >= 0)
            {
                utilisateurReponses = await Valderel.Core.Dao.DataService.Instance
                    .QueryAsync<UtilisateurReponse>("SELECT R.* FROM UtilisateurReponse R INNER JOIN Question Q ON " +
                        " R.QuestionId = Q.IDBdPorc INNER JOIN Audit A ON " +
                        " A.ID = R.AuditId INNER JOIN Reponse REP ON " +
                        " REP.IDBdPorc = R.ReponseId WHERE Q.Attribut LIKE ? AND R.AuditId = " + AuditId + " AND REP.Poids >= " + poidsMin + " ",
                        "%" + Type + "%")
                    .ConfigureAwait(false);
            }
            else
            {
                utilisateurReponses = await Valderel.Core.Dao.DataService.Instance
                    .QueryAsync<UtilisateurReponse>("SELECT R.* FROM UtilisateurReponse R INNER JOIN Question Q ON " +
                        " R.QuestionId = Q.IDBdPorc INNER JOIN Audit A ON " +
                        " A.ID = R.AuditId WHERE Q.Attribut LIKE ? AND R.AuditId = " + AuditId + " ",
                        "%" + Type + "%")
                    .ConfigureAwait(false);
            }

            return utilisateurReponses.Cast<IUtilisateurReponse>().ToList();
        }

        /// <summary>
        /// The question is matched on Q.IDBdPorc, which the join makes equal to R.QuestionId, so
        /// this filters answers by their QuestionId within one audit.
        /// </summary>
        public async Task<IList<IUtilisateurReponse>> FindByQuestionId(int AuditId, string QuestionIdBdPorc)
        {
            var utilisateurReponses = await Valderel.Core.Dao.DataService.Instance
                .QueryAsync<UtilisateurReponse>("SELECT R.* FROM UtilisateurReponse R INNER JOIN Question Q ON " +
                    " R.QuestionId = Q.IDBdPorc INNER JOIN Audit A ON " +
                    " A.ID = R.AuditId WHERE Q.IDBdPorc = ? AND R.AuditId = " + AuditId + " ",
                    QuestionIdBdPorc)
                .ConfigureAwait(false);

            return utilisateurReponses.Cast<IUtilisateurReponse>().ToList();
        }

        /// <summary>
        /// A null code is sent as an empty string, so the parameter is never null and only
        /// questions whose CodeQuestion is empty can match.
        /// </summary>
        public async Task<IList<IUtilisateurReponse>> FindByQuestionCode(int AuditId, string CodeQuestion)
        {
            var utilisateurReponses = await Valderel.Core.Dao.DataService.Instance
                .QueryAsync<UtilisateurReponse>("SELECT R.* FROM UtilisateurReponse R INNER JOIN Question Q ON " +
                    " R.QuestionId = Q.IDBdPorc INNER JOIN Audit A ON " +
                    " A.ID = R.AuditId WHERE Q.CodeQuestion = ? AND R.AuditId = " + AuditId + " ",
                    CodeQuestion ?? string.Empty)
                .ConfigureAwait(false);

            return utilisateurReponses.Cast<IUtilisateurReponse>().ToList();
        }

        /// <summary>
        /// The condition R.QuestionId = 0 keeps answers given to the page itself and excludes
        /// answers to the questions on that page.
        /// </summary>
        public async Task<IList<IUtilisateurReponse>> FindAnswerByPageId(int AuditId, string PageIdBdPorc)
        {
            var utilisateurReponses = await Valderel.Core.Dao.DataService.Instance
                .QueryAsync<UtilisateurReponse>("SELECT R.* FROM UtilisateurReponse R, Page P, Audit A WHERE R.PageId = P.IDBdPorc AND P.IDBdPorc = ? AND R.QuestionId = 0" + " AND R.AuditId = " + AuditId + " AND A.ID = R.AuditId",
                    PageIdBdPorc)
                .ConfigureAwait(false);

            return utilisateurReponses.Cast<IUtilisateurReponse>().ToList();
        }

        /// <summary>
        /// Requiring PageId and QuestionId to both be 0 keeps only answers attached to neither a
        /// page nor a question.
        /// </summary>
        public async Task<IList<IUtilisateurReponse>> FindAnswerByQuestionnaire(int AuditId)
        {
            var utilisateurReponses = await Valderel.Core.Dao.DataService.Instance
                .QueryAsync<UtilisateurReponse>("SELECT R.* FROM UtilisateurReponse R, Audit A WHERE R.PageId = 0 AND R.QuestionId = 0 AND R.AuditId = " + AuditId + " AND A.ID = R.AuditId")
                .ConfigureAwait(false);

            return utilisateurReponses.Cast<IUtilisateurReponse>().ToList();
        }

        /// <summary>
        /// Returns rows of every audit, including rows whose AuditId has no Audit row, because this
        /// query has no join.
        /// </summary>
        public async Task<IList<IUtilisateurReponse>> FindAll()
        {
            var utilisateurReponses = await Valderel.Core.Dao.DataService.Instance
                .QueryAsync<UtilisateurReponse>("SELECT * FROM UtilisateurReponse")
                .ConfigureAwait(false);

            return utilisateurReponses.Cast<IUtilisateurReponse>().ToList();
        }

        /// <summary>
        /// Replaces rather than updates. It looks up rows with the same AuditId, QuestionId and
        /// PageId and deletes only the first one found, so any further rows with that key remain.
        /// Both branches then save the given answer, so it is stored whether or not a row existed.
        /// </summary>
        public async Task UpsertReponse(IUtilisateurReponse utilisateurReponse)
        {
            var newUtilisateurReponses = await Valderel.Core.Dao.DataService.Instance
                .QueryAsync<UtilisateurReponse>("SELECT R.* FROM UtilisateurReponse R WHERE AuditId = " + utilisateurReponse.AuditId + " AND QuestionId = " + utilisateurReponse.QuestionId + " AND PageId = " + utilisateurReponse.PageId + "")
                .ConfigureAwait(false);

            if (newUtilisateurReponses.Count > 0)
            {
                await DeleteByIDAsync(newUtilisateurReponses[0].ID);

                await SaveAsync(utilisateurReponse);
            }
            else
            {
                await SaveAsync(utilisateurReponse);
            }
        }

        /// <summary>
        /// Deletes every existing row for the given key, then saves each item in the list. The
        /// items' own AuditId, PageId and QuestionId are not compared with the arguments, so they
        /// are stored as they are. An empty list therefore just clears the key.
        /// </summary>
        public async Task UpsertMultiReponse(IList<IUtilisateurReponse> utilisateurReponses, int AuditId, int PageId, int QuestionId)
        {
            var newUtilisateurReponses = await Valderel.Core.Dao.DataService.Instance
            .QueryAsync<UtilisateurReponse>("SELECT R.* FROM UtilisateurReponse R WHERE AuditId = " + AuditId + " AND QuestionId = " + QuestionId + " AND PageId = " + PageId + "")
            .ConfigureAwait(false);

            if (newUtilisateurReponses.Count > 0)
            {
                foreach (var utilisateurReponse in newUtilisateurReponses)
                {
                    await DeleteByIDAsync(utilisateurReponse.ID);
                }
            }

            if (utilisateurReponses.Count > 0)
            {
                foreach (var utilisateurReponse in utilisateurReponses)
                {
                    await SaveAsync(utilisateurReponse);
                }
            }
        }
    }
}
