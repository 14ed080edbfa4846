using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Mc_fuel_emission.
    /// </summary>
    public partial class Mc_fuel_emission
    {
        public int Mc_fuel_emission_id { get; set; }
        public float A { get; set; }
        public float B { get; set; }
        public float Beta1 { get; set; }
        public float Beta2 { get; set; }
        public int Emission_class { get; set; }
        public float Idle { get; set; }
        public int Movement_class_id { get; set; }
        public virtual Movement_class Movement_class { get; set; }
    }
}
