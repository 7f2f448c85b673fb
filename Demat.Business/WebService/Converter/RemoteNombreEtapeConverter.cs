/*
 * Copies NombreAnimaux from each RemoteNombreEtape onto the INombre at the same index and marks it
 * as an Etape count; NombreMorts and NombreAnnonces keep their current values.
 */
using System;
using System.Collections.Generic;
using Demat.Business.WebService.Object;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService.Interface;
using Demat.Business.BusinessService;

namespace Demat.Business.WebService.Converter
{
    class RemoteNombreEtapeConverter : IRemoteObjectConverter<RemoteNombreEtape, INombre>
    {
        public void UpdateLocalObjects(IList<INombre> localObjects, IList<RemoteNombreEtape> remoteObjects)
        {
            // localObjects must be at least as long as remoteObjects; null entries are skipped.
            for (int i = 0; i < remoteObjects.Count; i++)
            {
                INombre localObject = localObjects[i];
                if (localObject != null)
                {
                    RemoteNombreEtape remoteObject = remoteObjects[i];
                    localObject.Type = TypeNombre.Etape;
                    localObject.NombreAnimaux = remoteObject.NombreAnimaux;
                }
            }
        }
    }
}
