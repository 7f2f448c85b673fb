using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.WebService
{
    /// <summary>
    /// Classe contenant les ressources pour le paramétrage
    /// </summary>
    internal static class WebServiceParametrageResource
    {
        #region Constantes
        /// <summary>
        /// URL pour récupérer le paramétrage de l'ICA
        /// </summary>
        public const string GetICA = "get_ica_param.php";

        #endregion
    }
}
