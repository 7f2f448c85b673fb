/*
 * Updates local lots from the web service records at the same index. It copies the count and
 * tattoo, and parses the weight, which arrives as text.
 */
using System.Collections.Generic;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.WebService.Object;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Convertisseur (entre les objets retournés par le web service et les BO).
    /// </summary>
    internal class RemoteLotConverter : IRemoteObjectConverter<RemoteLot, ILot>
    {
        public void UpdateLocalObjects(IList<ILot> localObjects, IList<RemoteLot> remoteObjects)
        {
            for (int i = 0; i < remoteObjects.Count; i++)
            {
                ILot localObject = localObjects[i];

                if (localObject != null)
                {
                    RemoteLot remoteObject = remoteObjects[i];
                    localObject.NombreEleveur = remoteObject.NombreEleveur;
                    localObject.Tatouage = remoteObject.Tatouage;

                    int poids;
                    // A weight that does not parse as an integer leaves the previous value in
                    // place. For example, "350" sets 350, while "" or "35,5" changes nothing.
                    if (int.TryParse(remoteObject.Poids, out poids))
                    {
                        localObject.Poids = poids;
                    }
                }
            }
        }
    }
}
