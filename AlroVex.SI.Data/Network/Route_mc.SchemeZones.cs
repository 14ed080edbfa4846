namespace AlroVex.SI.Data
{
    public partial class Route_mc
    {
        public string OriginZoneID
        {
            get { return Route?.OriginSchemeZone?.Zone?.ID; }
        }

        public string OriginZoneName
        {
            get { return Route?.OriginSchemeZone?.Zone?.Name; }
        }

        public string DestinationZoneID
        {
            get { return Route?.DestinationSchemeZone?.Zone?.ID; }
        }

        public string DestinationZoneName
        {
            get { return Route?.DestinationSchemeZone?.Zone?.Name; }
        }

        public int MCClass
        {
            get { return MC_class; }
        }
    }
}
