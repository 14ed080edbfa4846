namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_gapacceptance_specific_app.
    /// </summary>
    public partial class Model_gapacceptance_specific_app
    {
        public float Critical_gap { get; set; }
        public float End_departures { get; set; }
        public float Exit_flow_effect { get; set; }
        public float Followup_headway { get; set; }
        public float Minimum_departures { get; set; }
        public int Model_gapacceptance_specific_app_id { get; set; }
        public int Model_id { get; set; }
        public float Percent_opposed_by_nearest { get; set; }
        public int Type { get; set; }
        public Model Model { get; set; }
    }
}
