using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments;
using AlroVex.SI.UI.UserSettings;
using AlroVex.Tools;
using Xunit;

namespace RALTELOR.Tests.Reports
{
    public class ReportEnumIdTests
    {
        [Fact]
        public void TheReportPagesFindTheirSettingsInTheShippedDefaults()
        {
            // Read as UserSettingsManager reads the embedded defaults: each page row tied to its
            // report by StandardReportSetting_ID (Position and Visible left out, their setters
            // reach the settings of the running program).
            List<StandardReportSetting> reports = ReadDefaults("StandardReportSetting.csv").Select(record =>
            {
                var report = new StandardReportSetting();
                record.CopyToMIMEVIAData(report);
                return report;
            }).ToList();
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

        private static IEnumerable<CsvRecord> ReadDefaults(string fileName)
        {
            using Stream stream = typeof(StandardReportSetting).Assembly.GetManifestResourceStream("AlroVex.SI.UI.UserSettings.CsvFiles." + fileName);
            var reader = new CsvReader(new StreamReader(stream));
            reader.ReadHeaderLine();
            var records = new List<CsvRecord>();
            for (CsvRecord record = reader.ReadRecordLine(); record != null; record = reader.ReadRecordLine())
                records.Add(record);
            return records;
        }
    }
}
