using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignSchemeDemandScenario
    {
        public int AssignSchemeDemandScenario_id { get; set; }
        public int AssignScheme_id { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
        public int Position { get; set; }
        public bool Analyse { get; set; }
        public virtual AssignScheme AssignScheme { get; set; }
        public virtual ICollection<AssignSchemeVolumeSet> SchemeVolumeSets { get; set; } = new HashSet<AssignSchemeVolumeSet>();
    }
}
