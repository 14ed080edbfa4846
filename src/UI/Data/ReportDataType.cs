using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Data
{
    /// <summary>
    /// The kinds of data a report fragment shows (ReportFragmentDataItem.ReportDataType): the
    /// output and input kinds of enumSIReportDataType, a report page, or a table exported as a CSV
    /// matrix.
    /// </summary>
    public static class ReportDataType
    {
        public const int Unknown = (int)enumSIReportDataType.Unknown;

        public const int Output = (int)enumSIReportDataType.Output;

        public const int Input = (int)enumSIReportDataType.Input;

        public const int Report = 3;

        public const int CSVMatrix = 4;
    }
}
