/*
 * Links a history entry to a slaughterhouse by its numeric key.
 */
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.BusinessObject;
using SQLite;

namespace Demat.Business.BusinessObject.Implementation
{
    class AbattoirHistorique : BusinessObjectBase, IAbattoirHistorique
    {

        private int _idAbattoir;
        private IAbattoir _abattoir;


        public int IDAbattoir
        {
            get { return _idAbattoir; }
            set { Set(ref _idAbattoir, value); }
        }

        /// <summary>
        /// SQLite's Ignore attribute keeps this property out of the table mapping. Only IDAbattoir
        /// is stored, so a SQLite load does not fill this property.
        /// </summary>
        [Ignore]
        public IAbattoir Abattoir
        {
            get { return _abattoir; }
            set { Set(ref _abattoir, value); }
        }
    }
}
