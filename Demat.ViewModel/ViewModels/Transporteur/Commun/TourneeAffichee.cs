/*
 * Wraps an ITournee for display. Libelle is the tour's ToString text, and Description puts each
 * step's ToString text on its own line.
 */
namespace Demat.ViewModel.ViewModels.Transporteur.Commun
{
    using System;
    using System.Linq;
    using Business.BusinessObject.Interface;
    using GalaSoft.MvvmLight;

    public class TourneeAffichee
    {
        public TourneeAffichee(ITournee tournee)
        {
            this.Tournee = tournee;
            this.Libelle = tournee.ToString();
            // With null or empty Etapes, Description stays null; the constructor needs a non-null
            // tournee.
            if (tournee.Etapes != null && tournee.Etapes.Count > 0)
            {
                this.Description = string.Join(Environment.NewLine, tournee.Etapes.Select(e => e.ToString()));
            }
        }

        public ITournee Tournee { get; set; }

        public string Libelle { get; set; }

        public string Description { get; set; }
    }
}
