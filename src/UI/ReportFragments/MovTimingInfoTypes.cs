namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// The kinds of MovTimingInfo.iMovTimingInfoType, as the critical movement diagrams read
    /// them: 0 a vehicle movement, 1 a pedestrian movement, any other value a dummy phase.
    /// </summary>
    public static class MovTimingInfoType
    {
        public const int IsCriticalMovement = 0;
        public const int IsPedestrianMovement = 1;
        public const int IsDummyPhase = 2;
    }

    /// <summary>
    /// MovTimingInfo.iPedCrossingType of a movement that is not a pedestrian movement (the
    /// pedestrian movement types count from 1).
    /// </summary>
    public static class PedCrossingType
    {
        public const int IsNotPedestrian = 0;
    }
}
