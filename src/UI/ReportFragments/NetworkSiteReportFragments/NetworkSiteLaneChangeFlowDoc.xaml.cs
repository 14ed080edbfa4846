/*
 * Builds the lane-change section of a network site report as a WPF flow document. For each
 * approach leg that has an upstream connected leg, it writes a header row. It then writes, for
 * each lane, one row per movement class followed by a lane total row, and closes the leg with an
 * approach total row. The network, template-fragment and leg-order change handlers all call
 * CreateDocumentContent, which rebuilds the table from the site's output set. The footnotes that
 * the rows need are collected in a sorted dictionary during the build. They are written out at the
 * end, but only when footnotes are turned on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteLaneChangeFlowDoc.xaml.
    /// </summary>
    public partial class NetworkSiteLaneChangeFlowDoc
    {
        #region Constructor

        public NetworkSiteLaneChangeFlowDoc()
        {
            InitializeComponent();
        }
        #endregion

        #region Property changed event handlers

        /// <summary>
        /// Subscribes to leg order changes when NetworkProperty changes.
        /// </summary>
        /// <param name="args"></param>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            // The handler is removed from the old network and added for the new one, so swapping
            // networks does not leave the same handler registered twice.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// Refreshes the document when Network option property changes.
        /// </summary>
        /// <param name="args"></param>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The content is built only once a Network is set, because CreateDocumentContent reads
            // NetworkSite.
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Recreates the document when the leg order changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e"></param>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Refreshes the document when SiteOutputOption changes.
        /// </summary>
        /// <param name="args"></param>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // This handler only restyles the existing row background and paragraph text and does
            // not rebuild the table.
            base.SiteOutputOptionPropertyChanged(args);

            // Alternate row color

            trLaneChange.Background = GetSiteOutputOptionBrush();

            // Text color 

            paraLaneChange.Style = GetSiteOutputOptionParaStyle();
        }

        #endregion

        #region Output methods

        /// <summary>
        /// Creates document content. 
        /// </summary>
        protected override void CreateDocumentContent()
        {
            Site site = NetworkSite.Site;
            Outputset outputset = NetworkSite.SiteOutputset;

            // With no output set, nothing is changed and whatever content is already in the
            // document stays.
            if (outputset != null)
            {
                string footnoteDesignator;
                TableRow tr;
                SortedDictionary<string, string> footnotesDictionary = new SortedDictionary<string, string>();

                // A site with no connected network leg has its three lane-change sections taken
                // out of the document, and the method returns before any rows are built.
                if (!NetworkSite.HasNwLegConnection)
                {
                    // No connected legs, so the lane changes sections are not shown
                    Blocks.Remove(sectionLaneChanges);
                    Blocks.Remove(sectionLaneChangesLOSMethod);
                    Blocks.Remove(sectionLaneChangesFootnote);
                    return;
                }

                // Lane changes table
                tablerowgroupLaneChangesOutput.Rows.Clear();
                // Legs are visited in the order set by the user's report options for leg order,
                // starting leg and leg pairing, so changing those options reorders the table on
                // the next rebuild.
                foreach (Output_leg outputleg in
                    outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                        UserSettingsManager.Options_Interface.StartingLegInReports,
                        UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // The network leg is matched to the output leg by orientation. Legs without an
                    // approach connected leg get no rows at all.
                    if (NetworkSite.NetworkLegs.FirstOrDefault(l => l.Leg.Orientation == outputleg.Leg.Orientation).ApproachConnectedLeg == null)
                    {
                        continue;
                    }

                    // After a leg is written, the table holds its header plus at least one more
                    // row, so every leg shown after the first is preceded by a blank row spanning
                    // all columns.
                    if (tablerowgroupLaneChangesOutput.Rows.Count() > 1)
                    {
                        // Add a blank row 

                        TableRow trBlank = new TableRow();
                        TableCell tcBlank = new TableCell();
                        tcBlank.ColumnSpan = tableLaneChanges.Columns.Count(); ;
                        trBlank.Cells.Add(tcBlank);
                        tablerowgroupLaneChangesOutput.Rows.Add(trBlank);
                    }

                    // Header row

                    tr = new TableRow();
                    tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    // The header text is the resource found under "enumLegOrientation_" plus the
                    // orientation name, then a colon and the leg's name. The cell spans every
                    // column of the table.
                    TableCell tc = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}",
                        TryFindResource("enumLegOrientation_" +
                        outputleg.Orientation.ToString()), outputleg.Leg.Name))));
                    tc.Padding = new Thickness(0, 3, 0, 3);
                    tc.ColumnSpan = tableLaneChanges.Columns.Count();
                    tr.Cells.Add(tc);
                    tablerowgroupLaneChangesOutput.Rows.Add(tr);

                    // This sums the upstream flow of network-connected lanes only, for the
                    // approach total row. For example, connected lanes with 300 and 250 and one
                    // unconnected lane give 550.
                    float sumUpstrFlow = 0F;

                    // A leg with no approach lanes gets a single message row in dark blue instead
                    // of lane rows. Such a leg also gets no approach total row and no footnote.
                    if (outputleg.SortedOutputApproachLanes.Count() < 1)
                    {
                        // One-way exit leg without approach lanes
                        TableRow tr2 = new TableRow();
                        TableCell tc2 = new TableCell(createMessageCellTable(TryFindResource("reportLaneChangesOneWayExitLegMsg") as string));
                        tc2.ColumnSpan = tc.ColumnSpan;
                        tc2.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                        tr2.Cells.Add(tc2);
                        tr2.Foreground = Brushes.DarkBlue;
                        tablerowgroupLaneChangesOutput.Rows.Add(tr2);
                    }
                    else
                    {
                        // Create output rows for each lane

                        foreach (Output_lane ol in outputleg.SortedOutputApproachLanes)
                        {
                            tr = new TableRow();
                            tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                            // The resource format string receives a 1-based lane number, so Laneno
                            // 0 is shown as lane 1.
                            string strLaneAndNo = (string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, ol.Laneno + 1));

                            // A short lane gets the short-lane suffix. A LeftTurnShareThrough lane
                            // whose short-lane flow was not moved gets the segment-lane suffix
                            // instead. The same two conditions decide footnote 1 further down.
                            if (ol.Lane.IsShortLane)
                            {
                                strLaneAndNo += TryFindResource("reportLaneChangesShortLane")?.ToString();
                            }
                            else if (ol.Lane.LaneConfiguration == enumSILaneConfigurations.LeftTurnShareThrough && !ol.Shortlane_flow_moved)
                            {
                                strLaneAndNo += TryFindResource("reportLaneChangesSegmentLane")?.ToString();
                            }

                            tc = createValueCell(strLaneAndNo, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                            tc.ColumnSpan = tc.ColumnSpan = tableLaneChanges.Columns.Count();
                            tc.Padding = new Thickness(0, 0, 0, 3);
                            tr.Cells.Add(tc);
                            tablerowgroupLaneChangesOutput.Rows.Add(tr);

                            // Start mc rows for this lane

                            IEnumerable<Output_lane_mc> lanes = ol.CurrentVersionOutputLaneMCs.Where(m => m.Calc_exists);

                            // Only movement-class records with Calc_exists set produce rows. The
                            // row label is the display id of the site movement class that has the
                            // same MC_class.
                            foreach (Output_lane_mc outputlaneMC in lanes)
                            {
                                tr = new TableRow();
                                tr.Cells.Add(createValueCell(site.SortedMovementClasses.FirstOrDefault(c => c.MC_class == outputlaneMC.MC_class).Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                                // A network-connected lane fills the upstream-flow, net-inflow and
                                // sum columns. Any other lane shows "-", "-" and "0".
                                if (ol.Is_nw_connected)
                                {
                                    // When the upstream flow is zero, its cell shows "-", and net
                                    // inflow also shows "-" if it is zero. The sum is still
                                    // printed. For example, upstream 0 with net inflow 120 gives
                                    // "-", "120", "120".
                                    if (outputlaneMC.Upstr_flow_after_exit_sl != 0)
                                    {
                                        tr.Cells.Add(createValueCell(outputlaneMC.Upstr_flow_after_exit_sl.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell(outputlaneMC.Net_inflow_capconstr.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    }
                                    else
                                    {
                                        tr.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell(outputlaneMC.Net_inflow_capconstr != 0 ? outputlaneMC.Net_inflow_capconstr.ToString("F0") : "-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    }
                                    tr.Cells.Add(createValueCell((outputlaneMC.Upstr_flow_after_exit_sl + outputlaneMC.Net_inflow_capconstr).ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    tr.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createValueCell("0", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                }

                                // Lane index 0 shows "-" in both left columns, and index
                                // Num_entry_lanes - 1 shows "-" in both right columns. With 3
                                // entry lanes, lane 0 has dashes on the left, lane 2 on the right,
                                // and lane 1 shows all four values.
                                tr.Cells.Add(createValueCell(ol.Laneno != 0 ? outputlaneMC.Lane_change_to_left.ToString("F0") : "-", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell(ol.Laneno != outputleg.Num_entry_lanes - 1 ? outputlaneMC.Lane_change_to_right.ToString("F0") : "-", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell(ol.Laneno != 0 ? outputlaneMC.Lane_change_from_left.ToString("F0") : "-", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell(ol.Laneno != outputleg.Num_entry_lanes - 1 ? outputlaneMC.Lane_change_from_right.ToString("F0") : "-", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                // The two empty cells line up with the approach row's lane-change
                                // total and footnote columns, which keeps the flow total in the
                                // eleventh and last column.
                                tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell(outputlaneMC.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                                tablerowgroupLaneChangesOutput.Rows.Add(tr);
                            }

                            // Add this lane's total row

                            tr = new TableRow();
                            // The lane total row has the same column layout but uses the
                            // lane-level values. Only a connected lane adds its upstream flow to
                            // the approach sum.
                            tr.Cells.Add(createApproachCell("Total", TextAlignment.Left));

                            if (ol.Is_nw_connected)
                            {
                                tr.Cells.Add(createApproachCell(ol.Upstr_flow_after_exit_sl.ToString("F0"), TextAlignment.Right));
                                tr.Cells.Add(createApproachCell(ol.Net_inflow_capconstr.ToString("F0"), TextAlignment.Right));
                                tr.Cells.Add(createApproachCell((ol.Upstr_flow_after_exit_sl + ol.Net_inflow_capconstr).ToString("F0"), TextAlignment.Right));
                                sumUpstrFlow += ol.Upstr_flow_after_exit_sl;
                            }
                            else
                            {
                                tr.Cells.Add(createApproachCell("-", TextAlignment.Right));
                                tr.Cells.Add(createApproachCell("-", TextAlignment.Right));
                                tr.Cells.Add(createApproachCell("0", TextAlignment.Right));
                            }

                            tr.Cells.Add(createApproachCell(ol.Laneno != 0 ? ol.Lane_change_to_left.ToString("F0") : "-", TextAlignment.Center));
                            tr.Cells.Add(createApproachCell(ol.Laneno != outputleg.Num_entry_lanes - 1 ? ol.Lane_change_to_right.ToString("F0") : "-", TextAlignment.Center));
                            tr.Cells.Add(createApproachCell(ol.Laneno != 0 ? ol.Lane_change_from_left.ToString("F0") : "-", TextAlignment.Center));
                            tr.Cells.Add(createApproachCell(ol.Laneno != outputleg.Num_entry_lanes - 1 ? ol.Lane_change_from_right.ToString("F0") : "-", TextAlignment.Center));
                            tr.Cells.Add(createApproachCell(""));
                            tr.Cells.Add(createApproachCell(""));
                            tr.Cells.Add(createApproachCell(ol.Flow_total_capconstr.ToString("F0"), TextAlignment.Right));
                            tablerowgroupLaneChangesOutput.Rows.Add(tr);
                        } // next lane

                        // Leg's Approach Total Row

                        tr = new TableRow();
                        tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                        // The approach row takes its upstream total from the lane sum built above.
                        // Its net inflow comes from the leg's own value and is not summed over
                        // lanes.
                        TableCell tc2 = createIntersectionCell(TryFindResource("reportLaneSummaryApproach") as string, TextAlignment.Left);
                        tc2.ColumnSpan = 1;
                        tr.Cells.Add(tc2);
                        tr.Cells.Add(createIntersectionCell(sumUpstrFlow.ToString("F0"), TextAlignment.Right));
                        float intersectionNetInflow = outputleg.Net_inflow_capconstr;
                        tr.Cells.Add(createIntersectionCell(intersectionNetInflow.ToString("F0"), TextAlignment.Right));
                        tr.Cells.Add(createIntersectionCell((sumUpstrFlow + intersectionNetInflow).ToString("F0"), TextAlignment.Right));
                        tr.Cells.Add(createIntersectionCell(""));
                        tr.Cells.Add(createIntersectionCell(""));
                        tr.Cells.Add(createIntersectionCell(""));
                        tr.Cells.Add(createIntersectionCell(""));
                        // A leg with zero total lane changes shows "-" rather than "0".
                        tr.Cells.Add(createIntersectionCell(outputleg.Total_lane_changes != 0 ? outputleg.Total_lane_changes.ToString("F0") : "-", TextAlignment.Right));

                        // The designator is reset for each leg, so a leg without a qualifying lane
                        // gets an empty superscript cell.
                        footnoteDesignator = "";
                        // This reuses the lane-label test above: any short lane, or a
                        // LeftTurnShareThrough lane whose short-lane flow was not moved, marks the
                        // approach row with footnote 1.
                        if (outputleg.SortedOutputApproachLanes.Any(ol => ol.Lane.IsShortLane ||
                            ((ol.Lane.LaneConfiguration == enumSILaneConfigurations.LeftTurnShareThrough) && (ol.Shortlane_flow_moved == false))))
                        {
                            footnoteDesignator = "1";
                            addFootnote(footnotesDictionary, footnoteDesignator);
                        }

                        tr.Cells.Add(createIntersectionSuperscriptCell(footnoteDesignator));
                        tr.Cells.Add(createIntersectionCell(outputleg.Flow_total_capconstr.ToString("F0"), TextAlignment.Right));
                        tablerowgroupLaneChangesOutput.Rows.Add(tr);
                    }
                } // next leg

                // Padding is applied once, after every leg's rows are in the row group.
                applyRowLeftRightPadding(tablerowgroupLaneChangesOutput);

                bool footnotesVisible;
                // A template fragment, when present, decides whether footnotes are shown.
                // Otherwise the setting comes from the standard report settings entry with report
                // ID 120 and fragment ID 12001.
                if (UserRepTemplateReportFragment != null)
                {
                    footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
                }
                else
                {
                    footnotesVisible = UserSettingsManager.StandardReportSettings
                        .FirstOrDefault(s => s.ReportID == 120).StandardReportFragmentSettings
                        .FirstOrDefault(s => s.ReportFragmentID == 12001).FootnotesVisible;
                }

                // When footnotes are shown, the method note is rebuilt and the footnote rows are
                // cleared before the collected footnotes are written. When they are hidden, both
                // row groups are emptied.
                if (footnotesVisible)
                {
                    generateReportDescription();
                    tablerowgroupFootnote.Rows.Clear();
                    PopulateFootnotes(tablerowgroupFootnote, footnotesDictionary);
                }
                else
                {
                    // Clear the default footnotes
                    rowgroupLOSMethodDescrip.Rows.Clear();
                    tablerowgroupFootnote.Rows.Clear();
                }
            }
        }

        /// <summary>
        /// Sets the footnote dictionary.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // SortedDictionary.Add throws on a duplicate key, so this check lets several legs ask
            // for the same footnote while it is stored once. Key "1" looks up the resource
            // "reportLaneChangesFootnote_1". The lookup gives null if no string resource is found.
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource(string.Format("reportLaneChangesFootnote_{0}", key)) as string);
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Wraps a message in a one-column, one-cell table with a 5-unit bottom margin, so it can
        /// sit inside a single table cell that spans the outer table.
        /// </summary>
        private Table createMessageCellTable(string str)
        {
            Table table = new Table();
            table.Margin = new Thickness(0, 0, 0, 5);
            table.Padding = new Thickness(0);
            TableColumn tc = new TableColumn();
            table.Columns.Add(tc);
            TableRowGroup trg = new TableRowGroup();
            TableRow tr = new TableRow();
            TableCell tc1 = new TableCell(new Paragraph(new Run(str)));
            tr.Cells.Add(tc1);
            trg.Rows.Add(tr);
            table.RowGroups.Add(trg);
            return table;
        }

        /// <summary>
        /// Fills the method description table with the lane changes note.
        /// </summary>
        private void generateReportDescription()
        {
            // The row group is cleared first so that repeated rebuilds do not stack copies of the
            // lane changes note.
            rowgroupLOSMethodDescrip.Rows.Clear();
            ReportCommon.AddRowLaneChangesNote(rowgroupLOSMethodDescrip);
        }

        #endregion
    }
}
