/*
 * Builds the footnote text and the method description rows for the network movement summary
 * report. Footnote text is looked up from resources by key and held in a sorted dictionary. The
 * description row group is cleared, then refilled from the first site in sorted order.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using static System.Windows.Documents.Run;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{

    /* NetworkSiteCCGMovementSummaryVehFlowDoc.xaml */

    /// <summary>
    /// Interaction logic for NetworkSiteCCGMovementSummaryVehFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGMovementSummaryVehFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Add the text of a footnote to the dictionary of used footnotes
        /// </summary>
        /// <param name="fnDict">Dictionary of used footnotes</param>
        /// <param name="key">key of footnote</param>
        private void
        addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Each key is stored once, so repeat calls are harmless; Add would throw on a
            // duplicate key.
            if (fnDict.ContainsKey(key)) return;

            // Keys "11" and "12" use the lane summary prefix, so key "12" reads
            // reportLaneSummaryFootnote_12 while key "3" reads reportMovementSummaryFootnote_3. A
            // missing resource is stored as null.
            if (!key.Equals("11") && !key.Equals("12"))
                fnDict.Add(key, TryFindResource($"reportMovementSummaryFootnote_{key}") as string);
            else
                fnDict.Add(key, TryFindResource($"reportLaneSummaryFootnote_{key}") as string);
        }

        /// <summary>
        /// Rebuilds the description rows; clearing first stops a second call from duplicating them.
        /// </summary>
        private void generateReportDescription()
        {
            // Clear existing Rows, if any
            rowgroupLOSMethodDescrip.Rows.Clear();
            // Only this first sorted site decides which method rows appear for the whole network
            // report.
            var n = NetworkCCG.SortedNetworkSites.First();
            // Rows are appended in call order, so reordering these calls reorders the report's
            // description.
            ReportCommon.AddRowLOSMethod(n, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowRoundaboutLOSMethod(n, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowMovementLOS(n, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowMovementLOSFMessage(n, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowMovementMinorRoadIntersectionLOS(n, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowMovementLOSValuesNA(n, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowRoundaboutCapacityModel(n.Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowTWSCCapacityModel(n.Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowDelayEquationUsed(n, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowGapAcceptanceCapacity(n.Site, rowgroupLOSMethodDescrip);
            // These last notes come after the site-dependent rows.
            ReportCommon.AddRowHVPercentNote(rowgroupLOSMethodDescrip);
            ReportCommon.AddAWSCAndUnsettledResultNote(n, rowgroupLOSMethodDescrip);
            ReportCommon.AddArrivalFlowsNote2(rowgroupLOSMethodDescrip);
        }
    }
}
