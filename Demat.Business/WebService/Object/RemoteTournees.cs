/*
 * Parses a beTournee XML reply into a list of RemoteTournee objects by walking the reader node by
 * node. Each tournees element starts a new round, and each nested tournee element is deserialized
 * into a RemoteEtape of the current round. Other elements are matched to RemoteTournee properties
 * by their DataMember name and converted from text. Element names come from the contract
 * attributes and the constants on RemoteTournee, so the parser follows the contract.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using Demat.Business.Helpers;

namespace Demat.Business.WebService.Object
{
    [CollectionDataContract(Name = "beTournee", Namespace = "", ItemName = "tournees")]
    internal class RemoteTournees : List<RemoteTournee>
    {
        /// <summary>
        /// Désérialisation
        /// </summary>
        public static RemoteTournees DeserializeList(Stream stream)
        {
            RemoteTournees getTournee = new RemoteTournees();
            RemoteTournee remoteTournee = null;
            // Despite its name, this holds the collection's own name, beTournee, which ends the
            // loop. The item name tournees is read from RemoteTournee's contract on the next line.
            string itemName = typeof(RemoteTournees).GetTypeInfo().GetCustomAttribute<CollectionDataContractAttribute>().Name;
            string remoteTourneeName = typeof(RemoteTournee).GetTypeInfo().GetCustomAttribute<DataContractAttribute>().Name;

            // Only properties carrying DataMember are kept, so the lookup below matches just qui,
            // quand and tournee, plus any inherited data members.
            IList<PropertyInfo> properties = typeof(RemoteTournee).GetRuntimeProperties().Where(prop => prop.IsDefined(typeof(DataMemberAttribute), inherit: true)).ToList();

            XmlReaderSettings settings = new XmlReaderSettings()
            {
                IgnoreComments = true,
                IgnoreWhitespace = true
            };
            using (XmlReader xmlReader = XmlReader.Create(stream, settings))
            {
                xmlReader.MoveToContent();
                // An empty root gives an empty list, not null.
                if (!xmlReader.IsEmptyElement)
                {
                    xmlReader.ReadStartElement();
                    while (!(xmlReader.NodeType == XmlNodeType.EndElement
                        && xmlReader.Name == itemName))
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element && !xmlReader.IsEmptyElement)
                        {
                            if (xmlReader.Name == remoteTourneeName)
                            {
                                remoteTournee = new RemoteTournee();
                                getTournee.Add(remoteTournee);
                                xmlReader.Read();
                                continue;
                            }
                            // Step elements are checked before the property lookup, so they are
                            // appended to the current round's list instead of being read as text.
                            if (xmlReader.Name == "tournee")
                            {
                                remoteTournee.Etapes.Add(XmlSerializerUtils.Deserialize<RemoteEtape>(xmlReader));
                                continue;
                            }

                            PropertyInfo prop = properties.Where(prop1 => prop1.GetCustomAttribute<DataMemberAttribute>().Name == xmlReader.Name).FirstOrDefault();

                            // The element is read as text even when no property matches, which
                            // also moves the reader past it. Blank values and names with no
                            // matching property are dropped. The rest, such as a quand value for
                            // the nullable DateTime CreeLe, are converted according to the
                            // property's type.
                            string resultValue = xmlReader.ReadElementContentAsString();

                            if (!string.IsNullOrWhiteSpace(resultValue) && prop != null)
                            {
                                prop.SetValue(remoteTournee, XmlSerializerUtils.ConvertFromXmlType(prop.PropertyType, resultValue));
                            }
                            continue;
                        }
                        // Empty elements, end tags and other nodes are stepped over one at a time.
                        // The closing tag of a round needs no handling, because the next tournees
                        // element simply starts a new object.
                        xmlReader.Read();
                    }
                }
            }
            return getTournee;
        }
    }

    /// <summary>
    /// Classe métier de la tournée pour la gestion du Webservice.
    /// </summary>
    [DataContract(Name = "tournees", Namespace = "")]
    public class RemoteTournee
    {
        #region Constantes
	
		internal const string CreeParXmlName = "qui";
		internal const string CreeLeXmlName = "quand";
		internal const string EtapesXmlName = "tournee";
		
        #endregion

        #region Proprietes publiques

        /// <summary>
        /// Nom de l'utilisateur à avoir créé la tournée.
        /// </summary>
        [DataMember(Name = CreeParXmlName)]
        public string CreePar { get; set; }

        /// <summary>
        /// Date de création de la tournée.
        /// </summary>
        [DataMember(Name = CreeLeXmlName)]
        public DateTime? CreeLe { get; set; }

        /// <summary>
        /// Etapes de la tournee.
        /// </summary>
        [DataMember(Name = EtapesXmlName)]
        public List<RemoteEtape> Etapes { get; set; }
        #endregion

        /// <summary>
        /// Creating the list here lets DeserializeList add steps without a null check.
        /// </summary>
        public RemoteTournee()
        {
            this.Etapes = new List<RemoteEtape>();
        }
    }
}
