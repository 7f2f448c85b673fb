/*
 * Converts the optional stage-location type to and from the web service text. The text is the
 * enumeration name, and null stands for no value in both directions.
 */
using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Convertisseur type lieu étape.
    /// </summary>
    internal class RemoteTypeLieuEtapeConverter
    {
        public string ConvertToRemoteTypeLieuEtape(TypeLieuEtape? typeLieuEtape)
        {
            if (!typeLieuEtape.HasValue)
            {
                return null;
            }

            return typeLieuEtape.Value.ToString();
        }

        public TypeLieuEtape? ConvertToTypeLieuEtape(string remoteTypeLieuEtape)
        {
            if (string.IsNullOrWhiteSpace(remoteTypeLieuEtape))
            {
                return null;
            }
            else if (remoteTypeLieuEtape == TypeLieuEtape.Camion.ToString())
            {
                return TypeLieuEtape.Camion;
            }
            else if (remoteTypeLieuEtape == TypeLieuEtape.CentreAllotement.ToString())
            {
                return TypeLieuEtape.CentreAllotement;
            }

            return null;
        }
    }
}
