/*
 * Fills local site quality-scheme entries from the web service. Each remote scheme is flattened
 * into one local entry per descriptor, or a single entry when it has no descriptors. The local
 * list is walked with one running index shared across all schemes.
 */
using System.Collections.Generic;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.WebService.Object;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Convertisseur (entre les objets retournés par le web service et les BO).
    /// </summary>
    internal class RemoteSiteDemarcheQualiteConverter : IRemoteObjectConverter<RemoteDemarcheQualite, ISiteDemarcheQualite>
    {
        public void UpdateLocalObjects(IList<ISiteDemarcheQualite> localObjects, IList<RemoteDemarcheQualite> remoteObjects)
        {
            const string Separator = "/";

            int i = 0;
            foreach (RemoteDemarcheQualite remoteObject in remoteObjects)
            {
                ISiteDemarcheQualite newSiteDemarcheQualite;
                if (remoteObject.Descripteurs.Count > 0)
                {
                    foreach (RemoteDemarcheQualiteDescripteur descripteur in remoteObject.Descripteurs)
                    {
                        // Every descriptor takes the next local slot, whether that slot is null or
                        // not. For example, scheme A with descriptors X and Y, followed by scheme
                        // B with none, uses three slots coded "A/X", "A/Y" and "B". Each label
                        // joins the scheme name and descriptor name with " / ". localObjects must
                        // be at least that long.
                        newSiteDemarcheQualite = localObjects[i++];

                        if (newSiteDemarcheQualite != null)
                        {
                            newSiteDemarcheQualite.Code = remoteObject.Code + Separator + descripteur.Code;
                            newSiteDemarcheQualite.Libelle = remoteObject.Nom + " / " + descripteur.Nom;
                        }
                    }
                }
                else
                {
                    newSiteDemarcheQualite = localObjects[i++];

                    if (newSiteDemarcheQualite != null)
                    {
                        newSiteDemarcheQualite.Code = remoteObject.Code;
                        newSiteDemarcheQualite.Libelle = remoteObject.Nom;
                    }
                }
            }
        }
    }
}
