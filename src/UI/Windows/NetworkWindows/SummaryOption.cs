namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// The values of Route.RouteSummaryOption: which movement classes of a route its outputs
    /// summarise.
    /// </summary>
    internal static class SummaryOption
    {
        public const int RouteMovementOnly = 1;
        public const int OutputOptions_SummarizeRouteMovements = 2;
        public const int OutputOptions_SummarizeSiteResults = 3;
    }
}
