namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_sensitivity_group.
    /// </summary>
    public partial class Model_sensitivity_group
    {
        public float Constant_factor { get; set; }
        public int Groupno { get; set; }
        public float Increment { get; set; }
        public bool Is_constant_factor_applied { get; set; }
        public float Lower { get; set; }
        public int Model_id { get; set; }
        public int Model_sensitivity_group_id { get; set; }
        public int Owner_type { get; set; }
        public int Selected_parameter { get; set; }
        public float Upper { get; set; }
        public Model Model { get; set; }
    }
}
