/*
 * Builds the lane-change section of a network site report inside a WPF FlowDocument. It fills a
 * table from the site output, one block per leg. CreateDocumentContent clears and rebuilds the
 * whole table. It runs when the user report template fragment changes, and when the static
 * leg-order settings event fires while a scheme is assigned. For each leg it adds a heading row,
 * then per-lane rows broken down by movement class, a total row for each lane, and an approach
 * summary row. Footnote keys are collected in a sorted dictionary during that walk and rendered at
 * the end only when footnotes are enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteLaneChangeFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteLaneChangeFlowDoc : Controls.BaseNetworkSiteOutputFlowDocument
    {
        public AssignNetworkSiteLaneChangeFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves the leg-order subscription to follow the scheme. Because the event is static, the
        /// handler keeps this document reachable until the scheme is cleared to null. Changing from
        /// one scheme to another removes the old handler and adds a new one, so one subscription
        /// remains.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            // Removing a newly created delegate still detaches the earlier one, because delegate
            // equality compares target and method.
            if (args.OldValue != null)
                Classes.UserSettingsManager.Options_LegOrder_Changed -= new EventHandler(UserSettingsManager_Show_Road_Names_Changed);

            if (args.NewValue != null)
                Classes.UserSettingsManager.Options_LegOrder_Changed += new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
        }

        /// <summary>
        /// Any change to the template fragment rebuilds the table, because the footnote visibility
        /// read at the end of CreateDocumentContent can come from the fragment.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds everything, because the order of leg blocks comes from the leg-order settings
        /// read in CreateDocumentContent.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Restyles only the existing XAML row and paragraph. The generated table rows are left
        /// untouched.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            trLaneChange.Background = GetSiteOutputOptionBrush();
            paraLaneChange.Style = GetSiteOutputOptionParaStyle();
        }

        protected override void CreateDocumentContent()
        {
            Site site = NetworkSite.Site;
            Outputset siteOutput = SiteOutput;
            TryFindResource("reportValueNAText");

            // Without a scheme or output, the method returns before touching the rows, so any
            // previously built rows stay on screen.
            if (AssignScheme == null || siteOutput == null)
                return;

            SortedDictionary<string, string> footnotesDict = new SortedDictionary<string, string>();

            // The three sections are removed from Blocks, and nothing in this class adds them
            // back, so later rebuilds on this instance keep them hidden.
            if (NetworkSite.HasNwLegConnection == false)
            {
                Blocks.Remove(sectionLaneChanges);
                Blocks.Remove(sectionLaneChangesLOSMethod);
                Blocks.Remove(sectionLaneChangesFootnote);
                return;
            }

            // Clearing first stops a rebuild from appending a second copy of every leg.
            tablerowgroupLaneChangesOutput.Rows.Clear();
            // Legs come in the user's configured order, starting leg and pairing, so the table
            // order follows those options.
            foreach (Output_leg leg in siteOutput.SortedOutput_Legs_User_Settings(Classes.UserSettingsManager.Options_Interface.LegOrderInReports, Classes.UserSettingsManager.Options_Interface.StartingLegInReports, Classes.UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // The network leg is matched by orientation. Legs with no connected approach leg
                // get no block at all, not even a heading.
                if (NetworkSite.NetworkLegs.FirstOrDefault(l => l.Leg.Orientation == leg.Leg.Orientation).ApproachConnectedLeg == null)
                    continue;

                // A separator is added before every leg except the first. Before the first leg the
                // group holds 0 rows, and every leg adds at least two, so the count exceeds 1 from
                // the second leg onward.
                if (tablerowgroupLaneChangesOutput.Rows.Count > 1)
                {
                    TableRow rowSeparator = new TableRow();
                    TableCell cell2 = new TableCell();
                    cell2.ColumnSpan = tableLaneChanges.Columns.Count;
                    rowSeparator.Cells.Add(cell2);
                    tablerowgroupLaneChangesOutput.Rows.Add(rowSeparator);
                }

                TableRow rowLeg = new TableRow();
                rowLeg.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                // The heading reads "orientation: leg name", with the orientation text looked up
                // through the resource key formed from the enum name.
                TableCell cell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()), leg.Leg.Name))));
                cell.Padding = new Thickness(0.0, 3.0, 0.0, 3.0);
                cell.ColumnSpan = tableLaneChanges.Columns.Count;
                rowLeg.Cells.Add(cell);
                tablerowgroupLaneChangesOutput.Rows.Add(rowLeg);

                // Sums the upstream flow of network-connected lanes only, for the approach row.
                // Unconnected lanes add nothing.
                float totalUSflow = 0.0f;

                // A leg with no approach lanes gets a one-way exit message. The continue skips the
                // approach summary row for that leg.
                if (leg.SortedOutputApproachLanes.Count() < 1)
                {
                    TableRow rowOneWayExitLeg = new TableRow();
                    TableCell cellOne = new TableCell(createMessageCellTable(this.TryFindResource("reportLaneChangesOneWayExitLegMsg") as string));
                    cellOne.ColumnSpan = cell.ColumnSpan;
                    cellOne.Style = this.TryFindResource("outputReportStyleTableCellLeg") as Style;
                    rowOneWayExitLeg.Cells.Add(cellOne);
                    rowOneWayExitLeg.Foreground = Brushes.DarkBlue;

                    tablerowgroupLaneChangesOutput.Rows.Add(rowOneWayExitLeg);
                    continue;
                }

                foreach (Output_lane ol in leg.SortedOutputApproachLanes)
                {
                    TableRow rowLane = new TableRow();
                    rowLane.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    // Laneno is zero-based and shown one-based, so lane 0 prints as 1.
                    string str = string.Format(this.TryFindResource("reportLaneSummaryLaneAndNum") as string, (ol.Laneno + 1));
                    // A short lane gets the short-lane suffix first. A display-only lane gets the
                    // segment suffix only if its flow was not moved. The footnote test further
                    // down uses the same condition.
                    if (ol.Lane.IsShortLane == true)
                        str += this.TryFindResource("reportLaneChangesShortLane")?.ToString();
                    else if (ol.Lane.LaneConfiguration == enumSILaneConfigurations.LANE_DISPLAY_ONLY && ol.Shortlane_flow_moved == false)
                        str += this.TryFindResource("reportLaneChangesSegmentLane")?.ToString();

                    TableCell cellLane = createValueCell(str, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    // The chained assignment also sets the heading cell's span again, to the same
                    // column count.
                    cellLane.ColumnSpan = cell.ColumnSpan = tableLaneChanges.Columns.Count;
                    cellLane.Padding = new Thickness(0.0, 0.0, 0.0, 3.0);
                    rowLane.Cells.Add(cellLane);
                    tablerowgroupLaneChangesOutput.Rows.Add(rowLane);

                    // Only movement classes with a calculation get a row.
                    foreach (Output_lane_mc outputlaneMC in ol.CurrentVersionOutputLaneMCs.Where(m => m.Calc_exists == true))
                    {
                        TableRow rowMC = new TableRow();
                        // The label is found by matching MC_class in the site's sorted movement
                        // classes.
                        rowMC.Cells.Add(createValueCell(site.SortedMovementClasses.FirstOrDefault(c => c.MC_class == outputlaneMC.MC_class).Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        // An unconnected lane shows dashes for upstream and net inflow and 0 for
                        // the combined inflow.
                        if (ol.Is_nw_connected == false)
                        {
                            rowMC.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            rowMC.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            rowMC.Cells.Add(createValueCell("0", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            // With nonzero upstream flow, both figures print, even a net inflow of
                            // 0. Otherwise the upstream cell is a dash and net inflow is a dash
                            // when 0. The sum cell always prints, so 0 and 0 give "-", "-", "0".
                            if (outputlaneMC.Upstr_flow_after_exit_sl != 0.0)
                            {
                                rowMC.Cells.Add(createValueCell(outputlaneMC.Upstr_flow_after_exit_sl.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                rowMC.Cells.Add(createValueCell(outputlaneMC.Net_inflow_capconstr.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                rowMC.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                rowMC.Cells.Add(createValueCell(outputlaneMC.Net_inflow_capconstr != 0.0 ? outputlaneMC.Net_inflow_capconstr.ToString("F0") : "-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            }

                            rowMC.Cells.Add(createValueCell((outputlaneMC.Upstr_flow_after_exit_sl + outputlaneMC.Net_inflow_capconstr).ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }

                        // The four cells are changes to the left, to the right, from the left and
                        // from the right. Lane 0 has dashes in both left columns, and lane
                        // Num_entry_lanes − 1 has dashes in both right columns. With 3 entry
                        // lanes, lane 1 shows all four values. A single lane shows four dashes.
                        rowMC.Cells.Add(createValueCell(ol.Laneno != 0 ? outputlaneMC.Lane_change_to_left.ToString("F0") : "-", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        rowMC.Cells.Add(createValueCell(ol.Laneno != leg.Num_entry_lanes - 1 ? outputlaneMC.Lane_change_to_right.ToString("F0") : "-", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        rowMC.Cells.Add(createValueCell(ol.Laneno != 0 ? outputlaneMC.Lane_change_from_left.ToString("F0") : "-", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        rowMC.Cells.Add(createValueCell(ol.Laneno != leg.Num_entry_lanes - 1 ? outputlaneMC.Lane_change_from_right.ToString("F0") : "-", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        // These two blanks line up with the approach row's total-lane-changes and
                        // footnote columns, so Flow_total_capconstr stays in the last column.
                        rowMC.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowMC.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowMC.Cells.Add(createValueCell(outputlaneMC.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        tablerowgroupLaneChangesOutput.Rows.Add(rowMC);
                    }

                    // Lane totals use the lane's own values rather than summing the movement class
                    // rows, with the same connected/unconnected split and edge-lane dashes.
                    TableRow rowTotal = new TableRow();
                    rowTotal.Cells.Add(createApproachCell("Total", TextAlignment.Left));
                    if (ol.Is_nw_connected == false)
                    {
                        rowTotal.Cells.Add(createApproachCell("-", TextAlignment.Right));
                        rowTotal.Cells.Add(createApproachCell("-", TextAlignment.Right));
                        rowTotal.Cells.Add(createApproachCell("0", TextAlignment.Right));
                    }
                    else
                    {
                        rowTotal.Cells.Add(createApproachCell(ol.Upstr_flow_after_exit_sl.ToString("F0"), TextAlignment.Right));
                        rowTotal.Cells.Add(createApproachCell(ol.Net_inflow_capconstr.ToString("F0"), TextAlignment.Right));
                        rowTotal.Cells.Add(createApproachCell((ol.Upstr_flow_after_exit_sl + ol.Net_inflow_capconstr).ToString("F0"), TextAlignment.Right));
                        // Only connected lanes feed the approach upstream total, matching the
                        // dashes printed for unconnected lanes.
                        totalUSflow += ol.Upstr_flow_after_exit_sl;
                    }
                    rowTotal.Cells.Add(createApproachCell(ol.Laneno != 0 ? ol.Lane_change_to_left.ToString("F0") : "-", TextAlignment.Center));
                    rowTotal.Cells.Add(createApproachCell(ol.Laneno != leg.Num_entry_lanes - 1 ? ol.Lane_change_to_right.ToString("F0") : "-", TextAlignment.Center));
                    rowTotal.Cells.Add(createApproachCell(ol.Laneno != 0 ? ol.Lane_change_from_left.ToString("F0") : "-", TextAlignment.Center));
                    rowTotal.Cells.Add(createApproachCell(ol.Laneno != leg.Num_entry_lanes - 1 ? ol.Lane_change_from_right.ToString("F0") : "-", TextAlignment.Center));
                    rowTotal.Cells.Add(createApproachCell(""));
                    rowTotal.Cells.Add(createApproachCell(""));
                    rowTotal.Cells.Add(createApproachCell(ol.Flow_total_capconstr.ToString("F0"), TextAlignment.Right));
                    tablerowgroupLaneChangesOutput.Rows.Add(rowTotal);
                }

                // The approach row mixes sources. Upstream is the sum of connected lanes, and net
                // inflow is the leg's own value. For example, connected lanes with 400 and 250
                // upstream and a leg net inflow of 120 give 650, 120 and 770.
                TableRow rowApproach = new TableRow();
                rowApproach.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                TableCell cellApp = createIntersectionCell(this.TryFindResource("reportLaneSummaryApproach") as string, TextAlignment.Left);
                cellApp.ColumnSpan = 1;
                rowApproach.Cells.Add(cellApp);
                rowApproach.Cells.Add(createIntersectionCell(totalUSflow.ToString("F0"), TextAlignment.Right));
                float netInflows = leg.Net_inflow_capconstr;
                rowApproach.Cells.Add(createIntersectionCell(netInflows.ToString("F0"), TextAlignment.Right));
                rowApproach.Cells.Add(createIntersectionCell((totalUSflow + netInflows).ToString("F0"), TextAlignment.Right));
                rowApproach.Cells.Add(createIntersectionCell(""));
                rowApproach.Cells.Add(createIntersectionCell(""));
                rowApproach.Cells.Add(createIntersectionCell(""));
                rowApproach.Cells.Add(createIntersectionCell(""));
                // Per-lane direction columns stay blank here. Only the leg's total lane changes is
                // shown, as a dash when it is 0.
                rowApproach.Cells.Add(createIntersectionCell(leg.Total_lane_changes != 0 ? leg.Total_lane_changes.ToString("F0") : "-", TextAlignment.Right));
                // Footnote "1" marks the approach when any lane is short, or is display-only with
                // unmoved flow. Otherwise the superscript cell holds an empty string.
                string fn = "";
                if (leg.SortedOutputApproachLanes.Any(ol => (ol.Lane.IsShortLane == true) ||
                    ((ol.Lane.LaneConfiguration == enumSILaneConfigurations.LANE_DISPLAY_ONLY) && (ol.Shortlane_flow_moved == false))))
                {
                    fn = "1";
                    addFootnote(footnotesDict, fn);
                }
                rowApproach.Cells.Add(createIntersectionSuperscriptCell(fn));
                rowApproach.Cells.Add(createIntersectionCell(leg.Flow_total_capconstr.ToString("F0"), TextAlignment.Right));
                tablerowgroupLaneChangesOutput.Rows.Add(rowApproach);
            }

            // Padding is applied once, after every row exists, so the generated rows are included.
            applyRowLeftRightPadding(tablerowgroupLaneChangesOutput);

            bool footnotesVisible;
            // A template fragment's setting wins. Otherwise the standard report settings are
            // searched by their report and fragment IDs.
            if (UserRepTemplateReportFragment != null)
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            else
                footnotesVisible = Classes.UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 120).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12001).FootnotesVisible;

            // When footnotes are hidden, the method-description rows are cleared as well, so both
            // disappear together.
            if (footnotesVisible == true)
            {
                generateReportDescription();

                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, footnotesDict);
            }
            else
            {
                rowgroupLOSMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
            }
        }

        /// <summary>
        /// Ignores keys already present, so many legs needing footnote "1" produce one entry. The
        /// text comes from a resource key built from the key, such as
        /// "reportLaneChangesFootnote_1". The sorted dictionary renders the footnotes in key order.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key) == false)
                fnDict.Add(key, this.TryFindResource(string.Format("reportLaneChangesFootnote_{0}", key)) as string);
        }

        /// <summary>
        /// Wraps the message in a one-column, one-row table with a 5-unit bottom margin, so it can
        /// sit in a single spanning cell of the outer table.
        /// </summary>
        private Table createMessageCellTable(string str)
        {
            Table table = new Table();
            table.Margin = new Thickness(0.0, 0.0, 0.0, 5.0);
            table.Padding = new Thickness(0.0);

            TableColumn column = new TableColumn();
            table.Columns.Add(column);

            TableRowGroup headerRowGroup = new TableRowGroup();
            TableRow headerRow = new TableRow();

            TableCell cell = new TableCell(new Paragraph(new Run(str)));

            headerRow.Cells.Add(cell);
            headerRowGroup.Rows.Add(headerRow);

            table.RowGroups.Add(headerRowGroup);

            return table;
        }

        private void generateReportDescription()
        {
            // Cleared before adding, so repeated rebuilds show the note only once.
            rowgroupLOSMethodDescrip.Rows.Clear();
            Reports.ReportCommon.AddRowLaneChangesNote(rowgroupLOSMethodDescrip);
        }

    }

}
