using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Data
{
    /// <summary>
    /// The kinds of data a report fragment shows (ReportFragmentDataItem.ReportDataType), the
    /// kinds of enumSIReportDataType that the reports test. The fragment catalogue names them by
    /// their form: a report page (layouts, inputs, diagnostics) shows input, and a table matrix
    /// (summaries, displays) shows output.
    /// </summary>
    public static class ReportDataType
    {
        public const int Unknown = (int)enumSIReportDataType.Unknown;

        public const int Output = (int)enumSIReportDataType.Output;

        public const int Input = (int)enumSIReportDataType.Input;

        public const int Report = Input;

        public const int CSVMatrix = Output;
    }
}
