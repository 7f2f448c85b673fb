/*
 * Maps a one-letter activity code to a new ActiviteCodeViewModel built from four values: an
 * activity resource, a second resource or an empty string, a resource whose name ends in CD, and a
 * video link or an empty string. Any unlisted code, including null, falls to default and yields
 * null.
 */
using Demat.Business;
using Demat.Business.Model;
using Xamarin.Forms;

namespace Demat.ViewModel
{
    public class ActiviteCodeBinding
    {
        public static ActiviteCodeViewModel GetActiviteCode(string code)
        {
            // ChargementPageBinding calls this once per tab code, so an unknown code puts a null
            // entry into its Onglets collection.
            switch (code)
            {
                case "C":
                    return new ActiviteCodeViewModel(LocalResources.ActiviteChargement, LocalResources.SignatureEnl, LocalResources.ChargementCD, "http://youtu.be/6xrVZorjUc0");
                case "D":
                    return new ActiviteCodeViewModel(LocalResources.ActiviteDechargement, LocalResources.SignatureDel, LocalResources.DechargementCD, "http://youtu.be/nNMwrqukkRM");
                case "M":
                    return new ActiviteCodeViewModel(LocalResources.ActiviteMiseaDispo, LocalResources.SignatureOra, LocalResources.MisealDispoCD, "http://youtu.be/xx_XZcPEuq8");
                case "A":
                    return new ActiviteCodeViewModel(LocalResources.ActiviteAttendreConfirmation, "", LocalResources.AttConfirmationCD, "");
                case "R":
                    return new ActiviteCodeViewModel(LocalResources.ActiviteAttendreReassignment, "", LocalResources.AttReassignmentCD, "");
                case "P":
                    // P and W share the same video link, and the links here differ from the ones
                    // ActiviteContainerBinding gives the same letters.
                    return new ActiviteCodeViewModel(LocalResources.ActivitePause, "", LocalResources.PauseCD, "http://youtu.be/Z-2KAjpmDKA");
                case "W":
                    return new ActiviteCodeViewModel(LocalResources.ActiviteCritereArret, "", LocalResources.CritereArretCD, "http://youtu.be/Z-2KAjpmDKA");
                case "Z":
                    return new ActiviteCodeViewModel(LocalResources.ActiviteCaressJig, "", LocalResources.CaressJigCD, "");
                case "Y":
                    // Y is the only case whose second value is a literal rather than a resource
                    // and whose third value is empty.
                    return new ActiviteCodeViewModel(LocalResources.ActiviteCaressJir, "Caress Jir", "", "");
                case "Q":
                    return new ActiviteCodeViewModel(LocalResources.ActiviteCriteresArretLiberes, "", LocalResources.CriteresArretLiberesCD, "");
                case "S":
                    return new ActiviteCodeViewModel(LocalResources.ActiviteRepartirDestinataire, "", LocalResources.RepartirDestinataireCD, "http://youtu.be/AbyUavEHB6c");
                default:
                    return null;
            }
        }
    }
}
