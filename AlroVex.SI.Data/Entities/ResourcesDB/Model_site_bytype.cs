namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_site_bytype.
    /// </summary>
    public partial class Model_site_bytype
    {
        public bool Is_ped_in_volume_display { get; set; }
        public bool Is_walk_time_extended { get; set; }
        public int Model_id { get; set; }
        public int Model_site_bytype_id { get; set; }
        public string Resource_description { get; set; }
        public string Resource_name { get; set; }
        public string Resource_title { get; set; }
        public int Sitecontroltype { get; set; }
        public int Sitetype { get; set; }
        public Model Model { get; set; }
    }
}
