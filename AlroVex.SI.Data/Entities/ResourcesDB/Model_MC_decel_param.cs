namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_MC_decel_param.
    /// </summary>
    public partial class Model_MC_decel_param
    {
        public float Distance { get; set; }
        public int MC_class { get; set; }
        public int Model_MC_decel_param_id { get; set; }
        public int Model_id { get; set; }
        public int Parameter { get; set; }
        public float Rate { get; set; }
        public Model Model { get; set; }
    }
}
