using Demat.Business.BusinessObject.Interface;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object
{
    /// <summary>
    /// Classe métier des nombres pour la gestion du Webservice.
    /// </summary>
    [CollectionDataContract(Name = "nombres", Namespace = "", ItemName = "nombre")]
    public class RemoteNombres : List<RemoteNombre>
    {
        /// <summary>
        /// Needed by the data contract serializer, which creates the list empty and adds items one
        /// by one.
        /// </summary>
        public RemoteNombres()
        {
        }

        /// <summary>
        /// Copies the given sequence; passing null throws from the List constructor.
        /// </summary>
        public RemoteNombres(IEnumerable<RemoteNombre> nombres)
            : base(nombres)
        {
        }
    }

    /// <summary>
    /// Classe métier des nombres pour la gestion du Webservice.
    /// </summary>
    [DataContract(Name = "nombre", Namespace = "")]
    public class RemoteNombre
    {
        #region Constantes

        /// <summary>
        /// The element names carry a chauffeur prefix that RemoteNombreEtape lacks; both classes
        /// must match their own service XML.
        /// </summary>
        public const string TypePorcsXmlName = "typeAnimaux";
        public const string NombreAnimauxXmlName = "chauffeurNombre";
        /// <summary>
        /// NombreMorts is a total alongside the per-cause counts below; no code here checks that
        /// they add up.
        /// </summary>
        public const string NombreMortsXmlName = "chauffeurMort";
        public const string NombreAnnoncesXmlName = "annonceNombre";
        public const string PoidsTotalPorceletXmlName = "poidsTotalPorcelet";
        public const string NombreSupplementairesXmlName = "chauffeurSupplementaire";
        public const string NombreMortsChetifsXmlName = "chauffeurMortChetifs";
        public const string NombreMortsAccidentXmlName = "chauffeurMortAccident";
        public const string NombreMortsTransportXmlName = "chauffeurMortTransport";
        public const string NombreMortsEuthanasieXmlName = "chauffeurMortEuthanasie";
        /// <summary>
        /// Nullable here, unlike in RemoteNombreEtape, so a missing element stays null instead of
        /// becoming 0.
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
        /// Nombre d'Animaux morts lors de la tournee.
        /// </summary>
        [DataMember(Name = NombreMortsXmlName, Order = 3)]
        public int? NombreMorts { get; set; }

        /// <summary>
        /// Nombre d'annonces trouvées pour le nombre d'animaux spécifiés.
        /// </summary>
        [DataMember(Name = NombreAnnoncesXmlName, Order = 4)]
        public int? NombreAnnonces { get; set; }

        /// <summary>
        /// Poids d'animaux restant dans le camion.
        /// </summary>
        [DataMember(Name = PoidsTotalPorceletXmlName, Order = 5)]
        public int? PoidsTotalPorcelet { get; set; }

        /// <summary>
        /// Nombre d'animaux supplémentaires.
        /// </summary>
        [DataMember(Name = NombreSupplementairesXmlName, Order = 6)]
        public int? NombreSupplementaires { get; set; }

        /// <summary>
        /// Nombre d'animaux mort chétifs.
        /// </summary>
        [DataMember(Name = NombreMortsChetifsXmlName, Order = 7)]
        public int? NombreMortsChetifs { get; set; }

        /// <summary>
        /// Nombre d'animaux mort accident.
        /// </summary>
        [DataMember(Name = NombreMortsAccidentXmlName, Order = 8)]
        public int? NombreMortsAccident { get; set; }

        /// <summary>
        /// Nombre d'animaux mort transport.
        /// </summary>
        [DataMember(Name = NombreMortsTransportXmlName, Order = 9)]
        public int? NombreMortsTransport { get; set; }

        /// <summary>
        /// Nombre d'animaux mort euthanasie.
        /// </summary>
        [DataMember(Name = NombreMortsEuthanasieXmlName, Order = 10)]
        public int? NombreMortsEuthanasie { get; set; }

        /// <summary>
        /// Indique s'il y a une erreur de comptage.
        /// </summary>
        [DataMember(Name = ErreurComptageXmlName, Order = 11)]
        public int? ErreurComptage { get; set; }
        #endregion
    }
}
