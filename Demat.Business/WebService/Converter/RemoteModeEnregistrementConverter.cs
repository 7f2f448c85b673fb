/*
 * Chooses how a removal slip is sent to the web service from its local state: creation, deletion,
 * or modification for every other state.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.WebService.Object;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Convertisseur Mode d'Enregistrement.
    /// </summary>
    internal class RemoteModeEnregistrementConverter
    {
        public RemoteModeEnregistrement ConvertToRemoteModeEnregistrement(EtatBonEnlevement etat)
        {
            if (etat == EtatBonEnlevement.EnCreation)
            {
                return RemoteModeEnregistrement.Creation;
            }
            else if (etat == EtatBonEnlevement.EnAttenteSuppression)
            {
                return RemoteModeEnregistrement.Suppression;
            }
            else
            {
                // Any state other than EnCreation and EnAttenteSuppression, such as
                // ValideAbattoir, is sent as a modification.
                return RemoteModeEnregistrement.Modification;
            }
        }
    }
}
