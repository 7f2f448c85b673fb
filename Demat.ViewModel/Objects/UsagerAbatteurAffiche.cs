using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Demat.Business.BusinessObject.Interface;

namespace Demat.ViewModel.Objects
{
    /// <summary>
    /// Viewmodel présentant un usager abatteur.
    /// </summary>
    public class UsagerAbatteurAffiche : SiteAfficheBase
    {
        /// <summary>
        /// Crée une liste, triée par nom, à partir des objets métier
        /// </summary>
        public static IList<UsagerAbatteurAffiche> CreerListe(IList<IUsagerAbatteur> usagersAbatteurs, bool modifiable = false, ICommand modifierCommand = null)
        {
            return usagersAbatteurs.Select(u => new UsagerAbatteurAffiche(u, modifiable, modifierCommand)).OrderBy(u => u.Nom).ToList();
        }

        public UsagerAbatteurAffiche(IUsagerAbatteur usagerAbatteur, bool modifiable, ICommand modifierCommand = null)
            : base(usagerAbatteur.ID, usagerAbatteur.Nom, null, modifiable, modifierCommand)
        {
        }
    }
}
