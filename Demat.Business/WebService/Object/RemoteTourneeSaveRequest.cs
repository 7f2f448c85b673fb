/*
 * Builds the xmlEntree document that saves a round. ConvertToXmlAsync loads the round's stops and
 * their pick-up notes through the business services, turns each distinct loading site and time
 * into a step, and collects the creator, creation date and credentials. It then hands everything
 * to WriteToXml in a TransientRemoteTourneeSaveRequest. That method writes the XML by hand from
 * the inherited and local element-name constants rather than through the data contract serializer,
 * with steps first and plain properties after them.
 */
using Demat.Business.BusinessObject.Interface;
using static Demat.Business.BusinessService.BusinessServices;
using Valderel.Core.BusinessObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Demat.Business.Helpers;

namespace Demat.Business.WebService.Object
{
    /// <summary>
    /// Tournee a enregistrer.
    /// </summary>
    internal struct TransientRemoteTourneeSaveRequest
    {
        /// <summary>
        /// Maps an element name to text that is already formatted; each pair becomes one child
        /// element of the root.
        /// </summary>
        public IDictionary<string, string> Proprietes { get; set; }
        public IList<IEtape> Etapes { get; set; }
    }

    /// <summary>
    /// Object de sauvegarde de la tournées.
    /// </summary>
    [DataContract(Name = "xmlEntree", Namespace = "")]
    internal class RemoteTourneeSaveRequest : RemoteTournee
    {
        #region Constantes

        public const string UtilisateurXmlName = "user";
        public const string PasswordXmlName = "password";

        #endregion

        #region Properties

        [DataMember(Name = UtilisateurXmlName)]
        public string Utilisateur { get; set; }

        [DataMember(Name = PasswordXmlName)]
        public string Password { get; set; }

        #endregion

        #region Methodes privées
        /// <summary>
        /// Returns null for a null round. Otherwise it awaits the service calls one after another
        /// and returns the XML text, whose steps may be fewer than the stored stops when notes
        /// share a site and time.
        /// </summary>
        public static async Task<string> ConvertToXmlAsync(ITournee tournee, string utilisateur, string password)
        {
            if (tournee == null)
            {
                return null;
            }

            TransientRemoteTourneeSaveRequest transientRemoteTournee = default(TransientRemoteTourneeSaveRequest);

            IDictionary<string, string> proprietes = new Dictionary<string, string>();
            transientRemoteTournee.Etapes = new List<IEtape>();

            // Ajout des étapes de la tournée
            IList<IEtape> etapes = await EtapeService.FindByTourneeAsync(tournee.ID);
            // Numbered across the whole round, so the sort in WriteToXml keeps the stored stop order.
            int ordre = 0;
            foreach (IEtape etape in etapes.OrderBy(e => e.Ordre))
            {
                await BonEnlevementService.FindByEtapeAsync(etape);

                // Ajout d'une étape pour chaque site de chargement des BE
                IList<IBonEnlevement> bonsEnlevement = await BonEnlevementService.FindByEtapeAsync(etape);
                foreach (IBonEnlevement bonEnlevement in bonsEnlevement)
                {
                    // A step is added only for a new combination of country code, site ID and
                    // creation time. Example: two notes from site A at 08:00 on stop 1 and one
                    // from site B at 09:00 on stop 2 give two steps, with Ordre 0 and 1.
                    if (transientRemoteTournee.Etapes.FirstOrDefault(e => e.CodePaysSite == bonEnlevement.CodePaysSiteChargement
                        && e.IDBdPorcSite == bonEnlevement.IDBdPorcSiteChargement
                        && e.DateHeureEtape == bonEnlevement.DateCreation) == null)
                    {
                        IEtape nouvelleEtape = EtapeService.CreateObject();
                        nouvelleEtape.CodePaysSite = bonEnlevement.CodePaysSiteChargement;
                        nouvelleEtape.IDBdPorcSite = bonEnlevement.IDBdPorcSiteChargement;
                        nouvelleEtape.DateHeureEtape = bonEnlevement.DateCreation;
                        nouvelleEtape.Ordre = ordre++;
                        transientRemoteTournee.Etapes.Add(nouvelleEtape);
                    }
                }
            }
            // Dictionary.Add throws on a duplicate key, but these four names are distinct
            // constants, so each is added once. CreeLe is stored in its XML text form.
            proprietes.Add(RemoteTournee.CreeParXmlName, tournee.CreePar);
            proprietes.Add(RemoteTournee.CreeLeXmlName, XmlSerializerUtils.ConvertToXmlType(tournee.CreeLe));
            proprietes.Add(UtilisateurXmlName, utilisateur);
            proprietes.Add(PasswordXmlName, password);

            transientRemoteTournee.Proprietes = proprietes;


            return WriteToXml(transientRemoteTournee);
        }

        private static string WriteToXml(TransientRemoteTourneeSaveRequest transientRemoteTournee)
        {
            StringBuilder builder = new StringBuilder();
            XmlWriterSettings writerSettings = new XmlWriterSettings()
            {
                Indent = true,
                Encoding = UTF8Encoding.UTF8,
                OmitXmlDeclaration = true
            };

            using (XmlWriter xmlWriter = XmlWriter.Create(builder, writerSettings))
            {
                xmlWriter.WriteStartDocument();
                // The root element takes its name, xmlEntree, from this class's DataContract
                // attribute, so renaming the contract renames the document root.
                xmlWriter.WriteStartElement(typeof(RemoteTourneeSaveRequest).GetTypeInfo().GetCustomAttribute<DataContractAttribute>().Name);

                // Write Etapes
                if (transientRemoteTournee.Etapes != null)
                {
                    // Each step becomes a tournee element. Its time goes under quandBe rather than
                    // the quand name used by RemoteEtape's data member.
                    foreach (IEtape etape in transientRemoteTournee.Etapes.OrderBy(e => e.Ordre))
                    {
                        xmlWriter.WriteStartElement(EtapesXmlName);
                        xmlWriter.WriteElementString(RemoteEtape.CodePaysSiteXmlName, etape.CodePaysSite);
                        xmlWriter.WriteElementString(RemoteEtape.IdmSiteXmlName, etape.IDBdPorcSite);
                        xmlWriter.WriteElementString(RemoteEtape.DateHeureValidationTourneeXmlName, XmlSerializerUtils.ConvertToXmlType(etape.DateHeureEtape));
                        xmlWriter.WriteElementString(RemoteEtape.OrdreXmlName, XmlSerializerUtils.ConvertToXmlType(etape.Ordre));
                        xmlWriter.WriteEndElement();
                    }
                }

                // Write proprietes
                foreach (KeyValuePair<string, string> prop in transientRemoteTournee.Proprietes)
                {
                    // A null value produces an empty element rather than leaving the element out.
                    xmlWriter.WriteElementString(prop.Key, prop.Value);
                }

                // This closes the root element that is still open, so no explicit WriteEndElement
                // is needed for it. Disposing the writer then flushes into the builder before
                // ToString reads it.
                xmlWriter.WriteEndDocument();
            }

            return builder.ToString();
        }
        #endregion
    }
}
