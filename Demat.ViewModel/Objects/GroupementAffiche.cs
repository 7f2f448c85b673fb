/*
 * Wraps groupements for display by passing ID, Nom, Commune, the modifiable flag and the command
 * to SiteAfficheBase, and by keeping InterdictionChauffeur and SaisieDchChauffeur. Both CreerListe
 * overloads build one item per input and return a new list sorted by Nom. The historique overload
 * unwraps each entry's Groupement, so a groupement that appears in several entries yields several
 * items.
 */
using Demat.Business.BusinessObject.Interface;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Demat.ViewModel.Objects
{
    public class GroupementAffiche : SiteAfficheBase
    {
        public static IList<GroupementAffiche> CreerListe(IList<IGroupement> groupements, bool modifiable = false, ICommand modifierCommand = null)
        {
            IList<GroupementAffiche> lieux = new List<GroupementAffiche>();

            foreach (var groupement in groupements)
            {
                lieux.Add(new GroupementAffiche(groupement, modifiable, modifierCommand));
            }

            return lieux.OrderBy(a => a.Nom).ToList();
        }

        public static IList<GroupementAffiche> CreerListe(IList<IGroupementHistorique> groupements, bool modifiable = false, ICommand modifierCommand = null)
        {
            IList<GroupementAffiche> lieux = new List<GroupementAffiche>();

            foreach (var groupementHistorique in groupements)
            {
                // Only the Groupement of each historique entry is used; the rest of the entry is
                // not kept.
                lieux.Add(new GroupementAffiche(groupementHistorique.Groupement, modifiable, modifierCommand));
            }

            return lieux.OrderBy(a => a.Nom).ToList();
        }

        public int InterdictionChauffeur { get; protected set; }

        public int SaisieDchChauffeur { get; protected set; }

        public GroupementAffiche(IGroupement groupement, bool modifiable = false, ICommand modifierCommand = null)
            : base(groupement.ID, groupement.Nom, groupement.Commune, modifiable, modifierCommand)
        {
            // Both values are copied as plain integers and are not interpreted by this class.
            InterdictionChauffeur = groupement.InterdictionChauffeur;
            SaisieDchChauffeur = groupement.SaisieDchChauffeur;
        }
    }
}
