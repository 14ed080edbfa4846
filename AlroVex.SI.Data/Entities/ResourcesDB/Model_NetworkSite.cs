namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_NetworkSite.
    /// </summary>
    public partial class Model_NetworkSite
    {
        public int CoordinatedOption { get; set; }
        public int Model_NetworkSite_id { get; set; }
        public int Model_id { get; set; }
        public int Offset { get; set; }
        public Model Model { get; set; }
    }
}
