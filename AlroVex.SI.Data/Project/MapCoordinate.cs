namespace AlroVex.SI.Data
{
    /// <summary>
    /// A map location in degrees, with the text the user typed for it.
    /// </summary>
    public partial class MapCoordinate : EntityWrapper<AlroVex.SI.Entities.ProjectDB.MapCoordinate>
    {
        public MapCoordinate()
            : this(null)
        {
        }

        public MapCoordinate(AlroVex.SI.Entities.ProjectDB.MapCoordinate entity)
            : base(entity)
        {
        }

        public double Longitude { get => Entity.Longitude; set => Set(Entity.Longitude, value, v => Entity.Longitude = v, nameof(Longitude)); }
        public double Latitude { get => Entity.Latitude; set => Set(Entity.Latitude, value, v => Entity.Latitude = v, nameof(Latitude)); }
        public string CoordinateInputData { get => Entity.CoordinateInputData; set => Set(Entity.CoordinateInputData, value, v => Entity.CoordinateInputData = v, nameof(CoordinateInputData)); }

        /// <summary>
        /// True when the location holds a position other than (0, 0).
        /// </summary>
        public bool HasLatLonValues
        {
            get { return Longitude != 0 || Latitude != 0; }
        }

        /// <summary>
        /// True when the location has been given, by its position or by typed text.
        /// </summary>
        public bool IsDefined
        {
            get { return HasLatLonValues || !string.IsNullOrWhiteSpace(CoordinateInputData); }
        }
    }
}
