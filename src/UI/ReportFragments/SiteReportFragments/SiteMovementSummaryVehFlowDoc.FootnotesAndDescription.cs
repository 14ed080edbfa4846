/*
 * Builds the footnote and method-description sections of the site movement summary report.
 * Footnote text is looked up from resources by key and collected in a sorted dictionary. The
 * description table is rebuilt from the current Site by appending rows in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments;

public partial class SiteMovementSummaryVehFlowDoc : BaseSiteOutputFlowDocument
{
    /// <summary>
    /// Adds the footnote text for a key to fnDict, so each key appears once and the dictionary
    /// keeps entries in key order.
    /// </summary>
    private void addFootnote(SortedDictionary<string, string> fnDict, string key)
    {
        // SortedDictionary.Add throws on an existing key, so a repeated key is skipped here
        // instead.
        if (fnDict.ContainsKey(key))
        {
            return;
        }

        // Keys "11" and "12" use lane summary text; any other key, such as "3", reads
        // "reportMovementSummaryFootnote_3". A missing or non-string resource is stored as null.
        if (key.Equals("11") || key.Equals("12"))
        {
            fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
        }
        else
        {
            fnDict.Add(key, TryFindResource(string.Format("reportMovementSummaryFootnote_{0}", key)) as string);
        }
    }

    private void generateReportDescription()
    {
        TableRowGroup reportDescriptionTableRows = FindName("rowgroupLOSMethodDescrip") as TableRowGroup;
        // Clearing first lets the description be rebuilt without duplicating earlier rows.
        reportDescriptionTableRows.Rows.Clear();

        // The rows appear in the report in the order of these calls.
        ReportCommon.AddRowLOSMethod(Site, reportDescriptionTableRows);

        ReportCommon.AddRowRoundaboutLOSMethod(Site, reportDescriptionTableRows);

        ReportCommon.AddRowMovementLOS(Site, reportDescriptionTableRows);
        ReportCommon.AddRowMovementLOSFMessage(Site, reportDescriptionTableRows);
        ReportCommon.AddRowMovementMinorRoadIntersectionLOS(Site, reportDescriptionTableRows);
        ReportCommon.AddRowMovementLOSValuesNA(Site, reportDescriptionTableRows);

        ReportCommon.AddRowRoundaboutCapacityModel(Site, reportDescriptionTableRows);
        ReportCommon.AddRowTWSCCapacityModel(Site, rowgroupLOSMethodDescrip);
        ReportCommon.AddRowDelayEquationUsed(Site, reportDescriptionTableRows);
        ReportCommon.AddRowQueueEquationUsed(Site, reportDescriptionTableRows);
        ReportCommon.AddRowGapAcceptanceCapacity(Site, reportDescriptionTableRows);

        ReportCommon.AddRowHVPercentNote(reportDescriptionTableRows);
        ReportCommon.AddAWSCAndUnsettledResultNote(Site, reportDescriptionTableRows);

        ReportCommon.AddArrivalFlowsNote2(rowgroupLOSMethodDescrip);
    }
}
