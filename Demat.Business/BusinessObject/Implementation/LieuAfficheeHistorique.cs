/*
 * Links a user, by IdUtilisateur, to a place identified by IDBdPorc. Both are strings, and the
 * class neither limits nor orders the history, nor prevents duplicate pairs.
 */
using Demat.Business.BusinessObject.Interface;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Implementation
{
    /// <summary>
    /// Lieu d'étape choisi récemment par un utilisateur (table LieuAfficheeHistorique).
    /// </summary>
    public class LieuAfficheeHistorique : BusinessObjectBase, ILieuAfficheeHistorique
    {
        private string _idBdPorc;
        private string _idUtilisateur;

        public string IDBdPorc
        {
            get { return _idBdPorc; }
            set { Set(ref _idBdPorc, value); }
        }

        public string IdUtilisateur
        {
            get { return _idUtilisateur; }
            set { Set(ref _idUtilisateur, value); }
        }
    }
}
