namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Standard report IDs as the route output options keep them (ReportID of the report settings
    /// and their movement classes).
    /// </summary>
    internal static class ReportIDs
    {
        public const int RouteMovements = 307;
    }
}
