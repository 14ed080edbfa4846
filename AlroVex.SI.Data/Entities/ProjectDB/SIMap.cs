namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of the map a project shows: the map file, zoom and centre.
    /// </summary>
    public partial class SIMap
    {
        public int SIMap_id { get; set; }
        public string Map_file_path { get; set; }
        public double Zoom_level { get; set; }
        public int Project_id { get; set; }
        public virtual Project Project { get; set; }
        public int? Pan_centre_point_id { get; set; }
        public virtual MapCoordinate Pan_centre_point { get; set; }
    }
}
