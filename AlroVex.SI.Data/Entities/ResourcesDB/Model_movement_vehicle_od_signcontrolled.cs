namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_movement_vehicle_od_signcontrolled.
    /// </summary>
    public partial class Model_movement_vehicle_od_signcontrolled
    {
        public float Critical_gap { get; set; }
        public float Exit_flow_effect { get; set; }
        public float Followup_headway { get; set; }
        public bool Is_TWSC_adj_applied { get; set; }
        public bool IsDeleted { get; set; }
        public int Local_dest { get; set; }
        public float Minimum_departures { get; set; }
        public int Model_id { get; set; }
        public int Model_movement_vehicle_od_signcontrolled_id { get; set; }
        public int Mov_type { get; set; }
        public float Percent_opposed_by_nearest { get; set; }
        public float Practical_degree_of_saturation { get; set; }
        public bool Practical_degree_of_saturation_user { get; set; }
        public int Staged_crossing_type { get; set; }
        public Model Model { get; set; }
    }
}
