/*
 * Fills IEtape objects from the RemoteEtape at the same index. RemoteTourneeConverter uses it
 * after building each tour's stage list. Every filled stage gets the state EnCours and the type
 * Chargement, whatever the remote data holds.
 */
using System;
using System.Collections.Generic;
using Demat.Business.WebService.Object;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.Business.BusinessService.Interface;
using Demat.Business.BusinessService.Implementation;

namespace Demat.Business.WebService.Converter
{
    class RemoteEtapeConverter : IRemoteObjectConverter<RemoteEtape, IEtape>
    {
        public void UpdateLocalObjects(System.Collections.Generic.IList<Demat.Business.BusinessObject.Interface.IEtape> localObjects, System.Collections.Generic.IList<Demat.Business.WebService.Object.RemoteEtape> remoteObjects)
        {
            // The lists are paired by position, so localObjects needs at least remoteObjects.Count
            // entries; null local entries are skipped.
            for (int i = 0; i < remoteObjects.Count; i++)
            {
                IEtape localObject = localObjects[i];
                if (localObject != null)
                {
                    RemoteEtape remoteObject = remoteObjects[i];
                    localObject.Ordre = remoteObject.Ordre;
                    // State and type come from constants, not from remoteObject, so any earlier
                    // local value is overwritten.
                    localObject.Etat = EtatEtape.EnCours;
                    localObject.Type = TypeEtape.Chargement;
                    // The single remote DateHeure sets both the planned and the actual stage time.
                    localObject.DateHeurePrevu = remoteObject.DateHeure;
                    localObject.DateHeureEtape = remoteObject.DateHeure;
                    localObject.IDBdPorcSite = remoteObject.IDMSite;
                    localObject.CodePaysSite = remoteObject.CodePaysSite;
                }
            }
        }
    }
}
