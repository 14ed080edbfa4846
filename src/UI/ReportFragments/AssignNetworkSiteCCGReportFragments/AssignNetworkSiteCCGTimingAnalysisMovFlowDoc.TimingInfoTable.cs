/*
 * Builds pieces of the timing analysis report for a network site group: a one-cell table labelling
 * a leg by orientation and name, a footnote text collection keyed by footnote mark, and the
 * movement timing information rows for each site. populateMovTimingInfoTable adds a spanning site
 * heading and then lets the shared MovementTimingInformationTable fill the rows, passing it
 * factories for value cells and message rows. It also passes a callback that records every
 * footnote key it meets into the caller's sorted dictionary, so the texts collected across sites
 * can be listed once, in key order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGTimingAnalysisMovFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGTimingAnalysisMovFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Returns a single-column, 150-unit-wide table with one row holding the leg's localized
        /// orientation label followed by ": " and the leg name.
        /// </summary>
        private Table createLegOrientationNameTable(Leg leg)
        {
            double w1 = 150;

            Table t = new Table
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };

            t.Columns.Add(new TableColumn { Width = new GridLength(w1) });

            var tgrp = new TableRowGroup();

            var trow = new TableRow();
            // The label comes from the resource key "enumLegOrientation_" plus the orientation
            // value; FindResource throws when that key is missing, unlike the TryFindResource
            // lookups below.
            trow.Cells.Add(new TableCell(new Paragraph(new Run(((string) base.FindResource("enumLegOrientation_" + leg.Orientation))+": " + leg.Name))));

            tgrp.Rows.Add(trow);

            t.RowGroups.Add(tgrp);
            return t;


        }
        /// <summary>
        /// Records the footnote text for a key once, so repeated marks from many rows or sites
        /// share one entry.
        /// </summary>
        private void addFootnote(SortedDictionary<String, String> fnDict, String key)
        {
            // Returning early keeps Add from throwing on a duplicate key, and the first text
            // stored for a key is kept.
            if (fnDict.ContainsKey(key)) return;
            switch (key)
            {
                // The Min keys read from the movement timing information prefix; for example
                // "MinA" looks up "reportTimingAnalysisMovementTimingInformationFootnote_MinA".
                // TryFindResource yields null for a missing resource, so null can be stored.
                case "MinA": fnDict.Add(key, TryFindResource("reportTimingAnalysisMovementTimingInformationFootnote_" + key) as string); break;
                case "MinD": fnDict.Add(key, TryFindResource("reportTimingAnalysisMovementTimingInformationFootnote_" + key) as string); break;
                case "MinP": fnDict.Add(key, TryFindResource("reportTimingAnalysisMovementTimingInformationFootnote_" + key) as string); break;
                case "MinU": fnDict.Add(key, TryFindResource("reportTimingAnalysisMovementTimingInformationFootnote_" + key) as string); break;
                case "MinV": fnDict.Add(key, TryFindResource("reportTimingAnalysisMovementTimingInformationFootnote_" + key) as string); break;
                case "MinX": fnDict.Add(key, TryFindResource("reportTimingAnalysisMovementTimingInformationFootnote_" + key) as string); break;
                // The "^" text depends only on the first sorted site's cycle time option, and
                // First throws if the group has no sites.
                case "^": if (AssignScheme.GetNetworkSiteOutputset(NetworkCCG.SortedNetworkSites.First()).CurrentOutputSequence.Cycle_time_option == 3)
                    { fnDict.Add(key, TryFindResource("reportTimingAnalysisFootnote_^1") as string); }
                    else { fnDict.Add(key, TryFindResource("reportTimingAnalysisFootnote_^") as string); }
                    break;
                // Any other key uses the general prefix, so "X" looks up
                // "reportTimingAnalysisFootnote_X".
                default: fnDict.Add(key, TryFindResource("reportTimingAnalysisFootnote_" + key) as string); break;
            }
        }

        /// <summary>
        /// Adds the movement timing information rows of one site of the group, from the scheme's
        /// output set, under the site's name.
        /// </summary>
        private void populateMovTimingInfoTable(NetworkSite networkSite, SortedDictionary<string, string> fnDict)
        {
            Outputset outputset = AssignScheme.GetNetworkSiteOutputset(networkSite);
            Output_sequence outputSequence = outputset?.CurrentOutputSequence;
            // A site without a current output sequence adds nothing, not even its heading row.
            if (outputSequence == null)
                return;

            TableRow siteRow = new TableRow();
            TableCell siteCell = createSiteNameCell(networkSite.Site);
            // The heading spans every column of the movement timing table.
            siteCell.ColumnSpan = NetworkSiteReportFragments.MovementTimingInformationTable.Columns;
            siteCell.Padding = new Thickness(0, 3, 0, 3);
            siteRow.Cells.Add(siteCell);
            tablerowgroupMovTimingInfo.Rows.Add(siteRow);

            if (NetworkSiteReportFragments.MovementTimingInformationTable.AddRows(tablerowgroupMovTimingInfo, networkSite.Site, outputset, outputSequence, _formatTimingResults,
                    value => createValueCell(value, TextAlignment.Center),
                    text =>
                    {
                        // Message rows also span the full width and use the alternate row
                        // background.
                        TableCell cell = createMessageCell(text);
                        cell.ColumnSpan = NetworkSiteReportFragments.MovementTimingInformationTable.Columns;
                        TableRow row = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush };
                        row.Cells.Add(cell);
                        return row;
                    },
                    key => addFootnote(fnDict, key)))
            {
                // The flag is only ever set here, never cleared, so one site whose AddRows returns
                // true is enough to set it.
                _showTORfootnote = true;
            }
        }
    }
}
