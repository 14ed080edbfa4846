namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_sitemodelparameter_awsc.
    /// </summary>
    public partial class Model_sitemodelparameter_awsc
    {
        public float Def_lane_width { get; set; }
        public int Model_id { get; set; }
        public int Model_sitemodelparameter_awsc_id { get; set; }
        public float Xp { get; set; }
        public float Xp_uninterrupted { get; set; }
        public Model Model { get; set; }
    }
}
