/*
 * Copies producer-group data from the web service onto the local group at the same index. This
 * covers identity, address fields and the two driver-related flags.
 */
using System.Collections.Generic;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.WebService.Object;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Convertisseur (entre les objets retournés par le web service et les BO).
    /// </summary>
    internal class RemoteGroupementConverter : IRemoteObjectConverter<RemoteGroupement, IGroupement>
    {
        public void UpdateLocalObjects(IList<IGroupement> localObjects, IList<RemoteGroupement> remoteObjects)
        {
            for (int i = 0; i < remoteObjects.Count; i++)
            {
                // localObjects must hold at least as many entries as remoteObjects. Null slots are
                // skipped.
                IGroupement localObject = localObjects[i];

                if (localObject != null)
                {
                    RemoteGroupement remoteObject = remoteObjects[i];
                    localObject.IDBdPorc = remoteObject.ID;
                    localObject.Nom = remoteObject.Nom;
                    localObject.Adresse = remoteObject.Adresse;
                    localObject.CodePostal = remoteObject.CodePostal;
                    // Commune is the only field trimmed of leading and trailing whitespace, so the
                    // remote Commune must not be null here.
                    localObject.Commune = remoteObject.Commune.Trim();
                    localObject.InterdictionChauffeur = remoteObject.InterdicationChauffeur;
                    localObject.SaisieDchChauffeur = remoteObject.SaisieDchChauffeur;
                }
            }
        }
    }
}
