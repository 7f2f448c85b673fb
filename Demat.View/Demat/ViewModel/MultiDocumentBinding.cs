/*
 * Builds the data ChargementPage shows for a selected load: its document rows, a step history as
 * an array, and an IsEmpty flag telling whether any sub-documents exist. Unlike
 * ChargementPageBinding, it tolerates a missing or empty sub-document array and keeps Reloads in
 * their original order.
 */
using Demat.Business;
using Demat.Business.Model;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Demat.ViewModel
{
    public class MultiDocumentBinding
    {
        public ObservableCollection<DocChargement> Documents { get; set; }

        public string[] History { get; set; }

        /// <summary>
        /// Set only inside the Commande or BondeCharge branches, so when the report has neither it
        /// stays false while Documents stays null.
        /// </summary>
        public bool IsEmpty { get; set; }

        public MultiDocumentBinding(ChargementReport chargement)
        {
            Chargement = chargement;

            if (chargement.Commande != null)
            {
                if (chargement.Commande.DocumentPrincipal.Documents != null && chargement.Commande.DocumentPrincipal.Documents.Length > 0)
                {
                    Documents = new ObservableCollection<DocChargement>(chargement.Commande.DocumentPrincipal.Documents.Select(v => new DocChargement(v.Libelle, "documentblue_128.png", v.Id))
                        .Concat(new[] { new DocChargement(chargement.Commande.Libelle, "documentblue_128.png", chargement.CommandeID), new DocChargement(chargement.Commande.DocumentPrincipal.Libelle, "documentblue_128.png", chargement.Commande.DocumentPrincipal.Id), new DocChargement("Signature", "signature_white.png", "signature") }));
                    this.IsEmpty = false;
                }
                else
                {
                    // With no sub-documents no rows are built at all, not even the Commande,
                    // main-document and Signature rows, so Documents stays null.
                    this.IsEmpty = true;
                }
            }
            else if (chargement.BondeCharge != null)
            {
                if (chargement.BondeCharge.DocumentPrincipal.Documents != null && chargement.BondeCharge.DocumentPrincipal.Documents.Length > 0)
                {
                    Documents = new ObservableCollection<DocChargement>(chargement.BondeCharge.DocumentPrincipal.Documents.Select(v => new DocChargement(v.Libelle, "documentblue_128.png", v.Id))
                        .Concat(new[] { new DocChargement("Bon de charge", "documentblue_128.png", chargement.BondeCharge.Id), new DocChargement(chargement.BondeCharge.DocumentPrincipal.Libelle, "documentblue_128.png", chargement.BondeCharge.DocumentPrincipal.Id), new DocChargement("Signature", "signature_white.png", "signature") }));
                    this.IsEmpty = false;
                }
                else
                {
                    this.IsEmpty = true;
                }
            }

            // Reloads must be non-null; an index outside History, or one with a null entry,
            // becomes "Etape n". For example, Reloads {3} with a two-item History gives Lieu, then
            // "Etape 3".
            History = new[] { chargement.Lieu }.Concat(chargement.Reloads.Select(v => chargement.History != null && v < chargement.History.Length && chargement.History[v] != null ? UtilityBinding.StringLength(chargement.History[v], 50) : "Etape " + v)).ToArray();
        }

        public ChargementReport Chargement
        {
            get;
            set;
        }
    }
}
