using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class AssignSchemeDemandScenario
    {
        public IEnumerable<AssignSchemeVolumeSet> SortedSchemeVolumeSets
        {
            get { return SchemeVolumeSets.OrderBy(v => v.Position).ToList(); }
        }

        public AssignSchemeVolumeSet FirstSchemeVolumeSet
        {
            get { return SortedSchemeVolumeSets.FirstOrDefault(); }
        }
    }
}
