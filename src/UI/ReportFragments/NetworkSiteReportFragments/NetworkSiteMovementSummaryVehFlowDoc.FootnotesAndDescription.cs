/*
 * Supplies the movement summary report's footnote text and its method description table. The
 * footnote helper fills a caller-owned sorted dictionary with text from resources, adding each key
 * at most once. The description routine rebuilds one row group through a fixed sequence of shared
 * report helpers.
 */
using Serilog;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteMovementSummaryVehFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteMovementSummaryVehFlowDoc : Controls.BaseNetworkSiteOutputFlowDocument
    {
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // A key already present is left as it is, so repeated requests keep the first text.
            // The string keys sort as text, so "11" comes before "2".
            if (!fnDict.ContainsKey(key))
            {
                switch (key)
                {
                    // Keys "11" and "12" read the lane summary resources. Any other key, such as
                    // "3", reads "reportMovementSummaryFootnote_3". A missing or non-string
                    // resource is stored as null.
                    case "11":
                    case "12":
                        fnDict.Add(key, TryFindResource($"reportLaneSummaryFootnote_{key}") as string);
                        break;
                    default:
                        fnDict.Add(key, TryFindResource($"reportMovementSummaryFootnote_{key}") as string);
                        break;
                }
            }
        }

        private void generateReportDescription()
        {
            // Clearing first stops repeated generation from adding duplicate rows.
            rowgroupLOSMethodDescrip.Rows.Clear();

            // Rows are appended in call order, so this sequence sets the table's display order.
            ReportCommon.AddRowLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowRoundaboutLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowMovementLOS(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowMovementLOSFMessage(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowMovementMinorRoadIntersectionLOS(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowMovementLOSValuesNA(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowRoundaboutCapacityModel(NetworkSite.Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowTWSCCapacityModel(NetworkSite.Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowDelayEquationUsed(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowQueueEquationUsed(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowGapAcceptanceCapacity(NetworkSite.Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowHVPercentNote(rowgroupLOSMethodDescrip);
            ReportCommon.AddAWSCAndUnsettledResultNote(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddArrivalFlowsNote2(rowgroupLOSMethodDescrip);
        }

    }
}
