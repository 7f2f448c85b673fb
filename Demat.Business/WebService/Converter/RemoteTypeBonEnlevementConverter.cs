/*
 * Converts removal-slip types between the local enumeration and the web service codes, in both
 * directions, pairing Abattoir with A and Transfert with T.
 */
using Demat.Business.BusinessObject.Interface;
using Demat.Business.WebService.Object;

namespace Demat.Business.WebService.Converter
{
    /// <summary>
    /// Convertisseur Type Bon Enlevement.
    /// </summary>
    internal class RemoteTypeBonEnlevementConverter
    {
        public RemoteTypeBonEnlevement ConvertToRemoteTypeBonEnlevement(TypeBonEnlevement typeBon)
        {
            switch (typeBon)
            {
                case TypeBonEnlevement.Abattoir:
                    return RemoteTypeBonEnlevement.A;
                case TypeBonEnlevement.Transfert:
                    return RemoteTypeBonEnlevement.T;

                // Any other local value throws NotSupportedException, so a slip type not listed
                // here cannot be converted.
                default:
                    throw new System.NotSupportedException();
            }
        }

        public TypeBonEnlevement ConvertToTypeBonEnlevement(RemoteTypeBonEnlevement remoteTypeBon)
        {
            switch (remoteTypeBon)
            {
                case RemoteTypeBonEnlevement.A:
                    return TypeBonEnlevement.Abattoir;
                case RemoteTypeBonEnlevement.T:
                    return TypeBonEnlevement.Transfert;

                // Likewise, an unknown remote code throws instead of falling back to a default.
                default:
                    throw new System.NotSupportedException();
            }
        }
    }
}
