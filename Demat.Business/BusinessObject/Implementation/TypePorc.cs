using Demat.Business.BusinessObject.Interface;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Implementation
{
    /// <summary>
    /// Type de porc (table TypePorc, alimentée à la création de la base).
    /// </summary>
    class TypePorc : BusinessObjectBase, ITypePorc
    {
        private string _libelle;
        private TypeMouvementPorcs _typeMouvement;
        private bool _poidsObligatoire;

        public string Libelle
        {
            get { return _libelle; }
            set { Set(ref _libelle, value); }
        }

        public TypeMouvementPorcs TypeMouvement
        {
            get { return _typeMouvement; }
            set { Set(ref _typeMouvement, value); }
        }

        public bool PoidsObligatoire
        {
            get { return _poidsObligatoire; }
            set { Set(ref _poidsObligatoire, value); }
        }

        /// <summary>
        /// Deux lectures de la même ligne sont le même type de porc : le type d'un lot relu est ainsi retrouvé dans la liste
        /// des types proposés (sélection des listes déroulantes).
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is TypePorc autre && autre.ID == ID;
        }

        public override int GetHashCode()
        {
            return ID;
        }
    }
}
