/*
 * Copies truck data received from the web service onto existing local trucks matched by position.
 * Each updated truck gets the remote registration and is marked as not added by hand.
 */
using System.Collections.Generic;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.WebService.Object;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Convertisseur (entre les objets retournés par le web service et les BO).
    /// </summary>
    internal class RemoteCamionConverter : IRemoteObjectConverter<RemoteCamion, ICamion>
    {
        public void UpdateLocalObjects(IList<ICamion> localObjects, IList<RemoteCamion> remoteObjects)
        {
            for (int i = 0; i < remoteObjects.Count; i++)
            {
                // The local list is read at the same index as the remote one, so it must hold at
                // least as many entries. A null slot is skipped.
                ICamion localObject = localObjects[i];

                if (localObject != null)
                {
                    RemoteCamion remoteObject = remoteObjects[i];
                    localObject.Immatriculation = remoteObject.Immatriculation;
                    localObject.EstAjouteManuellement = false;
                }
            }
        }
    }
}
