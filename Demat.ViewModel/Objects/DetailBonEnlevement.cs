/*
 * Turns each IBonEnlevement into a selectable, display-ready row. CreateAsync resolves the loading
 * site code, a destination label, an optional grouping name, a text summary of lots per pig type
 * and a formatted date, querying BusinessServices along the way. CreerListeAsync runs CreateAsync
 * for each input in turn. The detailBonHistorique flag reduces the lot summary to type labels and
 * hides the date. Only EstSelectionne raises PropertyChanged; every other property is set once,
 * inside CreateAsync.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.BusinessService;
using Demat.ViewModel.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Demat.ViewModel.Objects
{
    public class DetailBonEnlevement : IElementSelectionnable, System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private bool _estSelectionne;

        public int ID { get; private set; }
        public string IDMSiteChargement { get; private set; }
        public string Destination { get; private set; }
        public string Groupement { get; private set; }
        public bool GroupementAffiche { get; private set; }
        public string Lots { get; private set; }
        public int NombreLot { get; private set; }
        public string Date { get; private set; }
        public bool DateAffichee { get; private set; }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, including when the new value
        /// equals the old one.
        /// </summary>
        public bool EstSelectionne
        {
            get { return _estSelectionne; }
            set 
            { 
                _estSelectionne = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("EstSelectionne"));
            }
        }

        public static async Task<DetailBonEnlevement> CreateAsync(IBonEnlevement bonEnlevement, ISiteChargement siteChargement, bool detailBonHistorique)
        {
            string idmSiteChargement = siteChargement.IDM;
            // The code defaults to the site passed in and fetches another site only when the order
            // holds a non-null site ID that differs from it.
            if (bonEnlevement.IDSiteChargement != siteChargement.ID && bonEnlevement.IDSiteChargement != null)
            {
                var site = await BusinessServices.SiteChargementService.GetByIDAsync(bonEnlevement.IDSiteChargement.Value);
                idmSiteChargement = site.IDM;
            }

            DetailBonEnlevement d = new DetailBonEnlevement()
            {
                ID = bonEnlevement.ID,
                IDMSiteChargement = idmSiteChargement
            };

            // Orders whose type is neither Abattoir nor Transfert leave Destination and Groupement
            // null and GroupementAffiche false.
            if (bonEnlevement.TypeBonEnlevement == TypeBonEnlevement.Abattoir)
            {
                IAbattoir abattoir = null;
                if (bonEnlevement.IDSiteDechargement != null)
                    abattoir = await BusinessServices.AbattoirService.GetByIDAsync(bonEnlevement.IDSiteDechargement.Value);

                // A null destination ID and a lookup that returns null both produce the
                // unknown-slaughterhouse text.
                if (abattoir == null)
                    d.Destination = Resources.AbattoirInconnu;
                else
                    d.Destination = abattoir.Nom;

                if (bonEnlevement.IDGroupement != null)
                {
                    var groupement = await BusinessServices.GroupementService.GetByIDAsync(bonEnlevement.IDGroupement.Value);
                    d.Groupement = groupement.Nom;
                }
                else
                {
                    // An order without a grouping ID is labelled with the independent-farm
                    // resource rather than left empty.
                    d.Groupement = Resources.ElevageIndependant;
                }
                d.GroupementAffiche = true;
            }
            else if (bonEnlevement.TypeBonEnlevement == TypeBonEnlevement.Transfert)
            {
                d.GroupementAffiche = false;
                if (!String.IsNullOrWhiteSpace(bonEnlevement.IDBdPorcSiteDechargement))
                {
                    // The destination reads as the site identifier, then " - ", then its
                    // registration name.
                    StringBuilder sb = new StringBuilder(bonEnlevement.IDBdPorcSiteDechargement).Append(" - ").Append(bonEnlevement.NomImmatriculationSiteDechargement);
                    d.Destination = sb.ToString();
                }
                else
                    d.Destination = Resources.SiteDechargementInconnu;
            }

            var typePorcLotsGroup = (await BusinessServices.LotService.FindWithTypePorcByBonEnlevementAsync(bonEnlevement.ID));

            StringBuilder chaineLot = new StringBuilder();
            int typePorcID = 0;
            int nombreLot = 0;
            // A new line starts whenever a lot's pig type ID differs from the previous lot's. A
            // type therefore appears once only if its lots arrive next to each other, and
            // NombreLot counts these runs, not lots. Example: types 1, 1, 2 with breeder counts 3,
            // 4, 5 give "Label1 : 3 + 4", a newline, "Label2 : 5", and NombreLot 2.
            foreach (var lot in typePorcLotsGroup)
            {
                if (typePorcID == 0 || typePorcID != lot.TypePorc.ID)
                {
                    if (typePorcID != 0)
                        chaineLot.Append(Environment.NewLine);

                    chaineLot.Append(lot.TypePorc.Libelle);
                    if (!detailBonHistorique)
                        chaineLot.Append(" : ");

                    typePorcID = lot.TypePorc.ID;
                    nombreLot++;
                }
                else
                    if (!detailBonHistorique)
                        chaineLot.Append(" + ");

                if (!detailBonHistorique)
                    chaineLot.Append(lot.NombreEleveur);
            }

            d.Lots = chaineLot.ToString();
            d.NombreLot = nombreLot;

            if (!detailBonHistorique)
            {
                // The planned pickup time is shown only for accepted or in-progress orders that
                // have one. Otherwise the creation date is shown. Both use the same format, which
                // contains a literal "à".
                if ((bonEnlevement.Etat == EtatBonEnlevement.Accepté || bonEnlevement.Etat == EtatBonEnlevement.EnCoursEnlev) && bonEnlevement.DateHeureEnlevement != null)
                    d.Date = String.Format(Resources.PrevueLe, bonEnlevement.DateHeureEnlevement.Value.ToString("dd/MM/yyyy à H:mm"));
                else
                    d.Date = String.Format(Resources.CreeLe, bonEnlevement.DateCreation.ToString("dd/MM/yyyy à H:mm"));
                d.DateAffichee = true;
            }
            else
            {
                // Date stays null in historical mode.
                d.DateAffichee = false;
            }

            return d;
        }

        public static async Task<IList<DetailBonEnlevement>> CreerListeAsync(IList<IBonEnlevement> bonsEnlevement, ISiteChargement siteChargement, bool detailBonHistorique)
        {
            IList<DetailBonEnlevement> toReturn = new List<DetailBonEnlevement>();
            foreach(var bonEnlevement in bonsEnlevement)
            {
                // Each creation is awaited before the next one starts, so the lookups run one
                // after another and the result keeps the input order.
                toReturn.Add(await DetailBonEnlevement.CreateAsync(bonEnlevement, siteChargement, detailBonHistorique));
            }
            return toReturn;
        }
    }
}
