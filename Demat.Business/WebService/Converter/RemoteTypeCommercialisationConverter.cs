using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Convertisseur type commercialisation.
    /// </summary>
    internal class RemoteTypeCommercialisationConverter
    {

        /// <summary>
        /// Convertit un type de commercialisation pour WS de Porc-Script.
        /// </summary>
        /// <param name="typeCommercialisation"></param>
        /// <returns></returns>
        public string ConvertToRemoteTypeCommercialisation(TypeCommercialisation typeCommercialisation)
        {
            return typeCommercialisation.ToString();
        }

        /// <summary>
        /// Convertit un type de commercialisation provenant du WS de Porc-Script.
        /// </summary>
        /// <param name="remoteTypeCommercialisation"></param>
        /// <returns></returns>
        public TypeCommercialisation ConvertToTypeCommercialisation(string remoteTypeCommercialisation)
        {
            if (string.IsNullOrWhiteSpace(remoteTypeCommercialisation))
            {
                return TypeCommercialisation.Aucun;
            }
            else if (remoteTypeCommercialisation == TypeCommercialisation.Negoce.ToString())
            {
                return TypeCommercialisation.Negoce;
            }
            else if (remoteTypeCommercialisation == TypeCommercialisation.Transfert.ToString())
            {
                return TypeCommercialisation.Transfert;
            }
            else
            {
                return TypeCommercialisation.Autre;
            }
        }
    }
}
