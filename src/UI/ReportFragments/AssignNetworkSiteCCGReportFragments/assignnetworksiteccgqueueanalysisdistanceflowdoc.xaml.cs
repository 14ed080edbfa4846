/*
 * Builds a WPF flow-document table of queue distances for each site of the network from the
 * assignment scheme's output. The content is rebuilt when the user report template fragment
 * changes or the leg-order option fires its changed event. CreateDocumentContent clears the row
 * group and, for each site, adds a site header row, then for each leg a leg header row, one row
 * per approach lane and an approach summary row, and lastly a site summary row. While it does so,
 * addFootnote collects the footnote keys that cells reference into a sorted dictionary. After the
 * table is built, the footnote rows and queue method description are either regenerated from that
 * dictionary or cleared, depending on the footnote visibility setting.
 */
#pragma warning disable CS1591

using System;
using System.Collections.Generic;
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
using AlroVex.GUIResources;

using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    // ========================================================
    /// <summary>
    /// A report fragment consisting of one flow document.
    /// </summary>
    public partial class AssignNetworkSiteCCGQueueAnalysisDistanceFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        // --------------------------------------------------------
        public AssignNetworkSiteCCGQueueAnalysisDistanceFlowDoc()
        {
            InitializeComponent();
        }

        // --------------------------------------------------------
        // Deal with the event here instead of in BaseNetworkCCGOutputFlowDocument because otherwise other
        // event handlers that are subscribing could be called before this one and they may need to be up-to-date
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Subscribes to the leg-order event when a scheme is assigned and unsubscribes when it
            // is cleared. The subscription is done before calling the base so that the handler is
            // in place before anything the base triggers.
            if (args.NewValue != null)
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            else if (args.OldValue != null)
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            base.AssignSchemePropertyChanged(args);
        }

        // --------------------------------------------------------
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base runs first so that UserRepTemplateReportFragment is up to date before the
            // rebuild, because CreateDocumentContent reads its FootnotesVisible value to decide
            // whether footnotes are shown.
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        // --------------------------------------------------------
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            // Rebuilds the whole document, because the approach rows are ordered by the
            // LegOrderInReports, StartingLegInReports and PairLegsTogetherInReports options.
            CreateDocumentContent();
        }

        // --------------------------------------------------------
        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        // --------------------------------------------------------
        /// <summary>
        /// Creates the lane queue distance report for each site of the network.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // With no scheme or no network output, the method returns early and the existing rows
            // are left as they are, including any from an earlier build.
            if (AssignScheme == null || AssignScheme.NetworkOutput == null)
                return;

            // A fresh dictionary is used on every rebuild, so footnotes only list keys that cells
            // in this build reference. Sorting by key places footnote "1" before the "N" keys.
            var footnoteDictionary = new SortedDictionary<string, string>();
            // Clearing first makes a rebuild replace the table instead of appending a second copy.
            tablerowgroupQueueOutput.Rows.Clear();

            // === Iterate through intersections
            foreach (NetworkSite networkSite in NetworkCCG.SortedNetworkSites)
            {
                // add site Name
                var trSiteHeader = new TableRow();
                var caption = createSiteNameCell(networkSite.Site);
                // The header cell spans every table column, so it reads as a caption across the
                // full width of the table.
                caption.ColumnSpan = tableLaneQueueDistance.Columns.Count;
                caption.Padding = new Thickness(5, 3, 0, 3);
                trSiteHeader.Cells.Add(caption);
                tablerowgroupQueueOutput.Rows.Add(trSiteHeader);

                // iterate sorted Output set for each site
                Outputset outputForSite = AssignScheme.GetNetworkSiteOutputset(networkSite);
                // A site without an output set keeps its header row but gets no header texts, lane
                // rows or summary rows.
                if (networkSite == null || outputForSite == null)
                    continue;

                // These header runs are shared by the whole table and are overwritten for every
                // site that has output. After the loop they therefore describe the last such site.
                // Feet is written first and replaced with metres below when the site is not in US
                // units.
                runDistanceOverflowQueue.Text = TryFindResource("reportQueueAnalysisOverflowQueueDistance") as string + "(" + TryFindResource("unitstring_Ft") + ")";
                runDistanceBackofQueue.Text = TryFindResource("reportQueueAnalysisBackofQueueDistance") as string + "(" + TryFindResource("unitstring_Ft") + ")";
                // Signalised sites label this column as the queue at start of green, and other
                // sites as the queue at start of gap. The same data fields fill it in both cases.
                if (networkSite.Site.IsSignals)
                    runDistanceQueueStartGreen.Text = TryFindResource("reportQueueAnalysisQueueStartGreenDistance") as string + "(" + TryFindResource("unitstring_Ft") + ")";
                else
                    runDistanceQueueStartGreen.Text = TryFindResource("reportQueueAnalysisQueueStartGapDistance") as string + "(" + TryFindResource("unitstring_Ft") + ")";
                runDistanceCycleAverageQueue.Text = TryFindResource("reportQueueAnalysisCycleAverageQueueDistance") as string + "(" + TryFindResource("unitstring_Ft") + ")";

                // Only the unit suffix changes here. The numbers in the cells are printed as
                // stored, with no conversion.
                if (networkSite.Site.Units != (int)enumUnits.US)
                {
                    runDistanceOverflowQueue.Text = TryFindResource("reportQueueAnalysisOverflowQueueDistance") as string + "(" + TryFindResource("unitstring_M") + ")";
                    runDistanceBackofQueue.Text = TryFindResource("reportQueueAnalysisBackofQueueDistance") as string + "(" + TryFindResource("unitstring_M") + ")";

                    if (networkSite.Site.IsSignals)
                        runDistanceQueueStartGreen.Text = TryFindResource("reportQueueAnalysisQueueStartGreenDistance") as string + "(" + TryFindResource("unitstring_M") + ")";
                    else
                        runDistanceQueueStartGreen.Text = TryFindResource("reportQueueAnalysisQueueStartGapDistance") as string + "(" + TryFindResource("unitstring_M") + ")";

                    runDistanceCycleAverageQueue.Text = TryFindResource("reportQueueAnalysisCycleAverageQueueDistance") as string + "(" + TryFindResource("unitstring_M") + ")";
                }

                // Each percentile header shows the network's Percentile_queue followed by the
                // percent unit text. For example, a value of 95 gives "95" plus that text.
                runPercentileBackofQueue.Text = networkSite.Network.Percentile_queue + (TryFindResource("unitstring_Percentage") as string);
                runPercentileQueueStartGreen.Text = networkSite.Network.Percentile_queue + (TryFindResource("unitstring_Percentage") as string);
                runPercentileCycleAverageQueue.Text = networkSite.Network.Percentile_queue + (TryFindResource("unitstring_Percentage") as string);
                runPercentileQueueStorageRatio.Text = networkSite.Network.Percentile_queue + (TryFindResource("unitstring_Percentage") as string);

                // The not-applicable text is used for the blockage, short-lane overflow and
                // overflow lane cells of lanes whose configuration does not apply.
                string valueNA = TryFindResource("reportValueNAText") as string;

                // create Approach rows
                foreach (Output_leg outLeg in outputForSite.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                    UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // A leg with no approach lanes is skipped entirely, so it gets neither a leg
                    // header row nor an approach summary row.
                    if (outLeg.SortedOutputApproachLanes.Count() < 1)
                        continue;

                    // add Leg name
                    TableRow trQueueOutputLeg = new TableRow();
                    trQueueOutputLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    // The caption is the orientation text, looked up as "enumLegOrientation_" plus
                    // the enum name, followed by a colon and the leg name. If that resource is
                    // missing, TryFindResource returns null and only ": " and the name are shown.
                    TableCell cellLeg = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}",
                        TryFindResource("enumLegOrientation_" + outLeg.Orientation.ToString()), outLeg.Leg.Name)))
                    { Margin = new Thickness(5, 0, 0, 0) });

                    cellLeg.Padding = new Thickness(0, 3, 0, 3);

                    // The leg caption spans all columns, in the same way as the site header.
                    cellLeg.ColumnSpan = tableLaneQueueDistance.Columns.Count;
                    trQueueOutputLeg.Cells.Add(cellLeg);
                    tablerowgroupQueueOutput.Rows.Add(trQueueOutputLeg);

                    // add lane details
                    foreach (Output_lane outputlane in outLeg.SortedOutputApproachLanes)
                    {
                        TableRow trQueueOutputLane = new TableRow();
                        // Laneno is zero-based and the label is one-based, so Laneno 0 gives "Lane
                        // 1".
                        string laneName = "Lane " + (outputlane.Laneno + 1);

                        Lane lane = outputlane.Lane;
                        // An overflow lane (configuration 4) shows the ids of both segments. For
                        // example, Segment1 "A" and Segment2 "B" give "Lane 1 (A-B)", and with
                        // only "A" set the label is "Lane 1 (A-..)". A regular lane (configuration
                        // 1) shows Segment0's id. Any other configuration shows Segment1's id. Ids
                        // that are empty add nothing.
                        if (lane.Configuration == 4) // overflow
                        {
                            if (string.IsNullOrEmpty(lane.Segment1.Display_id))
                            {
                                if (!string.IsNullOrEmpty(lane.Segment2.Display_id))
                                    laneName += "(..-" + lane.Segment2.Display_id + ")";
                            }
                            else if (string.IsNullOrEmpty(lane.Segment2.Display_id))
                                laneName += " (" + lane.Segment1.Display_id + "-..)";
                            else
                                laneName += " (" + lane.Segment1.Display_id + "-" + lane.Segment2.Display_id + ")";
                        }
                        else if (lane.Configuration == 1) // regular
                        {
                            if (!string.IsNullOrEmpty(lane.Segment0.Display_id))
                                laneName += " (" + lane.Segment0.Display_id + ")";
                        }
                        else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                            laneName += " (" + lane.Segment1.Display_id + ")";
                        // Cells are added in the column order of the table. A lane row, an
                        // approach row and a site row each add 16 cells in matching positions, so
                        // adding or moving a column means changing all three.
                        trQueueOutputLane.Cells.Add(createValueCell(laneName, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));

                        // continuous lane
                        if (outputlane.Control_type == 4)
                            trQueueOutputLane.Cells.Add(createValueCell("Y", TextAlignment.Center, false, new Thickness(0)));
                        else
                            trQueueOutputLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                        // Degree of saturation and progression factor are printed with three
                        // decimals, and distances with one.
                        trQueueOutputLane.Cells.Add(createValueCell(outputlane.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript)); // Deg satn
                        trQueueOutputLane.Cells.Add(createValueCell(outputlane.Progression_factor_queue.ToString("F3"), enumSITableCellSuperscript.Superscript)); // PF
                        trQueueOutputLane.Cells.Add(createValueCell(outputlane.Queue_dist_overflow.ToString("F1"), enumSITableCellSuperscript.Superscript)); // Queue overflow

                        // --- back of queue
                        string footnotekey = "";
                        // The footnote key for the back-of-queue cells comes from two flags. Both
                        // flags at 1 gives "N6", only the constraint flag gives "N4", only the
                        // percentile flag gives "N5", and neither gives an empty key with no
                        // footnote. Both back-of-queue cells carry the same key.
                        if (outputlane.Queue_constraint_flag == 1)
                            footnotekey = outputlane.Queue_maxback_percentile_flag == 1 ? "N6" : "N4";
                        else if (outputlane.Queue_maxback_percentile_flag == 1)
                            footnotekey = "N5";
                        if (!string.IsNullOrEmpty(footnotekey))
                            addFootnote(footnoteDictionary, footnotekey);
                        trQueueOutputLane.Cells.Add(createValueCellWithSuperScript(outputlane.Queue_dist_maxback_mean.ToString("F1"), footnotekey, TextAlignment.Center, false));
                        trQueueOutputLane.Cells.Add(createValueCellWithSuperScript(outputlane.Queue_dist_maxback_percentile.ToString("F1"), footnotekey, TextAlignment.Center, false));

                        //--- queue start gap distance and green start distance
                        trQueueOutputLane.Cells.Add(createValueCell(outputlane.Queue_dist_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0))); // queue dist start green
                        trQueueOutputLane.Cells.Add(createValueCell(outputlane.Queue_dist_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0))); // queue dist start green

                        // --- cycle average queue
                        if (outputlane.Deg_satn > 1.0f && outputlane.Queue_dist_cycav_mean > outputlane.Queue_dist_maxback_mean)
                        {
                            // The cycle-average mean is replaced by "-" with footnote 1 only when
                            // the lane is oversaturated and that mean exceeds the mean back of
                            // queue. For example, Deg_satn 1.05 with cycle average 120.0 and back
                            // of queue 100.0 gives "-". Deg_satn 0.95 with the same distances
                            // prints "120.0".
                            const string FOOTNOTEKEY = "1";
                            addFootnote(footnoteDictionary, FOOTNOTEKEY);
                            trQueueOutputLane.Cells.Add(createValueCellWithSuperScript("-", FOOTNOTEKEY, TextAlignment.Center, false));
                        }
                        else
                            trQueueOutputLane.Cells.Add(createValueCellWithSuperScript(outputlane.Queue_dist_cycav_mean.ToString("F1"), "", TextAlignment.Center, false));

                        // The percentile column follows the same rule, but compares against the
                        // percentile back of queue.
                        if (outputlane.Deg_satn > 1.0f && outputlane.Queue_dist_cycav_percentile > outputlane.Queue_dist_maxback_percentile)
                        {
                            const string FOOTNOTEKEY = "1";
                            addFootnote(footnoteDictionary, FOOTNOTEKEY);
                            trQueueOutputLane.Cells.Add(createValueCellWithSuperScript("-", FOOTNOTEKEY, TextAlignment.Center, false));
                        }
                        else
                            trQueueOutputLane.Cells.Add(createValueCellWithSuperScript(outputlane.Queue_dist_cycav_percentile.ToString("F1"), "", TextAlignment.Center, false));

                        // Storage ratios are printed with two decimals.
                        trQueueOutputLane.Cells.Add(createValueCell(outputlane.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0))); // sl ratio av
                        trQueueOutputLane.Cells.Add(createValueCell(outputlane.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0))); // sl ratio p

                        // P (blockage)
                        if (lane.Configuration == 1 || lane.Configuration == 4)
                            trQueueOutputLane.Cells.Add(createValueCell((outputlane.Prob_blockage * 100f).ToString("F1"), enumSITableCellSuperscript.Superscript));
                        else
                            trQueueOutputLane.Cells.Add(createValueCell(valueNA, enumSITableCellSuperscript.Superscript));

                        // P short lane overflow
                        if (lane.Configuration == 4 && !outputlane.Shortlane_flow_moved)
                            trQueueOutputLane.Cells.Add(createValueCell((outputlane.Prob_shortlane_overflow * 100f).ToString("F1"), enumSITableCellSuperscript.Superscript));
                        else if (lane.Configuration != 1)
                            trQueueOutputLane.Cells.Add(createValueCell((outputlane.Prob_blockage * 100f).ToString("F1"), enumSITableCellSuperscript.Superscript));
                        else
                            trQueueOutputLane.Cells.Add(createValueCell(valueNA, enumSITableCellSuperscript.Superscript));

                        // overflow lane number
                        if (lane.Configuration != 1)
                            trQueueOutputLane.Cells.Add(createValueCell(string.Format("{0}", lane.Segment1.Overflow_merge_lane_num_1 + 1), new Thickness(0, 0, 15, 0)));
                        else
                            trQueueOutputLane.Cells.Add(createValueCell(valueNA, new Thickness(0, 0, 15, 0)));

                        // Before this add, the last three cells were filled as follows. Blockage
                        // probability is shown only for configurations 1 and 4 and is scaled to
                        // percent, so 0.125 becomes "12.5". The short-lane overflow cell shows the
                        // overflow probability for an overflow lane whose flow was not moved,
                        // shows the blockage probability for other non-regular lanes, and shows NA
                        // for regular lanes. The overflow merge lane number is shown one-based for
                        // non-regular lanes.
                        tablerowgroupQueueOutput.Rows.Add(trQueueOutputLane);
                    }

                    // create Approach summary row
                    TableRow trQueueOutputApproach = new TableRow();
                    // The approach summary repeats the lane columns using the leg's totals.
                    // Columns with no leg-level value are filled with empty cells to keep the
                    // 16-cell layout.
                    trQueueOutputApproach.Cells.Add(createApproachCell(TryFindResource("reportQueueAnalysisApproach") as string, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                    trQueueOutputApproach.Cells.Add(createApproachCell(""));
                    trQueueOutputApproach.Cells.Add(createApproachCell(outLeg.Deg_satn.ToString("F3")));
                    trQueueOutputApproach.Cells.Add(createApproachCell(""));
                    trQueueOutputApproach.Cells.Add(createApproachCell("")); //PF

                    trQueueOutputApproach.Cells.Add(createApproachCell(outLeg.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                    trQueueOutputApproach.Cells.Add(createApproachCell(outLeg.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                    trQueueOutputApproach.Cells.Add(createApproachCell(outLeg.Queue_dist_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                    trQueueOutputApproach.Cells.Add(createApproachCell(outLeg.Queue_dist_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));

                    // This gives the same result as the lane rule in nested form. "-" with
                    // footnote 1 appears only when the cycle average exceeds the back of queue and
                    // the leg's Deg_satn is above 1. Otherwise the value is printed.
                    if (outLeg.Queue_dist_cycav_mean > outLeg.Queue_dist_maxback_mean)
                    {
                        if (outLeg.Deg_satn > 1.0f)
                        {
                            const string FOOTNOTEKEY = "1";
                            addFootnote(footnoteDictionary, FOOTNOTEKEY);
                            trQueueOutputApproach.Cells.Add(createApproachCellWithSuperScript("-", FOOTNOTEKEY, TextAlignment.Center));
                        }
                        else
                            trQueueOutputApproach.Cells.Add(createApproachCellWithSuperScript(outLeg.Queue_dist_cycav_mean.ToString("F1"), "", TextAlignment.Center));
                    }
                    else
                        trQueueOutputApproach.Cells.Add(createApproachCellWithSuperScript(outLeg.Queue_dist_cycav_mean.ToString("F1"), "", TextAlignment.Center));

                    // The percentile pair uses the same check as the mean pair.
                    if (outLeg.Queue_dist_cycav_percentile > outLeg.Queue_dist_maxback_percentile)
                    {
                        if (outLeg.Deg_satn > 1.0f)
                        {
                            const string FOOTNOTEKEY = "1";
                            addFootnote(footnoteDictionary, FOOTNOTEKEY);
                            trQueueOutputApproach.Cells.Add(createApproachCellWithSuperScript("-", FOOTNOTEKEY, TextAlignment.Center));
                        }
                        else
                            trQueueOutputApproach.Cells.Add(createApproachCellWithSuperScript(outLeg.Queue_dist_cycav_percentile.ToString("F1"), "", TextAlignment.Center));
                    }
                    else
                        trQueueOutputApproach.Cells.Add(createApproachCellWithSuperScript(outLeg.Queue_dist_cycav_percentile.ToString("F1"), "", TextAlignment.Center));

                    trQueueOutputApproach.Cells.Add(createApproachCell(outLeg.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
                    trQueueOutputApproach.Cells.Add(createApproachCell(outLeg.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));

                    // These three blanks stand in for the blockage, short-lane overflow and
                    // overflow lane columns, which have no approach-level value.
                    trQueueOutputApproach.Cells.Add(createApproachCell(""));
                    trQueueOutputApproach.Cells.Add(createApproachCell(""));
                    trQueueOutputApproach.Cells.Add(createApproachCell(""));

                    tablerowgroupQueueOutput.Rows.Add(trQueueOutputApproach);
                }

                //For the time being, use the first well-defined Output_site_vehicle
                var outos = outputForSite.Output_site_vehicles.FirstOrDefault();

                // create site summary row
                var trQueueOutputSite = new TableRow();
                // The site summary takes its values from the first entry of the site's
                // Output_site_vehicles and follows the same 16-column layout as the approach row.
                trQueueOutputSite.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                trQueueOutputSite.Cells.Add(createIntersectionCell(TryFindResource("reportQueueAnalysisIntersection") as string, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                trQueueOutputSite.Cells.Add(createIntersectionCell(""));
                trQueueOutputSite.Cells.Add(createIntersectionCell(outos.Deg_satn.ToString("F3")));
                trQueueOutputSite.Cells.Add(createIntersectionCell(""));
                trQueueOutputSite.Cells.Add(createIntersectionCell("")); //PF

                trQueueOutputSite.Cells.Add(createIntersectionCell(outos.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                trQueueOutputSite.Cells.Add(createIntersectionCell(outos.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                trQueueOutputSite.Cells.Add(createIntersectionCell(outos.Queue_dist_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                trQueueOutputSite.Cells.Add(createIntersectionCell(outos.Queue_dist_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));

                // The cycle-average rule matches the one for the approach row, applied to the
                // site-level values.
                if (outos.Queue_dist_cycav_mean > outos.Queue_dist_maxback_mean)
                {
                    if (outos.Deg_satn > 1.0f)
                    {
                        const string FOOTNOTEKEY = "1";
                        addFootnote(footnoteDictionary, FOOTNOTEKEY);
                        trQueueOutputSite.Cells.Add(createIntersectionCellWithSuperScript("-", FOOTNOTEKEY, TextAlignment.Center));
                    }
                    else
                        trQueueOutputSite.Cells.Add(createIntersectionCellWithSuperScript(outos.Queue_dist_cycav_mean.ToString("F1"), "", TextAlignment.Center));
                }
                else
                    trQueueOutputSite.Cells.Add(createIntersectionCellWithSuperScript(outos.Queue_dist_cycav_mean.ToString("F1"), "", TextAlignment.Center));

                if (outos.Queue_dist_cycav_percentile > outos.Queue_dist_maxback_percentile)
                {
                    if (outos.Deg_satn > 1.0f)
                    {
                        const string FOOTNOTEKEY = "1";
                        addFootnote(footnoteDictionary, FOOTNOTEKEY);
                        trQueueOutputSite.Cells.Add(createIntersectionCellWithSuperScript("-", FOOTNOTEKEY, TextAlignment.Center));
                    }
                    else
                        trQueueOutputSite.Cells.Add(createIntersectionCellWithSuperScript(outos.Queue_dist_cycav_percentile.ToString("F1"), "", TextAlignment.Center));
                }
                else
                    trQueueOutputSite.Cells.Add(createIntersectionCellWithSuperScript(outos.Queue_dist_cycav_percentile.ToString("F1"), "", TextAlignment.Center));

                trQueueOutputSite.Cells.Add(createIntersectionCell(outos.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
                trQueueOutputSite.Cells.Add(createIntersectionCell(outos.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));

                // Blank cells fill the three lane-only columns.
                trQueueOutputSite.Cells.Add(createIntersectionCell(""));
                trQueueOutputSite.Cells.Add(createIntersectionCell(""));
                trQueueOutputSite.Cells.Add(createIntersectionCell(""));

                tablerowgroupQueueOutput.Rows.Add(trQueueOutputSite);
            }

            // user may have made footnotes appear or disappear
            bool footnotesVisible;
            // A user report template fragment, when present, decides whether footnotes are shown.
            // Otherwise the standard report settings are searched by report id and fragment id.
            if (UserRepTemplateReportFragment != null)
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            else
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 127)
                    .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12701).FootnotesVisible;

            // When footnotes are shown, the method description and the footnote rows are
            // regenerated from this build's dictionary. When they are hidden, both row groups are
            // emptied so no text from an earlier build remains.
            if (footnotesVisible)
            {
                generateReportDescription();
                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, footnoteDictionary);
            }
            else
            {
                rowgroupQueueMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
            }
        }

        // --------------------------------------------------------
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Key "1" uses the queue-analysis footnote resource, and the "N" keys use the
            // lane-summary footnote resources. Only the first call for a key adds it, so a
            // footnote referenced by many cells is listed once.
            if (key == "1")
            {
                if (!fnDict.ContainsKey(key))
                    fnDict.Add(key, TryFindResource(string.Format("reportQueueAnalysisFootnote_{0}", key)) as string);
            }
            else
            {
                if (!fnDict.ContainsKey(key))
                    fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
            }
        }

        // --------------------------------------------------------
        private void generateReportDescription()
        {
            // Clearing before adding keeps repeated rebuilds from stacking duplicate description
            // rows.
            rowgroupQueueMethodDescrip.Rows.Clear();
            ReportCommon.AddRowQueueEquationUsed(NetworkCCG, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowShortLaneQueueStorageRatio(NetworkCCG.Network, rowgroupQueueMethodDescrip);
        }
    }
}
