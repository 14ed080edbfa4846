namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_result_target.
    /// </summary>
    public partial class Model_result_target
    {
        public int Analysis_level { get; set; }
        public int Lane_origin { get; set; }
        public int Laneno { get; set; }
        public int Leg_origin { get; set; }
        public int MC_class { get; set; }
        public int Model_id { get; set; }
        public int Model_result_target_id { get; set; }
        public int Option { get; set; }
        public int Pedmov_option { get; set; }
        public int Pedmov_origin { get; set; }
        public int Pedmov_stage_no { get; set; }
        public int Pedmov_type { get; set; }
        public int Vehmov_dest { get; set; }
        public int Vehmov_origin { get; set; }
        public Model Model { get; set; }
    }
}
