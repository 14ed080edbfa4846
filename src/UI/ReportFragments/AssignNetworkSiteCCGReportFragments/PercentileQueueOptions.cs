namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Values of the network's Percentile_queue_option as the reports compare them.
    /// </summary>
    public static class PercentileQueueOptions
    {
        /// <summary>The average back of queue is reported instead of a percentile.</summary>
        public const int Average = 2;
    }
}
