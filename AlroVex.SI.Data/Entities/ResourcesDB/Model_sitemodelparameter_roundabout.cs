namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_sitemodelparameter_roundabout.
    /// </summary>
    public partial class Model_sitemodelparameter_roundabout
    {
        public float ABMAX { get; set; }
        public float ABMIN { get; set; }
        public float ALPMAX { get; set; }
        public float ALPMIN { get; set; }
        public float ALPMIN_multi_lane { get; set; }
        public float ALPMIN_single_lane { get; set; }
        public float BETMAX { get; set; }
        public float BETMIN { get; set; }
        public float Def_lane_width { get; set; }
        public float Def_lane_width_midblock { get; set; }
        public int Model_id { get; set; }
        public int Model_sitemodelparameter_roundabout_id { get; set; }
        public float Rou_max_neg_spd { get; set; }
        public float Xp { get; set; }
        public float Xp_uninterrupted { get; set; }
        public Model Model { get; set; }
    }
}
