/*
 * Builds a queue-analysis table for a network site inside a flow document, and rebuilds it from
 * scratch whenever the report template fragment changes or the leg-order setting changes.
 * CreateDocumentContent clears the XAML row groups and refills them. For each leg, in the order
 * set by the user, it adds a shaded header row, one row per approach lane and an approach totals
 * row, then one intersection summary row. Footnote keys are gathered in one sorted dictionary
 * through addFootnote while the cells are made. At the end they are written to the footnote group,
 * together with the method description rows, only when footnotes are switched on.
 */
#region Using directives
using System.Linq;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;

using SICoreResources = AlroVex.SI.Resources;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Reports;
#endregion

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteQueueAnalysisVehiclesFlowDoc.xaml.
    /// </summary>
    public partial class AssignNetworkSiteQueueAnalysisVehiclesFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Constructor . . .

        /// <summary>
        /// Constructor.
        /// </summary>
        public AssignNetworkSiteQueueAnalysisVehiclesFlowDoc()
        {
            InitializeComponent();
        }

        #endregion

        #region Dependency properties changed methods . . .

        /// <summary>
        /// Moves the leg-order subscription from the old scheme to the new one by removing the
        /// handler when an old value existed and adding it when a new value exists. Reassigning the
        /// scheme therefore does not stack handlers, and clearing it to null stops the rebuilds.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= new System.EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += new System.EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }
        }

        /// <summary>
        /// A new or changed template fragment can switch footnotes on or off, so the whole document
        /// is rebuilt rather than patched.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        #endregion

        #region Private Event handlers for classes and users settings manager

        /// <summary>
        /// Fires on a leg-order settings change; a full rebuild is needed because the leg rows are
        /// laid out in the order read from the user settings.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the document in the same way as the leg-order handler.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region Private methods . . .

        /// <summary>
        /// Only the header row brush and paragraph style follow the site output option; the data
        /// rows are left alone, so they are not rebuilt here.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            this.trVehicles.Background = GetSiteOutputOptionBrush();
            this.paraVehicles.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Fills the table in column order, so every row must add its cells in the same sequence as
        /// the XAML columns, or values will shift under the wrong headings. Footnote keys are
        /// collected while each cell is made, and the legend is built from them at the end.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            string footNote;
            SortedDictionary<string, string> footnoteDictionary;

            // Nothing is cleared when any input is missing, so the rows from the last successful
            // build stay on screen.
            if (NetworkSite == null || SiteOutput == null || AssignScheme == null) return;

            // The same network percentile goes into all four percentile column headings; for
            // example, a Percentile_queue of 95 shows as "95%" in each.
            runPercentileBackofQueue.Text = NetworkSite.Network.Percentile_queue + "%";
            runPercentileQueueStartGreen.Text = NetworkSite.Network.Percentile_queue + "%";
            runPercentileCycleAverageQueue.Text = NetworkSite.Network.Percentile_queue + "%";
            runPercentileQueueStorageRatio.Text = NetworkSite.Network.Percentile_queue + "%";

            // Signalised sites and other sites take their start-of-queue heading from different
            // resource keys.
            if (NetworkSite.Site.IsSignals)
                runVehicleQueueStartGreen.Text = TryFindResource("reportQueueAnalysisQueueStartGreenVehicles") as string;
            else
                runVehicleQueueStartGreen.Text = TryFindResource("reportQueueAnalysisQueueStartGapVehicles") as string;

            // TryFindResource returns null for a missing key, and "as string" also gives null for
            // a non-string resource, so the N/A cells may show empty text.
            string reportValueNAText = TryFindResource("reportValueNAText") as string;

            // Dynamic data rows
            tablerowgroupQueueOutput.Rows.Clear();

            // A new dictionary on each build means footnotes from an earlier build never carry
            // over. Keys are kept sorted by the default string comparer, so "1" sorts before "N10"
            // and "N10" before "N4".
            footnoteDictionary = new SortedDictionary<string, string>();

            // Legs come in the order given by three interface options: leg order, starting leg,
            // and whether legs are paired together.
            foreach (Output_leg leg in SiteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                                                                                  UserSettingsManager.Options_Interface.StartingLegInReports,
                                                                                  UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // A leg with no approach lanes is skipped entirely, including its header and
                // approach rows.
                if (leg.SortedOutputApproachLanes.Count() < 1) continue;

                // Apply alternate row background shading
                TableRow legRow = new TableRow();
                // The leg header row always uses the alternate background brush, which sets it
                // apart from the lane rows under it.
                legRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                // The orientation label is looked up as "enumLegOrientation_" plus the orientation
                // value. A missing resource becomes an empty string in the interpolation, leaving
                // just ": " and the leg name.
                Paragraph par = new Paragraph(new Run($"{TryFindResource("enumLegOrientation_" + leg.Orientation)}: {leg.Leg.Name}")) { Margin = new Thickness(5, 0, 0, 0) };

                // Spanning every table column lets the leg title run across the full width.
                TableCell cell = new TableCell(par)
                                    {
                                        ColumnSpan = tableLaneQueueVehicles.Columns.Count,
                                        Padding = new Thickness(0, 3, 0, 3)
                                    };

                legRow.Cells.Add(cell);

                tablerowgroupQueueOutput.Rows.Add(legRow);

                // Lane rows

                foreach (Output_lane out_lane in leg.SortedOutputApproachLanes)
                {
                    TableRow laneRow = new TableRow();
                    // Laneno is zero-based, so lane index 0 is shown as "Lane 1".
                    string laneName = $"Lane {out_lane.Laneno + 1}";
                    Lane lane = out_lane.Lane;

                    // Configuration 4 shows both segment display ids and uses ".." for whichever
                    // one is empty. For example, Segment1 "A" with an empty Segment2 gives "Lane 1
                    // (A-..)". If both are empty, no suffix is added.
                    if (lane.Configuration == 4)
                    {
                        if (!string.IsNullOrEmpty(lane.Segment1.Display_id) || !string.IsNullOrEmpty(lane.Segment2.Display_id))
                        {
                            if (string.IsNullOrEmpty(lane.Segment2.Display_id))
                                laneName += $" ({lane.Segment1.Display_id}-..)";
                            else if (string.IsNullOrEmpty(lane.Segment1.Display_id))
                                laneName += $"(..-{lane.Segment2.Display_id})";
                            else
                                laneName += $" ({lane.Segment1.Display_id}-{lane.Segment2.Display_id})";
                        }
                    }
                    else if (lane.Configuration == 1)
                    {
                        // Configuration 1 takes its suffix from Segment0; every other
                        // configuration takes it from Segment1.
                        if (!string.IsNullOrEmpty(lane.Segment0.Display_id)) laneName += $" ({lane.Segment0.Display_id})";
                    }
                    else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                    {
                        laneName += $" ({lane.Segment1.Display_id})";
                    }

                    // The lane-name cell is left-aligned with a 5-unit left margin, matching the
                    // indent of the leg header paragraph.
                    laneRow.Cells.Add(createValueCell(laneName, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));

                    // Control type 4 shows "Y"; otherwise an empty superscript-style cell keeps
                    // the column filled.
                    if (out_lane.Control_type == 4)
                        laneRow.Cells.Add(createValueCell("Y", TextAlignment.Center, false, new Thickness(0)));
                    else
                        laneRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // Degree of saturation and progression factor use three decimals, and queue
                    // overflow uses one.
                    laneRow.Cells.Add(createValueCell(out_lane.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    laneRow.Cells.Add(createValueCell(out_lane.Progression_factor_queue.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    laneRow.Cells.Add(createValueCell(out_lane.Queue_overflow.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    // All three locals start empty, so the plain branch passes "" as its
                    // superscript and no footnote mark shows.
                    string footNoteQueueMaxBack = "";
                    string footNoteQueueDownstream = "";
                    string footNoteQueueUpstream = "";

                    // Back of queue
                    if ((out_lane.Queue_constraint_flag == 1) && (out_lane.Queue_maxback_percentile_flag == 1))
                    {
                        // When both flags are 1, the mean is shown with N6, and the percentile is
                        // replaced by "-" with N9. The key is registered before each cell so the
                        // legend will list it.
                        footNoteQueueUpstream = "N6"; addFootnote(footnoteDictionary, footNoteQueueUpstream);
                        laneRow.Cells.Add(createValueCellWithSuperScript(out_lane.Queue_maxback_mean.ToString("F1"), footNoteQueueUpstream, TextAlignment.Center, false));
                        footNoteQueueUpstream = "N9"; addFootnote(footnoteDictionary, footNoteQueueUpstream);
                        laneRow.Cells.Add(createValueCellWithSuperScript("-", footNoteQueueUpstream, TextAlignment.Center, false));
                    }
                    else if (out_lane.Queue_constraint_flag == 1)
                    {
                        // With only the constraint flag set, both values are shown, marked N4 and
                        // N8.
                        footNoteQueueMaxBack = "N4"; addFootnote(footnoteDictionary, footNoteQueueMaxBack);
                        laneRow.Cells.Add(createValueCellWithSuperScript(out_lane.Queue_maxback_mean.ToString("F1"), footNoteQueueMaxBack, TextAlignment.Center, false));
                        footNoteQueueMaxBack = "N8"; addFootnote(footnoteDictionary, footNoteQueueMaxBack);
                        laneRow.Cells.Add(createValueCellWithSuperScript(out_lane.Queue_maxback_percentile.ToString("F1"), footNoteQueueMaxBack, TextAlignment.Center, false));
                    }
                    else if (out_lane.Queue_maxback_percentile_flag == 1)
                    {
                        // With only the percentile flag set, the mean gets N5, and the percentile
                        // becomes "-" with N9.
                        footNoteQueueDownstream = "N5"; addFootnote(footnoteDictionary, footNoteQueueDownstream);
                        laneRow.Cells.Add(createValueCellWithSuperScript(out_lane.Queue_maxback_mean.ToString("F1"), footNoteQueueDownstream, TextAlignment.Center, false));
                        footNoteQueueDownstream = "N9"; addFootnote(footnoteDictionary, footNoteQueueDownstream);
                        laneRow.Cells.Add(createValueCellWithSuperScript("-", footNoteQueueDownstream, TextAlignment.Center, false));
                    }
                    else
                    {
                        // The superscript variant is still used here, with empty superscript text.
                        laneRow.Cells.Add(createValueCellWithSuperScript(out_lane.Queue_maxback_mean.ToString("F1"), footNoteQueueMaxBack, TextAlignment.Center, false));
                        laneRow.Cells.Add(createValueCellWithSuperScript(out_lane.Queue_maxback_percentile.ToString("F1"), footNoteQueueMaxBack, TextAlignment.Center, false));
                    }

                    // Queue at start of green
                    if (out_lane.IsQueueFromDownstream)
                    {
                        // A queue from downstream blanks both start-of-green columns with "-" and
                        // mark N10.
                        footNoteQueueDownstream = "N10"; addFootnote(footnoteDictionary, footNoteQueueDownstream);
                        laneRow.Cells.Add(createValueCellWithSuperScript("-", footNoteQueueDownstream, TextAlignment.Center, false));
                        laneRow.Cells.Add(createValueCellWithSuperScript("-", footNoteQueueDownstream, TextAlignment.Center, false));
                    }
                    else
                    {
                        // Plain cells with zero margin are used when no footnote applies.
                        laneRow.Cells.Add(createValueCell(out_lane.Queue_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                        laneRow.Cells.Add(createValueCell(out_lane.Queue_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                    }

                    // Cycle average queue
                    if (out_lane.IsQueueFromDownstream)
                    {
                        // For a queue from downstream, this branch fills both cycle-average
                        // columns (mean and percentile), which is why the percentile block below
                        // skips such lanes.
                        footNoteQueueDownstream = "N10"; addFootnote(footnoteDictionary, footNoteQueueDownstream);
                        laneRow.Cells.Add(createValueCellWithSuperScript("-", footNoteQueueDownstream, TextAlignment.Center, false));
                        laneRow.Cells.Add(createValueCellWithSuperScript("-", footNoteQueueDownstream, TextAlignment.Center, false));
                    }
                    else if ((out_lane.Deg_satn > 1f) && (out_lane.Queue_cycav_mean > out_lane.Queue_maxback_mean))
                    {
                        // An over-saturated lane whose cycle-average mean exceeds its
                        // back-of-queue mean shows "-" with footnote 1. For example, Deg_satn 1.05
                        // with a cycle-average mean of 12.3 against a back-of-queue mean of 10.0
                        // gives a dash.
                        footNote = "1"; addFootnote(footnoteDictionary, footNote);
                        laneRow.Cells.Add(createValueCellWithSuperScript("-", footNote, TextAlignment.Center, false));
                    }
                    else
                    {
                        laneRow.Cells.Add(createValueCellWithSuperScript(out_lane.Queue_cycav_mean.ToString("F1"), "", TextAlignment.Center, false));
                    }

                    // Runs only for lanes not queued from downstream, because the downstream
                    // branch above has already filled this column. The same over-saturation test
                    // is applied here to the percentile values.
                    if ((!out_lane.IsQueueFromDownstream) && (out_lane.Deg_satn > 1f) && (out_lane.Queue_cycav_percentile > out_lane.Queue_maxback_percentile))
                    {
                        footNote = "1"; addFootnote(footnoteDictionary, footNote);
                        laneRow.Cells.Add(createValueCellWithSuperScript("-", footNote, TextAlignment.Center, false));
                    }
                    else if (!out_lane.IsQueueFromDownstream)
                    {
                        laneRow.Cells.Add(createValueCellWithSuperScript(out_lane.Queue_cycav_percentile.ToString("F1"), "", TextAlignment.Center, false));
                    }

                    // Queue storage ratio
                    if ((out_lane.IsQueueFromDownstream) && (out_lane.Queue_constraint_flag == 1))
                    {
                        // The storage-ratio average is always shown, and its footnote mark depends
                        // on the constraint flag and on a queue from downstream. When the queue
                        // comes from downstream, the percentile becomes "-" marked N9.
                        laneRow.Cells.Add(createValueCellWithSuperScript(out_lane.Queue_storage_ratio_avg.ToString("F2"), "N6", TextAlignment.Center, false));
                        laneRow.Cells.Add(createValueCellWithSuperScript("-", "N9", TextAlignment.Center, false));
                    }
                    else if (out_lane.Queue_constraint_flag == 1)
                    {
                        // With only the constraint flag set, both ratios are shown, with marks N4
                        // and N8.
                        laneRow.Cells.Add(createValueCellWithSuperScript(out_lane.Queue_storage_ratio_avg.ToString("F2"), "N4", TextAlignment.Center, false));
                        laneRow.Cells.Add(createValueCellWithSuperScript(out_lane.Queue_storage_ratio_percentile.ToString("F2"), "N8", TextAlignment.Center, false));
                    }
                    else if (out_lane.IsQueueFromDownstream)
                    {
                        laneRow.Cells.Add(createValueCellWithSuperScript(out_lane.Queue_storage_ratio_avg.ToString("F2"), "N5", TextAlignment.Center, false));
                        laneRow.Cells.Add(createValueCellWithSuperScript("-", "N9", TextAlignment.Center, false));
                    }
                    else
                    {
                        // With neither condition, both ratios are shown to two decimals with no
                        // mark.
                        laneRow.Cells.Add(createValueCell(out_lane.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
                        laneRow.Cells.Add(createValueCell(out_lane.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
                    }

                    // Probability of blockage
                    if ((lane.Configuration == 1) || (lane.Configuration == 4))
                        laneRow.Cells.Add(createValueCell((out_lane.Prob_blockage * 100f).ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else
                        laneRow.Cells.Add(createValueCell(reportValueNAText, enumSITableCellSuperscript.Superscript));

                    // Probability of short lane overflow
                    if ((out_lane.Lane.Configuration == 4) && (!out_lane.Shortlane_flow_moved))
                        laneRow.Cells.Add(createValueCell((out_lane.Prob_shortlane_overflow * 100f).ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (out_lane.Lane.Configuration == 1)
                        laneRow.Cells.Add(createValueCell(reportValueNAText, enumSITableCellSuperscript.Superscript));
                    else
                        laneRow.Cells.Add(createValueCell((out_lane.Prob_blockage * 100f).ToString("F1"), enumSITableCellSuperscript.Superscript));

                    // Overflow lane number
                    if (out_lane.Lane.Configuration == 1)
                        laneRow.Cells.Add(createValueCell(reportValueNAText, new Thickness(0, 0, 15, 0))); // cells with text have 15 pixels right margin to cater for Superscript character
                    else
                        laneRow.Cells.Add(createValueCell(string.Format("{0}", out_lane.Lane.Segment1.Overflow_merge_lane_num_1 + 1), new Thickness(0, 0, 15, 0)));

                    // Each lane row is added right after its leg header and any earlier lane rows,
                    // so the lanes sit under their leg.
                    tablerowgroupQueueOutput.Rows.Add(laneRow);
                }

                // Approach row

                TableRow tr = new TableRow();

                // The approach row mirrors the lane columns. The empty cells hold the control,
                // progression and overflow columns so the values below line up with their
                // headings.
                tr.Cells.Add(createApproachCell(TryFindResource("reportQueueAnalysisApproach") as string, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                tr.Cells.Add(createApproachCell(""));
                tr.Cells.Add(createApproachCell(leg.Deg_satn.ToString("F3")));
                tr.Cells.Add(createApproachCell(""));
                tr.Cells.Add(createApproachCell(""));
                // The approach back-of-queue mean is always shown. Only the percentile depends on
                // whether the queue comes from downstream.
                tr.Cells.Add(createApproachCell(leg.Queue_maxback_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));

                // A queue from downstream replaces the approach percentile with "-" marked N9.
                if (leg.IsQueueFromDownstream)
                {
                    footNote = "N9"; addFootnote(footnoteDictionary, footNote);
                    tr.Cells.Add(createApproachCellWithSuperScript("-", footNote, TextAlignment.Center));
                }
                else
                {
                    tr.Cells.Add(createApproachCell(leg.Queue_maxback_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                }

                // A queue from downstream blanks both approach start-of-green columns with N10.
                if (leg.IsQueueFromDownstream)
                {
                    footNote = "N10"; addFootnote(footnoteDictionary, footNote);
                    tr.Cells.Add(createApproachCellWithSuperScript("-", footNote, TextAlignment.Center));
                    tr.Cells.Add(createApproachCellWithSuperScript("-", footNote, TextAlignment.Center));
                }
                else
                {
                    tr.Cells.Add(createApproachCell(leg.Queue_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                    tr.Cells.Add(createApproachCell(leg.Queue_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                }

                // The downstream branch fills both cycle-average columns, and the over-saturation
                // test on the next branch matches the one used for lane rows.
                if (leg.IsQueueFromDownstream)
                {
                    footNote = "N10"; addFootnote(footnoteDictionary, footNote);
                    tr.Cells.Add(createApproachCellWithSuperScript("-", footNote, TextAlignment.Center));
                    tr.Cells.Add(createApproachCellWithSuperScript("-", footNote, TextAlignment.Center));
                }
                else if ((leg.Deg_satn > 1f) && (leg.Queue_cycav_mean > leg.Queue_maxback_mean))
                {
                    footNote = "1"; addFootnote(footnoteDictionary, footNote);
                    tr.Cells.Add(createApproachCellWithSuperScript("-", footNote, TextAlignment.Center));
                }
                else
                {
                    tr.Cells.Add(createApproachCellWithSuperScript(leg.Queue_cycav_mean.ToString("F1"), "", TextAlignment.Center));
                }

                // The percentile cell is added only when the leg is not queued from downstream,
                // because the branch above has already covered that column.
                if ((!leg.IsQueueFromDownstream) && (leg.Deg_satn > 1f) && (leg.Queue_cycav_percentile > leg.Queue_maxback_percentile))
                {
                    footNote = "1"; addFootnote(footnoteDictionary, footNote);
                    tr.Cells.Add(createApproachCellWithSuperScript("-", footNote, TextAlignment.Center));
                }
                else if (!leg.IsQueueFromDownstream)
                {
                    tr.Cells.Add(createApproachCellWithSuperScript(leg.Queue_cycav_percentile.ToString("F1"), "", TextAlignment.Center));
                }

                // The approach storage-ratio average is always shown; its percentile is dashed
                // with N9 for a queue from downstream.
                tr.Cells.Add(createApproachCell(leg.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));

                if (leg.IsQueueFromDownstream)
                    tr.Cells.Add(createApproachCellWithSuperScript("-", "N9", TextAlignment.Center));
                else
                    tr.Cells.Add(createApproachCell(leg.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));

                // The three trailing empty cells hold the blockage, short-lane overflow and
                // overflow-lane columns, which have no approach-level value.
                tr.Cells.Add(createApproachCell(""));
                tr.Cells.Add(createApproachCell(""));
                tr.Cells.Add(createApproachCell(""));

                tablerowgroupQueueOutput.Rows.Add(tr);
            }

            // Intersection summary should exist always

            Output_site_vehicle out_site = SiteOutput.Output_site_vehicles.FirstOrDefault();
            // The intersection row is built from the first site-vehicle output and always uses the
            // alternate background brush.
            TableRow tablerowIntersSummary = new TableRow();

            tablerowIntersSummary.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

            tablerowIntersSummary.Cells.Add(createIntersectionCell(TryFindResource("reportQueueAnalysisIntersection") as string, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
            tablerowIntersSummary.Cells.Add(createIntersectionCell(""));
            tablerowIntersSummary.Cells.Add(createIntersectionCell(out_site.Deg_satn.ToString("F3")));
            tablerowIntersSummary.Cells.Add(createIntersectionCell(""));
            tablerowIntersSummary.Cells.Add(createIntersectionCell(""));
            tablerowIntersSummary.Cells.Add(createIntersectionCell(out_site.Queue_maxback_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));

            // At intersection level, one leg with a queue from downstream is enough to dash the
            // back-of-queue percentile with N9.
            if (SiteOutput.Output_legs.Any(l => l.IsQueueFromDownstream))
            {
                footNote = "N9"; addFootnote(footnoteDictionary, footNote);
                tablerowIntersSummary.Cells.Add(createIntersectionCellWithSuperScript("-", footNote, TextAlignment.Center));
            }
            else
            {
                tablerowIntersSummary.Cells.Add(createIntersectionCell(out_site.Queue_maxback_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
            }

            // Any leg with a queue from downstream dashes both intersection start-of-green columns
            // with N10.
            if (SiteOutput.Output_legs.Any(l => l.IsQueueFromDownstream))
            {
                footNote = "N10"; addFootnote(footnoteDictionary, footNote);
                tablerowIntersSummary.Cells.Add(createIntersectionCellWithSuperScript("-", footNote, TextAlignment.Center));
                tablerowIntersSummary.Cells.Add(createIntersectionCellWithSuperScript("-", footNote, TextAlignment.Center));
            }
            else
            {
                tablerowIntersSummary.Cells.Add(createIntersectionCell(out_site.Queue_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                tablerowIntersSummary.Cells.Add(createIntersectionCell(out_site.Queue_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
            }

            // Unlike the lane and approach rows, each intersection cycle-average column is decided
            // on its own, so this branch adds one cell and the next block adds the other.
            if (SiteOutput.Output_legs.Any(l => l.IsQueueFromDownstream))
            {
                footNote = "N10"; addFootnote(footnoteDictionary, footNote);
                tablerowIntersSummary.Cells.Add(createIntersectionCellWithSuperScript("-", footNote, TextAlignment.Center));
            }
            else if ((out_site.Deg_satn > 1f) && (out_site.Queue_cycav_mean > out_site.Queue_maxback_mean))
            {
                footNote = "1"; addFootnote(footnoteDictionary, footNote);
                tablerowIntersSummary.Cells.Add(createIntersectionCellWithSuperScript("-", footNote, TextAlignment.Center));
            }
            else
            {
                tablerowIntersSummary.Cells.Add(createIntersectionCellWithSuperScript(out_site.Queue_cycav_mean.ToString("F1"), "", TextAlignment.Center));
            }

            // The cycle-average percentile is dashed with N10 when any leg has a queue from
            // downstream. Otherwise it is dashed with footnote 1 when over-saturated and above the
            // back-of-queue percentile.
            if (SiteOutput.Output_legs.Any(l => l.IsQueueFromDownstream))
            {
                footNote = "N10"; addFootnote(footnoteDictionary, footNote);
                tablerowIntersSummary.Cells.Add(createIntersectionCellWithSuperScript("-", footNote, TextAlignment.Center));
            }
            else if ((out_site.Deg_satn > 1f) && (out_site.Queue_cycav_percentile > out_site.Queue_maxback_percentile))
            {
                footNote = "1"; addFootnote(footnoteDictionary, footNote);
                tablerowIntersSummary.Cells.Add(createIntersectionCellWithSuperScript("-", footNote, TextAlignment.Center));
            }
            else
            {
                tablerowIntersSummary.Cells.Add(createIntersectionCellWithSuperScript(out_site.Queue_cycav_percentile.ToString("F1"), "", TextAlignment.Center));
            }

            // The intersection storage-ratio average is always shown; the percentile is dashed
            // with N9 when any leg has a queue from downstream.
            tablerowIntersSummary.Cells.Add(createIntersectionCell(out_site.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));

            if (SiteOutput.Output_legs.Any(l => l.IsQueueFromDownstream))
            {
                footNote = "N9"; addFootnote(footnoteDictionary, footNote);
                tablerowIntersSummary.Cells.Add(createIntersectionCellWithSuperScript("-", footNote, TextAlignment.Center));
            }
            else
            {
                tablerowIntersSummary.Cells.Add(createIntersectionCell(out_site.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0)));
            }

            // The three empty cells fill the blockage, short-lane overflow and overflow-lane
            // columns.
            tablerowIntersSummary.Cells.Add(createIntersectionCell(""));
            tablerowIntersSummary.Cells.Add(createIntersectionCell(""));
            tablerowIntersSummary.Cells.Add(createIntersectionCell(""));

            // The summary row is added last, so it always follows every leg block.
            tablerowgroupQueueOutput.Rows.Add(tablerowIntersSummary);

            // Footnotes (populated only when options selected to include them in report)

            bool footnotesVisible;

            // A template fragment's FootnotesVisible setting takes priority. Otherwise the
            // standard settings are searched for report 127 and fragment 12702, and a missing
            // entry at any level counts as hidden through the null-conditional comparison with
            // true.
            if (UserRepTemplateReportFragment != null)
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible == true;
            else
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 127)?.
                    StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12702)?.FootnotesVisible == true;

            // When footnotes are shown, the method description rows are rebuilt first, and then
            // the footnote rows are refilled from the keys collected during this build.
            if (footnotesVisible)
            {
                generateReportDescription();

                tablerowgroupFootnote.Rows.Clear();

                PopulateFootnotes(tablerowgroupFootnote, footnoteDictionary);
            }
            else
            {
                // When footnotes are hidden, both groups are cleared, so text from an earlier
                // visible build does not linger.
                rowgroupQueueMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
            }
        }

        /// <summary>
        /// Adds each key only once, since SortedDictionary.Add throws on a duplicate key and many
        /// cells share the same mark. The text is looked up as, for example,
        /// "reportQueueAnalysisFootnote_N6", and may be null if that resource is missing.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key)) return;

            fnDict.Add(key, TryFindResource($"reportQueueAnalysisFootnote_{key}") as string);
        }

        /// <summary>
        /// Clears the description group and then passes it to five ReportCommon helpers in a fixed
        /// order, handing each one the site, the network site or the network as it needs.
        /// </summary>
        private void generateReportDescription()
        {
            rowgroupQueueMethodDescrip.Rows.Clear();

            ReportCommon.AddRowRoundaboutCapacityModel(NetworkSite.Site, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowTWSCCapacityModel(NetworkSite.Site, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowQueueEquationUsed(NetworkSite, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowGapAcceptanceCapacity(NetworkSite.Site, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowShortLaneQueueStorageRatio(NetworkSite.Network, rowgroupQueueMethodDescrip);
        }
        #endregion
    }
}
