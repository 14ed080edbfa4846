using AlroVex.SI.Data;

namespace AlroVex.SI.Mapping.Geo
{
    public static class MapCoordinateExtensions
    {
        /// <summary>
        /// A site's stored location (degrees) as a coordinate of the geographic projection given.
        /// </summary>
        public static Coordinate ToMimeviaMapsCoordinate(this MapCoordinate coordinate, Projection projection)
        {
            return new Coordinate((double)coordinate.Longitude, (double)coordinate.Latitude, projection);
        }
    }
}
