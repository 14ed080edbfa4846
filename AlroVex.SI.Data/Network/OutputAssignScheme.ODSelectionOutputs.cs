using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The outputs of an assignment: the trips between each O-D pair of zones and their paths.
    /// </summary>
    public partial class OutputAssignScheme
    {
        public string GetShortGeneratedByVersion()
        {
            return NetworkOutput.ShortVersion(GeneratedByVersion);
        }

        /// <summary>
        /// The O-D outputs of the pairs that the selection marks (all of them without a selection).
        /// </summary>
        public IEnumerable<OutputAssignOD> GetOutputAssignODsFromODSelection(AssignZoneODSelection selection)
        {
            if (selection == null)
                return OutputAssignODs.ToList();
            return OutputAssignODs.Where(o => o.OriginSchemeZone != null && o.DestinationSchemeZone != null
                && selection.GetODIsSelected(o.OriginSchemeZone.Zone, o.DestinationSchemeZone.Zone)).ToList();
        }
    }
}
