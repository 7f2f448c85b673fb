using Demat.Business.BusinessObject.Interface;
using Valderel.Core.BusinessObject;

namespace Demat.Business.BusinessObject.Implementation
{
    /// <summary>
    /// Usager de l'abattoir (non enregistré en base) ; UsagerAbatteurHistorique en dérive.
    /// </summary>
    class UsagerAbatteur : BusinessObjectBase, IUsagerAbatteur
    {
        private string _nom;

        public string Nom
        {
            get { return _nom; }
            set { Set(ref _nom, value); }
        }
    }
}
