namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_movement_vehicle_od_awsc.
    /// </summary>
    public partial class Model_movement_vehicle_od_awsc
    {
        public int Local_dest { get; set; }
        public int Model_id { get; set; }
        public int Model_movement_vehicle_od_awsc_id { get; set; }
        public float Practical_degree_of_saturation { get; set; }
        public bool Practical_degree_of_saturation_user { get; set; }
        public Model Model { get; set; }
    }
}
