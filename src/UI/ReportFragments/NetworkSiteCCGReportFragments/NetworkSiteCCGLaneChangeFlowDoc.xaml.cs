/*
 * Builds a lane-change table for a network report. It clears the output row group and walks each
 * network site in sorted order, then each of that site's output legs in the user's report leg
 * order, then each approach lane. For these it emits a site row, a leg row, rows for each movement
 * class, a lane total row and an approach summary row. Flow columns are filled only for
 * network-connected lanes, and lane-change columns show a dash at the outer entry lanes. Footnote
 * keys collected while rows are built are shared across all sites and rendered at the end, with a
 * description note, when footnotes are enabled. A change to the leg-order setting rebuilds the
 * whole table through the same method.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;


namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteCCGLaneChangeFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGLaneChangeFlowDoc: BaseNetworkCCGOutputFlowDocument
    {
        public NetworkSiteCCGLaneChangeFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves the leg-order subscription from the old network to the new one. The handler is
        /// removed when a network is detached and added when one is attached, so replacing one
        /// network with another leaves a single subscription rather than stacking them.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue is not null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }
            base.NetworkPropertyChanged(args);
            if (args.NewValue is not null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// Rebuilds the table when the report leg order changes. The rebuild clears the row groups
        /// first, so repeated calls do not duplicate rows.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object? sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // With no network output nothing is cleared or rebuilt, and any rows already present
            // stay as they are.
            if (NetworkCCG.Network.NetworkOutput is not null)
            {
                // Maps footnote key to footnote text and is sorted by key. It is shared by every
                // site and leg, so a footnote raised by several legs is stored once.
                SortedDictionary<string, string?> fnDict = [];

                tablerowgroupLaneChangesOutput.Rows.Clear();
                foreach (NetworkSite networkSite in NetworkCCG.SortedNetworkSites)
                {
                    TableRow trSiteName = new();
                    TableCell cellSiteName = createSiteNameCell(networkSite.Site);
                    // The site name row spans every column of the table, as do the leg name and
                    // lane name rows below.
                    cellSiteName.ColumnSpan = tableLaneChanges.Columns.Count;
                    cellSiteName.Padding = new Thickness(0, 3, 0, 3);
                    trSiteName.Cells.Add(cellSiteName);
                    tablerowgroupLaneChangesOutput.Rows.Add(trSiteName);

                    Site s = networkSite.Site;
                    Outputset os = networkSite.SiteOutputset;

                    var naText = TryFindResource("reportValueNAText") as string;

                    // A site without an output set still keeps its name row but gets no leg rows.
                    if (os is null)
                    {
                        continue;
                    }

                    // Counts only legs that pass the connection check below and restarts at each
                    // site. This way a spacer row separates legs within a site but never comes
                    // before the first one.
                    int legctr = 0;

                    // Leg order, starting leg and leg pairing all come from the user's interface
                    // options, which is why a leg-order change triggers a rebuild.
                    foreach (Output_leg outputleg in os.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, 
                        UserSettingsManager.Options_Interface.StartingLegInReports, 
                        UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                    {
                        // Finds the site's network leg with the same orientation. A leg whose
                        // approach has no connected leg is left out of the table and out of the
                        // count.
                        if (networkSite.NetworkLegs.FirstOrDefault(l => l.Leg.Orientation == outputleg.Leg.Orientation).ApproachConnectedLeg is null)
                        {
                            continue;
                        }

                        legctr++;

                        if (legctr > 1)
                        {
                            TableRow trBlank;
                            TableCell cellBlank;
                            trBlank = new TableRow();
                            cellBlank = new TableCell();
                            cellBlank.ColumnSpan = tableLaneChanges.Columns.Count();
                            trBlank.Cells.Add(cellBlank);
                            tablerowgroupLaneChangesOutput.Rows.Add(trBlank);
                        }

                        string? orientstr;
                        // The leg label is the localized orientation text, a colon and the leg
                        // name.
                        orientstr = string.Format("{0}: {1}",
                                    TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()),
                                    outputleg.Leg.Name);
                        TableRow trLegNameRow = new TableRow();

                        trLegNameRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                        var cellApproach = new TableCell(new Paragraph(new Run(orientstr)));

                        cellApproach.Padding = new Thickness(0, 3, 0, 3);
                        cellApproach.ColumnSpan = tableLaneChanges.Columns.Count;
                        trLegNameRow.Cells.Add(cellApproach);

                        tablerowgroupLaneChangesOutput.Rows.Add(trLegNameRow);

                        // Sums the upstream flow over this leg's network-connected lanes for the
                        // approach summary row. Lanes that are not network-connected add nothing,
                        // and the sum restarts for every leg.
                        float upstreamFlow = 0;

                        // A leg with no approach lanes is shown as an exit leg with a message row
                        // only. Moving on to the next leg also skips the approach summary row.
                        if (outputleg.SortedOutputApproachLanes.Count() < 1)
                        {
                            TableRow trExitMsg = new();
                            TableCell cellExitMsg = new TableCell(createMessageCellTable(TryFindResource("reportLaneChangesOneWayExitLegMsg") as string));
                            cellExitMsg.ColumnSpan = cellApproach.ColumnSpan;
                            cellExitMsg.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                            trExitMsg.Cells.Add(cellExitMsg);
                            trExitMsg.Foreground = Brushes.DarkBlue;
                            tablerowgroupLaneChangesOutput.Rows.Add(trExitMsg);
                            continue;
                        }

                        foreach (Output_lane output_app_Lane in outputleg.SortedOutputApproachLanes)
                        {
                            TableRow tr_app;

                            tr_app = new TableRow();
                            tr_app.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                            // Laneno is zero-based, so lane 0 is displayed with the number 1.
                            string str = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, output_app_Lane.Laneno+1);
                            // Short lanes, and short-configured lanes whose flow was not moved,
                            // get a suffix. The same test later decides footnote 1 in the approach
                            // row.
                            if (output_app_Lane.Lane.IsShortLane)
                            {
                                str += TryFindResource("reportLaneChangesShortLane")?.ToString();
                            }
                            else if (output_app_Lane.Lane.LaneConfiguration == enumSILaneConfigurations.Short && !output_app_Lane.Shortlane_flow_moved)
                            {
                                str += TryFindResource("reportLaneChangesSegmentLane")?.ToString();
                            }

                            TableCell cellLaneName;
                            cellLaneName = createValueCell(str,
                                TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                            cellLaneName.ColumnSpan = tableLaneChanges.Columns.Count;
                            cellLaneName.Padding = new Thickness(0, 0, 0, 3);

                            tr_app.Cells.Add(cellLaneName);
                            tablerowgroupLaneChangesOutput.Rows.Add(tr_app);

                            // Adds one row per movement class that has calculated results. Its
                            // label comes from the site movement class with the same MC_class.
                            foreach (Output_lane_mc alane in output_app_Lane.CurrentVersionOutputLaneMCs.Where(m => m.Calc_exists))
                            {
                                TableRow trMvt = new();

                                var fnc = s.SortedMovementClasses.FirstOrDefault(c => c.MC_class == alane.MC_class);
                                var cell = createValueCell(fnc.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                                trMvt.Cells.Add(cell);

                                // The three cells after the label are upstream flow, net inflow
                                // and their sum.
                                if (output_app_Lane.Is_nw_connected)
                                {
                                    // Zero upstream flow shows a dash, and in that case a zero net
                                    // inflow also shows a dash. For example, upstream 0 with
                                    // inflow 120 gives "-", "120", "120", while 0 and 0 give "-",
                                    // "-", "0".
                                    if (alane.Upstr_flow_after_exit_sl == 0)
                                    {
                                        trMvt.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                        trMvt.Cells.Add(createValueCell(alane.Net_inflow_capconstr != 0 ? alane.Net_inflow_capconstr.ToString("F0") : "-",
                                            TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    }
                                    else
                                    {
                                        trMvt.Cells.Add(createValueCell(alane.Upstr_flow_after_exit_sl.ToString("F0"),
                                            TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                        trMvt.Cells.Add(createValueCell(alane.Net_inflow_capconstr.ToString("F0"),
                                            TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    }
                                    trMvt.Cells.Add(createValueCell((alane.Upstr_flow_after_exit_sl + alane.Net_inflow_capconstr).ToString("F0"),
                                        TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    // Lanes that are not network-connected show dashes for
                                    // upstream flow and inflow and 0 for their sum.
                                    trMvt.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    trMvt.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    trMvt.Cells.Add(createValueCell("0", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                }

                                // Lane 0 has no lane on its left and the last entry lane has none
                                // on its right, so those change columns show a dash. With three
                                // entry lanes, lane 0 dashes both left columns, lane 2 both right
                                // columns, and lane 1 shows all four; with one entry lane all four
                                // are dashes.
                                trMvt.Cells.Add(createValueCell(output_app_Lane.Laneno != 0 ? alane.Lane_change_to_left.ToString("F0") : "-",
                                    TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                trMvt.Cells.Add(createValueCell(output_app_Lane.Laneno != outputleg.Num_entry_lanes - 1 ? alane.Lane_change_to_right.ToString("F0") : "-",
                                    TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                trMvt.Cells.Add(createValueCell(output_app_Lane.Laneno != 0 ? alane.Lane_change_from_left.ToString("F0") : "-",
                                    TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                trMvt.Cells.Add(createValueCell(output_app_Lane.Laneno != outputleg.Num_entry_lanes - 1 ? alane.Lane_change_from_right.ToString("F0") : "-",
                                    TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                                // These two empty cells sit where the approach row puts its total
                                // lane changes and footnote marker. Every detail row has eleven
                                // cells and ends with the total flow.
                                trMvt.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                trMvt.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                trMvt.Cells.Add(createValueCell(alane.Flow_total_capconstr.ToString("F0"),
                                    TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                                tablerowgroupLaneChangesOutput.Rows.Add(trMvt);
                            }

                            // The lane total row repeats the movement-row layout with the lane's
                            // own values. Unlike the movement rows, it prints zero upstream flow
                            // and zero inflow as numbers instead of dashes.
                            TableRow tr = new();
                            tr.Cells.Add(createApproachCell("Total", TextAlignment.Left));

                            if (output_app_Lane.Is_nw_connected)
                            {
                                tr.Cells.Add(createApproachCell(output_app_Lane.Upstr_flow_after_exit_sl.ToString("F0"),
                                TextAlignment.Right));
                                tr.Cells.Add(createApproachCell(output_app_Lane.Net_inflow_capconstr.ToString("F0"),
                                TextAlignment.Right));
                                tr.Cells.Add(createApproachCell((output_app_Lane.Upstr_flow_after_exit_sl + output_app_Lane.Net_inflow_capconstr).ToString("F0"),
                                TextAlignment.Right));

                                // Only network-connected lanes add to the leg's upstream flow.
                                upstreamFlow += output_app_Lane.Upstr_flow_after_exit_sl;
                            }
                            else
                            {
                                tr.Cells.Add(createApproachCell("-", TextAlignment.Right));
                                tr.Cells.Add(createApproachCell("-", TextAlignment.Right));
                                tr.Cells.Add(createApproachCell("0", TextAlignment.Right));
                            }

                            tr.Cells.Add(createApproachCell(output_app_Lane.Laneno != 0 ? output_app_Lane.Lane_change_to_left.ToString("F0") : "-",
                                TextAlignment.Center));
                            tr.Cells.Add(createApproachCell(output_app_Lane.Laneno != outputleg.Num_entry_lanes - 1 ? output_app_Lane.Lane_change_to_right.ToString("F0") : "-",
                                TextAlignment.Center));
                            tr.Cells.Add(createApproachCell(output_app_Lane.Laneno != 0 ? output_app_Lane.Lane_change_from_left.ToString("F0") : "-",
                                TextAlignment.Center));
                            tr.Cells.Add(createApproachCell(output_app_Lane.Laneno != outputleg.Num_entry_lanes - 1 ? output_app_Lane.Lane_change_from_right.ToString("F0") : "-",
                                TextAlignment.Center));
                            tr.Cells.Add(createApproachCell(""));
                            tr.Cells.Add(createApproachCell(""));
                            tr.Cells.Add(createApproachCell(output_app_Lane.Flow_total_capconstr.ToString("F0"),
                                TextAlignment.Right));

                            tablerowgroupLaneChangesOutput.Rows.Add(tr);
                        }

                        // The approach summary row uses the accumulated upstream flow but takes
                        // net inflow, lane changes and total flow from the leg's own values.
                        TableRow trApp = new TableRow();

                        trApp.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                        var cell_approach = createIntersectionCell(TryFindResource("reportLaneSummaryApproach") as string,
                                TextAlignment.Left);
                        // The label covers only the first column so that the flow totals line up
                        // under the lane columns.
                        cell_approach.ColumnSpan = 1;
                        trApp.Cells.Add(cell_approach);
                        trApp.Cells.Add(createIntersectionCell(upstreamFlow.ToString("F0"),
                            TextAlignment.Right));
                        trApp.Cells.Add(createIntersectionCell(outputleg.Net_inflow_capconstr.ToString("F0"),
                            TextAlignment.Right));
                        trApp.Cells.Add(createIntersectionCell((upstreamFlow + outputleg.Net_inflow_capconstr).ToString("F0"),
                            TextAlignment.Right));

                        // Four empty cells fill the per-direction lane-change columns, because the
                        // leg shows only a combined total.
                        trApp.Cells.Add(createIntersectionCell(""));
                        trApp.Cells.Add(createIntersectionCell(""));
                        trApp.Cells.Add(createIntersectionCell(""));
                        trApp.Cells.Add(createIntersectionCell(""));

                        // A zero total of lane changes shows a dash.
                        trApp.Cells.Add(createIntersectionCell(outputleg.Total_lane_changes != 0 ? outputleg.Total_lane_changes.ToString("F0") : "-", TextAlignment.Right));
                        var fnkey = "";
                        // This is the same short-lane test as the lane suffix. If any approach
                        // lane matches, the leg gets marker "1" and the footnote text is stored
                        // once.
                        if (outputleg.SortedOutputApproachLanes.Any(ol => ol.Lane.IsShortLane ||
                            (ol.Lane.LaneConfiguration == enumSILaneConfigurations.Short && !ol.Shortlane_flow_moved)))
                        {
                            fnkey = "1";
                            addFootnote(fnDict, fnkey);
                        }
                        // An empty key still adds a cell, which keeps the total flow in the last
                        // position.
                        trApp.Cells.Add(createIntersectionSuperscriptCell(fnkey));
                        trApp.Cells.Add(createIntersectionCell(outputleg.Flow_total_capconstr.ToString("F0"), TextAlignment.Right));
                        tablerowgroupLaneChangesOutput.Rows.Add(trApp);
                    }
                }

                // Runs only after every row exists, so it sees the complete row group, rebuilt
                // rows included.
                applyRowLeftRightPadding(tablerowgroupLaneChangesOutput);

                // When the report runs from a user template, that fragment's footnote flag
                // decides. Otherwise the standard settings for report 120, fragment 12001, decide.
                if (UserRepTemplateReportFragment is not null)
                {
                    bool? footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible;
                    if (footnotesVisible.Value)
                    {
                        // Footnote rows are cleared before being repopulated, and the description
                        // clears its own group, so a rebuild leaves one copy of each.
                        tablerowgroupFootnote.Rows.Clear();
                        generateReportDescription();
                        PopulateFootnotes(tablerowgroupFootnote, fnDict);
                    }
                    else
                    {
                        // With footnotes hidden, both groups are emptied so that a note or
                        // footnotes from an earlier build disappear.
                        rowgroupLOSMethodDescrip.Rows.Clear();
                        tablerowgroupFootnote.Rows.Clear();
                    }
                }
                else if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 120).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12001).FootnotesVisible)
                {
                    tablerowgroupFootnote.Rows.Clear();
                    generateReportDescription();
                    PopulateFootnotes(tablerowgroupFootnote, fnDict);
                }
                else
                {
                    rowgroupLOSMethodDescrip.Rows.Clear();
                    tablerowgroupFootnote.Rows.Clear();
                }
            }
        }

        /// <summary>
        /// Clears the description group before adding the lane-changes note, so repeated rebuilds
        /// leave exactly one note.
        /// </summary>
        private void generateReportDescription()
        {
            rowgroupLOSMethodDescrip.Rows.Clear();
            ReportCommon.AddRowLaneChangesNote(rowgroupLOSMethodDescrip);
        }

        #region Footnotes

        /// <summary>
        /// Adds a key only the first time it is seen. Its text is the resource named from the key,
        /// so key "1" reads "reportLaneChangesFootnote_1"; a missing or non-string resource is
        /// stored as null.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string?> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource(string.Format("reportLaneChangesFootnote_{0}", key)) as string);
            }
        }

        #endregion


        /// <summary>
        /// Wraps the exit-leg message in a nested table of one column and one cell, with a bottom
        /// margin of 5 to separate it from the next leg.
        /// </summary>
        private Table createMessageCellTable(string? str)
        {
            Table table = new Table();
            table.Margin = new Thickness(0, 0, 0, 5);
            table.Padding = new Thickness(0);
            TableColumn col_1;
            col_1 = new TableColumn();
            table.Columns.Add(col_1);
            TableRowGroup rg_header;
            rg_header = new TableRowGroup();
            TableRow tr_header_1;
            tr_header_1 = new TableRow();
            TableCell tc_1 = new TableCell(new Paragraph(new Run(str)));
            tr_header_1.Cells.Add(tc_1);
            rg_header.Rows.Add(tr_header_1);

            table.RowGroups.Add(rg_header);
            return table;
        }
    }
}
