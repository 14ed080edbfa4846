namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Capacity reduction view of the simple intersection diagram; one instance serves either the
    /// movement view (with popups) or the approach view (with highlights), chosen at construction.
    /// </summary>
    internal class SiteSimpleDisplayCapacityReduction : SiteSimpleDisplay
    {
        private readonly bool isMovementDisplay;

        public SiteSimpleDisplayCapacityReduction(bool isMovementDisplay)
        {
            this.isMovementDisplay = isMovementDisplay;
        }

        public override bool PopupsEnabled() => isMovementDisplay;

        public override bool HighlightsEnabled() => !isMovementDisplay;
    }
}
