namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_sitemodelparameter_signalised.
    /// </summary>
    public partial class Model_sitemodelparameter_signalised
    {
        public float ALPMAX { get; set; }
        public float ALPMIN { get; set; }
        public float BETMAX { get; set; }
        public float BETMIN { get; set; }
        public float Def_lane_width { get; set; }
        public int Def_min_green_veh { get; set; }
        public float Def_tor_alpha { get; set; }
        public float Def_tor_beta { get; set; }
        public float Def_tor_endeps { get; set; }
        public float Min_walk_time { get; set; }
        public int Model_id { get; set; }
        public int Model_sitemodelparameter_signalised_id { get; set; }
        public float Ped_clear_overlap { get; set; }
        public float Ped_min_clear_time { get; set; }
        public float Xp { get; set; }
        public float Xp_uninterrupted { get; set; }
        public Model Model { get; set; }
    }
}
