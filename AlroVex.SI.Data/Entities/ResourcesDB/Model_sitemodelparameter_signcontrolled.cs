namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_sitemodelparameter_signcontrolled.
    /// </summary>
    public partial class Model_sitemodelparameter_signcontrolled
    {
        public float ALPMAX { get; set; }
        public float ALPMIN { get; set; }
        public float BETMAX { get; set; }
        public float BETMIN { get; set; }
        public float Def_lane_width { get; set; }
        public int Model_id { get; set; }
        public int Model_sitemodelparameter_signcontrolled_id { get; set; }
        public float STPSPD { get; set; }
        public float Xp { get; set; }
        public float Xp_uninterrupted { get; set; }
        public Model Model { get; set; }
    }
}
