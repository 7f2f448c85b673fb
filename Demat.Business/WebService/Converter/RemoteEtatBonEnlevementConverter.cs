/*
 * Derives the state of a removal slip from which of its three signatures are present. A signature
 * counts as present when its string is neither null nor empty.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.WebService.Object;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Convertisseur Etat Bon Enlevement.
    /// </summary>
    internal class RemoteEtatBonEnlevementConverter
    {
        public EtatBonEnlevement ConvertToEtatBonEnlevement(RemoteBonEnlevement remoteBonEnlevement)
        {
            bool signatureEleveur = !string.IsNullOrEmpty(remoteBonEnlevement.SignatureEleveur);
            bool signatureChauffeur = !string.IsNullOrEmpty(remoteBonEnlevement.SignatureChauffeur);
            bool signatureAbattoir = !string.IsNullOrEmpty(remoteBonEnlevement.SignatureAbattoir);

            // The checks run from most to least complete. All three signatures give
            // ValideAbattoir; breeder and driver give SaisieEleveurEtChauffeur; no breeder but a
            // driver or slaughterhouse signature gives ICAACompleter.
            if (signatureEleveur & signatureChauffeur & signatureAbattoir)
            {
                return EtatBonEnlevement.ValideAbattoir;
            }
            else if (signatureEleveur & signatureChauffeur)
            {
                return EtatBonEnlevement.SaisieEleveurEtChauffeur;
            }
            else if (!signatureEleveur && (signatureChauffeur | signatureAbattoir))
            {
                return EtatBonEnlevement.ICAACompleter;
            }
            else if (signatureEleveur)
            {
                return EtatBonEnlevement.SaisiEleveur;
            }
            else if (!signatureEleveur && !signatureChauffeur && !signatureAbattoir)
            {
                return EtatBonEnlevement.Annonce;
            }
            else
            {
                throw new System.NotSupportedException();
            }
        }
    }
}
