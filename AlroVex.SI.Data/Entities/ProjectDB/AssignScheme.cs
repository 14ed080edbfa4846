using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignScheme
    {
        public int AssignScheme_id { get; set; }
        public int AssignSchemeFolder_id { get; set; }
        public int? VolumeBin_id { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public int Position { get; set; }
        public int DiagnosticStatus { get; set; }
        public string AssignFixedPathIDsSelectedForFixedPathsReport { get; set; }
        public string AssignSchemeRoutePickerSelectedRoutesIDs { get; set; }
        public string Created_date_string { get; set; }
        public string Created_version { get; set; }
        public string Created_by { get; set; }
        public string Created_by_company { get; set; }
        public string Modified_date_string { get; set; }
        public string Modified_version { get; set; }
        public string Modified_by { get; set; }
        public string Modified_by_company { get; set; }
        public virtual AssignSchemeFolder AssignSchemeFolder { get; set; }
        public virtual AssignVolumeBin VolumeBin { get; set; }
        public virtual ICollection<AssignSchemeParameter> AssignSchemeParameters { get; set; } = new HashSet<AssignSchemeParameter>();
        public virtual ICollection<AssignSchemeZone> SchemeZones { get; set; } = new HashSet<AssignSchemeZone>();
        public virtual ICollection<AssignSchemeDemandScenario> SchemeDemandScenarios { get; set; } = new HashSet<AssignSchemeDemandScenario>();
        public virtual ICollection<NetworkOutput> NetworkOutputs { get; set; } = new HashSet<NetworkOutput>();
        public virtual ICollection<Outputset> Outputsets { get; set; } = new HashSet<Outputset>();
        public virtual ICollection<OutputAssignScheme> OutputAssignSchemes { get; set; } = new HashSet<OutputAssignScheme>();
    }
}
