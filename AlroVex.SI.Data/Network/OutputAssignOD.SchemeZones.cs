using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The assignment outputs of an O-D pair of scheme zones: its performance and its paths.
    /// </summary>
    public partial class OutputAssignOD
    {
        public AssignSchemeZone OriginSchemeZone
        {
            get { return OutputAssignScheme?.AssignScheme?.SchemeZones.FirstOrDefault(z => z.Number == Origin_Zone_Number); }
        }

        public AssignSchemeZone DestinationSchemeZone
        {
            get { return OutputAssignScheme?.AssignScheme?.SchemeZones.FirstOrDefault(z => z.Number == Destination_Zone_Number); }
        }

        public OutputAssignODPerformance OutputAssignODPerformance
        {
            get { return OutputAssignODPerformances.FirstOrDefault(); }
        }

        public AssignSchemeZone OriginZone
        {
            get { return OriginSchemeZone; }
        }

        public AssignSchemeZone DestinationZone
        {
            get { return DestinationSchemeZone; }
        }

        public string OriginId
        {
            get { return OriginSchemeZone?.MovementZoneId; }
        }

        public string DestinationId
        {
            get { return DestinationSchemeZone?.MovementZoneId; }
        }
    }
}
