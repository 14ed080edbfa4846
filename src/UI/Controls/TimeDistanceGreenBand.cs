namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// A helper class for the <see cref="TimeDistanceDiagram"/> to keep
    /// track of the positional info for secondary platoon green bands
    /// </summary>
    internal class TimeDistanceGreenBand
    {
        /// <summary>
        /// Values are stored exactly as given; nothing checks that a start precedes its end or that
        /// the next green band follows this one.
        /// </summary>
        public TimeDistanceGreenBand(double greenStart, double greenEnd, double nextGreenStart, double nextGreenEnd, bool isSecondaryPlatoon)
        {
            GreenStart = greenStart;
            GreenEnd = greenEnd;
            NextGreenStart = nextGreenStart;
            NextGreenEnd = nextGreenEnd;
            IsSecondaryPlatoon = isSecondaryPlatoon;
        }

        public double GreenStart { get; set; }
        public double GreenEnd { get; set; }
        public double NextGreenStart { get; set; }
        public double NextGreenEnd { get; set; }
        public bool IsSecondaryPlatoon { get; set; }
    }
}
