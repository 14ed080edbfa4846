using AlroVex.SI.Data;
using AlroVex.SI.UI.UserSettings;
using Xunit;

namespace RALTELOR.Tests.Reports
{
    public class ReportFragmentKindTests
    {
        /// <summary>
        /// A standard report with an output fragment follows the outputs of its site (it is rebuilt
        /// after processing); one of input fragments only follows the input.
        /// </summary>
        [Theory]
        [InlineData(10701, enumSIReportDataType.Output)] // intersection summary
        [InlineData(13008, enumSIReportDataType.Output)] // approach display
        [InlineData(10101, enumSIReportDataType.Input)] // site layout
        [InlineData(12501, enumSIReportDataType.Input)] // diagnostics
        public void SummariesAndDisplaysAreOutputFragmentsAndLayoutsAndDiagnosticsInputOnes(int fragmentID, enumSIReportDataType kind)
        {
            Assert.Equal(kind, new StandardReportFragmentSetting { ReportFragmentID = fragmentID }.ReportDataType);
        }
    }
}
