/*
 * Builds, once in its constructor, the lists a load page binds to from one ChargementReport:
 * document rows from Commande or else BondeCharge, activity tabs from the tab codes, and a step
 * history that starts with Lieu. Later changes to the report are not reflected.
 */
using Demat.Business;
using Demat.Business.Model;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Demat.ViewModel
{
    public class ChargementPageBinding : BindableObject
    {
        public ObservableCollection<DocChargement> Documents { get; set; }
		public ObservableCollection<ActiviteCodeViewModel> Onglets { get; set; }
		public ObservableCollection<string> History { get; set; }

		public ChargementPageBinding(ChargementReport chargement)
        {
            Chargement = chargement;

			// Commande wins when both are set, and with neither, Documents stays null.
			// DocumentPrincipal.Documents must be non-null here, since Select on null throws.
			if (chargement.Commande != null)
			{
				// The rows come in this order: each sub-document, then the Commande itself, the
				// main document, and a Signature row whose id is the literal "signature".
				Documents = new ObservableCollection<DocChargement>(chargement.Commande.DocumentPrincipal.Documents.Select(v => new DocChargement(v.Libelle, "documentblue_128.png", v.Id))
					.Concat(new[] { new DocChargement(chargement.Commande.Libelle, "documentblue_128.png", chargement.CommandeID), new DocChargement(chargement.Commande.DocumentPrincipal.Libelle, "documentblue_128.png", chargement.Commande.DocumentPrincipal.Id), new DocChargement("Signature", "signature_white.png", "signature") }));
			}
            else if (chargement.BondeCharge != null)
            {
                Documents = new ObservableCollection<DocChargement>(chargement.BondeCharge.DocumentPrincipal.Documents.Select(v => new DocChargement(v.Libelle, "documentblue_128.png", v.Id))
                    .Concat(new[] { new DocChargement("Bon de charge", "documentblue_128.png", chargement.BondeCharge.Id), new DocChargement(chargement.BondeCharge.DocumentPrincipal.Libelle, "documentblue_128.png", chargement.BondeCharge.DocumentPrincipal.Id), new DocChargement("Signature", "signature_white.png", "signature") }));
            }

			Onglets = new ObservableCollection<ActiviteCodeViewModel>((chargement.Onglets ?? new string[0]).Select(v => ActiviteCodeBinding.GetActiviteCode(v)));

			// Reloads must be non-null and is sorted ascending; an index outside History, or one
			// pointing at null, becomes "Etape n". For Reloads {2, 0} with a one-item History, the
			// list is Lieu, then History[0] via StringLength, then "Etape 2".
			History = new ObservableCollection<string>(new[] { chargement.Lieu }.Concat(chargement.Reloads.OrderBy(v=>v).Select(v => chargement.History != null && v < chargement.History.Length && chargement.History[v] != null ? UtilityBinding.StringLength(chargement.History[v], 50) : "Etape " + v)));
		}

        public ChargementReport Chargement
        {
            get;
            set;
        }
    }
}
