using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Phase.
    /// </summary>
    public partial class Phase
    {
        public int Phase_id { get; set; }
        public int All_red_time { get; set; }
        public int Dummy_maximum_green_time { get; set; }
        public bool Dummy_maximum_green_time_user { get; set; }
        public int Dummy_minimum_green_time { get; set; }
        public bool Dummy_minimum_green_time_user { get; set; }
        public bool Has_dummy { get; set; }
        public bool IsReferencePhase { get; set; }
        public bool Is_variable { get; set; }
        public int Maximum_time { get; set; }
        public int Minimum_time { get; set; }
        public string Name { get; set; }
        public float Phase_frequency { get; set; }
        public bool Phase_frequency_user { get; set; }
        public int Phase_time { get; set; }
        public int Position { get; set; }
        public int Sequence_id { get; set; }
        public int Yellow_time { get; set; }
        public virtual Sequence Sequence { get; set; }
        public virtual ICollection<Phasemovement_ped> Phasemovement_peds { get; set; } = new HashSet<Phasemovement_ped>();
        public virtual ICollection<Phasemovement_vehicle> Phasemovement_vehicles { get; set; } = new HashSet<Phasemovement_vehicle>();
    }
}
