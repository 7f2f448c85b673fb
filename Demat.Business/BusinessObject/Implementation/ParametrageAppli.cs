/*
 * Stores one application setting as a key and value pair. Both setters go through the base class
 * Set helper with their backing field, so each change takes the same path as on the other business
 * objects.
 */
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Implementation
{
    /// <summary>
    /// Paramètre de l'application (table ParametrageAppli), par exemple MODULE ou DATEHEURESYNCHRO.
    /// </summary>
    class ParametrageAppli : BusinessObjectBase, IParametrageAppli
    {
        private string _cle;
        private string _valeur;

        public string Cle
        {
            get { return _cle; }
            set { Set(ref _cle, value); }
        }

        public string Valeur
        {
            get { return _valeur; }
            set { Set(ref _valeur, value); }
        }
    }
}
