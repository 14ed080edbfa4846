/*
 * Builds pieces of the CCG timing analysis flow document: a one-cell table labelling a leg, and
 * per-site movement timing rows appended to tablerowgroupMovTimingInfo. The rows themselves come
 * from the shared MovementTimingInformationTable.AddRows, which gets its value-cell, message-row
 * and footnote callbacks from here. Footnote keys it reports are collected once each, with
 * localized text, into the caller's sorted dictionary, and a true result from it sets
 * _showTORfootnote.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Windows.Documents;
using System.Windows;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteCCGTimingAnalysisMovFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGTimingAnalysisMovFlowDoc : Controls.BaseNetworkCCGOutputFlowDocument
    {
        #region inline FlowDocument code

        private Table createLegOrientationNameTable(Leg leg)
        {
            var tableDislayName = new Table { Margin = new Thickness(0), Padding = new Thickness(0) };
            // One fixed 150-unit column, so long names wrap inside it.
            tableDislayName.Columns.Add(new TableColumn { Width = new GridLength(150) });

            var rowGroupOrientation = new TableRowGroup();
            var rowOrientationName = new TableRow();

            // The label is the resource stored under enumLegOrientation_ plus the orientation
            // name, then ": " and the leg name; FindResource throws if that key is missing.
            var cellLegarm = new TableCell(new Paragraph(new Run(FindResource("enumLegOrientation_" + leg.Orientation.ToString()) + ": " + leg.Name)));

            rowOrientationName.Cells.Add(cellLegarm);
            rowGroupOrientation.Rows.Add(rowOrientationName);
            tableDislayName.RowGroups.Add(rowGroupOrientation);
            return tableDislayName;
        }

        /// <summary>
        /// Adds the movement timing information rows of one site of the group under its name.
        /// </summary>
        private void populateMovTimingInfoTable(NetworkSite networkSite, SortedDictionary<string, string> fnDict)
        {
            Output_sequence outputSequence = networkSite.SiteOutputset?.CurrentOutputSequence;
            // A site with no output set or no current sequence adds nothing, not even its name
            // row.
            if (outputSequence == null)
                return;

            TableRow siteRow = new TableRow();
            TableCell siteCell = createSiteNameCell(networkSite.Site);
            // Spanning every column turns the site name into a full-width header above that site's
            // rows.
            siteCell.ColumnSpan = NetworkSiteReportFragments.MovementTimingInformationTable.Columns;
            siteCell.Padding = new Thickness(0, 3, 0, 3);
            siteRow.Cells.Add(siteCell);
            tablerowgroupMovTimingInfo.Rows.Add(siteRow);

            // Data cells are centred, and messages become full-width rows on the alternate
            // background; each footnote key the table reports is passed to addFootnote.
            if (NetworkSiteReportFragments.MovementTimingInformationTable.AddRows(tablerowgroupMovTimingInfo, networkSite, outputSequence, _formatTimingResults,
                    value => createValueCell(value, TextAlignment.Center),
                    text =>
                    {
                        TableCell cell = createMessageCell(text);
                        cell.ColumnSpan = NetworkSiteReportFragments.MovementTimingInformationTable.Columns;
                        TableRow row = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush };
                        row.Cells.Add(cell);
                        return row;
                    },
                    key => addFootnote(fnDict, key)))
            {
                // Only ever set here, never cleared, so one site returning true is enough.
                _showTORfootnote = true;
            }
        }

        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // A key already present keeps its first text, so a footnote seen on several rows or
            // sites is listed once, in sorted key order.
            if (fnDict.ContainsKey(key))
            {
                return;
            }

            switch (key)
	    {
                case "^":
                    // The caret text follows the calculation method of the first site in the
                    // sorted list only, whichever site reported the key.
                    if (NetworkCCG.SortedNetworkSites.First().SiteOutputset.CurrentOutputSequence.Cycle_time_option == (int)enumCCGCalculationMethod.MaxGreenPhaseGMinPriority)
                    {
                        fnDict.Add("^", TryFindResource("reportTimingAnalysisFootnote_^1") as string);
                    }
                    else
                    {
                    fnDict.Add("^", TryFindResource("reportTimingAnalysisFootnote_^") as string);
                    }
                    break;
                case "MinA":
                case "MinD":
                case "MinX":
                case "MinU":
                case "MinV":
                case "MinP":
                    // For "MinA" the resource key is
                    // reportTimingAnalysisMovementTimingInformationFootnote_MinA.
                    fnDict.Add(key, TryFindResource(
                        string.Format("reportTimingAnalysisMovementTimingInformationFootnote_{0}", key)) as string);
                    break;
                default:
                    // TryFindResource gives null for a missing key, so the entry is still added,
                    // with a null text.
                    fnDict.Add(key,
                        TryFindResource(string.Format("reportTimingAnalysisFootnote_{0}", key)) as string);
                    break;
	    }
        }
        #endregion
    }
}
