namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_twoway_signcontrol_adj_geometry_control.
    /// </summary>
    public partial class Model_twoway_signcontrol_adj_geometry_control
    {
        public float Critical_gap_adj { get; set; }
        public float Followup_headway_adj { get; set; }
        public int Model_id { get; set; }
        public int Model_twoway_signcontrol_adj_geometry_control_id { get; set; }
        public int Type { get; set; }
        public Model Model { get; set; }
    }
}
