/*
 * Builds the XML body of a request that asks the server for a bon d'enlèvement's details. The
 * class carries DataContract members named by the public constants, while ConvertToXml writes the
 * same element names by hand with an XmlWriter into a StringBuilder. Sharing the constants keeps
 * the two forms in step. The result is indented, has no XML declaration, and is returned as a
 * string.
 */
#region

using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Demat.Business.Helpers;

#endregion

namespace Demat.Business.WebService.Object
{
    /// <summary>
    /// Requête de récupération des informations d'un bon d'enlèvement auprès du serveur.
    /// </summary>
    [DataContract(Namespace = "", Name = "xmlEntree")]
    class RemoteBonEnlevementGetRequest
    {
        #region Variables

        /// <summary>
        /// Each constant serves both as a DataMember name below and as an element name in
        /// ConvertToXml, so renaming one changes the wire name in both places.
        /// </summary>
        public const string UtilisateurXmlName = "user";

        public const string PasswordXmlName = "password";

        public const string ProfilUtilisateurXmlName = "profil";

        public const string PaysSiteXmlName = "paysSite";

        public const string IdmSiteXmlName = "idmSite";

        public const string QuandXmlName = "quand";

        public const string IdentifiantCentreRassemblementXmlName = "identifiantCentreRassemblement";

        #endregion

        #region Properties

        /// <summary>
        /// The Order values fix the element sequence when DataContractSerializer serializes this
        /// class.
        /// </summary>
        [DataMember(Name = UtilisateurXmlName, Order = 1)]
        public string Utilisateur { get; set; }

        [DataMember(Name = PasswordXmlName, Order = 2)]
        public string Password { get; set; }

        [DataMember(Name = ProfilUtilisateurXmlName, Order = 3)]
        public RemoteProfilUtilisateur Profil { get; set; }

        [DataMember(Name = PaysSiteXmlName, Order = 4)]
        public string CodePaysSite { get; set; }

        [DataMember(Name = IdmSiteXmlName, Order = 5)]
        public string IDMSite { get; set; }

        [DataMember(Name = QuandXmlName, Order = 6)]
        public DateTime DateCreation { get; set; }

        [DataMember(Name = IdentifiantCentreRassemblementXmlName, Order = 7)]
        public string IdentifiantCentreRassemblement { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Converts the bon enlevement get request to xml format
        /// </summary>
        public static string ConvertToXml(string utilisateur, string password, RemoteProfilUtilisateur remoteProfilUtilisateur, string codePaysSite, string idmSite, DateTime dateCreation, string identifiantCentreRassemblement = null)
        {
            // Initialise un StringBuilder qui contiendra le XML
            var serializedXml = new StringBuilder();

            // Initialise les paramètres du flux XML
            var xmlWriterSettings = new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8, OmitXmlDeclaration = true };

            // Initialise un stream qui va écrire la requête au format XML dans le StringBuilder
            using (var xmlWriter = XmlWriter.Create(serializedXml, xmlWriterSettings))
            {
                // Because OmitXmlDeclaration is set, this call writes no declaration, so the
                // string starts directly with the root element.
                xmlWriter.WriteStartDocument();

                // The root element name is read at run time from the DataContract attribute of
                // RemoteTourneeSaveRequest, not from this class. If that type lacked the
                // attribute, GetCustomAttribute would return null and reading Name would throw.
                xmlWriter.WriteStartElement(typeof(RemoteTourneeSaveRequest).GetTypeInfo().GetCustomAttribute<DataContractAttribute>().Name);

                // Elements are written in this fixed sequence. XmlWriter writes an empty element
                // for a null value instead of skipping it, so every element appears even when its
                // value is missing.
                xmlWriter.WriteElementString(UtilisateurXmlName, utilisateur);
                xmlWriter.WriteElementString(PasswordXmlName, password);
                xmlWriter.WriteElementString(PaysSiteXmlName, codePaysSite);
                xmlWriter.WriteElementString(IdmSiteXmlName, idmSite);
                // The DateTime is turned into text by XmlSerializerUtils.ConvertToXmlType rather
                // than by the writer's own formatting.
                xmlWriter.WriteElementString(QuandXmlName, XmlSerializerUtils.ConvertToXmlType(dateCreation));
                xmlWriter.WriteElementString(IdentifiantCentreRassemblementXmlName, identifiantCentreRassemblement);

                // This closes every element still open, here the root, before the using block
                // disposes the writer and flushes its output into serializedXml.
                xmlWriter.WriteEndDocument();
            }

            // Retourne le XML
            return serializedXml.ToString();
        }

        #endregion
    }
}
