using System;
using System.IO;
using System.Text.RegularExpressions;
using AlroVex.SI.Resources;
using RALTELOR.Tests.Resources;
using Xunit;

namespace RALTELOR.Tests.Reports
{
    public class SiblingReaderNumberTests
    {
        /// <summary>
        /// A page that tests a stored output or option by an enum name takes the number that its
        /// sibling page tests as a literal for the same branch: merge lane outputs left out of
        /// the gap acceptance page, the arrival type dash of lanes with no signal control, the
        /// continuous lanes of the network and group Uninterrupted Flow pages, the platoon
        /// dispersion rows, the continuing movement footnote, the network specification offset
        /// option and the multi-sequence pages' performance measure column.
        /// </summary>
        [Theory]
        [InlineData(enumLaneOutputType.Merge, "UI/ReportFragments/NetworkSiteReportFragments/NetworkSiteRouAnalysisGapAccMovFlowDoc.xaml.cs", @"lane_od\.Lane_output_type == (\d+)\) continue;")]
        [InlineData(enumLaneControl.NotSpecified, "UI/ReportFragments/NetworkSiteReportFragments/NetworkSiteSignalCoordinationLaneFlowDoc.xaml.cs", @"outputLane\.Control_type == (\d+)\)")]
        [InlineData(enumMinorLaneType.Continuous, "UI/ReportFragments/SiteReportFragments/SiteUninterruptedFlowStatsFlowDoc.xaml.cs", @"Any\(l => l\.Control_type == (\d+)\)\)")]
        [InlineData(AlroVex.SI.Data.enumLaneControlType.Continuous, "UI/ReportFragments/AssignNetworkSiteCCGReportFragments/AssignNetworkSiteCCGUninterruptedFlowStatsFlowDoc.xaml.cs", @"Any\(l => l\.Control_type == (\d+)\)\)")]
        [InlineData(enumPlatoonDisp.Yes, "UI/ReportFragments/NetworkSiteReportFragments/NetworkSiteSignalCoordinationLaneFlowDoc.xaml.cs", @"NwSite_SignalPlatoonMode == (\d+)\)")]
        [InlineData(enumLevelOfService.F, "UI/ReportFragments/NetworkSiteReportFragments/NetworkSiteLaneDisplayFlowDoc.LaneColoursAndLegend.cs", @"m\.Level_of_service == (\d+)\)")]
        [InlineData(enumSignalOffsetOption.NetworkSpecification, "UI/Windows/NetworkWindows/NetworkTimingDialog.QuickInputButtonClick.cs", @"HasValidSignalOffsetRoutes \|\| Network\.SignalOffsetOption == (\d+)\)")]
        [InlineData(AlroVex.SI.Data.enumPerformanceMeasure.DEGREE_OF_SATURATION, "UI/ReportFragments/SiteReportFragments/SiteMultiSequenceAnalysis.xaml.cs", @"case (\d+): // Degree of Saturation")]
        public void EachNameTakesTheNumberItsSiblingPageTests(Enum name, string sibling, string literal)
        {
            string text = File.ReadAllText(Path.Combine(ResourceKeysTests.RepoRoot(), "src", sibling));
            Assert.Equal(int.Parse(Regex.Match(text, literal).Groups[1].Value), Convert.ToInt32(name));
        }
    }
}
