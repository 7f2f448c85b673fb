/*
 * Builds the display rows for a tour's steps. CreerListeAsync sorts the steps by date. For each
 * step it queries the pickup-slip, lot and ICA-answer services one after another. It then passes
 * the results to the step constructor, which formats the title, transport operator, animal-count
 * description, warning text and link. ObtenirAvertissementAsync merges the ICA categories of all
 * slips on a step into one multi-line warning. The second constructor builds header rows directly
 * from text, and only EstSelectionne raises change notifications.
 */
using Demat.Business.BusinessObject.Interface;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.ViewModel.Properties;
using GalaSoft.MvvmLight.Command;
using Valderel.Core.Navigation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Demat.ViewModel.Objects
{
    /// <summary>
    /// One row of a tour view, either a step detail or a header row (EstEntete).
    /// </summary>
    public class DetailTournee : IElementSelectionnable, INotifyPropertyChanged
    {
        /// <summary>
        /// Produces one row per step in chronological order, numbered from 1 with the overall
        /// count. For example, three steps yield titles numbered 1/3, 2/3 and 3/3, and each step's
        /// service calls finish before the next step starts.
        /// </summary>
        public static async Task<IList<DetailTournee>> CreerListeAsync(IList<IReadOnlyEtape> etapes, ITournee tournee)
        {
            var detailTournee = new List<DetailTournee>();
            // Sorting happens before numbering so that the numbers follow the step dates;
            // assigning the sorted copy to the parameter leaves the caller's list in its original
            // order.
            etapes = etapes.OrderBy(e => e.DateHeureEtape).ToList();
            var nombreTotalEtapes = etapes.Count;
            var numeroEtape = 0;
            foreach (var etape in etapes)
            {
                var bonsDEnlevement = await BonEnlevementService.FindByEtapeAsync(etape);

                // The grouped lots are looked up with the slip IDs in ascending order.
                var lotsRegroupes = await LotService.FindLotsRegroupesByBonsEnlevementAsync(bonsDEnlevement.OrderBy(b => b.ID).Select(b => b.ID).ToList());

                var avertissement = await ObtenirAvertissementAsync(bonsDEnlevement);
                // Takes the link of the first slip, in service order, whose Lien is not blank; it
                // is null when no slip has one.
                var lien = bonsDEnlevement?.Where(be => !string.IsNullOrWhiteSpace(be.Lien)).FirstOrDefault()?.Lien;

                var estEnAttente = false;
                if (etape.Etat == EtatEtape.EnAttenteEnvoi)
                    estEnAttente = true;

                // The pre-increment makes the first step number 1 rather than 0.
                detailTournee.Add(new DetailTournee(etape, ++numeroEtape, nombreTotalEtapes, tournee, lotsRegroupes, avertissement, lien, estEnAttente));
            }
            return detailTournee;
        }

        private static async Task<string> ObtenirAvertissementAsync(IList<IBonEnlevement> bonsEnlevement)
        {
            var categoriesQuestionsICA = new List<CategorieICA>();

            foreach (var bonEnlevement in bonsEnlevement)
            {
                var reponsesQuestionsICA = await ReponseQuestionICAService.FindReponseByIDBonEnlevementAsync(bonEnlevement.ID);

                var categoriesQuestions = await ParametrageService.GetQuestionsICAAsync(bonEnlevement.TypeBonEnlevement);

                // The last argument tells the category builder whether the slip is a
                // slaughterhouse slip.
                categoriesQuestionsICA.AddRange(CategorieICA.CreerQuestionsReponsesParCategorie(categoriesQuestions, reponsesQuestionsICA, bonEnlevement.TypeBonEnlevement == TypeBonEnlevement.Abattoir));
            }

            var sb = new StringBuilder();

            // Sorting before grouping puts the groups in alphabetical label order, and categories
            // with the same label from different slips are summed into one line.
            foreach (var categoriesOrdonnees in categoriesQuestionsICA.OrderBy(c => c.LibelleCategorie).GroupBy(c => c.LibelleCategorie))
            {
                int totalPorcs = 0;
                int porcs = 0;
                int porcsReformes = 0;
                foreach (var element in categoriesOrdonnees)
                {
                    // A null Total counts as zero in the sum.
                    totalPorcs += element.Total ?? 0;
                    porcs += element.TotalPorcs;
                    porcsReformes += element.TotalReformes;
                }

                // A label whose summed total is not positive is left out, whatever its pig and
                // cull counts are.
                if (totalPorcs > 0)
                {
                    // The newline goes only between entries, so the text never ends with a line
                    // break.
                    if (sb.Length > 0)
                        sb.Append(Environment.NewLine);

                    // For example, label "X" with total 5, 3 pigs and 2 culls gives "X : 5  (3
                    // <Porcs>/2 <Reformes>)", using the two resource words.
                    sb.Append(categoriesOrdonnees.Key).Append(" : ").Append(totalPorcs).Append($"  ({porcs} {Resources.Porcs}/{porcsReformes} {Resources.Reformes})");
                }
            }

            // Returns null instead of an empty string when no category qualified.
            return sb.Length == 0 ? null : sb.ToString();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private bool _estSelectionne;

        public int? IDEtape { get; private set; }
        public string TextePrincipal { get; private set; }
        public string DateHeureEtape { get; private set; }
        public string OperateurTransport { get; private set; }
        public bool AOperateurTransport { get; private set; }
        public string Description { get; private set; }
        public string Avertissement { get; private set; }
        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value does not change.
        /// </summary>
        public bool EstSelectionne
        {
            get { return _estSelectionne; }
            set
            {
                _estSelectionne = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("EstSelectionne"));
            }
        }
        public bool EstEntete { get; set; }
        public bool EstEnAttenteEnvoi { get; set; }
        public string Lien { get; private set; }
        public ICommand AfficherAvertissementCommand { get; private set; }
        public DetailTournee(IReadOnlyEtape etape,
                             int numeroEtape,
                             int nombreTotalEtapes,
                             ITournee tournee,
                             IList<IReadOnlyLotRegroupe> lotsRegroupes,
                             string avertissement,
                             string lien,
                             bool estEnAttenteEnvoi = false)
        {
            // The command reads Avertissement when it runs, not when it is created.
            AfficherAvertissementCommand = new RelayCommand(async () =>
                await MessageService.Instance.DisplayMessageAsync(Avertissement)
            );

            EstEnAttenteEnvoi = estEnAttenteEnvoi;
            IDEtape = etape.ID;
            // The place label uses IDBdPorcSite and falls back to the site name when that value is
            // null or empty.
            var descriptifLieu = string.IsNullOrEmpty(etape.IDBdPorcSite) ? etape.NomImmatriculationSite : etape.IDBdPorcSite;
            TextePrincipal = string.Format(
                Demat.ViewModel.Properties.Resources.DescriptionEtapeMouvement,
                 etape.Type == TypeEtape.Chargement ? Resources.Chargement : Resources.Dechargement,
                 numeroEtape,
                 nombreTotalEtapes,
                 descriptifLieu).ToUpper();

            if (!string.IsNullOrEmpty(etape.NomOperateurTransport))
            {
                this.OperateurTransport = string.Format(Resources.DescriptionEtapeOperateurTransport, etape.NomOperateurTransport);
                this.AOperateurTransport = true;
            }

            var sbDescription = new System.Text.StringBuilder();
            // Animal counts come from the step's own Nombres first, then from the grouped lots,
            // and only if both are empty from the AucunAnimal text.
            if (etape.Nombres.Count > 0)
            {
                for (int i = 0; i < etape.Nombres.Count; i++)
                {
                    var nombre = etape.Nombres[i];
                    // An entry with IDTypePorc of zero or less writes no text but still gets a
                    // line break unless it is last, which leaves an empty line.
                    if (nombre.IDTypePorc > 0)
                    {
                        // A missing animal count is shown as 0.
                        sbDescription.Append("- ").Append(nombre.TypePorc.Libelle).Append(" : ").Append(nombre.NombreAnimaux.GetValueOrDefault());
                    }
                    if (i != etape.Nombres.Count - 1)
                    {
                        sbDescription.AppendLine();
                    }
                }
            }
            else if (lotsRegroupes.Count > 0)
            {
                for (int i = 0; i < lotsRegroupes.Count; i++)
                {
                    var lot = lotsRegroupes[i];
                    if (lot.IDTypePorc > 0)
                    {
                        // A missing breeder total is shown as 0.
                        sbDescription.Append("- ").Append(lot.LibelleTypePorc).Append(" : ").Append(lot.TotalEleveur.GetValueOrDefault());
                    }
                    if (i != lotsRegroupes.Count - 1)
                    {
                        sbDescription.AppendLine();
                    }
                }
            }
            else
            {
                sbDescription.Append(Resources.AucunAnimal);
            }

            Description = sbDescription.ToString();
            Avertissement = avertissement;
            // The link is kept only for loading steps.
            Lien = (etape.Type == TypeEtape.Chargement) ? lien : null;
        }
        /// <summary>
        /// Header row constructor: AfficherAvertissementCommand stays null and EstEnAttenteEnvoi
        /// stays false.
        /// </summary>
        public DetailTournee(string textePrincipal, string description, int? idEtape = null, string operateurTransport = null)
        {
            this.IDEtape = idEtape;
            this.TextePrincipal = textePrincipal;
            this.EstEntete = true;
            if (!string.IsNullOrEmpty(operateurTransport))
            {
                this.OperateurTransport = operateurTransport;
                this.AOperateurTransport = true;
            }
            this.Description = description;
        }
    }
}
