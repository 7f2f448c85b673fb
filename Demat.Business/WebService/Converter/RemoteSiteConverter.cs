/*
 * Replaces the whole local site list with new sites built from the web service data, in the same
 * order as the remote list. Each site gets identity, name, place and health fields and an address
 * joined from two lines. When the remote site has linked sites, their sender and receiver codes
 * are flattened into strings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Demat.Business.BusinessObject.Interface;
using static Demat.Business.BusinessService.BusinessServices;
using Demat.Business.WebService.Object;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Convertisseur (entre les objets retournés par le web service et les BO).
    /// </summary>
    internal class RemoteSiteConverter : IRemoteObjectConverter<RemoteSite, ISite>
    {
        public void UpdateLocalObjects(IList<ISite> localObjects, IList<RemoteSite> remoteObjects)
        {
            // The list is emptied first, so it ends with exactly one entry per remote site and
            // every object previously in it is dropped. The index-based converters, by contrast,
            // update entries in place.
            localObjects.Clear();

            foreach (RemoteSite remoteObject in remoteObjects)
            {
                ISite newSite = SiteService.CreateSite();
                newSite.IDM = remoteObject.IDM;
                newSite.CodePays = remoteObject.CodePays;
                newSite.Civilite = remoteObject.Civilite;
                newSite.Nom = remoteObject.Nom;

                StringBuilder adresse = new StringBuilder();
                if (!String.IsNullOrWhiteSpace(remoteObject.Adresse1))
                {
                    adresse.Append(remoteObject.Adresse1);
                }
                if (!String.IsNullOrWhiteSpace(remoteObject.Adresse2))
                {
                    // The second line is always preceded by a line break, so a blank first line
                    // gives an address that starts with a newline.
                    adresse.Append(Environment.NewLine).Append(remoteObject.Adresse2);
                }
                newSite.Adresse = adresse.ToString();

                newSite.CodePostal = remoteObject.CodePostal;
                newSite.Commune = remoteObject.Commune;
                newSite.EstIndemneTrichine = remoteObject.EstIndemneTrichine;
                newSite.PleinAir = remoteObject.PleinAir;

                // Sites liés
                if (remoteObject.SitesLies != null)
                {
                    // Each linked code is upper-cased and followed by a semicolon: ["a1", "b2"]
                    // gives "A1;B2;" and an empty list gives an empty string. Both lists must be
                    // non-null whenever SitesLies is set.
                    StringBuilder tmp = new StringBuilder();

                    foreach (string s in remoteObject.SitesLies.SitesEmetteurs)
                    {
                        tmp.Append(s.ToUpper()).Append(";");
                    }
                    newSite.IDMSitesEmetteursLies = tmp.ToString();

                    tmp = new StringBuilder();
                    foreach (string s in remoteObject.SitesLies.SitesRecepteurs)
                    {
                        tmp.Append(s.ToUpper()).Append(";");
                    }
                    newSite.IDMSitesRecepteursLies = tmp.ToString();
                }

                localObjects.Add(newSite);
            }
        }
    }
}
