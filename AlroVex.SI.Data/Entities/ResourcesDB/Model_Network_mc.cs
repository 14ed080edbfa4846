namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_Network_mc.
    /// </summary>
    public partial class Model_Network_mc
    {
        public float DesiredSpeed { get; set; }
        public int DesiredSpeedMethod { get; set; }
        public float LowerLimitOfSpeedEfficiency { get; set; }
        public int MC_class { get; set; }
        public int Model_Network_mc_id { get; set; }
        public int Model_id { get; set; }
        public Model Model { get; set; }
    }
}
