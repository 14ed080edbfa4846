/*
 * Builds the vehicle queue-analysis table of a network site report as a WPF flow document. For
 * each approach it writes a header row, one row per lane and a totals row, and it ends with a
 * single intersection totals row. CreateDocumentContent reads the site's output set, clears and
 * refills the table row group, and gathers footnote keys through addFootnote into a sorted
 * dictionary, so each key is listed once however many cells use it. A change to the leg-order
 * option or the user report template fragment rebuilds the whole table rather than patching it.
 * Footnote and methodology sections are filled only when footnotes are visible; the template
 * fragment decides this when one is set, and the standard report settings decide otherwise.
 */
namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;
    using AlroVex.SI.UI.Classes;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.UI.Reports;
    using AlroVex.SI.UI.UserSettings;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for NetworkSiteQueueAnalysisVehiclesFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteQueueAnalysisVehiclesFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Constructor (default)
        /// </summary>
        public NetworkSiteQueueAnalysisVehiclesFlowDoc()
            : base()
        {
            // Loads the XAML half of this partial class. That creates the named elements the other
            // methods write into, such as the percentile header runs, trVehicles, paraVehicles and
            // the table row groups; none of them exist before this call.
            InitializeComponent();
        }

        /// <summary>
        /// Method to control access to network properties
        /// </summary>
        /// <param name="args">Event arguments</param>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            // The handler is detached when a previous network is replaced and attached when a new
            // one is set. Removal comes first, so a switch between two non-null networks keeps the
            // subscription count unchanged instead of adding a second one that would rebuild the
            // table twice. Setting the network to null leaves the handler detached.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            if (args.NewValue != null)
            {
                // UserSettingsManager_Show_Road_Names_Changed is the handler hooked to the
                // leg-order option here. Leg order feeds the approach sort in
                // CreateDocumentContent, so a change needs a full rebuild.
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// Method to control access to User Report Template Report Fragment properties
        /// </summary>
        /// <param name="args">Event arguments</param>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // After the base handling, the table is rebuilt only when Network is set, because
            // CreateDocumentContent reads NetworkSite data with no null checks. The template
            // fragment also decides footnote visibility at the end of that method.
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Method to handle UserSettingsManager.Options_LegOrder_Changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            // Rebuilds everything from scratch. CreateDocumentContent clears its own row groups
            // first, so repeated calls do not pile up rows.
            CreateDocumentContent();
        }

        /// <summary>
        /// Method to handle UserSettingsManager.Standard_Report_Fragment_Settings_Changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Does the same full rebuild as the leg-order handler. When no template fragment is
            // set, CreateDocumentContent reads footnote visibility from the standard report
            // fragment settings, so a rebuild picks up a changed setting.
            CreateDocumentContent();
        }

        /// <summary>
        /// Method to control access to site output option properties
        /// </summary>
        /// <param name="args">Event arguments</param>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Only the header row background and the vehicles paragraph style change here. Lane
            // and totals rows stay as they are, because this handler does not call
            // CreateDocumentContent.
            trVehicles.Background = GetSiteOutputOptionBrush();
            paraVehicles.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Method to create flow document content
        /// </summary>
        [SuppressMessage("Maintainability", "CA1502", Justification = "This large method will be reviewed after the load release.")]
        [SuppressMessage("Maintainability", "CA1506", Justification = "This large method will be reviewed after the load release.")]
        [SuppressMessage("Style", "IDE0059")]
        protected override void CreateDocumentContent()
        {
            // Raised inside the approach loop when any lane of any approach has excess queue from
            // a downstream merge. It is read only after the loop, where it makes the intersection
            // row blank its four start-of-green and cycle-average cells if any approach did.
            var excessQueueFromDownstreamMerge = false;

            // The same network percentile labels all four percentile column headers, written as
            // the number plus a percent sign; a Percentile_queue of 95 gives "95%".
            runPercentileBackofQueue.Text = NetworkSite.Network.Percentile_queue + "%";
            runPercentileQueueStartGreen.Text = NetworkSite.Network.Percentile_queue + "%";
            runPercentileCycleAverageQueue.Text = NetworkSite.Network.Percentile_queue + "%";
            runPercentileQueueStorageRatio.Text = NetworkSite.Network.Percentile_queue + "%";

            // Signalised sites label the column as queue at start of green. Every other site uses
            // the start-of-gap wording from the resources.
            if (NetworkSite.Site.IsSignals)
            {
                runVehicleQueueStartGreen.Text = TryFindResource("reportQueueAnalysisQueueStartGreenVehicles") as string;
            }
            else
            {
                runVehicleQueueStartGreen.Text = TryFindResource("reportQueueAnalysisQueueStartGapVehicles") as string;
            }

            // Localised N/A text, fetched once. It is reused for the blockage, short-lane and
            // merge-lane columns whenever the lane configuration means the value does not apply.
            var notApplicableText = TryFindResource("reportValueNAText") as string;

            // Holds the footnote key for the cell being written. Each branch below assigns it,
            // registers it through addFootnote and passes the same value as that cell's
            // superscript, which keeps the marker and the footnote list in step.
            var endOfLineFootnoteKey = "";

            // Previous output is cleared before refilling, because this method runs on every
            // triggering change and would otherwise append a second copy of the rows.
            tablerowgroupQueueOutput.Rows.Clear();

            // Footnote text keyed by marker. SortedDictionary orders by the key string, so the
            // digit keys come before the "N" keys and "N10" sorts ahead of "N4".
            var footnotes = new SortedDictionary<string, string>();

            // Approaches arrive sorted by the user's leg-order, starting-leg and leg-pairing
            // interface options, so the table follows those settings rather than storage order.
            foreach (var network_sideqSumm in NetworkSite.SiteOutputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // An approach with no output lanes is skipped entirely and gets neither a header
                // row nor a totals row.
                if (network_sideqSumm.SortedOutputApproachLanes.Count() < 1)
                {
                    continue;
                }

                // Approach info row
                var rowApproach = new TableRow
                {
                    Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
                };

                // The header text is the orientation name, looked up as "enumLegOrientation_" plus
                // the enum value's name, then a colon and the leg name. If the resource is
                // missing, the null lookup interpolates as empty, leaving ": " and the name.
                var p = new Paragraph(new Run($"{TryFindResource("enumLegOrientation_" + network_sideqSumm.Orientation.ToString())}: {network_sideqSumm.Leg.Name}"))
                {
                    Margin = new Thickness(5, 0, 0, 0)
                };

                // A single cell spans every column of the table, so the approach header stretches
                // across the full width whatever the column count.
                var cell = new TableCell(p) { ColumnSpan = tableLaneQueueVehicles.Columns.Count, Padding = new Thickness(0, 3, 0, 3) };

                rowApproach.Cells.Add(cell);
                tablerowgroupQueueOutput.Rows.Add(rowApproach);

                // Lane item row
                foreach (var network_lane_sideqSumm in network_sideqSumm.SortedOutputApproachLanes)
                {
                    var row = new TableRow();

                    // Laneno is zero-based and shown from one, so Laneno 0 becomes "Lane 1".
                    var description = @"Lane " + (network_lane_sideqSumm.Laneno + 1);

                    var lane = network_lane_sideqSumm.Lane;

                    // Segment display ids are appended in a form chosen by lane configuration.
                    // Configuration 4 shows a range from Segment1 to Segment2, configuration 1
                    // shows Segment0, and any other configuration shows Segment1. Empty ids are
                    // left out.
                    if (lane.Configuration == 4)
                    {
                        if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                        {
                            if (string.IsNullOrEmpty(lane.Segment2.Display_id))
                            {
                                // Only the first id exists, so the open end is shown as dots; id
                                // "A" with an empty second id gives "Lane 2 (A-..)" for Laneno 1.
                                description += $" ({lane.Segment1.Display_id}-..)";
                            }
                            else
                            {
                                description += $" ({lane.Segment1.Display_id}-{lane.Segment2.Display_id})";
                            }
                        }
                        else if (!string.IsNullOrEmpty(lane.Segment2.Display_id))
                        {
                            // Only the second id exists. This form has no space before the
                            // parenthesis, so id "B" on Laneno 0 gives "Lane 1(..-B)".
                            description += $"(..-{lane.Segment2.Display_id})";
                        }
                    }
                    else if (lane.Configuration == 1)
                    {
                        if (!string.IsNullOrEmpty(lane.Segment0.Display_id))
                        {
                            description += $" ({lane.Segment0.Display_id})";
                        }
                    }
                    else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                    {
                        description += $" ({lane.Segment1.Display_id})";
                    }

                    row.Cells.Add(createValueCell(description,
                                                    TextAlignment.Left,
                                                    false,
                                                    new Thickness(5, 0, 0, 0)));

                    // Control type 4 marks the lane with a centred "Y". Every other type still
                    // adds an empty cell so the later columns stay aligned.
                    if (network_lane_sideqSumm.Control_type == 4)
                    {
                        row.Cells.Add(createValueCell("Y", TextAlignment.Center, false, new Thickness(0)));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    }

                    // Degree of saturation and the progression factor use three decimals, so
                    // 0.8567 shows as "0.857". Queue overflow uses one decimal.
                    row.Cells.Add(createValueCell(network_lane_sideqSumm.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(network_lane_sideqSumm.Progression_factor_queue.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(network_lane_sideqSumm.Queue_overflow.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    // In the back-of-queue columns, the two flags pick the footnote markers. With
                    // both flags set, the mean carries N6 and the percentile becomes "-" with N9.
                    // With only the constraint flag, both values show with N4 and N8. With only
                    // the percentile flag, the mean shows with N5 and the percentile becomes "-"
                    // with N9. With neither, both values show with no marker. Each branch adds
                    // exactly two cells.
                    if (network_lane_sideqSumm.Queue_constraint_flag == 1 && network_lane_sideqSumm.Queue_maxback_percentile_flag == 1)
                    {
                        endOfLineFootnoteKey = "N6";
                        addFootnote(footnotes, endOfLineFootnoteKey);
                        row.Cells.Add(createValueCellWithSuperScript(network_lane_sideqSumm.Queue_maxback_mean.ToString("F1"),
                                                                        endOfLineFootnoteKey,
                                                                        TextAlignment.Center,
                                                                        false));
                        endOfLineFootnoteKey = "N9";
                        addFootnote(footnotes, endOfLineFootnoteKey);
                        row.Cells.Add(createValueCellWithSuperScript("-",
                                                                        endOfLineFootnoteKey,
                                                                        TextAlignment.Center,
                                                                        false));
                    }
                    else if (network_lane_sideqSumm.Queue_constraint_flag == 1)
                    {
                        endOfLineFootnoteKey = "N4";
                        addFootnote(footnotes, endOfLineFootnoteKey);
                        row.Cells.Add(createValueCellWithSuperScript(network_lane_sideqSumm.Queue_maxback_mean.ToString("F1"),
                                                                        endOfLineFootnoteKey,
                                                                        TextAlignment.Center,
                                                                        false));
                        endOfLineFootnoteKey = "N8";
                        addFootnote(footnotes, endOfLineFootnoteKey);
                        row.Cells.Add(createValueCellWithSuperScript(network_lane_sideqSumm.Queue_maxback_percentile.ToString("F1"),
                                                                        endOfLineFootnoteKey,
                                                                        TextAlignment.Center,
                                                                        false));
                    }
                    else if (network_lane_sideqSumm.Queue_maxback_percentile_flag == 1)
                    {
                        endOfLineFootnoteKey = "N5";
                        addFootnote(footnotes, endOfLineFootnoteKey);
                        row.Cells.Add(createValueCellWithSuperScript(network_lane_sideqSumm.Queue_maxback_mean.ToString("F1"),
                                                                        endOfLineFootnoteKey,
                                                                        TextAlignment.Center,
                                                                        false));
                        endOfLineFootnoteKey = "N9";
                        addFootnote(footnotes, endOfLineFootnoteKey);
                        row.Cells.Add(createValueCellWithSuperScript("-",
                                                                        endOfLineFootnoteKey,
                                                                        TextAlignment.Center,
                                                                        false));
                    }
                    else
                    {
                        row.Cells.Add(createValueCellWithSuperScript(network_lane_sideqSumm.Queue_maxback_mean.ToString("F1"),
                                                                        "",
                                                                        TextAlignment.Center,
                                                                        false));
                        row.Cells.Add(createValueCellWithSuperScript(network_lane_sideqSumm.Queue_maxback_percentile.ToString("F1"),
                                                                        "",
                                                                        TextAlignment.Center,
                                                                        false));
                    }

                    // In the start-of-green columns, a queue from downstream blanks both cells
                    // with N10. Otherwise, excess merge queue above zero blanks both cells with
                    // footnote 2. Otherwise, the mean and percentile show to one decimal. The
                    // downstream test wins when both conditions hold.
                    if (network_lane_sideqSumm.IsQueueFromDownstream)
                    {
                        endOfLineFootnoteKey = "N10";
                        addFootnote(footnotes, endOfLineFootnoteKey);
                        row.Cells.Add(createValueCellWithSuperScript("-",
                                                                        endOfLineFootnoteKey,
                                                                        TextAlignment.Center,
                                                                        false));
                        row.Cells.Add(createValueCellWithSuperScript("-",
                                                                        endOfLineFootnoteKey,
                                                                        TextAlignment.Center,
                                                                        false));
                    }
                    else if (network_lane_sideqSumm.Excess_queue_from_downstream_merge_mean > 0d)
                    {
                        endOfLineFootnoteKey = "2";
                        addFootnote(footnotes, endOfLineFootnoteKey);
                        row.Cells.Add(createValueCellWithSuperScript("-",
                                                                        endOfLineFootnoteKey,
                                                                        TextAlignment.Center,
                                                                        false));
                        row.Cells.Add(createValueCellWithSuperScript("-",
                                                                        endOfLineFootnoteKey,
                                                                        TextAlignment.Center,
                                                                        false));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell(network_lane_sideqSumm.Queue_greenstart_mean.ToString("F1"),
                                                        TextAlignment.Center,
                                                        false,
                                                        new Thickness(0)));
                        row.Cells.Add(createValueCell(network_lane_sideqSumm.Queue_greenstart_percentile.ToString("F1"),
                                                        TextAlignment.Center,
                                                        false,
                                                        new Thickness(0)));
                    }

                    // In the cycle-average columns, a queue from downstream makes this block add
                    // both the mean and the percentile cell as "-" with N10, and the percentile
                    // block below then adds nothing. In every other case, each of the two blocks
                    // adds one cell, so the cell count stays the same on every path.
                    if (network_lane_sideqSumm.IsQueueFromDownstream)
                    {
                        endOfLineFootnoteKey = "N10";
                        addFootnote(footnotes, endOfLineFootnoteKey);
                        row.Cells.Add(createValueCellWithSuperScript("-",
                                                                        endOfLineFootnoteKey,
                                                                        TextAlignment.Center,
                                                                        false));
                        row.Cells.Add(createValueCellWithSuperScript("-",
                                                                        endOfLineFootnoteKey,
                                                                        TextAlignment.Center,
                                                                        false));
                    }
                    else if (network_lane_sideqSumm.Deg_satn > 1f && network_lane_sideqSumm.Queue_cycav_mean > network_lane_sideqSumm.Queue_maxback_mean)
                    {
                        // An oversaturated lane whose cycle-average mean exceeds its back-of-queue
                        // mean shows "-" with footnote 1. For example, degree of saturation 1.05
                        // with means 12.0 and 10.0 takes this branch, while a degree of saturation
                        // of exactly 1.000 does not. The excess-merge test is reached only when
                        // this one fails.
                        endOfLineFootnoteKey = "1";
                        addFootnote(footnotes, endOfLineFootnoteKey);
                        row.Cells.Add(createValueCellWithSuperScript("-",
                                                                        endOfLineFootnoteKey,
                                                                        TextAlignment.Center,
                                                                        false));
                    }
                    else if (network_lane_sideqSumm.Excess_queue_from_downstream_merge_mean > 0d)
                    {
                        endOfLineFootnoteKey = "2";
                        addFootnote(footnotes, endOfLineFootnoteKey);
                        row.Cells.Add(createValueCellWithSuperScript("-",
                                                                        endOfLineFootnoteKey,
                                                                        TextAlignment.Center,
                                                                        false));
                    }
                    else
                    {
                        row.Cells.Add(createValueCellWithSuperScript(network_lane_sideqSumm.Queue_cycav_mean.ToString("F1"),
                                                                        "",
                                                                        TextAlignment.Center,
                                                                        false));
                    }

                    // The percentile column applies the same oversaturation test to the percentile
                    // values, then the excess-merge test, and shows the value otherwise. Every
                    // branch requires the queue not to come from downstream, because that case
                    // already filled this column above.
                    if (!network_lane_sideqSumm.IsQueueFromDownstream && network_lane_sideqSumm.Deg_satn > 1f && network_lane_sideqSumm.Queue_cycav_percentile > network_lane_sideqSumm.Queue_maxback_percentile)
                    {
                        endOfLineFootnoteKey = "1";
                        addFootnote(footnotes, endOfLineFootnoteKey);
                        row.Cells.Add(createValueCellWithSuperScript("-",
                                                                        endOfLineFootnoteKey,
                                                                        TextAlignment.Center,
                                                                        false));
                    }
                    else if (!network_lane_sideqSumm.IsQueueFromDownstream && network_lane_sideqSumm.Excess_queue_from_downstream_merge_mean > 0d)
                    {
                        endOfLineFootnoteKey = "2";
                        addFootnote(footnotes, endOfLineFootnoteKey);
                        row.Cells.Add(createValueCellWithSuperScript("-",
                                                                        endOfLineFootnoteKey,
                                                                        TextAlignment.Center,
                                                                        false));
                    }
                    else if (!network_lane_sideqSumm.IsQueueFromDownstream)
                    {
                        row.Cells.Add(createValueCellWithSuperScript(network_lane_sideqSumm.Queue_cycav_percentile.ToString("F1"),
                                                                        "",
                                                                        TextAlignment.Center,
                                                                        false));
                    }

                    // The storage ratio columns pick superscripts from the downstream and
                    // constraint flags. Both flags give the average with N6 and "-" with N9. The
                    // constraint flag alone gives both values with N4 and N8. Downstream alone
                    // gives the average with N5 and "-" with N9. Neither flag shows both values
                    // plainly. Ratios use two decimals, so 0.856 shows as "0.86".
                    if (network_lane_sideqSumm.IsQueueFromDownstream && network_lane_sideqSumm.Queue_constraint_flag == 1)
                    {
                        row.Cells.Add(createValueCellWithSuperScript(network_lane_sideqSumm.Queue_storage_ratio_avg.ToString("F2"),
                                                                        "N6",
                                                                        TextAlignment.Center,
                                                                        false));
                        row.Cells.Add(createValueCellWithSuperScript("-",
                                                                        "N9",
                                                                        TextAlignment.Center,
                                                                        false));
                    }
                    else if (network_lane_sideqSumm.Queue_constraint_flag == 1)
                    {
                        row.Cells.Add(createValueCellWithSuperScript(network_lane_sideqSumm.Queue_storage_ratio_avg.ToString("F2"),
                                                                        "N4",
                                                                        TextAlignment.Center,
                                                                        false));
                        row.Cells.Add(createValueCellWithSuperScript(network_lane_sideqSumm.Queue_storage_ratio_percentile.ToString("F2"),
                                                                        "N8",
                                                                        TextAlignment.Center,
                                                                        false));
                    }
                    else if (network_lane_sideqSumm.IsQueueFromDownstream)
                    {
                        row.Cells.Add(createValueCellWithSuperScript(network_lane_sideqSumm.Queue_storage_ratio_avg.ToString("F2"),
                                                                        "N5",
                                                                        TextAlignment.Center,
                                                                        false));
                        row.Cells.Add(createValueCellWithSuperScript("-",
                                                                        "N9",
                                                                        TextAlignment.Center,
                                                                        false));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell(network_lane_sideqSumm.Queue_storage_ratio_avg.ToString("F2"),
                                                      TextAlignment.Center,
                                                      false,
                                                      new Thickness(0)));
                        row.Cells.Add(createValueCell(network_lane_sideqSumm.Queue_storage_ratio_percentile.ToString("F2"),
                                                      TextAlignment.Center,
                                                      false,
                                                      new Thickness(0)));
                    }

                    // Blockage probability is stored as a fraction and shown as a percentage to
                    // one decimal, so 0.1234 gives "12.3". It appears only for configurations 1
                    // and 4; other configurations get N/A.
                    if (lane.Configuration == 1 || lane.Configuration == 4)
                    {
                        row.Cells.Add(createValueCell((network_lane_sideqSumm.Prob_blockage * 100f).ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell(notApplicableText, enumSITableCellSuperscript.Superscript));
                    }

                    // A configuration 4 lane whose short-lane flow was not moved shows the
                    // short-lane overflow probability. Every configuration except 1, including
                    // configuration 4 with moved flow, shows the blockage probability again.
                    // Configuration 1 shows N/A.
                    if (network_lane_sideqSumm.Lane.Configuration == 4 && !network_lane_sideqSumm.Shortlane_flow_moved)
                    {
                        row.Cells.Add(createValueCell((network_lane_sideqSumm.Prob_shortlane_overflow * 100f).ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (network_lane_sideqSumm.Lane.Configuration != 1)
                    {
                        row.Cells.Add(createValueCell((network_lane_sideqSumm.Prob_blockage * 100f).ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell(notApplicableText, enumSITableCellSuperscript.Superscript));
                    }

                    if (network_lane_sideqSumm.Lane.Configuration != 1)
                    {
                        // The overflow merge lane number is zero-based and shown from one, so a
                        // stored 0 appears as "1". Configuration 1 lanes show N/A instead. The
                        // right padding of 15 applies to this last column in both cases.
                        row.Cells.Add(createValueCell(string.Format("{0}", network_lane_sideqSumm.Lane.Segment1.Overflow_merge_lane_num_1 + 1), new Thickness(0, 0, 15, 0)));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell(notApplicableText, new Thickness(0, 0, 15, 0)));
                    }

                    // Whichever branches ran, the lane row now holds sixteen cells. The approach
                    // and intersection totals rows add the same count.
                    tablerowgroupQueueOutput.Rows.Add(row);
                }

                // Approach totals rows
                var rowApproachTotals = new TableRow();

                // The approach totals row starts with the label, a blank control-type cell and the
                // approach degree of saturation. Blanks then sit under the progression factor and
                // overflow columns, which have no approach-level value here.
                rowApproachTotals.Cells.Add(createApproachCell(TryFindResource("reportQueueAnalysisApproach") as string, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                rowApproachTotals.Cells.Add(createApproachCell(""));
                rowApproachTotals.Cells.Add(createApproachCell(network_sideqSumm.Deg_satn.ToString("F3")));
                rowApproachTotals.Cells.Add(createApproachCell(""));
                rowApproachTotals.Cells.Add(createApproachCell(""));
                // The back-of-queue mean always shows. The percentile becomes "-" with N9 when the
                // approach's queue comes from downstream.
                rowApproachTotals.Cells.Add(createApproachCell(network_sideqSumm.Queue_maxback_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                if (network_sideqSumm.IsQueueFromDownstream)
                {
                    endOfLineFootnoteKey = "N9";
                    addFootnote(footnotes, endOfLineFootnoteKey);
                    rowApproachTotals.Cells.Add(createApproachCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                }
                else
                {
                    rowApproachTotals.Cells.Add(createApproachCell(network_sideqSumm.Queue_maxback_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                }

                // If any lane of this approach has excess queue from a downstream merge, all four
                // start-of-green and cycle-average cells become "-" with footnote 2. The flag is
                // also raised, so the intersection row does the same after the loop.
                if (network_sideqSumm.Output_lanes.Any(l => l.Excess_queue_from_downstream_merge_mean > 0d))
                {
                    excessQueueFromDownstreamMerge = true;
                    endOfLineFootnoteKey = "2";
                    addFootnote(footnotes, endOfLineFootnoteKey);
                    rowApproachTotals.Cells.Add(createApproachCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                    rowApproachTotals.Cells.Add(createApproachCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                    rowApproachTotals.Cells.Add(createApproachCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                    rowApproachTotals.Cells.Add(createApproachCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                }
                else
                {
                    // Without merge excess, these cells follow the lane-row rules on approach
                    // values. A downstream queue blanks the start-of-green and both cycle-average
                    // cells with N10. Oversaturation with a cycle-average value above the
                    // back-of-queue value gives "-" with footnote 1. The values show otherwise.
                    if (network_sideqSumm.IsQueueFromDownstream)
                    {
                        endOfLineFootnoteKey = "N10";
                        addFootnote(footnotes, endOfLineFootnoteKey);
                        rowApproachTotals.Cells.Add(createApproachCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                        rowApproachTotals.Cells.Add(createApproachCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                    }
                    else
                    {
                        rowApproachTotals.Cells.Add(createApproachCell(network_sideqSumm.Queue_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                        rowApproachTotals.Cells.Add(createApproachCell(network_sideqSumm.Queue_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                    }

                    // A downstream queue adds both cycle-average cells here, and the percentile
                    // block below then adds none, so this group holds four cells on either path.
                    if (network_sideqSumm.IsQueueFromDownstream)
                    {
                        endOfLineFootnoteKey = "N10";
                        addFootnote(footnotes, endOfLineFootnoteKey);
                        rowApproachTotals.Cells.Add(createApproachCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                        rowApproachTotals.Cells.Add(createApproachCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                    }
                    else if (network_sideqSumm.Deg_satn > 1f && network_sideqSumm.Queue_cycav_mean > network_sideqSumm.Queue_maxback_mean)
                    {
                        endOfLineFootnoteKey = "1";
                        addFootnote(footnotes, endOfLineFootnoteKey);
                        rowApproachTotals.Cells.Add(createApproachCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                    }
                    else
                    {
                        rowApproachTotals.Cells.Add(createApproachCellWithSuperScript(network_sideqSumm.Queue_cycav_mean.ToString("F1"), "", TextAlignment.Center));
                    }

                    if (!network_sideqSumm.IsQueueFromDownstream && network_sideqSumm.Deg_satn > 1f && network_sideqSumm.Queue_cycav_percentile > network_sideqSumm.Queue_maxback_percentile)
                    {
                        endOfLineFootnoteKey = "1";
                        addFootnote(footnotes, endOfLineFootnoteKey);
                        rowApproachTotals.Cells.Add(createApproachCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                    }
                    else if (!network_sideqSumm.IsQueueFromDownstream)
                    {
                        rowApproachTotals.Cells.Add(createApproachCellWithSuperScript(network_sideqSumm.Queue_cycav_percentile.ToString("F1"), "", TextAlignment.Center));
                    }
                }

                // The storage ratio average always shows to two decimals, and the percentile is
                // "-" with N9 for downstream queues. The three trailing blanks fill the blockage,
                // short-lane and merge-lane columns, which carry lane values only.
                rowApproachTotals.Cells.Add(createApproachCell(network_sideqSumm.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
                if (network_sideqSumm.IsQueueFromDownstream)
                {
                    rowApproachTotals.Cells.Add(createApproachCellWithSuperScript("-", "N9", TextAlignment.Center));
                }
                else
                {
                    rowApproachTotals.Cells.Add(createApproachCell(network_sideqSumm.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
                }
                rowApproachTotals.Cells.Add(createApproachCell(""));
                rowApproachTotals.Cells.Add(createApproachCell(""));
                rowApproachTotals.Cells.Add(createApproachCell(""));
                tablerowgroupQueueOutput.Rows.Add(rowApproachTotals);
            }

            // Intersection total rows
            var outputSite = NetworkSite.SiteOutputset.Output_site_vehicles.FirstOrDefault();

            // The intersection row takes its values from the first entry of the site's vehicle
            // output set. It uses the same alternate background as the approach header rows.
            var rowIntersectionTotals = new TableRow
            {
                Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
            };

            rowIntersectionTotals.Cells.Add(createIntersectionCell(TryFindResource("reportQueueAnalysisIntersection") as string, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
            rowIntersectionTotals.Cells.Add(createIntersectionCell(""));
            rowIntersectionTotals.Cells.Add(createIntersectionCell(outputSite.Deg_satn.ToString("F3")));
            rowIntersectionTotals.Cells.Add(createIntersectionCell(""));
            rowIntersectionTotals.Cells.Add(createIntersectionCell(""));
            rowIntersectionTotals.Cells.Add(createIntersectionCell(outputSite.Queue_maxback_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
            // At intersection level, a downstream queue on any leg blanks several columns: the
            // back-of-queue percentile, start-of-green, cycle-average and the storage ratio
            // percentile.
            if (NetworkSite.SiteOutputset.Output_legs.Any(l => l.IsQueueFromDownstream))
            {
                endOfLineFootnoteKey = "N9";
                addFootnote(footnotes, endOfLineFootnoteKey);
                rowIntersectionTotals.Cells.Add(createIntersectionCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
            }
            else
            {
                rowIntersectionTotals.Cells.Add(createIntersectionCell(outputSite.Queue_maxback_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
            }

            // The flag was raised during the approach loop, so a single approach with merge excess
            // blanks these four intersection cells with footnote 2.
            if (excessQueueFromDownstreamMerge)
            {
                endOfLineFootnoteKey = "2";
                addFootnote(footnotes, endOfLineFootnoteKey);
                rowIntersectionTotals.Cells.Add(createApproachCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                rowIntersectionTotals.Cells.Add(createApproachCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                rowIntersectionTotals.Cells.Add(createApproachCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                rowIntersectionTotals.Cells.Add(createApproachCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
            }
            else
            {
                // With any downstream leg, both start-of-green cells become "-" with N10.
                // Otherwise the site mean and percentile show to one decimal.
                if (NetworkSite.SiteOutputset.Output_legs.Any(l => l.IsQueueFromDownstream))
                {
                    endOfLineFootnoteKey = "N10";
                    addFootnote(footnotes, endOfLineFootnoteKey);
                    rowIntersectionTotals.Cells.Add(createIntersectionCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                    rowIntersectionTotals.Cells.Add(createIntersectionCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                }
                else
                {
                    rowIntersectionTotals.Cells.Add(createIntersectionCell(outputSite.Queue_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                    rowIntersectionTotals.Cells.Add(createIntersectionCell(outputSite.Queue_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                }

                // This is the same oversaturation test as in the lane and approach rows, applied
                // to site values. A degree of saturation above 1.0 with a cycle-average mean above
                // the back-of-queue mean gives "-" with footnote 1.
                if (NetworkSite.SiteOutputset.Output_legs.Any(l => l.IsQueueFromDownstream))
                {
                    endOfLineFootnoteKey = "N10";
                    addFootnote(footnotes, endOfLineFootnoteKey);
                    rowIntersectionTotals.Cells.Add(createIntersectionCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                }
                else if (outputSite.Deg_satn > 1.0f && outputSite.Queue_cycav_mean > outputSite.Queue_maxback_mean)
                {
                    endOfLineFootnoteKey = "1";
                    addFootnote(footnotes, endOfLineFootnoteKey);
                    rowIntersectionTotals.Cells.Add(createIntersectionCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                }
                else
                {
                    rowIntersectionTotals.Cells.Add(createIntersectionCellWithSuperScript(outputSite.Queue_cycav_mean.ToString("F1"), "", TextAlignment.Center));
                }

                // Unlike the lane and approach rows, a downstream leg here adds one "-" cell in
                // each cycle-average block. The mean and percentile blocks therefore always add
                // one cell each.
                if (NetworkSite.SiteOutputset.Output_legs.Any(l => l.IsQueueFromDownstream))
                {
                    endOfLineFootnoteKey = "N10";
                    addFootnote(footnotes, endOfLineFootnoteKey);
                    rowIntersectionTotals.Cells.Add(createIntersectionCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                }
                else if (outputSite.Deg_satn > 1.0f && outputSite.Queue_cycav_percentile > outputSite.Queue_maxback_percentile)
                {
                    endOfLineFootnoteKey = "1";
                    addFootnote(footnotes, endOfLineFootnoteKey);
                    rowIntersectionTotals.Cells.Add(createIntersectionCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
                }
                else
                {
                    rowIntersectionTotals.Cells.Add(createIntersectionCellWithSuperScript(outputSite.Queue_cycav_percentile.ToString("F1"), "", TextAlignment.Center));
                }
            }

            // The storage ratio cells and the three trailing blanks mirror the approach totals
            // row, using site values.
            rowIntersectionTotals.Cells.Add(createIntersectionCell(outputSite.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
            if (NetworkSite.SiteOutputset.Output_legs.Any(l => l.IsQueueFromDownstream))
            {
                endOfLineFootnoteKey = "N9";
                addFootnote(footnotes, endOfLineFootnoteKey);
                rowIntersectionTotals.Cells.Add(createIntersectionCellWithSuperScript("-", endOfLineFootnoteKey, TextAlignment.Center));
            }
            else
            {
                rowIntersectionTotals.Cells.Add(createIntersectionCell(outputSite.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
            }
            rowIntersectionTotals.Cells.Add(createIntersectionCell(""));
            rowIntersectionTotals.Cells.Add(createIntersectionCell(""));
            rowIntersectionTotals.Cells.Add(createIntersectionCell(""));
            tablerowgroupQueueOutput.Rows.Add(rowIntersectionTotals);

            bool visible;

            // Footnote visibility comes from the user report template fragment when one is set.
            // Otherwise the standard report settings entry found by report ID 127 and fragment ID
            // 12702 decides.
            if (UserRepTemplateReportFragment != null)
            {
                visible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                visible = UserSettingsManager.StandardReportSettings
                                .FirstOrDefault(s => s.ReportID == 127)
                                .StandardReportFragmentSettings
                                .FirstOrDefault(s => s.ReportFragmentID == 12702).FootnotesVisible;
            }

            // Footnotes are collected on every build, but the methodology rows and footnote table
            // are filled only when visible. When hidden, both row groups are emptied so text from
            // an earlier visible build does not remain.
            if (visible)
            {
                generateReportDescription();

                // The footnote rows are cleared before PopulateFootnotes writes the sorted
                // dictionary into them, so a rebuild replaces the footnotes rather than appending
                // to them.
                tablerowgroupFootnote.Rows.Clear();

                PopulateFootnotes(tablerowgroupFootnote, footnotes);
            }
            else
            {
                rowgroupQueueMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
            }
        }

        /// <summary>
        /// Method to add a footnote
        /// </summary>
        /// <param name="fnDict"></param>
        /// <param name="key"></param>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // A duplicate key returns early, so each marker is stored once per build however many
            // cells use it, and the first text stored is kept. Without this check,
            // SortedDictionary.Add would throw on a duplicate.
            if (fnDict.ContainsKey(key))
            {
                return;
            }

            // Keys "1" and "2" are read from queue-analysis footnote resources. Every other key is
            // looked up under the lane summary footnote prefix; for example, "N4" reads
            // reportLaneSummaryFootnote_N4. A missing resource is stored as null.
            if (key == "1" || key == "2")
            {
                fnDict.Add(key, TryFindResource("reportQueueAnalysisFootnote_" + key) as string);
            }
            else
            {
                fnDict.Add(key, TryFindResource("reportLaneSummaryFootnote_" + key) as string);
            }
        }

        /// <summary>
        /// Method to generate combined report methodology information
        /// </summary>
        private void generateReportDescription()
        {
            // The row group is cleared first because CreateDocumentContent calls this method on
            // every visible rebuild.
            rowgroupQueueMethodDescrip.Rows.Clear();

            // The helpers are called in a fixed order and each receives the row group, so any rows
            // they add appear in this order. Each one is passed the site, the network site or the
            // network, according to its parameter.
            ReportCommon.AddRowRoundaboutCapacityModel(NetworkSite.Site, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowTWSCCapacityModel(NetworkSite.Site, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowQueueEquationUsed(NetworkSite, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowGapAcceptanceCapacity(NetworkSite.Site, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowShortLaneQueueStorageRatio(NetworkSite.Network, rowgroupQueueMethodDescrip);
        }
    }
}
