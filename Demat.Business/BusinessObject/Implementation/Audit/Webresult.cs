/*
 * Stores one webhook result row tied to a question through QuestionId, with a URL, a code and a
 * name, all plain strings with no checking. Nothing here stops several rows from sharing the same
 * QuestionId.
 */
using Demat.Business.BusinessObject.Interface.Audit;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Implementation.Audit
{
    /// <summary>
    /// Résultat d'un webhook pour une question d'audit (table Webresult).
    /// </summary>
    public class Webresult : BusinessObjectBase, IWebresult
    {
        private int _questionId;
        private string _url;
        private string _code;
        private string _nom;

        public int QuestionId
        {
            get { return _questionId; }
            set { Set(ref _questionId, value); }
        }

        public string Url
        {
            get { return _url; }
            set { Set(ref _url, value); }
        }

        public string Code
        {
            get { return _code; }
            set { Set(ref _code, value); }
        }

        public string Nom
        {
            get { return _nom; }
            set { Set(ref _nom, value); }
        }
    }
}
