/*
 * Ties a record to a groupement through IDGroupement, the stored key. The Groupement object is
 * left out of the sqlite-net table mapping by [Ignore].
 */
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.BusinessObject;
using SQLite;

namespace Demat.Business.BusinessObject.Implementation
{
    class GroupementHistorique : BusinessObjectBase, IGroupementHistorique
    {
        private int _idGroupement;
        public int IDGroupement
        {
            get { return _idGroupement; }
            set { Set(ref _idGroupement, value); }
        }

        /// <summary>
        /// Setting Groupement does not update IDGroupement, so the caller must keep the two in
        /// step.
        /// </summary>
        private IGroupement _groupement;
        [Ignore]
        public IGroupement Groupement
        {
            get { return _groupement; }
            set { Set(ref _groupement, value); }
        }
    }
}
