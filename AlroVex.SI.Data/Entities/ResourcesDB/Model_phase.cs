namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_phase.
    /// </summary>
    public partial class Model_phase
    {
        public float All_red_time { get; set; }
        public int Dummy_maximum_green_time { get; set; }
        public bool Dummy_maximum_green_time_user { get; set; }
        public int Dummy_minimum_green_time { get; set; }
        public bool Dummy_minimum_green_time_user { get; set; }
        public bool Has_dummy { get; set; }
        public bool Is_variable { get; set; }
        public int Maximum_time { get; set; }
        public float Minimum_time { get; set; }
        public int Model_id { get; set; }
        public int Model_phase_id { get; set; }
        public float Phase_frequency { get; set; }
        public bool Phase_frequency_user { get; set; }
        public int Phase_time { get; set; }
        public int Sitetype { get; set; }
        public float Yellow_time { get; set; }
        public Model Model { get; set; }
    }
}
