using System;
using System.Collections.Generic;
using Demat.Business.BusinessObject.Interface;
using Demat.Business.Helpers;
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object
{
    /// <summary>
    /// The service's pickup-note search result: a beCles root holding be items.
    /// </summary>
    [CollectionDataContract(Name = "beCles", Namespace = "", ItemName = "be")]
    internal class RemoteBonEnlevementSearchResponse : List<RemoteBonEnlevementSearched>
    {
    }

    /// <summary>
    /// Résultat des recherches pour un BE.
    /// </summary>
    [DataContract(Name = "be", Namespace = "")]
    public class RemoteBonEnlevementSearched
    {
        #region Proprietes publiques

        /// <summary>
        /// Code pays site du BE recherché.
        /// </summary>
        [DataMember(Name = "paysSite", Order = 1)]
        public string CodePaysSite { get; set; }

        /// <summary>
        /// IDM du site du BE recherché.
        /// </summary>
        [DataMember(Name = "idmSite", Order = 2)]
        public string IDMSite { get; set; }

        /// <summary>
        /// Date de création du BE recherché.
        /// </summary>
        [DataMember(Name = "quand", Order = 3)]
        public DateTime DateCreation { get; set; }

        /// <summary>
        /// Lien
        /// </summary>
        [DataMember(Name = "lien", Order = 4)]
        public string Lien { get; set; }
        #endregion
    }
}
