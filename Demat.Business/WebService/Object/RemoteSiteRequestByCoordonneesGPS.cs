/*
 * Site request by GPS position. Latitude and longitude follow the inherited user elements, each
 * with a cardinal letter derived from the sign of the coordinate.
 */
using System.Runtime.Serialization;

namespace Demat.Business.WebService.Object
{
    [DataContract(Namespace = "", Name = "xmlEntree")]
    class RemoteSiteRequestByCoordonneesGPS : RemoteUtilisateur
    {
        /// <summary>
        /// Order 4 does not clash with the base Version, because base members are always written
        /// before derived ones.
        /// </summary>
        [DataMember(Name = "latitude", Order = 4)]
        public double Latitude { get; set; }

        [DataMember(Name = "longitude", Order = 5)]
        public double Longitude { get; set; }

        [DataMember(Name = "latitudeCardinal", Order = 6)]
        public RemoteLatitudeCardinal LatitudeCardinal { get; set; }

        [DataMember(Name = "longitudeCardinal", Order = 7)]
        public RemoteLongitudeCardinal LongitudeCardinal { get; set; }

        public static RemoteLatitudeCardinal GetRemoteLatitudeCardinal(double latitude)
        {
            // Zero counts as north, so 0 gives N and -45.5 gives S; the longitude helper below
            // likewise gives E for 0 and W for -1.2.
            if (latitude >= 0)
                return RemoteLatitudeCardinal.N;
            else
                return RemoteLatitudeCardinal.S;
        }

        public static RemoteLongitudeCardinal GetRemoteLongitudeCardinal(double longitude)
        {
            if (longitude >= 0)
                return RemoteLongitudeCardinal.E;
            else
                return RemoteLongitudeCardinal.W;
        }
    }
}
