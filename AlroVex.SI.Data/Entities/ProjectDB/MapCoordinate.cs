namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a map location (of a site, a leg end or the centre of the map).
    /// </summary>
    public partial class MapCoordinate
    {
        public int MapCoordinate_id { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public string CoordinateInputData { get; set; }
    }
}
