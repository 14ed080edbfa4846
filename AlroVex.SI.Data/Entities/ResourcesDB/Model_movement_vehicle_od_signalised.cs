namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_movement_vehicle_od_signalised.
    /// </summary>
    public partial class Model_movement_vehicle_od_signalised
    {
        public float Critical_gap { get; set; }
        public float End_departures { get; set; }
        public float Exit_flow_effect { get; set; }
        public float Followup_headway { get; set; }
        public bool IsDeleted { get; set; }
        public int Local_dest { get; set; }
        public int Model_id { get; set; }
        public int Model_movement_vehicle_od_signalised_id { get; set; }
        public int Mov_type { get; set; }
        public float Percent_opposed_by_nearest { get; set; }
        public float Practical_degree_of_saturation { get; set; }
        public bool Practical_degree_of_saturation_user { get; set; }
        public bool Turn_on_red { get; set; }
        public Model Model { get; set; }
    }
}
