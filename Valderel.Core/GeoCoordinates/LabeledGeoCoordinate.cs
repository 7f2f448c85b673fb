namespace Valderel.Core.GeoCoordinates
{
    ///<summary>
    /// Point Geo Coordinate with a label
    ///</summary>
    public class LabeledGeoCoordinate
    {
        /// <summary>
        /// Label
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Latitude
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Longitude
        /// </summary>
        public double Longitude { get; set; }
    }
}
