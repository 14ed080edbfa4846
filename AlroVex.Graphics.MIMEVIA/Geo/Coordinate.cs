using System;

namespace AlroVex.SI.Mapping.Geo
{
    /// <summary>
    /// A map projection: geographic longitude and latitude in degrees, or spherical (web)
    /// Mercator in metres with Y running north.
    /// </summary>
    public sealed class Projection
    {
        /// <summary>
        /// Radius of the sphere of the Mercator projection, in metres.
        /// </summary>
        public const double EarthRadius = 6378137.0;

        /// <summary>
        /// Latitude beyond which the Mercator projection is cut off.
        /// </summary>
        public const double MaxMercatorLatitude = 85.05112878;

        public static readonly Projection Geographic = new Projection("EPSG:4326", false);

        public static readonly Projection Mercator = new Projection("EPSG:3857", true);

        private Projection(string name, bool isMercator)
        {
            Name = name;
            IsMercator = isMercator;
        }

        public string Name { get; }

        public bool IsMercator { get; }

        public override string ToString() => Name;
    }

    /// <summary>
    /// A point in a projection: longitude (X) and latitude (Y) in degrees for the geographic
    /// one, easting and northing in metres for Mercator.
    /// </summary>
    public sealed class Coordinate
    {
        public Coordinate(double x, double y, Projection projection)
        {
            X = x;
            Y = y;
            Projection = projection ?? throw new ArgumentNullException(nameof(projection));
        }

        public double X { get; }

        public double Y { get; }

        public Projection Projection { get; }

        /// <summary>
        /// The same point in another projection.
        /// </summary>
        public Coordinate To(Projection projection)
        {
            if (projection == Projection)
                return this;

            if (projection.IsMercator)
            {
                double latitude = Math.Max(-Projection.MaxMercatorLatitude, Math.Min(Projection.MaxMercatorLatitude, Y));
                double x = Projection.EarthRadius * X * Math.PI / 180.0;
                double y = Projection.EarthRadius * Math.Log(Math.Tan(Math.PI / 4.0 + latitude * Math.PI / 360.0));
                return new Coordinate(x, y, projection);
            }

            double longitude = X / Projection.EarthRadius * 180.0 / Math.PI;
            double lat = (2.0 * Math.Atan(Math.Exp(Y / Projection.EarthRadius)) - Math.PI / 2.0) * 180.0 / Math.PI;
            return new Coordinate(longitude, lat, projection);
        }

        /// <summary>
        /// The great circle distance in metres between two points.
        /// </summary>
        public static double DistanceBetween(Coordinate a, Coordinate b)
        {
            Coordinate p = a.To(Projection.Geographic);
            Coordinate q = b.To(Projection.Geographic);
            double lat1 = p.Y * Math.PI / 180.0;
            double lat2 = q.Y * Math.PI / 180.0;
            double dLat = lat2 - lat1;
            double dLon = (q.X - p.X) * Math.PI / 180.0;
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2.0 * Projection.EarthRadius * Math.Asin(Math.Min(1.0, Math.Sqrt(h)));
        }

        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}, {1} ({2})", X, Y, Projection);
    }
}
