using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments;
using AlroVex.SI.UI.UserSettings;
using AlroVex.Tools;
using Xunit;

namespace RALTELOR.Tests.Database
{
    public class UserSettingsTests
    {
        [Fact]
        public void TheUserOptionsStartFromTheShippedDefaultsFile()
        {
            Option defaults = UserSettingsManager.ImportOptionDefaultsFromCsvFile();

            // The defaults name no model: the first start picks the standard model.
            Assert.Null(defaults.Model_signature);
        }

        [Fact]
        public void TheShippedStandardReportDefaultsHoldThePagesOfEachReportTheRibbonOpens()
        {
            // Read as UserSettingsManager reads the embedded defaults: each row copied by column
            // name onto a new setting, each page row tied to its report by StandardReportSetting_ID.
            List<StandardReportSetting> reports = ReadReports();
            // Position and Visible are left out: their setters tell the report settings of the
            // running program that the page breaks may have moved.
            List<(int ReportSettingID, StandardReportFragmentSetting Fragment, bool Visible)> fragments = ReadDefaults("StandardReportFragmentSetting.csv").Select(record =>
            {
                var fragment = new StandardReportFragmentSetting();
                record.CopyToMIMEVIAData(fragment, new[] { "Position", "Visible" });
                return (Convert.ToInt32(record.GetField("StandardReportSetting_ID")), fragment, bool.Parse(record.GetField("Visible")));
            }).ToList();

            Assert.Equal(reports.Count, reports.Select(r => r.ReportID).Distinct().Count());
            // The import ties each page to its report with First: an unknown report stops the start.
            Assert.All(fragments, f => Assert.Contains(reports, r => r.ReportID == f.ReportSettingID && r.ReportID == f.Fragment.ReportID));

            // Each site output report of the ribbon, and the network, route and scheme summaries,
            // shows the visible pages of its own row (the tab builds its page list from them).
            IEnumerable<int> opened = Enum.GetValues<Standard_Output_Reports>().Select(r => (int)r).Concat(new[] { 202, 302, 403 });
            Assert.All(opened, id =>
            {
                Assert.Contains(reports, r => r.ReportID == id);
                Assert.Contains(fragments, f => f.ReportSettingID == id && f.Visible && f.Fragment.ReportFragmentID / 100 == id);
            });

            // A network site of a common control group gets the group's page where the report has one.
            Assert.True(reports.Single(r => r.ReportID == (int)Standard_Output_Reports.Movement_Summary).CCGCompatible);
            Assert.False(reports.Single(r => r.ReportID == 102).CCGCompatible);
        }

        [Theory]
        [InlineData("Options_ApproachDisplay.csv")]
        [InlineData("Options_LaneDisplay.csv")]
        [InlineData("Options_AssignODTripDisplay.csv")]
        public void TheShippedDefaultsShowADisplayOfEachList(string fileName)
        {
            // The output tabs offer the visible displays only (their buttons stay disabled with
            // none), and the display options never leave a list with none visible.
            Assert.Contains(ReadDefaults(fileName), record => bool.Parse(record.GetField("Visible")));
        }

        [Fact]
        public void EachVisibleMovementDisplayOfTheShippedDefaultsHasItsReportPage()
        {
            // The output displays open page 10500 + ID of the movement displays report (the site
            // and network site ribbons, which list every group but 5); the movement inputs of
            // group 5 open page 21600 + ID of the network movement inputs report. A missing page
            // leaves the tab with no page to show.
            List<int> pages = ReadDefaults("StandardReportFragmentSetting.csv").Where(r => bool.Parse(r.GetField("Visible")))
                .Select(r => Convert.ToInt32(r.GetField("ReportFragmentID"))).ToList();
            Assert.All(ReadDefaults("Options_MovementDisplay.csv").Where(r => bool.Parse(r.GetField("Visible"))), r =>
            {
                int id = Convert.ToInt32(r.GetField("MovementDisplay_id"));
                Assert.Contains((r.GetField("MovementDisplayGroup_id") == "5" ? 21600 : 10500) + id, pages);
            });
        }

