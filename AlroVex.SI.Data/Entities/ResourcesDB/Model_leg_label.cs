namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_leg_label.
    /// </summary>
    public partial class Model_leg_label
    {
        public string Leg_name_resource { get; set; }
        public int Model_id { get; set; }
        public int Model_leg_label_id { get; set; }
        public string Movement_ped_diagonal { get; set; }
        public string Movement_ped_full { get; set; }
        public string Movement_ped_slip { get; set; }
        public string Movement_ped_stage_1 { get; set; }
        public string Movement_ped_stage_2 { get; set; }
        public string Movementid_vehicle_L1 { get; set; }
        public string Movementid_vehicle_L2 { get; set; }
        public string Movementid_vehicle_L3 { get; set; }
        public string Movementid_vehicle_R1 { get; set; }
        public string Movementid_vehicle_R2 { get; set; }
        public string Movementid_vehicle_R3 { get; set; }
        public string Movementid_vehicle_T1 { get; set; }
        public string Movementid_vehicle_U { get; set; }
        public string Movementid_vehicle_left { get; set; }
        public string Movementid_vehicle_right { get; set; }
        public string Movementid_vehicle_through { get; set; }
        public int Orientation { get; set; }
        public Model Model { get; set; }
    }
}
