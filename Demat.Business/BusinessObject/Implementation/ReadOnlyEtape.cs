/*
 * Extends Etape with display fields: NomOperateurTransport, the operator's name beside the
 * inherited IDOperateurTransport, and a Nombres list holding the step's counts. The list reference
 * stays null until it is assigned.
 */
using Demat.Business.BusinessObject.Interface;
using System.Collections.Generic;
using SQLite;

namespace Demat.Business.BusinessObject.Implementation
{
    class ReadOnlyEtape : Etape, IReadOnlyEtape
    {
        #region Champs
        private string _nomOperateurTransport;
        public string NomOperateurTransport
        {
            get { return _nomOperateurTransport; }
            set { Set(ref _nomOperateurTransport, value); }
        }

        private IList<INombre> _nombres;
        public IList<INombre> Nombres
        {
            get { return _nombres; }
            set { Set(ref _nombres, value); }
        }
        #endregion

        

    }
}
