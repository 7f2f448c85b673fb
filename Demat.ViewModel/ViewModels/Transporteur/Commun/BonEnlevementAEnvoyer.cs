/*
 * Wraps an IBonEnlevement together with an Envoye flag; the flag starts false and both properties
 * stay settable after construction.
 */
namespace Demat.ViewModel.ViewModels.Transporteur.Commun
{
    using Demat.Business.BusinessObject.Interface;

    public class BonEnlevementAEnvoyer
    {
        public BonEnlevementAEnvoyer(IBonEnlevement bonEnlevement)
        {
            BonEnlevement = bonEnlevement;
        }

        public IBonEnlevement BonEnlevement { get; set; }

        public bool Envoye { get; set; }
        
    }
}
