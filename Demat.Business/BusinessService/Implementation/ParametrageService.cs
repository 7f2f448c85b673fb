/*
 * Builds the ICA questionnaires, one for the slaughterhouse and one for transfers, from XML held
 * in the Donnees field of a Parametrage row found by code. Each questionnaire is parsed once per
 * service instance and kept in a field. InitialiserQuestionnairesICAAsync loads both up front.
 * GetQuestionsICAAsync loads only the one it needs if it is still missing. Parsing reads Categorie
 * elements, then reads the Question elements inside each one through a subtree reader. An unknown
 * code raises a BusinessException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using Valderel.Core.Dao;
using Valderel.Core.Exceptions;
using Demat.Business.BusinessObject.Implementation;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using Demat.Business.Properties;

namespace Demat.Business.BusinessService.Implementation
{
    internal class ParametrageService : TableServiceBase<IParametrage, Parametrage>, IParametrageService
    {
        #region Constants

        /// <summary>
        /// Codes of the Parametrage rows whose Donnees hold the questionnaire XML.
        /// </summary>
        public const string CodeICAAbattoir = "ICAAbattoir";
        public const string CodeICATransfert = "ICATransfert";

        #endregion

        #region Fields

        /// <summary>
        /// Both caches stay null until their questionnaire has been parsed, and later requests
        /// reuse them.
        /// </summary>
        private IList<ICategorieQuestion> _questionsICAAbattoir;
        private IList<ICategorieQuestion> _questionsICATransfert;

        #endregion

        #region Methods

        #region Implementation IParametrageService

        /// <summary>
        /// Crée les questionnaires des ICA pour l'abattoir et pour le transfert.
        /// </summary>
        public async Task InitialiserQuestionnairesICAAsync()
        {
            // The loads run one after the other; if the abattoir load throws, the transfer
            // questionnaire is not loaded.
            _questionsICAAbattoir = await CreerQuestionnaireICAAsync(CodeICAAbattoir);
            _questionsICATransfert = await CreerQuestionnaireICAAsync(CodeICATransfert);
        }

        /// <summary>
        /// Retourne le questionnaire des ICA à renseigner suivant le type du BE.
        /// </summary>
        /// <param name="typeBonEnlevement">Type du Bon d'Enlèvement.</param>
        /// <returns>La liste des catégories de questions à afficher.</returns>
        public async Task<IList<ICategorieQuestion>> GetQuestionsICAAsync(TypeBonEnlevement typeBonEnlevement)
        {
            // Any type other than Transfert receives the abattoir questionnaire.
            if (typeBonEnlevement == TypeBonEnlevement.Transfert)
            {
                // The questionnaire is built on the first request only; after that, the same list
                // instance is returned.
                _questionsICATransfert = _questionsICATransfert ?? await CreerQuestionnaireICAAsync(CodeICATransfert);
                return _questionsICATransfert;
            }
            _questionsICAAbattoir = _questionsICAAbattoir ?? await CreerQuestionnaireICAAsync(CodeICAAbattoir);
            return _questionsICAAbattoir;
        }

        /// <summary>
        /// Retourne le paramétrage correspondant au code spécifié.
        /// </summary>
        /// <param name="code">Code du paramétrage.</param>
        /// <returns>Le paramétrage correspondant au code ou null.</returns>
        public async Task<IParametrage> FindByCodeAsync(string code)
        {
            // If several rows share the code, the first one returned is used; if none match, the
            // result is null.
            return (await DataService.Instance.GetItemsAsync<Parametrage, string>(p => p.Code == code).ConfigureAwait(false)).FirstOrDefault();
        }

        #endregion

        #region Méthodes privées

        /// <summary>
        /// Crée le questionnaire sur les anomalies des ICA en fonction du type de BE.
        /// </summary>
        /// <param name="code">Code du paramétrage.</param>
        private async Task<IList<ICategorieQuestion>> CreerQuestionnaireICAAsync(string code)
        {
            IParametrage paramICA = await FindByCodeAsync(code).ConfigureAwait(false);
            if (paramICA == null)
            {
                // The message is built from the resource template and the missing code.
                throw new BusinessException(string.Format(BusinessResources.ParametrageInconnu, code), null, true);
            }
            IList<ICategorieQuestion> questionnaireICA = new List<ICategorieQuestion>();
            // Comments and whitespace are skipped, so the reader stops only on meaningful nodes.
            using (XmlReader xmlReader = XmlReader.Create(new StringReader(paramICA.Donnees), new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true }))
            {
                // The reader moves onto the root element, and Read then advances past it, so the
                // root is never taken as a category.
                xmlReader.MoveToContent();
                while (xmlReader.Read())
                {
                    // Categorie elements are matched at any depth below the root.
                    if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Categorie")
                    {
                        // Convert.ToBoolean gives false when ATotal is absent, accepts "true" or
                        // "false" in any case, and throws on other text.
                        ICategorieQuestion categorie =
                            new CategorieQuestion
                            {
                                Nom = xmlReader.GetAttribute("Nom"),
                                Libelle = xmlReader.GetAttribute("Libelle"),
                                ATotal = Convert.ToBoolean(xmlReader.GetAttribute("ATotal")),
                                Questions = ChargerQuestions(xmlReader.ReadSubtree())
                            };
                        questionnaireICA.Add(categorie);
                    }
                }
            }
            return questionnaireICA;
        }

        /// <summary>
        /// Charge les questions d'une catégorie.
        /// </summary>
        /// <param name="reader">XmlReader à utiliser pour la lecture des questions.</param>
        private IList<IQuestion> ChargerQuestions(XmlReader reader)
        {
            IList<IQuestion> result = new List<IQuestion>();
            if (!reader.IsEmptyElement)
            {
                // The subtree reader is placed on the Categorie element, and each Read walks its
                // descendants until the subtree ends.
                reader.MoveToContent();
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "Question")
                    {
                        IQuestion question =
                            new Question
                            {
                                Type = (TypeQuestion)Enum.Parse(typeof(TypeQuestion), reader.GetAttribute("TypeQuestion")),
                                Nom = reader.GetAttribute("Nom"),
                                Libelle = reader.GetAttribute("Libelle"),
                                MaxLength = int.TryParse(reader.GetAttribute("MaxLength"), out var length) ? length : (int?)null
                            };
                        result.Add(question);
                    }
                }
            }
            return result;
        }

        #endregion

        #endregion
    }
}
