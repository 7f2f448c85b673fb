using Demat.Business.BusinessObject.Interface;
using Demat.Business.Helpers;
using System;
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object
{
    /// <summary>
    /// CLasse métier d'une étape de tournée pour la gestion du WebService.
    /// </summary>
    [DataContract(Name = "tournee", Namespace = "")]
    public class RemoteEtape
    {
        #region Constantes

        /// <summary>
        /// These names are the XML element names sent to and read from the service; renaming one
        /// breaks the exchange without any compile error.
        /// </summary>
        public const string CodePaysSiteXmlName = "paysSite";
        public const string IdmSiteXmlName = "idmSite";
        public const string DateHeureXmlName = "quand";
        /// <summary>
        /// The save request writes the stop date under this name, while plain reads use the name in
        /// DateHeureXmlName.
        /// </summary>
        public const string DateHeureValidationTourneeXmlName = "quandBe";
        /// <summary>
        /// RemoteTourneeSaveRequest also writes this name by hand, so it must stay in step with the
        /// DataMember below.
        /// </summary>
        public const string OrdreXmlName = "ordre";

        #endregion


        #region Proprietes publiques

        /// <summary>
        /// Code pays du site d'élevage.
        /// </summary>
        [DataMember(Name = CodePaysSiteXmlName, Order = 1)]
        public string CodePaysSite { get; set; }

        /// <summary>
        /// ID du site d'élevage.
        /// </summary>
        [DataMember(Name = IdmSiteXmlName, Order = 2)]
        public string IDMSite { get; set; }

        /// <summary>
        /// Date/Heure de l'arrivée sur site.
        /// </summary>
        [DataMember(Name = DateHeureXmlName, Order = 3)]
        public DateTime DateHeure { get; set; }

        /// <summary>
        /// Ordre de l'étape.
        /// </summary>
        [DataMember(Name = OrdreXmlName, Order = 4)]
        public int Ordre { get; set; }

        #endregion
    }
}
