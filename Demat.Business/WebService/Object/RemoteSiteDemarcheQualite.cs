/*
 * Reads quality indicators from an XML stream with a forward-only XmlReader rather than the data
 * contract. Every <indicateur> start element, at any depth, becomes a RemoteDemarcheQualite, and
 * each non-empty <descripteur> inside it is handed to GetDescripteur. Both loops read a child
 * element's text and move past it in a single step, so they continue without another Read, while
 * any other node is stepped over one at a time.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Demat.Business.WebService.Object
{
    [DataContract(Namespace = "", Name="siteQualite")]
    class RemoteSiteDemarcheQualite
    {
        [DataMember(Name = "pays", Order = 1)]
        public string CodePays { get; set; }

        [DataMember(Name = "idm", Order = 2)]
        public string IDM { get; set; }

        [DataMember(Name= "indicateur", Order = 3)]
        public List<RemoteDemarcheQualite> DemarchesQualite { get; set; }

        /// <summary>
        /// Returns the indicators as a flat list. The pays and idm elements are not read, and this
        /// class's own properties are not filled.
        /// </summary>
        public static IList<RemoteDemarcheQualite> GetRemotesDemarchesQualite(Stream stream)
        {
            var remotes = new List<RemoteDemarcheQualite>();

            // Whitespace and comments are dropped so the loops see only elements and text.
            var settings = new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true};

            using(var xmlReader = XmlReader.Create(stream, settings))
            {
                xmlReader.MoveToContent();
                while(xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "indicateur")
                    {
                        var remote = new RemoteDemarcheQualite();

                        // An empty <indicateur/> carries no code and is passed over.
                        if (xmlReader.IsEmptyElement)
                        {
                            continue;
                        }

                        xmlReader.ReadStartElement();
                        // Runs until the reader reaches </indicateur>. A repeated codeIndicateur
                        // or nomIndicateur overwrites the earlier value.
                        while(!(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "indicateur"))
                        {
                            if(xmlReader.Name == "codeIndicateur")
                            {
                                remote.Code = xmlReader.ReadElementContentAsString();
                                continue;
                            }
                            if(xmlReader.Name == "nomIndicateur")
                            {
                                remote.Nom = xmlReader.ReadElementContentAsString();
                                continue;
                            }
                            // An empty <descripteur/> falls through to the Read below and adds
                            // nothing.
                            if(xmlReader.Name == "descripteur" && !xmlReader.IsEmptyElement)
                            {
                                remote.Descripteurs.Add(GetDescripteur(xmlReader));
                                continue;
                            }
                            xmlReader.Read();
                        }
                        remotes.Add(remote);
                    }
                }
            }

            return remotes;
        }

        /// <summary>
        /// Expects the reader on a non-empty &lt;descripteur&gt; start tag and leaves it just past
        /// &lt;/descripteur&gt;. For
        /// &lt;descripteur&gt;&lt;codeDescripteur&gt;A&lt;/codeDescripteur&gt;&lt;valeur&gt;3&lt;/valeur&gt;&lt;/descripteur&gt;
        /// it returns Code A, Nom null and Valeur 3.
        /// </summary>
        private static RemoteDemarcheQualiteDescripteur GetDescripteur(XmlReader reader)
        {
            var remote = new RemoteDemarcheQualiteDescripteur();
            reader.ReadStartElement();
            while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == "descripteur"))
            {
                if (reader.Name == "codeDescripteur")
                {
                    remote.Code = reader.ReadElementContentAsString();
                    continue;
                }
                if(reader.Name == "nomDescripteur")
                {
                    remote.Nom = reader.ReadElementContentAsString();
                    continue;
                }
                if(reader.Name == "valeur")
                {
                    remote.Valeur = reader.ReadElementContentAsString();
                    continue;
                }
                reader.Read();
            }
            reader.ReadEndElement();
            return remote;
        }
    }
}
