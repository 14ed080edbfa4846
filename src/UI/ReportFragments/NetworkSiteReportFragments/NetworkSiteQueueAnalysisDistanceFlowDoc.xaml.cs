/*
 * Builds the queue-distance table of a network site report as a WPF flow document, with one
 * heading row, lane rows and a summary row per leg, then one intersection row. Attaching a network
 * subscribes the rebuild to leg-order setting changes, and detaching removes that subscription. A
 * template change also triggers a rebuild once a network is present. CreateDocumentContent clears
 * and refills the row groups on each call and collects footnote keys into a sorted dictionary as
 * cells are added. Those footnotes, and the method description rows, are shown only when the
 * footnote setting for this fragment is on.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    public partial class NetworkSiteQueueAnalysisDistanceFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Only loads the XAML-defined table. The rows are filled later by CreateDocumentContent,
        /// once a network and site are set.
        /// </summary>
        public NetworkSiteQueueAnalysisDistanceFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves the leg-order subscription from the old network to the new one, so one fragment
        /// never holds two handlers after it is re-bound.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            // Unsubscribing first keeps handlers from piling up on the static settings event when
            // the Network property is replaced.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            // A null new value means the fragment is being detached, so it is not subscribed again
            // and is no longer rebuilt on leg-order changes.
            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// A template change can switch footnote visibility, so the whole table is rebuilt. That is
        /// skipped while no network is attached.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Raised by the leg-order setting event. A rebuild reorders the leg sections to match the
        /// new user setting.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }


        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Restyles only the distance header row and its paragraph. Table content is not rebuilt,
        /// because the site output option changes only brush and paragraph style.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            trDistance.Background = GetSiteOutputOptionBrush();
            paraDistance.Style = GetSiteOutputOptionParaStyle();
        }


        /// <summary>
        /// Rebuilds the whole table from NetworkSite.SiteOutputset, so it can be called repeatedly.
        /// Row groups are cleared before refilling, and footnotes are gathered in fnDict while
        /// cells are made, then printed at the end.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // With no site or no output set there is nothing to show, and the previous table
            // content is left as it was.
            if (NetworkSite == null) return;
            if (NetworkSite.SiteOutputset == null) return;

            // Footnote keys map to their resource text. A sorted dictionary makes footnotes print
            // in string key order, so "1" and "2" come before "N10", which comes before "N4".
            var fnDict = new System.Collections.Generic.SortedDictionary<string, string>();

            // Set when any leg has a lane with excess queue from a downstream merge. The
            // intersection row later uses it to replace its queue columns with footnoted dashes.
            var hasMergeOverflow = false;

            string noValue;
            string footnoteKey;

            // Column headings take a unit suffix in brackets: feet for US units, metres otherwise.
            // The second column's heading also depends on whether the site is signalised, choosing
            // the start-of-green or the gap wording.
            if (NetworkSite.Site.Units == (int)enumUnits.US)
            {
                runDistanceBackofQueue.Text = (TryFindResource("reportQueueAnalysisBackofQueueDistance") as string) + "(" + TryFindResource("unitstring_Ft") + ")";
                if (NetworkSite.Site.IsSignals)
                    runDistanceQueueStartGreen.Text = (TryFindResource("reportQueueAnalysisQueueStartGreenDistance") as string) + "(" + TryFindResource("unitstring_Ft") + ")";
                else
                    runDistanceQueueStartGreen.Text = (TryFindResource("reportQueueAnalysisQueueStartGapDistance") as string) + "(" + TryFindResource("unitstring_Ft") + ")";
                runDistanceCycleAverageQueue.Text = (TryFindResource("reportQueueAnalysisCycleAverageQueueDistance") as string) + "(" + TryFindResource("unitstring_Ft") + ")";
                runDistanceOverflowQueue.Text = (TryFindResource("reportQueueAnalysisOverflowQueueDistance") as string) + "(" + TryFindResource("unitstring_Ft") + ")";
            }
            else
            {
                runDistanceBackofQueue.Text = (TryFindResource("reportQueueAnalysisBackofQueueDistance") as string) + "(" + TryFindResource("unitstring_M") + ")";
                if (NetworkSite.Site.IsSignals)
                    runDistanceQueueStartGreen.Text = (TryFindResource("reportQueueAnalysisQueueStartGreenDistance") as string) + "(" + TryFindResource("unitstring_M") + ")";
                else
                    runDistanceQueueStartGreen.Text = (TryFindResource("reportQueueAnalysisQueueStartGapDistance") as string) + "(" + TryFindResource("unitstring_M") + ")";
                runDistanceCycleAverageQueue.Text = (TryFindResource("reportQueueAnalysisCycleAverageQueueDistance") as string) + "(" + TryFindResource("unitstring_M") + ")";
                runDistanceOverflowQueue.Text = (TryFindResource("reportQueueAnalysisOverflowQueueDistance") as string) + "(" + TryFindResource("unitstring_M") + ")";
            }

            // Every percentile heading shows the network's queue percentile followed by the
            // percentage unit resource.
            runPercentileBackofQueue.Text = NetworkSite.Network.Percentile_queue + TryFindResource("unitstring_Percentage")?.ToString() ?? string.Empty;
            runPercentileQueueStartGreen.Text = NetworkSite.Network.Percentile_queue + TryFindResource("unitstring_Percentage")?.ToString() ?? string.Empty;
            runPercentileCycleAverageQueue.Text = NetworkSite.Network.Percentile_queue + TryFindResource("unitstring_Percentage")?.ToString() ?? string.Empty;
            runPercentileQueueStorageRatio.Text = NetworkSite.Network.Percentile_queue + TryFindResource("unitstring_Percentage")?.ToString() ?? string.Empty;

            // Text placed in cells where a value does not apply to the lane configuration.
            noValue = TryFindResource("reportValueNAText") as string;

            // Clearing the lane rows first keeps a rebuild from appending a second copy of the
            // table.
            tablerowgroupQueueOutput.Rows.Clear();

            // Legs come in the order, starting leg and pairing chosen in the user interface
            // options, so the table follows those settings.
            foreach (Output_leg o1 in NetworkSite.SiteOutputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // A leg with no approach lanes gets no heading, no lane rows and no summary row.
                if (o1.SortedOutputApproachLanes.Count() < 1) continue;

                TableRow oRow;
                //Leg heading row
                oRow = new TableRow() { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };

                // The heading text is the orientation resource, looked up by the leg's Orientation
                // value, then a colon and the leg name.
                var pHead = new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + o1.Orientation), o1.Leg.Name))) { Margin = new Thickness(5, 0, 0, 0) };
                TableCell tcHead = new TableCell(pHead);
                tcHead.Padding = new Thickness(0.0, 3, 0, 3);
                // Spanning all columns lets the single heading cell cover the full table width,
                // whatever the XAML column count.
                tcHead.ColumnSpan = tableLaneQueueDistance.Columns.Count;
                oRow.Cells.Add(tcHead);
                tablerowgroupQueueOutput.Rows.Add(oRow);

                //Lane queue output
                foreach (var o2 in o1.SortedOutputApproachLanes)
                {
                    oRow = new TableRow();

                    // Laneno is zero-based and is shown one-based, so Laneno 0 becomes "Lane 1".
                    // The text in brackets depends on the lane configuration. Configuration 4 with
                    // Segment1 "A" and Segment2 "B" gives "Lane 1 (A-B)", and with only Segment1
                    // it gives "Lane 1 (A-..)". Configuration 1 uses Segment0, and any other
                    // configuration uses Segment1.
                    var laneno = "Lane " + (o2.Laneno + 1);
                    Lane lane = o2.Lane;

                    if (lane.Configuration == 4)
                    {
                        if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                        {
                            if (!string.IsNullOrEmpty(lane.Segment2.Display_id))
                                laneno = laneno + " (" + lane.Segment1.Display_id + "-" + lane.Segment2.Display_id + ")";
                            else
                                laneno = laneno + " (" + lane.Segment1.Display_id + "-..)";
                        }
                        else if (!string.IsNullOrEmpty(lane.Segment2.Display_id))
                        {
                            laneno = laneno + "(..-" + lane.Segment2.Display_id + ")";
                        }
                    }
                    else if (lane.Configuration == 1)
                    {
                        if (!string.IsNullOrEmpty(lane.Segment0.Display_id))
                            laneno = laneno + " (" + lane.Segment0.Display_id + ")";
                    }
                    else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                    {
                        laneno = laneno + " (" + lane.Segment1.Display_id + ")";
                    }

                    // Cell order must match the XAML columns. Lane label, control flag, degree of
                    // saturation, progression factor and overflow queue come first, then the
                    // queue, storage-ratio and probability columns.
                    oRow.Cells.Add(createValueCell(laneno, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));

                    // A lane with Control_type 4 shows "Y". Every other lane shows an empty cell,
                    // which keeps the column count the same.
                    if (o2.Control_type == 4)
                        oRow.Cells.Add(createValueCell("Y", TextAlignment.Center, false, new Thickness(0)));
                    else
                        oRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // Three decimals, so a degree of saturation of 0.9567 shows as "0.957".
                    oRow.Cells.Add(createValueCell(o2.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    oRow.Cells.Add(createValueCell(o2.Progression_factor_queue.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    oRow.Cells.Add(createValueCell(o2.Queue_dist_overflow.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    //Back of queue distance
                    if (o2.Queue_constraint_flag == 1)
                    {
                        // Back of queue depends on two flags. When the percentile flag is set, the
                        // mean is kept and the percentile becomes a dash. The footnote keys differ
                        // by whether the queue constraint flag is also set: N6 and N9 when it is,
                        // N5 and N9 when it is not. Constraint alone gives N4 and N8 on real
                        // values.
                        if (o2.Queue_maxback_percentile_flag == 1)
                        {
                            footnoteKey = "N6";
                            addFootnote(fnDict, footnoteKey);
                            oRow.Cells.Add(createValueCellWithSuperScript(o2.Queue_dist_maxback_mean.ToString("F1"), footnoteKey, TextAlignment.Center, false));
                            footnoteKey = "N9";
                            addFootnote(fnDict, footnoteKey);
                            oRow.Cells.Add(createValueCellWithSuperScript("-", footnoteKey, TextAlignment.Center, false));
                        }
                        else
                        {
                            footnoteKey = "N4";
                            addFootnote(fnDict, footnoteKey);
                            oRow.Cells.Add(createValueCellWithSuperScript(o2.Queue_dist_maxback_mean.ToString("F1"), footnoteKey, TextAlignment.Center, false));
                            footnoteKey = "N8";
                            addFootnote(fnDict, footnoteKey);
                            oRow.Cells.Add(createValueCellWithSuperScript(o2.Queue_dist_maxback_percentile.ToString("F1"), footnoteKey, TextAlignment.Center, false));
                        }
                    }
                    else if (o2.Queue_maxback_percentile_flag == 1)
                    {
                        footnoteKey = "N5";
                        addFootnote(fnDict, footnoteKey);
                        oRow.Cells.Add(createValueCellWithSuperScript(o2.Queue_dist_maxback_mean.ToString("F1"), footnoteKey, TextAlignment.Center, false));
                        footnoteKey = "N9";
                        addFootnote(fnDict, footnoteKey);
                        oRow.Cells.Add(createValueCellWithSuperScript("-", footnoteKey, TextAlignment.Center, false));
                    }
                    else
                    {
                        // With neither flag set, both back-of-queue values appear with no footnote
                        // marker.
                        oRow.Cells.Add(createValueCellWithSuperScript(o2.Queue_dist_maxback_mean.ToString("F1"), "", TextAlignment.Center, false));
                        oRow.Cells.Add(createValueCellWithSuperScript(o2.Queue_dist_maxback_percentile.ToString("F1"), "", TextAlignment.Center, false));
                    }

                    //Queue at start of green
                    if (o2.IsQueueFromDownstream)
                    {
                        // A queue caused from downstream hides both start-of-green values behind
                        // the N10 footnote.
                        footnoteKey = "N10";
                        addFootnote(fnDict, footnoteKey);
                        oRow.Cells.Add(createValueCellWithSuperScript("-", footnoteKey, TextAlignment.Center, false));
                        oRow.Cells.Add(createValueCellWithSuperScript("-", footnoteKey, TextAlignment.Center, false));
                    }
                    else if (o2.Excess_queue_from_downstream_merge_mean > 0)
                    {
                        // Excess queue from a downstream merge takes over only when the queue is
                        // not from downstream. Both start-of-green values become dashes marked
                        // with footnote 2.
                        footnoteKey = "2";
                        addFootnote(fnDict, footnoteKey);
                        oRow.Cells.Add(createValueCellWithSuperScript("-", footnoteKey, TextAlignment.Center, false));
                        oRow.Cells.Add(createValueCellWithSuperScript("-", footnoteKey, TextAlignment.Center, false));
                    }
                    else
                    {
                        // Otherwise the mean and percentile start-of-green distances are shown
                        // with one decimal.
                        oRow.Cells.Add(createValueCell(o2.Queue_dist_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                        oRow.Cells.Add(createValueCell(o2.Queue_dist_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                    }

                    //Cycle average queue
                    if (o2.IsQueueFromDownstream)
                    {
                        // In the queue-from-downstream case both cycle-average cells are added
                        // here. That is why the percentile block below leaves this case out, which
                        // keeps the column count right.
                        footnoteKey = "N10";
                        addFootnote(fnDict, footnoteKey);
                        oRow.Cells.Add(createValueCellWithSuperScript("-", footnoteKey, TextAlignment.Center, false));
                        oRow.Cells.Add(createValueCellWithSuperScript("-", footnoteKey, TextAlignment.Center, false));
                    }
                    else if (o2.Deg_satn > 1 && o2.Queue_dist_cycav_mean > o2.Queue_dist_maxback_mean)
                    {
                        // Oversaturated lanes whose cycle-average queue exceeds the back of queue
                        // show a dash with footnote 1. Only the mean cell is added here, and the
                        // percentile cell is decided separately below.
                        footnoteKey = "1";
                        addFootnote(fnDict, footnoteKey);
                        oRow.Cells.Add(createValueCellWithSuperScript("-", footnoteKey, TextAlignment.Center, false));
                    }
                    else if (o2.Excess_queue_from_downstream_merge_mean > 0)
                    {
                        footnoteKey = "2";
                        addFootnote(fnDict, footnoteKey);
                        oRow.Cells.Add(createValueCellWithSuperScript("-", footnoteKey, TextAlignment.Center, false));
                    }
                    else
                    {
                        oRow.Cells.Add(createValueCellWithSuperScript(o2.Queue_dist_cycav_mean.ToString("F1"), "", TextAlignment.Center, false));
                    }

                    // Makes the cycle-average percentile cell with the same rules as the mean
                    // cell, comparing percentiles instead of means. Each branch tests
                    // IsQueueFromDownstream, because that case already filled both cells.
                    if (!o2.IsQueueFromDownstream && o2.Deg_satn > 1 && o2.Queue_dist_cycav_percentile > o2.Queue_dist_maxback_percentile)
                    {
                        footnoteKey = "1";
                        addFootnote(fnDict, footnoteKey);
                        oRow.Cells.Add(createValueCellWithSuperScript("-", footnoteKey, TextAlignment.Center, false));
                    }
                    else if (!o2.IsQueueFromDownstream && o2.Excess_queue_from_downstream_merge_mean > 0)
                    {
                        footnoteKey = "2";
                        addFootnote(fnDict, footnoteKey);
                        oRow.Cells.Add(createValueCellWithSuperScript("-", footnoteKey, TextAlignment.Center, false));
                    }
                    else if (!o2.IsQueueFromDownstream)
                    {
                        oRow.Cells.Add(createValueCellWithSuperScript(o2.Queue_dist_cycav_percentile.ToString("F1"), "", TextAlignment.Center, false));
                    }

                    //Queue storage ratio
                    if (o2.Queue_constraint_flag == 1)
                    {
                        // Storage-ratio cells carry the same footnote markers as the back-of-queue
                        // cells. Here they are passed straight in and not added through
                        // addFootnote, so their text depends on the back-of-queue block having
                        // added the same keys.
                        if (o2.IsQueueFromDownstream)
                        {
                            oRow.Cells.Add(createValueCellWithSuperScript(o2.Queue_storage_ratio_avg.ToString("F2"), "N6", TextAlignment.Center, false));
                            oRow.Cells.Add(createValueCellWithSuperScript("-", "N9", TextAlignment.Center, false));
                        }
                        else
                        {
                            oRow.Cells.Add(createValueCellWithSuperScript(o2.Queue_storage_ratio_avg.ToString("F2"), "N4", TextAlignment.Center, false));
                            oRow.Cells.Add(createValueCellWithSuperScript(o2.Queue_storage_ratio_percentile.ToString("F2"), "N8", TextAlignment.Center, false));
                        }
                    }
                    else if (o2.IsQueueFromDownstream)
                    {
                        oRow.Cells.Add(createValueCellWithSuperScript(o2.Queue_storage_ratio_avg.ToString("F2"), "N5", TextAlignment.Center, false));
                        oRow.Cells.Add(createValueCellWithSuperScript("-", "N9", TextAlignment.Center, false));
                    }
                    else
                    {
                        // The ratios use two decimals, so 0.876 shows as "0.88".
                        oRow.Cells.Add(createValueCell(o2.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
                        oRow.Cells.Add(createValueCell(o2.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
                    }

                    //Probability of blockage
                    if (lane.Configuration == 1 || lane.Configuration == 4)
                        oRow.Cells.Add(createValueCell((o2.Prob_blockage * 100f).ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else
                        oRow.Cells.Add(createValueCell(noValue, enumSITableCellSuperscript.Superscript));

                    //Probability of short lane overflow
                    if (o2.Lane.Configuration == 4 && !o2.Shortlane_flow_moved)
                        oRow.Cells.Add(createValueCell((o2.Prob_shortlane_overflow * 100f).ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (o2.Lane.Configuration != 1)
                        oRow.Cells.Add(createValueCell((o2.Prob_blockage * 100f).ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else
                        oRow.Cells.Add(createValueCell(noValue, enumSITableCellSuperscript.Superscript));

                    //Overflow lane number
                    if (o2.Lane.Configuration != 1)
                        oRow.Cells.Add(createValueCell(string.Format("{0}", o2.Lane.Segment1.Overflow_merge_lane_num_1 + 1), new Thickness(0, 0, 15, 0)));
                    else
                        oRow.Cells.Add(createValueCell(noValue, new Thickness(0, 0, 15, 0)));

                    // By here the row has had one cell for each column. The probabilities are
                    // scaled by 100 to one decimal (0.1234 gives "12.3"), and the overflow lane
                    // number is shifted to one-based, so 0 shows as "1".
                    tablerowgroupQueueOutput.Rows.Add(oRow);
                }

                //Approach summary row 
                oRow = new TableRow();
                // The approach summary row uses leg-level values from the Output_leg. Blank cells
                // stand under the control and lane-only columns so that later cells line up.
                oRow.Cells.Add(createApproachCell(TryFindResource("reportQueueAnalysisApproach") as string, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                oRow.Cells.Add(createApproachCell(""));
                oRow.Cells.Add(createApproachCell(o1.Deg_satn.ToString("F3")));
                oRow.Cells.Add(createApproachCell(""));
                oRow.Cells.Add(createApproachCell(""));
                oRow.Cells.Add(createApproachCell(o1.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));

                // When the leg's queue comes from downstream, its back-of-queue percentile is
                // replaced by a dash with footnote N9.
                if (o1.IsQueueFromDownstream)
                {
                    footnoteKey = "N9";
                    addFootnote(fnDict, footnoteKey);
                    oRow.Cells.Add(createApproachCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                }
                else
                {
                    oRow.Cells.Add(createApproachCell(o1.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                }

                // If any lane of the leg has excess merge queue, all four start-of-green and
                // cycle-average cells become footnote-2 dashes, and the flag for the intersection
                // row is set.
                if (o1.Output_lanes.Any(l => l.Excess_queue_from_downstream_merge_mean > 0))
                {
                    hasMergeOverflow = true;
                    footnoteKey = "2";
                    addFootnote(fnDict, footnoteKey);
                    oRow.Cells.Add(createApproachCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                    oRow.Cells.Add(createApproachCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                    oRow.Cells.Add(createApproachCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                    oRow.Cells.Add(createApproachCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                }
                else
                {
                    // Otherwise the two start-of-green cells follow the same downstream rule as
                    // the lane rows.
                    if (o1.IsQueueFromDownstream)
                    {
                        footnoteKey = "N10";
                        addFootnote(fnDict, footnoteKey);
                        oRow.Cells.Add(createApproachCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                        oRow.Cells.Add(createApproachCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                    }
                    else
                    {
                        oRow.Cells.Add(createApproachCell(o1.Queue_dist_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                        oRow.Cells.Add(createApproachCell(o1.Queue_dist_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                    }

                    // The cycle-average mean cell, with the downstream case adding both
                    // cycle-average cells, so the block below skips it.
                    if (o1.IsQueueFromDownstream)
                    {
                        footnoteKey = "N10";
                        addFootnote(fnDict, footnoteKey);
                        oRow.Cells.Add(createApproachCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                        oRow.Cells.Add(createApproachCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                    }
                    else if (o1.Deg_satn > 1 && o1.Queue_dist_cycav_mean > o1.Queue_dist_maxback_mean)
                    {
                        footnoteKey = "1";
                        addFootnote(fnDict, footnoteKey);
                        oRow.Cells.Add(createApproachCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                    }
                    else
                    {
                        oRow.Cells.Add(createApproachCellWithSuperScript(o1.Queue_dist_cycav_mean.ToString("F1"), "", TextAlignment.Center));
                    }

                    // The cycle-average percentile cell, added only when the downstream branch
                    // above did not already fill it.
                    if (!o1.IsQueueFromDownstream && o1.Deg_satn > 1 && o1.Queue_dist_cycav_percentile > o1.Queue_dist_maxback_percentile)
                    {
                        footnoteKey = "1";
                        addFootnote(fnDict, footnoteKey);
                        oRow.Cells.Add(createApproachCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                    }
                    else if (!o1.IsQueueFromDownstream)
                    {
                        oRow.Cells.Add(createApproachCellWithSuperScript(o1.Queue_dist_cycav_percentile.ToString("F1"), "", TextAlignment.Center));
                    }
                }

                //Queue storage ratio
                oRow.Cells.Add(createApproachCell(o1.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
                // The storage ratio percentile is hidden for downstream-queued legs, as the
                // back-of-queue percentile is.
                if (o1.IsQueueFromDownstream)
                    oRow.Cells.Add(createApproachCellWithSuperScript("-", "N9", TextAlignment.Center));
                else
                    oRow.Cells.Add(createApproachCell(o1.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));

                // Three empty cells fill the two probability columns and the overflow lane column,
                // which have no approach-level value.
                oRow.Cells.Add(createApproachCell(""));
                oRow.Cells.Add(createApproachCell(""));
                oRow.Cells.Add(createApproachCell(""));
                tablerowgroupQueueOutput.Rows.Add(oRow);
            }

            // Intersection totals come from the first site vehicle output record.
            Output_site_vehicle uo = NetworkSite.SiteOutputset.Output_site_vehicles.FirstOrDefault();

            TableRow Row;

            //Intersection results row                                    
            Row = new TableRow() { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
            // The intersection row mirrors the approach row. A downstream queue on any leg of the
            // site decides whether its percentile and cycle-average cells become dashes.
            Row.Cells.Add(createIntersectionCell(TryFindResource("reportQueueAnalysisIntersection") as string, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
            Row.Cells.Add(createIntersectionCell(""));
            Row.Cells.Add(createIntersectionCell(uo.Deg_satn.ToString("F3")));
            Row.Cells.Add(createIntersectionCell(""));
            Row.Cells.Add(createIntersectionCell(""));
            Row.Cells.Add(createIntersectionCell(uo.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));

            // If any leg has a queue from downstream, the intersection back-of-queue percentile
            // becomes a dash with footnote N9.
            if (NetworkSite.SiteOutputset.Output_legs.Any(l => l.IsQueueFromDownstream))
            {
                footnoteKey = "N9";
                addFootnote(fnDict, footnoteKey);
                Row.Cells.Add(createIntersectionCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
            }
            else
            {
                Row.Cells.Add(createIntersectionCell(uo.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
            }

            // Merge overflow on any leg, found in the loop above, replaces all four intersection
            // start-of-green and cycle-average cells with footnote-2 dashes.
            if (hasMergeOverflow)
            {
                footnoteKey = "2";
                addFootnote(fnDict, footnoteKey);
                Row.Cells.Add(createApproachCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                Row.Cells.Add(createApproachCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                Row.Cells.Add(createApproachCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                Row.Cells.Add(createApproachCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
            }
            else
            {
                // Start-of-green cells are dashed with N10 when any leg queues from downstream,
                // and show the intersection mean and percentile otherwise.
                if (NetworkSite.SiteOutputset.Output_legs.Any(l => l.IsQueueFromDownstream))
                {
                    footnoteKey = "N10";
                    addFootnote(fnDict, footnoteKey);
                    Row.Cells.Add(createIntersectionCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                    Row.Cells.Add(createIntersectionCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                }
                else
                {
                    Row.Cells.Add(createIntersectionCell(uo.Queue_dist_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                    Row.Cells.Add(createIntersectionCell(uo.Queue_dist_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                }

                // Each cycle-average cell here adds exactly one cell in every branch, so the
                // downstream case is tested again for the percentile.
                if (NetworkSite.SiteOutputset.Output_legs.Any(l => l.IsQueueFromDownstream))
                {
                    footnoteKey = "N10";
                    addFootnote(fnDict, footnoteKey);
                    Row.Cells.Add(createIntersectionCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                }
                else if (uo.Deg_satn > 1 && uo.Queue_dist_cycav_mean > uo.Queue_dist_maxback_mean)
                {
                    footnoteKey = "1";
                    addFootnote(fnDict, footnoteKey);
                    Row.Cells.Add(createIntersectionCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                }
                else
                {
                    Row.Cells.Add(createIntersectionCellWithSuperScript(uo.Queue_dist_cycav_mean.ToString("F1"), "", TextAlignment.Center));
                }

                // The percentile check compares the intersection cycle-average and back-of-queue
                // percentiles. Values are dashed under footnote 1 only when the degree of
                // saturation is above 1.
                if (NetworkSite.SiteOutputset.Output_legs.Any(l => l.IsQueueFromDownstream))
                {
                    footnoteKey = "N10";
                    addFootnote(fnDict, footnoteKey);
                    Row.Cells.Add(createIntersectionCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                }
                else if (uo.Deg_satn > 1 && uo.Queue_dist_cycav_percentile > uo.Queue_dist_maxback_percentile)
                {
                    footnoteKey = "1";
                    addFootnote(fnDict, footnoteKey);
                    Row.Cells.Add(createIntersectionCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
                }
                else
                {
                    Row.Cells.Add(createIntersectionCellWithSuperScript(uo.Queue_dist_cycav_percentile.ToString("F1"), "", TextAlignment.Center));
                }
            }

            //Queue storage ratio
            Row.Cells.Add(createIntersectionCell(uo.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
            // The storage ratio percentile at intersection level follows the same any-leg
            // downstream rule with footnote N9.
            if (NetworkSite.SiteOutputset.Output_legs.Any(l => l.IsQueueFromDownstream))
            {
                footnoteKey = "N9";
                addFootnote(fnDict, footnoteKey);
                Row.Cells.Add(createIntersectionCellWithSuperScript("-", footnoteKey, TextAlignment.Center));
            }
            else
            {
                Row.Cells.Add(createIntersectionCell(uo.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
            }
            Row.Cells.Add(createIntersectionCell(""));
            Row.Cells.Add(createIntersectionCell(""));
            Row.Cells.Add(createIntersectionCell(""));
            // The intersection row is added last, after all leg sections, so it closes the table.
            tablerowgroupQueueOutput.Rows.Add(Row);

            // Footnote visibility comes from the user report template fragment when one is set.
            // Otherwise it comes from the standard report settings, found by fixed report and
            // fragment IDs. In both cases only an explicit true shows footnotes.
            var footnotesVisible = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.FootnotesVisible == true
                : UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 127).FirstOrDefault().StandardReportFragmentSettings.Where(s => s.ReportFragmentID == 12701).FirstOrDefault().FootnotesVisible == true;

            // Footnote keys were collected however this flag is set, but they are printed only
            // when it is true.
            if (footnotesVisible)
            {
                // The method description rows are rebuilt alongside the footnotes, so both appear
                // or vanish together.
                generateReportDescription();

                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }
            else
            {
                // Clearing both groups removes footnotes and descriptions left by an earlier
                // rebuild in which they were visible.
                rowgroupQueueMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
            }
        }


        /// <summary>
        /// Adds a footnote's text the first time its key is used. Later uses of the same key return
        /// early, so each footnote prints once however many cells carry its marker.
        /// </summary>
        private void addFootnote(System.Collections.Generic.SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key)) return;

            // Keys "1" and "2" read their text from the queue analysis footnote resources. Every
            // other key, such as "N4" or "N10", reads from the lane summary footnote resources.
            switch (key)
            {
                case "1":
                case "2":
                    fnDict.Add(key, TryFindResource(string.Format("reportQueueAnalysisFootnote_{0}", key)) as string);
                    break;
                default:
                    fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
                    break;
            }
        }


        /// <summary>
        /// Refills the method description rows through the shared report helpers. Each helper
        /// receives the site, the network site or the network, and adds its row to the same row
        /// group.
        /// </summary>
        private void generateReportDescription()
        {
            // Clearing first keeps repeated rebuilds from stacking duplicate description rows.
            rowgroupQueueMethodDescrip.Rows.Clear();

            ReportCommon.AddRowRoundaboutCapacityModel(NetworkSite.Site, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowTWSCCapacityModel(NetworkSite.Site, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowQueueEquationUsed(NetworkSite, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowGapAcceptanceCapacity(NetworkSite.Site, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowShortLaneQueueStorageRatio(NetworkSite.Network, rowgroupQueueMethodDescrip);
        }
    }
}
