using Demat.Business.BusinessObject.Interface;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object
{
    /// <summary>
    /// Classe métier des lots pour la gestion du Webservice.
    /// </summary>
    [CollectionDataContract(Name = "lots", Namespace = "", ItemName = "lot")]
    public class RemoteLots : List<RemoteLot>
    {
        /// <summary>
        /// Needed by the serializer, which fills the list after creating it empty.
        /// </summary>
        public RemoteLots()
        {
        }

        public RemoteLots(IEnumerable<RemoteLot> lots)
            : base(lots)
        {
        }
    }
}
