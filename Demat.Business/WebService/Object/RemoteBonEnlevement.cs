/*
 * Reads a <be> XML element into a RemoteBonEnlevement by hand, using a forward-only XmlReader
 * instead of a serializer. Deserialize walks the children of the root element. Enum, list,
 * dictionary and geolocation elements each go to their own reader. Any other element is matched by
 * its DataMember name against the type's properties and converted from text. RemoteDemarcheList
 * and RemoteGeolocalisation are the contracts used for the <qualites> and <geolocalisationKML>
 * children.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using Demat.Business.Helpers;

namespace Demat.Business.WebService.Object
{
    [DataContract(Namespace = "", Name = "be")]
    public class RemoteBonEnlevement : RemoteBonEnlevementBase
    {
        /// <summary>
        /// These constants are the DataMember names below, so changing one changes which XML
        /// element is read and written.
        /// </summary>
        protected const string _utilisateurXmlName = "qui";
        protected const string _lienXmlName = "lien";
        protected const string _commentaireGroupementXmlName = "commentairesGroupement";
        protected const string _commentaireAbattoirXmlName = "commentairesAbattoir";
        protected const string _signatureGroupementXmlName = "signatureGroupement";

        [DataMember(Name = _utilisateurXmlName)]
        public string Utilisateur { get; set; }

        [DataMember(Name = _lienXmlName)]
        public string Lien { get; set; }

        [DataMember(Name = _commentaireGroupementXmlName)]
        public string CommentaireGroupement { get; set; }

        [DataMember(Name = _commentaireAbattoirXmlName)]
        public string CommentaireAbattoir { get; set; }

        [DataMember(Name = _signatureGroupementXmlName)]
        public string SignatureGroupement { get; set; }

        /// <summary>
        /// Hides the base Deserialize, so a call through RemoteBonEnlevement binds here. It returns
        /// null for an empty root. Otherwise, properties whose elements are absent, empty or
        /// unparsable keep their defaults.
        /// </summary>
        public new static RemoteBonEnlevement Deserialize(Stream stream)
        {
            RemoteBonEnlevement wt = null;

            // Collects each runtime property marked with DataMember, inherited ones included, so
            // the fallback branch can find a property by its XML element name.
            var props = typeof(RemoteBonEnlevement).GetRuntimeProperties().Where(prop => prop.IsDefined(typeof(DataMemberAttribute), true)).ToList();
            // The contract name, "be", identifies the closing tag that ends the loop below.
            var elementName = typeof(RemoteBonEnlevement).GetTypeInfo().GetCustomAttribute<DataContractAttribute>().Name;
            using (var reader = XmlReader.Create(stream, new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true }))
            {
                reader.MoveToContent();

                // A self-closing root such as <be/> has no children, so null is returned instead
                // of an empty object.
                if (reader.IsEmptyElement) return null;

                wt = new RemoteBonEnlevement();
                reader.ReadStartElement(); //Lire les balises de début

                // ReadElementContentAsString consumes the whole element including its end tag, so
                // the branches that use it must not call Read again.
                while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == elementName))
                {
                    // Empty elements such as <lien/> fall to the outer else branch and are stepped
                    // over, leaving that property unset.
                    if ((reader.NodeType == XmlNodeType.Element) && !reader.IsEmptyElement)
                    {
                        if (reader.Name == TypeBonEnlevementXmlName)
                        {
                            var eValue = default(RemoteTypeBonEnlevement);
                            // An unknown or malformed value makes TryParse return false, and the
                            // property keeps its default instead of an exception being thrown.
                            if (System.Enum.TryParse(reader.ReadElementContentAsString(), out eValue))
                            {
                                wt.TypeBonEnlevement = eValue;
                            }
                        }
                        else if (reader.Name == TypeTerminalXmlName)
                        {
                            var eValue = default(RemoteTypeTerminal);
                            if (System.Enum.TryParse(reader.ReadElementContentAsString(), out eValue))
                            {
                                wt.TypeTerminal = eValue;
                            }
                        }
                        else if (reader.Name == LotsXmlName)
                        {
                            wt.Lots = XmlSerializerUtils.Deserialize<RemoteLots>(reader);
                        }
                        else if (reader.Name == NombresXmlName)
                        {
                            wt.Nombres = XmlSerializerUtils.Deserialize<RemoteNombres>(reader);
                        }
                        else if (reader.Name == NombresEtapeXmlName)
                        {
                            wt.NombresEtape = XmlSerializerUtils.Deserialize<RemoteNombresEtape>(reader);
                        }
                        else if (reader.Name == QualitesXmlName)
                        {
                            wt.Qualites = XmlSerializerUtils.Deserialize<RemoteDemarcheList>(reader);
                        }
                        else if (reader.Name == ComplementsXmlName)
                        {
                            // Steps past the opening tag first, so the dictionary reader starts on
                            // the first entry; the element name is passed along with the reader.
                            reader.ReadStartElement();
                            wt.Complements = XmlSerializerUtils.DeserializeDictionary(reader, ComplementsXmlName);
                        }
                        else if (reader.Name == GeolocalisationKmlXmlName)
                        {
                            wt.GeolocalisationKml = XmlSerializerUtils.Deserialize<RemoteGeolocalisation>(reader);
                        }
                        else
                        {
                            var prop = props.Where(p => p.GetCustomAttribute<DataMemberAttribute>().Name == reader.Name).FirstOrDefault();
                            if (prop != null)
                            {
                                var remoteValue = reader.ReadElementContentAsString();
                                // Blank or whitespace-only text such as "  " is ignored, so the
                                // property stays null or default instead of being converted.
                                if (!string.IsNullOrWhiteSpace(remoteValue))
                                {
                                    prop.SetValue(wt, XmlSerializerUtils.ConvertFromXmlType(prop.PropertyType, remoteValue));
                                }
                            }
                            else
                            {
                                // An element with no matching property is entered, not skipped.
                                // Its children are then visited by the loop, and any child whose
                                // name matches a property is read as well.
                                reader.Read();
                            }
                        }
                    }
                    else
                    {
                        reader.Read();
                    }
                }
            }

            return wt;
        }
    }

    [CollectionDataContract(Namespace = "", Name = "qualites", ItemName = "qualite")]
    public class RemoteDemarcheList : List<string>
	{
		/// <summary>
		/// The parameterless constructor gives an empty list; the other copies the given strings
		/// into the collection.
		/// </summary>
		public RemoteDemarcheList() { }

		public RemoteDemarcheList(IList<string> demarches) : base(demarches)
		{ }
    }

    /// <summary>
    /// Holds the KML coordinates as one raw string under &lt;coord&gt;; the text is not parsed
    /// here.
    /// </summary>
    [DataContract(Namespace = "", Name = "geolocalisationKML")]
    public class RemoteGeolocalisation
    {
        public const string CoordonneesXmlName = "coord";

        [DataMember(Name = CoordonneesXmlName, Order = 1)]
        public string Coordonnees { get; set; }
    }
}
