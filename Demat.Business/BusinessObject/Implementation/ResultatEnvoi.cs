/*
 * Summarises a send operation: whether everything was sent, how many items were sent and how many
 * were deleted. Plain fields with no change notification. A new instance reads false, 0 and 0
 * until the values are set.
 */
using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessObject.Implementation
{
    class ResultatEnvoi : IResultatEnvoi
    {
        #region IResultatEnvoi Members

        private bool _toutEnvoye;
        public bool ToutEnvoye
        {
            get { return _toutEnvoye; }
            set { _toutEnvoye = value; }
        }

        private int _nombreEnvoye;
        public int NombreEnvoye
        {
            get { return _nombreEnvoye; }
            set { _nombreEnvoye = value; }
        }

        private int _nombreSupprime;
        public int NombreSupprime
        {
            get { return _nombreSupprime; }
            set { _nombreSupprime = value; }
        }
        #endregion IResultatEnvoi Members

    }
}
