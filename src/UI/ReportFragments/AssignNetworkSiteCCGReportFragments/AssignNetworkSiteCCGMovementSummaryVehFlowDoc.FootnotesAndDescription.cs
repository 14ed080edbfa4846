/*
 * Builds the footnote text and the method description rows for a movement summary flow document.
 * addFootnote fills a caller's sorted dictionary with resource text, one entry per key in key
 * order; generateReportDescription rebuilds the description rows from the first network site.
 */
namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.UI.Reports;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using UserSettings;

    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGMovementSummaryVehFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGMovementSummaryVehFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// TryFindResource gives null when no resource is found, and the string cast gives null for
        /// a non-string resource, so a missing text is stored as null.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // A repeated key keeps its first text, and Add would throw without this check.
            if (fnDict.ContainsKey(key)) { return; }

            // Key "12" reads reportLaneSummaryFootnote_12, while a key such as "3" reads
            // reportMovementSummaryFootnote_3.
            if (key.Equals("11") || key.Equals("12"))
            {
                fnDict.Add(key, this.TryFindResource($"reportLaneSummaryFootnote_{key}") as string);
            }
            else
            {
                fnDict.Add(key, this.TryFindResource($"reportMovementSummaryFootnote_{key}") as string);
            }
        }

        private void generateReportDescription()
        {
            // Clearing lets the method run again without duplicating rows.
            this.rowgroupLOSMethodDescrip.Rows.Clear();

            // First() throws when SortedNetworkSites is empty.
            var networkSite = this.NetworkCCG.SortedNetworkSites.First();

            // The helpers share one row group, so the order of these calls sets the order of any
            // rows they add.
            ReportCommon.AddRowLOSMethod(networkSite, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowRoundaboutLOSMethod(networkSite, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowMovementLOS(networkSite, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowMovementLOSFMessage(networkSite, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowMovementMinorRoadIntersectionLOS(networkSite, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowMovementLOSValuesNA(networkSite, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowRoundaboutCapacityModel(networkSite.Site, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowTWSCCapacityModel(networkSite.Site, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowDelayEquationUsed(networkSite, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowGapAcceptanceCapacity(networkSite.Site, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowHVPercentNote(this.rowgroupLOSMethodDescrip);
            ReportCommon.AddAWSCAndUnsettledResultNote(networkSite, this.rowgroupLOSMethodDescrip, this.AssignScheme);
            ReportCommon.AddArrivalFlowsNote2(this.rowgroupLOSMethodDescrip);
        }
    }
}
