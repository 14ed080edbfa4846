namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_MC_fuel_emission.
    /// </summary>
    public partial class Model_MC_fuel_emission
    {
        public float A { get; set; }
        public float B { get; set; }
        public float Beta1 { get; set; }
        public float Beta2 { get; set; }
        public int Emission_class { get; set; }
        public float Idle { get; set; }
        public int MC_class { get; set; }
        public int Model_MC_fuel_emission_id { get; set; }
        public int Model_id { get; set; }
        public Model Model { get; set; }
    }
}
