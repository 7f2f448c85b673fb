/*
 * Internal holder of one relative PHP resource name for the abattoir list.
 */
namespace Demat.Business.WebService
{
    internal static class WebServiceAbattoirResource
    {
        #region Constantes
        public const string GetAll = "liste_abattoir.php";

        #endregion
    }
}
