/*
 * Key-value setting: Code names the entry and Donnees holds its content as an uninterpreted
 * string. Nothing here parses or checks it. Both setters go through Set.
 */
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Implementation
{
    class Parametrage : BusinessObjectBase, IParametrage
    {
        #region IParametrage Members
        private string _code;
        public string Code
        {
            get { return _code; }
            set { Set(ref _code, value); }
        }
        private string _donnees;
        public string Donnees
        {
            get { return _donnees; }
            set { Set(ref _donnees, value); }
        }
        #endregion IParametrage Members
    }
}
