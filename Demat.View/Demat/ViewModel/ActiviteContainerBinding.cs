/*
 * Turns a string of activity letters into an observable list of ActiviteCodeViewModel entries, one
 * per recognised character and in the string's order, for ChargementPage's task list. It mirrors
 * ActiviteCodeBinding but works on single characters and uses its own video links. It handles '*'
 * where that class has Z and Y, and it silently skips any other character.
 */
using Demat.Business;
using Demat.Business.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Demat.ViewModel
{
    public class ActiviteContainerBinding
    {
        /// <summary>
        /// Parsing the string
        /// </summary>
        /// <param name="strOnglets">The string</param>
        public ActiviteContainerBinding(string strOnglets)
        {
            // The collection is created before the empty check, so List is never null after
            // construction, and a null or empty input gives an empty list.
            List = new ObservableCollection<ActiviteCodeViewModel>();

            if (string.IsNullOrEmpty(strOnglets))
                return;

            // Each character is handled on its own, so duplicates produce duplicate entries and
            // case matters ('c' is ignored). For example, "CPD" gives three entries in that order,
            // while "CxC" gives two Chargement entries.
            foreach (char camion in strOnglets)
            {
                switch (camion)
                {
                    // S comes first in the switch, but its place in the output depends only on
                    // where it appears in the input.
                    case 'S':
                        List.Add(new ActiviteCodeViewModel(
                            LocalResources.ActiviteRepartirDestinataire,
                            "",
                            LocalResources.RepartirDestinataireCD,
                            "http://youtu.be/AbyUavEHB6c"));
                        break;
                    case 'C':
                        List.Add(new ActiviteCodeViewModel(
                            LocalResources.ActiviteChargement,
                            LocalResources.SignatureEnl,
                            LocalResources.ChargementCD,
                            "http://youtu.be/lXVH8ZXEAtk"));
                        break;
                    case 'P':
                        List.Add(new ActiviteCodeViewModel(
                            LocalResources.ActivitePause,
                            "",
                            LocalResources.PauseCD,
                            "https://youtu.be/ZQl9S05o4vc"));
                        break;
                    case 'M':
                        List.Add(new ActiviteCodeViewModel(
                            LocalResources.ActiviteMiseaDispo,
                            LocalResources.SignatureOra,
                            LocalResources.MisealDispoCD,
                            "http://youtu.be/9URl4IZgJnc"));
                        break;
                    case 'D':
                        List.Add(new ActiviteCodeViewModel(
                            LocalResources.ActiviteDechargement,
                            LocalResources.SignatureDel,
                            LocalResources.DechargementCD,
                            "http://youtu.be/H9kyaUKRppk"));
                        break;
                    // The '*' entry carries only the activity resource; its other three values are
                    // empty strings.
                    case '*':
                        List.Add(new ActiviteCodeViewModel(
                            LocalResources.ActiviteCaressJig,"","",""));
                        break;
                    case 'A':
                        List.Add(new ActiviteCodeViewModel(
                            LocalResources.ActiviteAttendreConfirmation,
                            "",
                            LocalResources.AttConfirmationCD,
                            ""));
                        break;
                    case 'R':
                        List.Add(new ActiviteCodeViewModel(
                            LocalResources.ActiviteAttendreReassignment,
                            "",
                            LocalResources.AttReassignmentCD,
                            ""));
                        break;
                    case 'W':
                        List.Add(new ActiviteCodeViewModel(
                            LocalResources.ActiviteCritereArret,
                            "",
                            LocalResources.CritereArretCD,
                            "https://youtu.be/ZQl9S05o4vc"));
                        break;
                    case 'Q':
                        List.Add(new ActiviteCodeViewModel(
                            LocalResources.ActiviteCriteresArretLiberes,
                            "",
                            LocalResources.CriteresArretLiberesCD,
                            ""));
                        break;
                }
            }
        }

        /// <summary>
        /// A bound view follows changes inside the collection but not a replacement of it, since
        /// this class raises no property change.
        /// </summary>
        public ObservableCollection<ActiviteCodeViewModel> List { get; set; }
    }
}
