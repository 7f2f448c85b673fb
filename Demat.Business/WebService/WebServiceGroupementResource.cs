/*
 * Internal holder of the PHP resource name for the groupement list.
 */
namespace Demat.Business.WebService
{
    internal static class WebServiceGroupementResource
    {
        #region Constantes

        public const string GetAll = "liste_groupement.php";

        #endregion
    }
}