        [Fact]
        public void TheReportPagesFindTheirSettingsInTheShippedDefaults()
        {
            // Read as UserSettingsManager reads the embedded defaults: each page row tied to its
            // report by StandardReportSetting_ID (Position and Visible left out, their setters
            // reach the settings of the running program).
            List<StandardReportSetting> reports = ReadReports();
            foreach (CsvRecord record in ReadDefaults("StandardReportFragmentSetting.csv"))
            {
                var fragment = new StandardReportFragmentSetting();
                record.CopyToMIMEVIAData(fragment, new[] { "Position", "Visible" });
                fragment.StandardReportSetting = reports.First(r => r.ReportID == Convert.ToInt32(record.GetField("StandardReportSetting_ID")));
            }

            // Each page's footnote settings, looked up by its report and page members as the page
            // does, and the name of the page they stand for.
            var pages = new (Enum Report, Enum Fragment, string Name)[]
            {
                (enumSIOutputPrintReport.SiteRoundaboutCirculatingAndExitingFlowSummaryReport, enumSIReportFragment.SiteRoundaboutCirculatingAndExitingFlowSummaryReport02, "Roundabout Analysis - Entry and Circ/Exiting Stream Param"),
                (enumReportType.TIMING_ANALYSIS, enumReportFragmentType.TIMING_FOOTNOTE_MOVEMENT, "Timing Analysis - Movement Data(Input)"),
                (enumStandardReportNames.SignalTiming, enumNetworkSiteReportFragmentId.TimingAnalysisPhaseInfo, "Timing Analysis - Phase Information"),
                (enumSIReports.PhaseTimes, enumSIReportFragments.PhaseTimes_YAR, "Timing Analysis - Phase Data(Input)"),
                (enumSICrossSectionReportType.VariableDemandAnalysis, enumSIReportFragment.NetworkSiteLaneSummaryVariableDemandAnalysisFlowDoc, "Variable Demand Analysis"),
                (enumMIMEVIAStandardReports.SiteMovementSummaryVehFlow, enumStandardReportFragmentIDs.SiteMovementSummaryVehFlowDoc, "Movement Summary - Movement Performance - Vehicles"),
                (enumSIReportTemplates.CCG_NetworkSiteMovementSummaryVehicles, enumReportFragments.CCG_MovementSummaryVehicleFlow, "Movement Summary - Movement Performance - Vehicles"),
                (enumMIMEVIAStandardReports.AssignNetworkSiteCCGSaturationFlowRatesLaneFlowInputSummary, enumOutputReportFragments.AssignNetworkSiteCCGSaturationFlowRatesLaneFlowsFootnotes, "Saturation Flows - Lanes"),
                (enumStandardReport.NetworkSiteSignalCoordAssignReport, enumStandardReportFragment.NetworkSiteSignalCoordinationLaneFlowOption, "Signal Coordination - Lanes"),
                (enumSIReports.AssignNetworkSiteSignControlAnalysis, AssignNetworkSiteSignControlFragment.GapCycleMovSign, "Sign Control Analysis - Gap Acceptance Cycle Parameters (Movs)"),
                (enumSIStandardReport.UninterruptedFlowStats, enumStandardReportFragments.UninterruptedFlowStatsDetails, "Queue Analysis - Continuous Lane Performance"),
            };
            Assert.All(pages, page => Assert.Equal(page.Name, reports.FirstOrDefault(s => s.ReportID == Convert.ToInt32(page.Report))
                ?.StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == Convert.ToInt32(page.Fragment))?.Name));
            // The LOS summary page takes the first page of its report.
            Assert.Equal("LOS Summary", reports.FirstOrDefault(s => s.ReportID == (int)enumStandardReport.LevelOfServiceSummaryReport)?.StandardReportFragmentSettings.FirstOrDefault()?.Name);

            // The movement summaries read the classes ticked in their display dialog (report 103).
            List<int> classReports = ReadDefaults("Options_StandardReportMC.csv").Select(r => Convert.ToInt32(r.GetField("ReportID"))).ToList();
            Assert.Contains((int)enumMIMEVIAStandardReports.SiteMovementSummaryVehFlow, classReports);
            Assert.Contains((int)enumSIReportTemplates.CCG_NetworkSiteMovementSummaryVehicles, classReports);
        }

        private static List<StandardReportSetting> ReadReports()
        {
            return ReadDefaults("StandardReportSetting.csv").Select(record =>
            {
                var report = new StandardReportSetting();
                record.CopyToMIMEVIAData(report);
                return report;
            }).ToList();
        }

        private static IEnumerable<CsvRecord> ReadDefaults(string fileName)
        {
            using Stream stream = typeof(UserSettingsManager).Assembly.GetManifestResourceStream("AlroVex.SI.UI.UserSettings.CsvFiles." + fileName);
            var reader = new CsvReader(new StreamReader(stream));
            reader.ReadHeaderLine();
            var records = new List<CsvRecord>();
            for (CsvRecord record = reader.ReadRecordLine(); record != null; record = reader.ReadRecordLine())
                records.Add(record);
            return records;
        }
    }
}
