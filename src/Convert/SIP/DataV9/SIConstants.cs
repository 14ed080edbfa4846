namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// The pedestrian movement types of a V9 site, as its Movement_ped.Type holds them (the data
    /// model's full crossing, slip lane and staged crossing codes).
    /// </summary>
    public enum SI2PedMovementTypes
    {
        FullCrossing = 1,
        Slip = 2,
        CrossingWithRefugeIsland = 3
    }

    /// <summary>
    /// Codes of a V9 site's stored values.
    /// </summary>
    public static class SIConstants
    {
        /// <summary>
        /// The lane control codes of Lane.Control_type: a lane whose traffic gives way at a
        /// painted island runs on without stopping at the control (the data model's continuous
        /// lane code).
        /// </summary>
        public enum SI_TRAFFIC_CONTROL_TYPE_CODES
        {
            SI_TRAFFIC_CONTROL_GIVEWAY_YIELD_PAINTED_ISLAND_CODE = 4
        }
    }
}
