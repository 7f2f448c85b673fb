/*
 * Updates existing local collection centres from the web service records, pairing them by index.
 * It copies identity, civility, name and place fields, and builds a single address string from the
 * two remote address lines.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.WebService.Object;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Convertisseur (entre les objets retournés par le web service et les BO).
    /// </summary>
    internal class RemoteCentreRassemblementConverter : IRemoteObjectConverter<RemoteCentreRassemblement, ICentreRassemblement>
    {
        public void UpdateLocalObjects(IList<ICentreRassemblement> localObjects, IList<RemoteCentreRassemblement> remoteObjects)
        {
            for (int i = 0; i < remoteObjects.Count; i++)
            {
                // Pairing is by position, so localObjects needs at least as many entries as
                // remoteObjects. Null slots are left untouched.
                ICentreRassemblement localObject = localObjects[i];

                if (localObject != null)
                {
                    RemoteCentreRassemblement remoteObject = remoteObjects[i];
                    localObject.IDBdPorc = remoteObject.ID;
                    localObject.Civilite = remoteObject.Civilite;
                    localObject.Nom = remoteObject.Nom;

                    StringBuilder adresse = new StringBuilder();
                    // A line that is blank, "ND" or "-" is treated as missing and left out of the
                    // address.
                    if (!String.IsNullOrWhiteSpace(remoteObject.AdresseLigne1) &&
                        remoteObject.AdresseLigne1 != "ND" && remoteObject.AdresseLigne1 != "-")
                    {
                        adresse.Append(remoteObject.AdresseLigne1);
                    }
                    if (!String.IsNullOrWhiteSpace(remoteObject.AdresseLigne2) &&
                        remoteObject.AdresseLigne2 != "ND" && remoteObject.AdresseLigne2 != "-")
                    {
                        adresse.Append(Environment.NewLine).Append(remoteObject.AdresseLigne2);
                    }
                    localObject.Adresse = adresse.ToString();

                    localObject.CodePostal = remoteObject.CodePostal;
                    localObject.Commune = remoteObject.Commune;
                }
            }
        }
    }
}
