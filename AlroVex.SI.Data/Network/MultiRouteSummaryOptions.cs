namespace AlroVex.SI.Data
{
    /// <summary>
    /// The values of Network.MultiRoutesSummaryOption: how the network's summary by routes puts
    /// the outputs of its routes together (1 the routes' movements, all routes summed; 2 by
    /// approaches; 3 by sites).
    /// </summary>
    public static class MultiRouteSummaryOptions
    {
        public const int SummaryOfAllRoutes = 1;
    }
}
