/*
 * Reads a transport XML reply whose root is camions into a RemoteCamions holding the driver,
 * approval number, carrier and a list of trucks. It also defines a comparer that treats two trucks
 * as equal when their registrations match after formatting by the camion service. Deserialize
 * walks the root's children by hand rather than through the data contract, and hands each
 * non-empty camion element to XmlSerializerUtils.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.Helpers;
using Plugin.DeviceInfo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Demat.Business.WebService.Object
{
    [DataContract(Name = "camions", Namespace = "")]
    public class RemoteCamions
    {
        /// <summary>
        /// Returns null when the root element is empty, so callers must check for null. A root with
        /// children yields an object whose Camions list exists, even if no camion element was read.
        /// </summary>
        public static RemoteCamions Deserialize(Stream stream)
        {
            RemoteCamions result = null;

            using (XmlReader xmlReader = XmlReader.Create(stream, new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true }))
            {
                xmlReader.MoveToContent();
                if (!xmlReader.IsEmptyElement)
                {
                    result = new RemoteCamions();
                    xmlReader.ReadStartElement();
                    // The loop stops at the closing camions tag, and each branch must move the
                    // reader forward or it never ends. Unknown elements, empty camion elements and
                    // other nodes are stepped over one node at a time by Read.
                    while (!(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == "camions"))
                    {
                        if (xmlReader.Name == "chauffeur")
                        {
                            result.Chauffeur = xmlReader.ReadElementContentAsString();
                        }
                        else if(xmlReader.Name == "numeroAgrement")
                        {
                            result.NumeroAgrement = xmlReader.ReadElementContentAsString();

                        }
                        else if(xmlReader.Name == "transporteur")
                        {
                            result.Transporteur = xmlReader.ReadElementContentAsString();
                        }
                        else if (xmlReader.Name == "camion" && !xmlReader.IsEmptyElement)
                        {
                            result.Camions.Add(XmlSerializerUtils.Deserialize<RemoteCamion>(xmlReader));
                        }
                        else
                        {
                            xmlReader.Read();
                        }
                    }
                }
            }

            return result;
        }

        #region Propriétés publiques

        [DataMember(Name = "chauffeur", Order = 1)]
        public string Chauffeur { get; set; }

        [DataMember(Name = "numeroAgrement", Order = 2)]
        public string NumeroAgrement { get; set; }

        [DataMember(Name = "transporteur", Order = 3)]
        public string Transporteur { get; set; }

        [DataMember(Name = "camion", Order = 4)]
        public IList<RemoteCamion> Camions { get; set; }

        #endregion

        public RemoteCamions()
        {
            Camions = new List<RemoteCamion>();
        }
    }

    [DataContract(Name = "camion", Namespace = "")]
    public class RemoteCamion
    {
        /// <summary>
        /// Immatriculation du camion.
        /// </summary>
        [DataMember(Name = "immatriculation", Order = 1)]
        public string Immatriculation { get; set; }
    }

    internal class RemoteCamionEqualityComparer : IEqualityComparer<RemoteCamion>
    {
        /// <summary>
        /// Both registrations go through the same formatting, so values that differ only in what
        /// the service normalises compare equal. GetHashCode formats the same way, so equal trucks
        /// produce the same hash.
        /// </summary>
        public bool Equals(RemoteCamion x, RemoteCamion y)
        {
            return FormaterImmatriculation(x.Immatriculation) == FormaterImmatriculation(y.Immatriculation);
        }

        public int GetHashCode(RemoteCamion obj)
        {
            return FormaterImmatriculation(obj.Immatriculation).GetHashCode();
        }

        private string FormaterImmatriculation(string immatriculation)
        {
            return BusinessService.BusinessServices.CamionService.FormaterImmatriculation(immatriculation);
        }
    }
}
