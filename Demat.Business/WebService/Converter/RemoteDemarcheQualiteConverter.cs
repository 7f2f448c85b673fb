/*
 * Sets or clears the photo of each local quality-scheme entry of a removal slip. It builds a key
 * from the scheme code at the same index and looks that key up in a dictionary of extra values
 * sent with the slip.
 */
using System.Collections.Generic;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.WebService.Object;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Convertisseur (entre les objets retournés par le web service et les BO).
    /// </summary>
    internal class RemoteDemarcheQualiteConverter
    {

        public void UpdateLocalObjects(IList<IBonEnlevementDemarcheQualite> localObjects,
                IList<string> remoteObjects, Dictionary<string, object> complements)
        {
            for (int i = 0; i < remoteObjects.Count; i++)
            {
                IBonEnlevementDemarcheQualite localDemarcheQualite = localObjects[i];

                if (localDemarcheQualite != null)
                {
                    string localSiteDemarcheQualite = remoteObjects[i];
                    object value;

                    // A photo is kept only when complements is not null, holds the key built from
                    // this code, and maps that key to a byte array. Every other case stores null,
                    // so a photo set earlier is always replaced.
                    if (complements != null && complements.TryGetValue(RemoteBonEnlevementBase.GetBalisePhotoDemarcheQualite(localSiteDemarcheQualite), out value))
                    {
                        if (value is byte[])
                        {
                            localDemarcheQualite.Photo = (byte[])value;
                        }
                        else
                        {
                            localDemarcheQualite.Photo = null;
                        }
                    }
                    else
                    {
                        localDemarcheQualite.Photo = null;
                    }
                }
            }
        }
    }
}
