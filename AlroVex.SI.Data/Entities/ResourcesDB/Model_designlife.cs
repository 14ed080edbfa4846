namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_designlife.
    /// </summary>
    public partial class Model_designlife
    {
        public int Constant_num_years { get; set; }
        public int Growth_model { get; set; }
        public float Growth_rate_increment { get; set; }
        public float Growth_rate_lower { get; set; }
        public float Growth_rate_upper { get; set; }
        public bool Is_constant_num_years_applied { get; set; }
        public bool Is_growth_rate_by_calculation { get; set; }
        public int Model_designlife_id { get; set; }
        public int Model_id { get; set; }
        public int Owner_type { get; set; }
        public int Target { get; set; }
        public int Years { get; set; }
        public Model Model { get; set; }
    }
}
