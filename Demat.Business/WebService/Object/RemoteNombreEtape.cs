using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object
{
    /// <summary>
    /// Root and item names must match the service XML exactly; the empty namespace keeps elements
    /// unqualified.
    /// </summary>
    [CollectionDataContract(Name = "etapeNombres", Namespace = "", ItemName = "etapeNombre")]
    public class RemoteNombresEtape : List<RemoteNombreEtape>
    {
        public RemoteNombresEtape()
        {
        }

        /// <summary>
        /// Copies the given sequence; a null argument throws from the List constructor.
        /// </summary>
        public RemoteNombresEtape(IEnumerable<RemoteNombreEtape> etapeNombres)
            : base(etapeNombres)
        {
        }
    }

    /// <summary>
    /// Classe métier des nombres pour une etape specificque pour la gestion du Webservice.
    /// </summary>
    [DataContract(Name = "etapeNombre", Namespace = "")]
    public class RemoteNombreEtape
    {
        #region Constantes

        /// <summary>
        /// These names differ from RemoteNombre's chauffeur-prefixed names for the same counts, so
        /// the two types are not interchangeable on the wire.
        /// </summary>
        public const string TypePorcsXmlName = "typeAnimaux";
        public const string NombreAnimauxXmlName = "nombreAnimaux";
        public const string NombreMortsChetifsXmlName = "mortsChetifs";
        public const string NombreMortsTransportXmlName = "mortsTransport";
        public const string NombreMortsAccidentXmlName = "mortsAccident";
        public const string NombreMortsEuthanasieXmlName = "mortsEuthanasie";
        /// <summary>
        /// The counting error is sent as a non-nullable int here, so an unset value goes out as 0,
        /// not as an absent element.
        /// </summary>
        public const string ErreurComptageXmlName = "erreurComptage";

        #endregion

        #region Proprietes publiques

        /// <summary>
        /// Type de porcs.
        /// </summary>
        [DataMember(Name = TypePorcsXmlName, Order = 1)]
        public RemoteTypePorcs TypePorcs { get; set; }

        /// <summary>
        /// Nombre d'animaux restant dans le camion.
        /// </summary>
        [DataMember(Name = NombreAnimauxXmlName, Order = 2)]
        public int? NombreAnimaux { get; set; }

        /// <summary>
        /// Nombre d'animaux mort chétifs.
        /// </summary>
        [DataMember(Name = NombreMortsChetifsXmlName, Order = 3)]
        public int NombreMortsChetifs { get; set; }

        /// <summary>
        /// Nombre d'animaux mort transport.
        /// </summary>
        [DataMember(Name = NombreMortsTransportXmlName, Order = 4)]
        public int NombreMortsTransport { get; set; }

        /// <summary>
        /// Nombre d'animaux mort accident.
        /// </summary>
        [DataMember(Name = NombreMortsAccidentXmlName, Order = 5)]
        public int NombreMortsAccident { get; set; }

        /// <summary>
        /// Nombre d'animaux mort euthanasie.
        /// </summary>
        [DataMember(Name = NombreMortsEuthanasieXmlName, Order = 6)]
        public int NombreMortsEuthanasie { get; set; }

        /// <summary>
        /// Erreur de comptage.
        /// </summary>
        [DataMember(Name = ErreurComptageXmlName, Order = 7)]
        public int ErreurComptage { get; set; }
        #endregion
    }
}
