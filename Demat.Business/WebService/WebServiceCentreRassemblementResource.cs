/*
 * Internal holder of the one PHP resource name for the centre de rassemblement list.
 */
namespace Demat.Business.WebService
{
    internal static class WebServiceCentreRassemblementResource
    {
        #region Constantes
        public const string GetAll = "liste_centre_rassemblement.php";

        #endregion
    }
}
