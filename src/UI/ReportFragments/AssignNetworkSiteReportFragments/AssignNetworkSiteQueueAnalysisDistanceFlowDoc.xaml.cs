/*
 * Builds a WPF flow-document table of queue distances for one network site, with one header row
 * per leg, one row per approach lane, one approach summary row per leg and one intersection row at
 * the end. CreateDocumentContent is the single builder: it fills the column headings, clears and
 * refills the queue row group, gathers the footnote keys it used into a sorted dictionary, then
 * shows or clears the method description and footnotes. The property-change overrides and the
 * leg-order event handler all call it again, so each rebuild starts from cleared row groups.
 * addFootnote stores each key once with its text, and generateReportDescription refills the
 * description rows through ReportCommon.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteQueueAnalysisDistanceFlowDoc : BaseNetworkSiteOutputFlowDocument
    //*********************************************************
    {
        /// <summary>
        /// InitializeComponent has to run first, because it creates the named XAML elements, such
        /// as the runs, table and row groups, that every later method writes into.
        /// </summary>
        public AssignNetworkSiteQueueAnalysisDistanceFlowDoc() : base()
        {
            InitializeComponent();
        }
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base handler runs first. The old scheme's subscription is then removed before
            // the new one is added, so at most one subscription is active per assigned scheme.
            // Setting the scheme to null detaches the handler without attaching a new one.
            base.AssignSchemePropertyChanged(args);
            if (args.OldValue != null) UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            if (args.NewValue != null) UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // A change of report template fragment can change whether footnotes are visible, so
            // the whole table is rebuilt instead of only the footnote rows.
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }
        //...........................................

        //...........................................
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            // Raised when the leg-order option changes. A rebuild is needed because the loop in
            // CreateDocumentContent sorts legs using the interface options for leg order, starting
            // leg and pairing.
            CreateDocumentContent();
        }
        //...........................................

        //...........................................
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Rebuilds the whole table in the same way as the other handlers.
            CreateDocumentContent();
        }
        //...........................................

        //...........................................
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Only the header row background and the paragraph style follow the output option, so
            // this restyles them from the base class helpers and leaves the data rows as they are.
            base.SiteOutputOptionPropertyChanged(args);
            trDistance.Background = GetSiteOutputOptionBrush();
            paraDistance.Style = GetSiteOutputOptionParaStyle();
        }
        //...........................................


        //...........................................
        protected override void CreateDocumentContent()
        {
            #region Local variables
            // Collects the footnote keys used while the rows are built, each key mapped to its
            // resource text. A SortedDictionary keeps the keys in string order, for example "1",
            // "N10", "N4", "N9".
            SortedDictionary<string, string> fnDict = null;
            string fn = null;
            string naText;
            bool footnotesVisible;

            Output_site_vehicle oSiteVeh;
            TableRow tableRow;

            string str;
            #endregion

            // All three inputs are read throughout the method, so without any one of them nothing
            // is built and the previous content stays.
            if (NetworkSite == null || SiteOutput == null || AssignScheme == null)
                return;

            fnDict = new SortedDictionary<string, string>();

            // The distance headings take the feet unit when the site units are US, and metres
            // otherwise. For example, a US site gets the back-of-queue heading followed by the
            // feet unit string in parentheses.
            if (NetworkSite.Site.Units == (int)enumUnits.US)
            {
                runDistanceBackofQueue.Text = (TryFindResource("reportQueueAnalysisBackofQueueDistance") as string) + "(" + TryFindResource("unitstring_Ft")?.ToString() + ")";

                // Signalised sites label the third distance group as queue at start of green, and
                // other sites label it as queue at start of gap. The unit suffix is the same in
                // both cases.
                if (NetworkSite.Site.IsSignals)
                    runDistanceQueueStartGreen.Text = (TryFindResource("reportQueueAnalysisQueueStartGreenDistance") as string) + "(" + TryFindResource("unitstring_Ft")?.ToString() + ")";
                else
                    runDistanceQueueStartGreen.Text = (TryFindResource("reportQueueAnalysisQueueStartGapDistance") as string) + "(" + TryFindResource("unitstring_Ft")?.ToString() + ")";

                runDistanceCycleAverageQueue.Text = (TryFindResource("reportQueueAnalysisCycleAverageQueueDistance") as string) + "(" + TryFindResource("unitstring_Ft")?.ToString() + ")";
                runDistanceOverflowQueue.Text = (TryFindResource("reportQueueAnalysisOverflowQueueDistance") as string) + "(" + TryFindResource("unitstring_Ft")?.ToString() + ")";
            }
            else
            {
                runDistanceBackofQueue.Text = (TryFindResource("reportQueueAnalysisBackofQueueDistance") as string) + "(" + TryFindResource("unitstring_M")?.ToString() + ")";

                if (NetworkSite.Site.IsSignals)
                    runDistanceQueueStartGreen.Text = (TryFindResource("reportQueueAnalysisQueueStartGreenDistance") as string) + "(" + TryFindResource("unitstring_M")?.ToString() + ")";
                else
                    runDistanceQueueStartGreen.Text = (TryFindResource("reportQueueAnalysisQueueStartGapDistance") as string) + "(" + TryFindResource("unitstring_M")?.ToString() + ")";

                runDistanceCycleAverageQueue.Text = (TryFindResource("reportQueueAnalysisCycleAverageQueueDistance") as string) + "(" + TryFindResource("unitstring_M")?.ToString() + ")";
                runDistanceOverflowQueue.Text = (TryFindResource("reportQueueAnalysisOverflowQueueDistance") as string) + "(" + TryFindResource("unitstring_M")?.ToString() + ")";
            }

            // The same network-wide queue percentile is written into all four percentile
            // sub-headings. For example, a Percentile_queue of 95 followed by the percentage
            // resource gives "95%" if that resource is "%".
            runPercentileBackofQueue.Text = NetworkSite.Network.Percentile_queue + TryFindResource("unitstring_Percentage")?.ToString();
            runPercentileQueueStartGreen.Text = NetworkSite.Network.Percentile_queue + TryFindResource("unitstring_Percentage")?.ToString();
            runPercentileCycleAverageQueue.Text = NetworkSite.Network.Percentile_queue + TryFindResource("unitstring_Percentage")?.ToString();
            runPercentileQueueStorageRatio.Text = NetworkSite.Network.Percentile_queue + TryFindResource("unitstring_Percentage")?.ToString();

            // The not-applicable text is looked up once and reused in the blockage, short-lane and
            // merge-lane columns for configurations that have no value there.
            naText = TryFindResource("reportValueNAText") as string;
            // The rows are cleared so that a rebuild replaces the previous rows instead of adding
            // to them.
            tablerowgroupQueueOutput.Rows.Clear();

            // Legs come in the order set by the interface options. The event wiring in
            // AssignSchemePropertyChanged rebuilds the table when the leg-order option changes.
            foreach (Output_leg oApprLeg in SiteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // A leg with no approach lanes gets no header row and no approach summary row.
                if (oApprLeg.SortedOutputApproachLanes.Count() < 1)
                    continue;

                tableRow = new TableRow();
                tableRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                // The leg header reads as the orientation resource text, a colon, and the leg
                // name.
                Paragraph p = new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + oApprLeg.Orientation), oApprLeg.Leg.Name)));
                p.Margin = new Thickness(5, 0, 0, 0);
                TableCell cell1 = new TableCell(p);
                cell1.Padding = new Thickness(0, 3, 0, 3);
                // The header cell spans every column of the table, so it stretches across the full
                // width whatever the column count.
                cell1.ColumnSpan = tableLaneQueueDistance.Columns.Count;
                tableRow.Cells.Add(cell1);
                tablerowgroupQueueOutput.Rows.Add(tableRow);

                foreach (Output_lane oApprLane in oApprLeg.SortedOutputApproachLanes)
                {
                    tableRow = new TableRow();
                    // Laneno is zero-based in the data, so lane number 0 is labelled "Lane 1".
                    str = "Lane " + (oApprLane.Laneno + 1);

                    Lane oLane = oApprLane.Lane;

                    // The segment ids added to the label depend on the lane configuration.
                    // Configuration 4 shows Segment1 and Segment2 as a range, configuration 1
                    // shows Segment0, and every other configuration shows Segment1. For example, a
                    // configuration 4 lane with ids A and B is labelled "Lane 1 (A-B)". If only
                    // Segment1 has an id, the label becomes "Lane 1 (A-..)".
                    switch (oLane.Configuration)
                    {
                        case 4:
                            if (!string.IsNullOrEmpty(oLane.Segment1.Display_id) && !string.IsNullOrEmpty(oLane.Segment2.Display_id))
                                str = str + " (" + oLane.Segment1.Display_id + "-" + oLane.Segment2.Display_id + ")";
                            else if (!string.IsNullOrEmpty(oLane.Segment1.Display_id))
                                str = str + " (" + oLane.Segment1.Display_id + "-..)";
                            else if (!string.IsNullOrEmpty(oLane.Segment2.Display_id))
                                str = str + "(..-" + oLane.Segment2.Display_id + ")";
                            break;
                        case 1:
                            if (!string.IsNullOrEmpty(oLane.Segment0.Display_id))
                                str = str + " (" + oLane.Segment0.Display_id + ")";
                            break;
                        default:
                            if (!string.IsNullOrEmpty(oLane.Segment1.Display_id))
                                str = str + " (" + oLane.Segment1.Display_id + ")";
                            break;
                    }

                    // Every lane row adds cells in a fixed sequence of sixteen positions. The
                    // approach row and the intersection row use the same sixteen positions, so
                    // each branch below must add the same number of cells on every path.
                    tableRow.Cells.Add(createValueCell(str, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));

                    // A lane with control type 4 is marked "Y". Any other lane still gets an empty
                    // cell so that the columns stay aligned.
                    if (oApprLane.Control_type == 4)
                        tableRow.Cells.Add(createValueCell("Y", TextAlignment.Center, false, new Thickness(0)));
                    else
                        tableRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // Degree of saturation and the progression factor use three decimals, for
                    // example 0.8456 gives "0.846". Queue distances use one decimal.
                    tableRow.Cells.Add(createValueCell(oApprLane.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    tableRow.Cells.Add(createValueCell(oApprLane.Progression_factor_queue.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    tableRow.Cells.Add(createValueCell(oApprLane.Queue_dist_overflow.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    // fn is reset to empty so that the plain branch below passes no superscript to
                    // both back-of-queue cells.
                    fn = "";
                    // The constraint flag and the percentile flag choose the footnotes for the two
                    // back-of-queue cells. With both flags set, the mean gets N6 and the
                    // percentile becomes "-" with N9. With only the constraint flag, the cells get
                    // N4 and N8. With only the percentile flag, they get N5 and N9. With neither
                    // flag, both cells show plain values.
                    if (oApprLane.Queue_constraint_flag == 1 && oApprLane.Queue_maxback_percentile_flag == 1)
                    {
                        fn = "N6";
                        addFootnote(fnDict, fn);
                        tableRow.Cells.Add(createValueCellWithSuperScript(oApprLane.Queue_dist_maxback_mean.ToString("F1"), fn, TextAlignment.Center, false));
                        fn = "N9";
                        addFootnote(fnDict, fn);
                        tableRow.Cells.Add(createValueCellWithSuperScript("-", fn, TextAlignment.Center, false));
                    }
                    else if (oApprLane.Queue_constraint_flag == 1)
                    {
                        fn = "N4";
                        addFootnote(fnDict, fn);
                        tableRow.Cells.Add(createValueCellWithSuperScript(oApprLane.Queue_dist_maxback_mean.ToString("F1"), fn, TextAlignment.Center, false));
                        fn = "N8";
                        addFootnote(fnDict, fn);
                        tableRow.Cells.Add(createValueCellWithSuperScript(oApprLane.Queue_dist_maxback_percentile.ToString("F1"), fn, TextAlignment.Center, false));
                    }
                    else if (oApprLane.Queue_maxback_percentile_flag == 1)
                    {
                        fn = "N5";
                        addFootnote(fnDict, fn);
                        tableRow.Cells.Add(createValueCellWithSuperScript(oApprLane.Queue_dist_maxback_mean.ToString("F1"), fn, TextAlignment.Center, false));
                        fn = "N9";
                        addFootnote(fnDict, fn);
                        tableRow.Cells.Add(createValueCellWithSuperScript("-", fn, TextAlignment.Center, false));
                    }
                    else
                    {
                        tableRow.Cells.Add(createValueCellWithSuperScript(oApprLane.Queue_dist_maxback_mean.ToString("F1"), fn, TextAlignment.Center, false));
                        tableRow.Cells.Add(createValueCellWithSuperScript(oApprLane.Queue_dist_maxback_percentile.ToString("F1"), fn, TextAlignment.Center, false));
                    }

                    // When the queue comes from downstream, both start-of-green cells are replaced
                    // by "-" with footnote N10. addFootnote ignores the second request for the
                    // same key.
                    if (oApprLane.IsQueueFromDownstream)
                    {
                        fn = "N10";
                        addFootnote(fnDict, fn);
                        tableRow.Cells.Add(createValueCellWithSuperScript("-", fn, TextAlignment.Center, false));
                        tableRow.Cells.Add(createValueCellWithSuperScript("-", fn, TextAlignment.Center, false));
                    }
                    else
                    {
                        tableRow.Cells.Add(createValueCell(oApprLane.Queue_dist_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                        tableRow.Cells.Add(createValueCell(oApprLane.Queue_dist_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                    }

                    // When the queue comes from downstream, this block adds two dashes that fill
                    // both cycle-average columns, so the percentile block below adds no cell for
                    // such lanes.
                    if (oApprLane.IsQueueFromDownstream)
                    {
                        fn = "N10";
                        addFootnote(fnDict, fn);
                        tableRow.Cells.Add(createValueCellWithSuperScript("-", fn, TextAlignment.Center, false));
                        tableRow.Cells.Add(createValueCellWithSuperScript("-", fn, TextAlignment.Center, false));
                    }
                    else if (oApprLane.Deg_satn > 1 && oApprLane.Queue_dist_cycav_mean > oApprLane.Queue_dist_maxback_mean)
                    {
                        fn = "1";
                        addFootnote(fnDict, fn);
                        tableRow.Cells.Add(createValueCellWithSuperScript("-", fn, TextAlignment.Center, false));
                    }
                    else
                    {
                        tableRow.Cells.Add(createValueCellWithSuperScript(oApprLane.Queue_dist_cycav_mean.ToString("F1"), "", TextAlignment.Center, false));
                    }

                    // This is the same test for the percentile column, comparing the cycle-average
                    // percentile with the back-of-queue percentile. The downstream case is
                    // excluded because the block above already filled this column.
                    if (!oApprLane.IsQueueFromDownstream && oApprLane.Deg_satn > 1 && oApprLane.Queue_dist_cycav_percentile > oApprLane.Queue_dist_maxback_percentile)
                    {
                        fn = "1";
                        addFootnote(fnDict, fn);
                        tableRow.Cells.Add(createValueCellWithSuperScript("-", fn, TextAlignment.Center, false));
                    }
                    else if (!oApprLane.IsQueueFromDownstream)
                    {
                        tableRow.Cells.Add(createValueCellWithSuperScript(oApprLane.Queue_dist_cycav_percentile.ToString("F1"), "", TextAlignment.Center, false));
                    }

                    // The storage-ratio cells use superscript keys that mirror the back-of-queue
                    // columns. The keys are tested against the downstream flag and the constraint
                    // flag, and the ratios use two decimals, for example 0.876 gives "0.88".
                    if (oApprLane.IsQueueFromDownstream && oApprLane.Queue_constraint_flag == 1)
                    {
                        tableRow.Cells.Add(createValueCellWithSuperScript(oApprLane.Queue_storage_ratio_avg.ToString("F2"), "N6", TextAlignment.Center, false));
                        tableRow.Cells.Add(createValueCellWithSuperScript("-", "N9", TextAlignment.Center, false));
                    }
                    else if (oApprLane.Queue_constraint_flag == 1)
                    {
                        tableRow.Cells.Add(createValueCellWithSuperScript(oApprLane.Queue_storage_ratio_avg.ToString("F2"), "N4", TextAlignment.Center, false));
                        tableRow.Cells.Add(createValueCellWithSuperScript(oApprLane.Queue_storage_ratio_percentile.ToString("F2"), "N8", TextAlignment.Center, false));
                    }
                    else if (oApprLane.IsQueueFromDownstream)
                    {
                        tableRow.Cells.Add(createValueCellWithSuperScript(oApprLane.Queue_storage_ratio_avg.ToString("F2"), "N5", TextAlignment.Center, false));
                        tableRow.Cells.Add(createValueCellWithSuperScript("-", "N9", TextAlignment.Center, false));
                    }
                    else
                    {
                        tableRow.Cells.Add(createValueCell(oApprLane.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
                        tableRow.Cells.Add(createValueCell(oApprLane.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
                    }

                    // Only configurations 1 and 4 show a blockage probability, as a percentage
                    // with one decimal. For example, 0.0734 gives "7.3". Other configurations show
                    // the not-applicable text.
                    if (oLane.Configuration == 1 || oLane.Configuration == 4)
                        tableRow.Cells.Add(createValueCell((oApprLane.Prob_blockage * 100).ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else
                        tableRow.Cells.Add(createValueCell(naText, enumSITableCellSuperscript.Superscript));

                    // A configuration 4 lane whose short-lane flow was not moved shows its
                    // short-lane overflow probability. Configuration 1 shows not applicable. Every
                    // other case, including configuration 4 with moved flow, shows the blockage
                    // probability again as a percentage.
                    if (oLane.Configuration == 4 && !oApprLane.Shortlane_flow_moved)
                        tableRow.Cells.Add(createValueCell((oApprLane.Prob_shortlane_overflow * 100).ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (oLane.Configuration == 1)
                        tableRow.Cells.Add(createValueCell(naText, enumSITableCellSuperscript.Superscript));
                    else
                        tableRow.Cells.Add(createValueCell((oApprLane.Prob_blockage * 100).ToString("F1"), enumSITableCellSuperscript.Superscript));

                    // The last lane column shows the overflow merge lane number, which is
                    // zero-based in the data and so shown plus one (0 becomes "1"). Configuration
                    // 1 lanes show not applicable instead. The right padding of 15 applies to both
                    // cases.
                    if (oLane.Configuration == 1)
                        tableRow.Cells.Add(createValueCell(naText, new Thickness(0, 0, 15, 0)));
                    else
                        tableRow.Cells.Add(createValueCell(string.Format("{0}", oApprLane.Lane.Segment1.Overflow_merge_lane_num_1 + 1), new Thickness(0, 0, 15, 0)));

                    tablerowgroupQueueOutput.Rows.Add(tableRow);
                }

                // The approach summary row uses the leg's own totals. Its empty cells sit under
                // the lane-only columns, which keeps its cell count equal to that of a lane row.
                tableRow = new TableRow();
                tableRow.Cells.Add(createApproachCell(TryFindResource("reportQueueAnalysisApproach") as string, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                tableRow.Cells.Add(createApproachCell(""));
                tableRow.Cells.Add(createApproachCell(oApprLeg.Deg_satn.ToString("F3")));
                tableRow.Cells.Add(createApproachCell(""));
                tableRow.Cells.Add(createApproachCell(""));
                tableRow.Cells.Add(createApproachCell(oApprLeg.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));

                // When the leg's queue comes from downstream, the approach back-of-queue
                // percentile is replaced by "-" with footnote N9, but the mean is still shown.
                if (oApprLeg.IsQueueFromDownstream)
                {
                    fn = "N9";
                    addFootnote(fnDict, fn);
                    tableRow.Cells.Add(createApproachCellWithSuperScript("-", fn, TextAlignment.Center));
                }
                else
                {
                    tableRow.Cells.Add(createApproachCell(oApprLeg.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                }

                if (oApprLeg.IsQueueFromDownstream)
                {
                    fn = "N10";
                    addFootnote(fnDict, fn);
                    tableRow.Cells.Add(createApproachCellWithSuperScript("-", fn, TextAlignment.Center));
                    tableRow.Cells.Add(createApproachCellWithSuperScript("-", fn, TextAlignment.Center));
                }
                else
                {
                    tableRow.Cells.Add(createApproachCell(oApprLeg.Queue_dist_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                    tableRow.Cells.Add(createApproachCell(oApprLeg.Queue_dist_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                }

                // The downstream case adds both cycle-average dashes here, so the following block
                // adds nothing for such legs. This is the same pairing as in the lane rows.
                if (oApprLeg.IsQueueFromDownstream)
                {
                    fn = "N10";
                    addFootnote(fnDict, fn);
                    tableRow.Cells.Add(createApproachCellWithSuperScript("-", fn, TextAlignment.Center));
                    tableRow.Cells.Add(createApproachCellWithSuperScript("-", fn, TextAlignment.Center));
                }
                else if (oApprLeg.Deg_satn > 1 && oApprLeg.Queue_dist_cycav_mean > oApprLeg.Queue_dist_maxback_mean)
                {
                    fn = "1";
                    addFootnote(fnDict, fn);
                    tableRow.Cells.Add(createApproachCellWithSuperScript("-", fn, TextAlignment.Center));
                }
                else
                {
                    tableRow.Cells.Add(createApproachCellWithSuperScript(oApprLeg.Queue_dist_cycav_mean.ToString("F1"), "", TextAlignment.Center));
                }

                if (!oApprLeg.IsQueueFromDownstream && oApprLeg.Deg_satn > 1 && oApprLeg.Queue_dist_cycav_percentile > oApprLeg.Queue_dist_maxback_percentile)
                {
                    fn = "1";
                    addFootnote(fnDict, fn);
                    tableRow.Cells.Add(createApproachCellWithSuperScript("-", fn, TextAlignment.Center));
                }
                else if (!oApprLeg.IsQueueFromDownstream)
                {
                    tableRow.Cells.Add(createApproachCellWithSuperScript(oApprLeg.Queue_dist_cycav_percentile.ToString("F1"), "", TextAlignment.Center));
                }

                tableRow.Cells.Add(createApproachCell(oApprLeg.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));

                // The approach storage-ratio average is always shown. Only the percentile is
                // replaced by "-" and N9 when the queue comes from downstream.
                if (oApprLeg.IsQueueFromDownstream)
                    tableRow.Cells.Add(createApproachCellWithSuperScript("-", "N9", TextAlignment.Center));
                else
                    tableRow.Cells.Add(createApproachCell(oApprLeg.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));

                tableRow.Cells.Add(createApproachCell(""));
                tableRow.Cells.Add(createApproachCell(""));
                tableRow.Cells.Add(createApproachCell(""));
                tablerowgroupQueueOutput.Rows.Add(tableRow);
            }

            // The intersection row takes its totals from the first site vehicle output. Its dash
            // rules depend on whether any leg of the site has a queue from downstream, not on the
            // vehicle output itself.
            oSiteVeh = SiteOutput.Output_site_vehicles.FirstOrDefault();
            tableRow = new TableRow();
            tableRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
            tableRow.Cells.Add(createIntersectionCell(TryFindResource("reportQueueAnalysisIntersection") as string, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
            tableRow.Cells.Add(createIntersectionCell(""));
            tableRow.Cells.Add(createIntersectionCell(oSiteVeh.Deg_satn.ToString("F3")));
            tableRow.Cells.Add(createIntersectionCell(""));
            tableRow.Cells.Add(createIntersectionCell(""));
            tableRow.Cells.Add(createIntersectionCell(oSiteVeh.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));

            if (SiteOutput.Output_legs.Any(l => l.IsQueueFromDownstream))
            {
                fn = "N9";
                addFootnote(fnDict, fn);
                tableRow.Cells.Add(createIntersectionCellWithSuperScript("-", fn, TextAlignment.Center));
            }
            else
            {
                tableRow.Cells.Add(createIntersectionCell(oSiteVeh.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
            }

            if (SiteOutput.Output_legs.Any(l => l.IsQueueFromDownstream))
            {
                fn = "N10";
                addFootnote(fnDict, fn);
                tableRow.Cells.Add(createIntersectionCellWithSuperScript("-", fn, TextAlignment.Center));
                tableRow.Cells.Add(createIntersectionCellWithSuperScript("-", fn, TextAlignment.Center));
            }
            else
            {
                tableRow.Cells.Add(createIntersectionCell(oSiteVeh.Queue_dist_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                tableRow.Cells.Add(createIntersectionCell(oSiteVeh.Queue_dist_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
            }

            // Unlike the lane and approach rows, each cycle-average column here handles the
            // downstream case on its own, adding one dash per block, so the row still ends with
            // sixteen cells.
            if (SiteOutput.Output_legs.Any(l => l.IsQueueFromDownstream))
            {
                fn = "N10";
                addFootnote(fnDict, fn);
                tableRow.Cells.Add(createIntersectionCellWithSuperScript("-", fn, TextAlignment.Center));
            }
            else if (oSiteVeh.Deg_satn > 1 && oSiteVeh.Queue_dist_cycav_mean > oSiteVeh.Queue_dist_maxback_mean)
            {
                fn = "1";
                addFootnote(fnDict, fn);
                tableRow.Cells.Add(createIntersectionCellWithSuperScript("-", fn, TextAlignment.Center));
            }
            else
            {
                tableRow.Cells.Add(createIntersectionCellWithSuperScript(oSiteVeh.Queue_dist_cycav_mean.ToString("F1"), "", TextAlignment.Center));
            }

            if (SiteOutput.Output_legs.Any(l => l.IsQueueFromDownstream))
            {
                fn = "N10";
                addFootnote(fnDict, fn);
                tableRow.Cells.Add(createIntersectionCellWithSuperScript("-", fn, TextAlignment.Center));
            }
            else if (oSiteVeh.Deg_satn > 1 && oSiteVeh.Queue_dist_cycav_percentile > oSiteVeh.Queue_dist_maxback_percentile)
            {
                fn = "1";
                addFootnote(fnDict, fn);
                tableRow.Cells.Add(createIntersectionCellWithSuperScript("-", fn, TextAlignment.Center));
            }
            else
            {
                tableRow.Cells.Add(createIntersectionCellWithSuperScript(oSiteVeh.Queue_dist_cycav_percentile.ToString("F1"), "", TextAlignment.Center));
            }

            tableRow.Cells.Add(createIntersectionCell(oSiteVeh.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));

            if (SiteOutput.Output_legs.Any(l => l.IsQueueFromDownstream))
            {
                fn = "N9";
                addFootnote(fnDict, fn);
                tableRow.Cells.Add(createIntersectionCellWithSuperScript("-", fn, TextAlignment.Center));
            }
            else
            {
                tableRow.Cells.Add(createIntersectionCell(oSiteVeh.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
            }

            tableRow.Cells.Add(createIntersectionCell(""));
            tableRow.Cells.Add(createIntersectionCell(""));
            tableRow.Cells.Add(createIntersectionCell(""));
            tablerowgroupQueueOutput.Rows.Add(tableRow);

            // A user template fragment, when present, decides footnote visibility. Otherwise the
            // flag comes from the standard report settings entry with report id 127 and fragment
            // id 12701.
            if (UserRepTemplateReportFragment != null)
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            else
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 127).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12701).FootnotesVisible;

            // Footnote keys are collected whether or not they are shown. When footnotes are
            // hidden, both the method description rows and the footnote rows are cleared so that
            // no earlier content stays visible.
            if (footnotesVisible)
            {
                generateReportDescription();
                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }
            else
            {
                rowgroupQueueMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
            }
        }

        /// <summary>
        /// Returns early for a key already stored, which avoids the exception SortedDictionary.Add
        /// throws on a duplicate key and lets callers request the same footnote for every lane. Key
        /// "1" reads a queue-analysis footnote resource. Every other key reads a lane-summary
        /// footnote resource, for example "N6" reads reportLaneSummaryFootnote_N6.
        /// </summary>
        void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key))
                return;

            switch (key)
            {
                case "1":
                    fnDict.Add(key, TryFindResource("reportQueueAnalysisFootnote_" + key) as string);
                    break;
                default:
                    fnDict.Add(key, TryFindResource($"reportLaneSummaryFootnote_{key}") as string);
                    break;
            }
        }

        void generateReportDescription()
        {
            // The rows are cleared first, so repeated rebuilds while footnotes stay visible do not
            // duplicate the description.
            rowgroupQueueMethodDescrip.Rows.Clear();

            // The description rows are appended in a fixed order. Each ReportCommon call receives
            // the site, the network site or the network, together with the row group to append to.
            ReportCommon.AddRowRoundaboutCapacityModel(NetworkSite.Site, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowTWSCCapacityModel(NetworkSite.Site, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowQueueEquationUsed(NetworkSite, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowGapAcceptanceCapacity(NetworkSite.Site, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowShortLaneQueueStorageRatio(NetworkSite.Network, rowgroupQueueMethodDescrip);
        }
    }
}
