namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_phasemovement_vehicle.
    /// </summary>
    public partial class Model_phasemovement_vehicle
    {
        public float Early_cutoff { get; set; }
        public bool Is_red_arrow_drop_off_enabled { get; set; }
        public float Late_start { get; set; }
        public int Model_id { get; set; }
        public int Model_phasemovement_vehicle_id { get; set; }
        public int Red_arrow_drop_off { get; set; }
        public Model Model { get; set; }
    }
}
