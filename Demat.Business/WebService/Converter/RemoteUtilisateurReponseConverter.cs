/*
 * Copies a user's answer value, comment and update date from each web service record onto the
 * local answer at the same index.
 */
using System.Collections.Generic;
using Demat.Business.BusinessObject.Interface.Audit;
using Demat.Business.WebService.Object.Audit;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Convertisseur (entre les objets retournés par le web service et les BO).
    /// </summary>
    internal class RemoteUtilisateurReponseConverter : IRemoteObjectConverter<RemoteUtilisateurReponse, IUtilisateurReponse>
    {
        public void UpdateLocalObjects(IList<IUtilisateurReponse> localObjects, IList<RemoteUtilisateurReponse> remoteObjects)
        {
            for (int i = 0; i < remoteObjects.Count; i++)
            {
                // localObjects must hold at least as many entries as remoteObjects. A null local
                // entry is skipped and its remote record is ignored.
                IUtilisateurReponse localObject = localObjects[i];

                if (localObject != null)
                {
                    RemoteUtilisateurReponse remoteObject = remoteObjects[i];
                    localObject.Valeur = remoteObject.Valeur;
                    localObject.Commentaire = remoteObject.Commentaire;
                    localObject.DateMaj = remoteObject.DateMaj;
                }
            }
        }
    }
}
