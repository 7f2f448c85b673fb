/*
 * XML data contract for a <lot> element whose six members are written and read in the order 1 to
 * 6.
 */
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object
{
    [DataContract(Namespace = "", Name = "lot")]
    public class RemoteLot
    {
        [DataMember(Name = TypePorcsXmlName, Order = 1)]
        public RemoteTypePorcs TypePorcs { get; set; }

        [DataMember(Name = NombreEleveurXmlName, Order = 2)]
        public int NombreEleveur { get; set; }

        [DataMember(Name = TatouageXmlName, Order = 3)]
        public string Tatouage { get; set; }

        [DataMember(Name = NombreAnimauxChauffeurXmlName, Order = 4)]
        public int NombreAnimauxChauffeur { get; set; }

        [DataMember(Name = NombreAnimauxMortsChauffeurXmlName, Order = 5)]
        public int NombreAnimauxMortsChauffeur { get; set; }

        /// <summary>
        /// Kept as a string, so no number format is applied to the weight.
        /// </summary>
        [DataMember(Name = PoidsXmlName, Order = 6)]
        public string Poids { get; set; }

        /// <summary>
        /// The element names are public constants because attribute arguments must be compile-time
        /// constants; this also lets other code refer to the same names without repeating the text.
        /// </summary>
        public const string TypePorcsXmlName = "lotType";
        public const string NombreEleveurXmlName = "lotNombre";
        public const string TatouageXmlName = "lotTatouage";
        public const string NombreAnimauxChauffeurXmlName = "lotChauffeurNombre";
        public const string NombreAnimauxMortsChauffeurXmlName = "lotChauffeurMort";
        public const string PoidsXmlName = "poids";
    }
}
