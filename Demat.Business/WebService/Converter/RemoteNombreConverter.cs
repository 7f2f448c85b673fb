/*
 * Copies the three animal counts of each RemoteNombre onto the INombre at the same index and tags
 * each filled one as a Chauffeur count.
 */
using Demat.Business.BusinessObject.Interface;
using System;
using System.Collections.Generic;
using Demat.Business.WebService.Object;
using Demat.Business.BusinessService.Interface;

namespace Demat.Business.WebService.Converter
{
    class RemoteNombreConverter : IRemoteObjectConverter<RemoteNombre, INombre>
    {
        public void UpdateLocalObjects(IList<INombre> localObjects, IList<RemoteNombre> remoteObjects)
        {
            // localObjects must be at least as long as remoteObjects; null entries are skipped.
            for (int i = 0; i < remoteObjects.Count; i++)
            {
                INombre localObject = localObjects[i];
                if (localObject != null)
                {
                    RemoteNombre remoteObject = remoteObjects[i];
                    // A fixed Chauffeur type keeps these counts apart from the Etape counts
                    // written by RemoteNombreEtapeConverter.
                    localObject.Type = TypeNombre.Chauffeur;
                    localObject.NombreAnimaux = remoteObject.NombreAnimaux;
                    localObject.NombreMorts = remoteObject.NombreMorts;
                    localObject.NombreAnnonces = remoteObject.NombreAnnonces;
                }
            }
        }
    }
}
