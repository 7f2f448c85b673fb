using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Demat.Business.BusinessObject.Interface;

namespace Demat.ViewModel.Objects
{
    /// <summary>
    /// Viewmodel présentant un site d'élevage.
    /// </summary>
    public class SiteElevageAffiche : SiteAfficheBase
    {
        /// <summary>
        /// Crée une liste, triée par nom, à partir des objets métier
        /// </summary>
        public static IList<SiteElevageAffiche> CreerListe(IList<ISite> sites, bool modifiable = false, ICommand modifierCommand = null)
        {
            return sites.Select(s => new SiteElevageAffiche(s, modifiable, modifierCommand)).OrderBy(s => s.Nom).ToList();
        }

        /// <summary>
        /// Identifiant du site (IDM)
        /// </summary>
        public string IDM { get; protected set; }

        /// <summary>
        /// Civilité / raison sociale
        /// </summary>
        public string Civilite { get; protected set; }

        public string Adresse { get; protected set; }

        public string CodePostal { get; protected set; }

        public string CodePays { get; protected set; }

        public string Commune { get; protected set; }

        public SiteElevageAffiche(ISite site, bool modifiable = false, ICommand modifierCommand = null)
            : base(site.ID, site.Nom, null, modifiable, modifierCommand)
        {
            IDM = site.IDM;
            Civilite = site.Civilite;
            Adresse = site.Adresse;
            CodePostal = site.CodePostal;
            CodePays = site.CodePays;
            Commune = site.Commune;
            CreerAdresseComplete(site.Adresse, site.CodePostal, site.Commune);
        }
    }
}
