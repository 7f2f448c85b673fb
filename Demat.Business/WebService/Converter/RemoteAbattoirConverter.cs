/*
 * Copies the ID, name and address fields of each RemoteAbattoir onto the IAbattoir at the same
 * index in the local list.
 */
using Demat.Business.BusinessObject.Interface;
using System;
using System.Collections.Generic;
using Demat.Business.WebService.Object;

namespace Demat.Business.WebService.Converter
{
    class RemoteAbattoirConverter : IRemoteObjectConverter<RemoteAbattoir, IAbattoir>
    {
        public void UpdateLocalObjects(System.Collections.Generic.IList<Demat.Business.BusinessObject.Interface.IAbattoir> localObjects, System.Collections.Generic.IList<Demat.Business.WebService.Object.RemoteAbattoir> remoteObjects)
        {
            // The loop is bounded by the remote count, so localObjects must hold at least that
            // many entries or the indexer throws; any extra local entries are left untouched.
            for (int i = 0; i < remoteObjects.Count; i++)
            {
                IAbattoir localObject = localObjects[i];
                // A null local slot is skipped along with its remote counterpart.
                if (localObject != null)
                {
                    RemoteAbattoir remoteObject = remoteObjects[i];
                    localObject.IDBdPorc = remoteObject.ID;
                    localObject.Nom = remoteObject.Nom;
                    localObject.Adresse = remoteObject.Adresse;
                    localObject.CodePostal = remoteObject.CodePostal;
                    localObject.Commune = remoteObject.Commune;
                }
            }
        }
    }
}
