/*
 * Builds pieces of a WPF flow-document timing report from localized resources. It makes a one-cell
 * table that labels a leg by orientation and name, a shaded message cell, and a footnote
 * collector. The collector maps each footnote key to its resource text in a sorted dictionary, so
 * the footnotes come out ordered by key.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments {
    /// <summary>
    /// Interaction logic for NetworkSiteTimingAnalysisMovDataFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteTimingAnalysisMovDataFlowDoc : BaseNetworkSiteOutputFlowDocument {

        private Table createLegOrientNameTable(Leg leg) {
            Table table = new Table { Margin = new Thickness(0, 0, 0, 0), Padding = new Thickness(0, 0, 0, 0) };
            table.Columns.Add(new TableColumn() { Width = new GridLength(150) }); //Column
            TableRowGroup rowGroup = new TableRowGroup(); //Row group
            TableRow row1 = new TableRow(); //Row 1
        
            // The label is the resource "enumLegOrientation_" plus the orientation value, then ":
            // " and the leg name. FindResource throws when that key is missing.
            row1.Cells.Add(new TableCell(new Paragraph(new Run((string)FindResource("enumLegOrientation_" + leg.Orientation) + ": " + leg.Name))));
            rowGroup.Rows.Add(row1);
            table.RowGroups.Add(rowGroup);
            return table;
        }

        private TableCell createMessageCell(string str) {
            TableCell cell = new TableCell(new Paragraph(new Run(str))) { Padding = new Thickness(0, 6, 0, 6) };
            // The shaded background uses the same brush as alternate table rows.
            cell.Background = (System.Windows.Media.Brush)this.FindResource("outputReportBrushTableRowAlternBackground");
            return cell;
        }

        private void addFootnote(SortedDictionary<string, string> fnDict, string key) {
            // Only a key's first addition is stored, so repeated keys are ignored. TryFindResource
            // gives null for a missing resource, so a stored text can be null.
            if (!fnDict.ContainsKey(key)) {
                if (key.Equals("^")) {
                    // A cycle-time option of 3 selects the "^1" variant of the caret footnote.
                    if (NetworkSite.SiteOutputset.CurrentOutputSequence.Cycle_time_option == 3) {
                        fnDict.Add(key, TryFindResource("reportTimingAnalysisFootnote_^1") as string);
                    }
                    else {
                        fnDict.Add(key, TryFindResource("reportTimingAnalysisFootnote_^") as string);
                    }
                }
                else if (key.Equals("MinA") || key.Equals("MinV") || key.Equals("MinU") || key.Equals("MinD") || key.Equals("MinP") || key.Equals("MinX")) {
                    // These six Min keys take their text from the movement-timing footnote
                    // resources rather than the general ones.
                    fnDict.Add(key, TryFindResource($"reportTimingAnalysisMovementTimingInformationFootnote_{key}") as string);
                } else {
                    fnDict.Add(key, TryFindResource($"reportTimingAnalysisFootnote_{key}") as string);
                }
            }
        }
    }

}
