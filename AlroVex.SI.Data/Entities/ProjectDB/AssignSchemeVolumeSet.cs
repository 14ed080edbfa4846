using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignSchemeVolumeSet
    {
        public int AssignSchemeVolumeSet_id { get; set; }
        public int DemandScenario_id { get; set; }
        public int? VolumeSet_id { get; set; }
        public int Position { get; set; }
        public virtual AssignSchemeDemandScenario DemandScenario { get; set; }
        public virtual AssignVolumeSet VolumeSet { get; set; }
    }
}
