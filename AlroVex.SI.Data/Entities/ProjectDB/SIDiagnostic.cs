using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a SIDiagnostic.
    /// </summary>
    public partial class SIDiagnostic
    {
        public int SIDiagnostic_id { get; set; }
        public string Log_time_string { get; set; }
        public string Message { get; set; }
        public int Message_source { get; set; }
        public int Message_type { get; set; }
        public int? Network_id { get; set; }
        public int Project_id { get; set; }
        public int? Route_id { get; set; }
        public int? Site_id { get; set; }
        public int Spare_int_1 { get; set; }
        public int Spare_int_2 { get; set; }
        public int Spare_int_3 { get; set; }
        public int Spare_int_4 { get; set; }
        public int Spare_int_5 { get; set; }
        public float Spare_real_1 { get; set; }
        public float Spare_real_2 { get; set; }
        public float Spare_real_3 { get; set; }
        public virtual Network Network { get; set; }
        public virtual Project Project { get; set; }
        public virtual Route Route { get; set; }
        public virtual Site Site { get; set; }
    }
}
