namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_flowscale.
    /// </summary>
    public partial class Model_flowscale
    {
        public float Constant_factor { get; set; }
        public bool Is_constant_factor_applied { get; set; }
        public float Lower { get; set; }
        public int Model_flowscale_id { get; set; }
        public int Model_id { get; set; }
        public int Owner_type { get; set; }
        public int Target { get; set; }
        public float Upper { get; set; }
        public Model Model { get; set; }
    }
}
