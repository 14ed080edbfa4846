namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_movement_vehicle_od_mc.
    /// </summary>
    public partial class Model_movement_vehicle_od_mc
    {
        public int Local_dest { get; set; }
        public int MC_class { get; set; }
        public int Model_id { get; set; }
        public int Model_movement_vehicle_od_mc_id { get; set; }
        public float Turning_veh_factor { get; set; }
        public Model Model { get; set; }
    }
}
