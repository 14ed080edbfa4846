namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_analysis.
    /// </summary>
    public partial class Model_analysis
    {
        public int Analysis_option { get; set; }
        public int Model_analysis_id { get; set; }
        public int Model_id { get; set; }
        public int Owner_type { get; set; }
        public int Selected_sensitivity_groupno { get; set; }
        public Model Model { get; set; }
    }
}
