namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_movement_class_sitecontroltype.
    /// </summary>
    public partial class Model_movement_class_sitecontroltype
    {
        public float Gap_acceptance_factor { get; set; }
        public float Gap_acceptance_factor_midblock_zebra { get; set; }
        public float Gap_acceptance_factor_sliplane_zebra { get; set; }
        public int MC_class { get; set; }
        public int Model_id { get; set; }
        public int Model_movement_class_sitecontroltype_id { get; set; }
        public float Opposing_veh_factor { get; set; }
        public float Practical_degree_of_saturation { get; set; }
        public bool Practical_degree_of_saturation_user { get; set; }
        public int Sitecontroltype { get; set; }
        public Model Model { get; set; }
    }
}
