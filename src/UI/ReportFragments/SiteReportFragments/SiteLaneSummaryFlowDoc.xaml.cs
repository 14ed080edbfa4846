/*
 * Builds the lane summary table of a site output report as a WPF flow document, rebuilding every
 * row from the current Site and Outputset whenever the site, report template fragment, ReportID or
 * relevant user settings change. CreateDocumentContent walks the legs in the user's chosen order,
 * writing an orientation header row, one row per approach lane and an approach total row for each
 * leg, then a final all-vehicles site row. While rows are built, each footnote condition that is
 * met adds a keyed entry to a shared SortedDictionary through addFootnote, so each footnote
 * appears once however many rows cite it. At the end the template or standard report settings
 * decide whether the method description and the collected footnotes are written or cleared.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Collections.Generic;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Reports;
using System.Linq;
using System.Windows.Media;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SiteLaneSummaryFlowDoc : BaseSiteOutputFlowDocument
    {
        public SiteLaneSummaryFlowDoc()
        {
            InitializeComponent();
        }

        #region Dependency Properties

        /// <summary>
        /// Moves the settings subscriptions along with the Site value: the old site's handlers are
        /// removed first and new ones added only when a site is set, so changing from one site to
        /// another leaves one subscription per event. Removing with a fresh EventHandler works
        /// because delegates compare equal by target and method. Both the highlight and leg order
        /// events rebuild the whole document.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
                UserSettingsManager.Options_LegOrder_Changed -= new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed += new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
                UserSettingsManager.Options_LegOrder_Changed += new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }
        }

        /// <summary>
        /// Rebuilds only when a site is present; with no site the template change is stored by the
        /// base class but nothing is drawn.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Site != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Shared handler for the highlight and leg order setting events; both need a full rebuild
        /// because highlighting and row order are decided while rows are created.
        /// </summary>
        void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Identifies which standard report fragment this document belongs to; the default 0 means
        /// no standard report, which sends the footnote visibility lookup to the fixed report 108 /
        /// fragment 10801 settings.
        /// </summary>
        public int ReportID
        {
            get => (int)GetValue(ReportIDProperty);
            set => SetValue(ReportIDProperty, value);
        }

        public static readonly DependencyProperty ReportIDProperty = DependencyProperty.Register("ReportID", 
                                                                                                 typeof(int), 
                                                                                                 typeof(SiteLaneSummaryFlowDoc),
                                                                                                 new UIPropertyMetadata(0, new PropertyChangedCallback((s, e) => { ((SiteLaneSummaryFlowDoc)s).ReportIDPropertyChanged(e); })));

        /// <summary>
        /// Any change of ReportID rebuilds, since it can change whether footnotes are shown.
        /// </summary>
        private void ReportIDPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region Output

        /// <summary>
        /// Recreates the whole table body and footnote sections from scratch. Rows are cleared
        /// before being added, so repeated calls never duplicate content. The footnote dictionary
        /// is local, so footnotes reflect only the rows built in this call.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Text shown in the blockage column for lanes whose configuration has no blockage
            // probability.
            string _notAvailable = TryFindResource("reportValueNAText") as string;

            // Footnote key to text, filled by addFootnote while rows are built. Keys sort as
            // strings, not numbers, so "10" comes before "2" and the letter key "d" after all the
            // digit keys.
            SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>();

            // Without a site nothing is cleared or rebuilt, so the document keeps whatever it last
            // showed.
            if (Site == null)
            {
                return;
            }

            // Queue column header: option 2 reports the mean back of queue and uses the average
            // text; any other option formats the percentile into the header, e.g. Percentile_queue
            // 95 is inserted into the percentile template.
            runPercentileBackQueue.Text = (Site.ModelSetting.Percentile_queue_option == 2) ? TryFindResource("reportPercentileBackQueue_AvgUpperCase") as string
                                                                                          : string.Format(TryFindResource("reportPercentileBackQueueUpperCase") as string, Site.ModelSetting.Percentile_queue);

            // Every unit system other than US is labelled in metres; only US uses feet, for both
            // queue distance and lane length.
            if (Site.Units != (int)enumUnits.US)
            {
                runPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_M") as string;
                runLaneLengthUnit.Text = TryFindResource("unitstring_M") as string;
            }
            else
            {
                runPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
                runLaneLengthUnit.Text = TryFindResource("unitstring_Ft") as string;
            }

            tablerowgroupLaneOutput.Rows.Clear();

            // Leg order, starting leg and pairing come from the user interface options, which is
            // why the leg order event triggers a rebuild. The enumerator is walked by hand and
            // disposed in the finally block, matching what foreach would do.
            IEnumerator<Output_leg> legsEnumerator = Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                                                                                               UserSettingsManager.Options_Interface.StartingLegInReports,
                                                                                               UserSettingsManager.Options_Interface.PairLegsTogetherInReports).GetEnumerator();
            Output_leg outputLeg;

            try
            {
                while (legsEnumerator.MoveNext())
                {
                    outputLeg = legsEnumerator.Current;

                    // Legs with no approach lanes get no orientation, lane or approach row at all.
                    if (outputLeg.SortedOutputApproachLanes.Count() < 1)
                        continue;

                    #region Orientation row

                    TableRow orientationrow = new TableRow();
                    orientationrow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                    // Header text combines the localised orientation resource for the leg with the
                    // leg name, spanning all table columns so it reads as a section title.
                    TableCell ocell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputLeg.Orientation.ToString()), outputLeg.Leg.Name))));
                    ocell.ColumnSpan = tableLane.Columns.Count;
                    ocell.Padding = new Thickness(0, 3, 0, 3);
                    orientationrow.Cells.Add(ocell);

                    // Add orientation row to entire row group
                    tablerowgroupLaneOutput.Rows.Add(orientationrow);
                    #endregion

                    #region Lane row(s)
                    // Lanes are written in the leg's sorted lane order; this enumerator is also
                    // disposed in its own finally block.
                    IEnumerator<Output_lane> lanesEnumerator = outputLeg.SortedOutputApproachLanes.GetEnumerator();
                    try
                    {
                        while (lanesEnumerator.MoveNext())
                        {
                            Output_lane outputLane = lanesEnumerator.Current;

                            TableRow lanerow = new TableRow();

                            #region Highlight controls
                            // The "R" highlight applies only when X1_flag is 1 and T2_reduced is
                            // set; it later marks capacity (with a short lane condition) and
                            // degree of saturation.
                            bool HighlightR = (outputLane.X1_flag == 1) && outputLane.T2_reduced;
                            #endregion

                            // Stays empty unless the roundabout dominant lane footnote applies
                            // below.
                            string laneFootnote = "";

                            // Laneno is zero based, so lane index 0 is shown as lane 1.
                            string laneString = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, outputLane.Laneno + 1);   // "Lane 1";

                            Lane lane = outputLane.Lane;

                            #region Lane and number

                            // Configuration 4 shows a two segment range, using ".." for a missing
                            // end; configuration 1 shows Segment0; any other configuration shows
                            // Segment1 if it has a display id. If no id applies the label is just
                            // the lane number.
                            if (lane.Configuration == 4)
                            {
                                if (!string.IsNullOrEmpty(lane.Segment1.Display_id) && string.IsNullOrEmpty(lane.Segment2.Display_id))
                                {
                                    laneString = laneString + " (" + lane.Segment1.Display_id + "-..)";        // "(4-..)";
                                }
                                else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                                {
                                    laneString = laneString + " (" + lane.Segment1.Display_id + "-" + lane.Segment2.Display_id + ")";   // "(34-48)"
                                }
                                else if (!string.IsNullOrEmpty(lane.Segment2.Display_id))
                                {
                                    laneString = laneString + "(..-" + lane.Segment2.Display_id + ")";
                                }
                            }
                            else if (lane.Configuration == 1)
                            {
                                if (!string.IsNullOrEmpty(lane.Segment0.Display_id))
                                {
                                    laneString = laneString + " (" + lane.Segment0.Display_id + ")";       // "(88)";
                                }
                            }
                            else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                            {
                                laneString = laneString + " (" + lane.Segment1.Display_id + ")";
                            }

                            // Dominant lanes are flagged only at roundabouts; a dominant lane at
                            // any other site type gets no footnote.
                            if (Site.IsRoundabout && outputLane.Is_dominant)
                            {
                                laneFootnote = "d";
                                addFootnote(fnDict, laneFootnote);
                            }

                            #endregion

                            #region Add cells

                            lanerow.Cells.Add(createValueCellWithSuperScript(laneString, laneFootnote, TextAlignment.Left, false));

                            // Flow is rounded to whole vehicles (F0) and heavy vehicle percentage
                            // to one decimal, e.g. 412.6 shows as 413 and 4.25 as 4.2 or 4.3 by
                            // the format's rounding.
                            lanerow.Cells.Add(createValueCell(outputLane.Flow_total.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            lanerow.Cells.Add(createValueCell(outputLane.Flow_HV_pct.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                            // The capacity constrained flow is highlighted only when it differs
                            // from demand flow by at least 0.1 and also rounds to a different
                            // whole number, so the highlight matches what the reader sees. For
                            // example 100.1 against 100.3 differ by 0.2 but both show as 100, so
                            // no highlight; 100.4 against 100.6 show as 100 and 101 and are
                            // highlighted when the user option is on.
                            if ((Math.Abs(outputLane.Flow_total - outputLane.Flow_total_capconstr) >= 0.1) &&
                                (Math.Round(outputLane.Flow_total, 0) != Math.Round(outputLane.Flow_total_capconstr, 0)))
                            {
                                lanerow.Cells.Add(createValueCell(outputLane.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                            }
                            else
                            {
                                lanerow.Cells.Add(createValueCell(outputLane.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, false));
                            }

                            lanerow.Cells.Add(createValueCell((outputLane.Flow_HV_pct_capconstr).ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                            // Only one capacity footnote is chosen per lane; the checks run in
                            // priority order and the first match wins, so a lane affected by an
                            // adjacent short lane gets "15" even if its capacity also equals the
                            // minimum.
                            string CapacityFootnote = "";

                            // A negative value means no adjacent short lane affects this
                            // continuous lane; zero or more selects footnote 15.
                            if (outputLane.Contlane_affect_by_adjshortlane >= 0)
                            {
                                CapacityFootnote = "15";
                                addFootnote(fnDict, CapacityFootnote);
                            }
                            else if (outputLane.Capacity_shortlane_affected)
                            {
                                CapacityFootnote = "1";

                                // Both variants display as footnote "1" in the cell, but the
                                // footnote text depends on whether short lane upstream delay and
                                // stops are included; addFootnote stores either under key "1".
                                if (Site.ModelSetting.Shortlane_upstream_delay_stops_included)
                                {
                                    addFootnote(fnDict, CapacityFootnote);
                                }
                                else
                                {
                                    addFootnote(fnDict, "1x");
                                }
                            }
                            else if (Math.Abs(outputLane.Capacity - outputLane.Capacity_min) < 0.001)
                            {
                                CapacityFootnote = "2";
                                addFootnote(fnDict, CapacityFootnote);
                            }
                            else if (Site.IsAWS && outputLane.Lane.Leg.Is_departure_headway_awsc_applied)
                            {
                                CapacityFootnote = "18";
                                addFootnote(fnDict, CapacityFootnote);
                            }

                            // Capacity is highlighted only when the lane is short lane affected,
                            // the R condition holds and the user has special result highlighting
                            // turned on.
                            lanerow.Cells.Add(createValueCell(outputLane.Capacity.ToString("F0"), outputLane.Capacity_shortlane_affected && HighlightR && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                            lanerow.Cells.Add(createSuperscriptCell(CapacityFootnote, TextAlignment.Left));

                            lanerow.Cells.Add(createValueCell(outputLane.Deg_satn.ToString("F3"), HighlightR && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                            string DvFootnote = "";

                            // X1_flag 1 gives footnote 3 and 2 gives footnote 4; any other value
                            // leaves the degree of saturation unmarked.
                            if (outputLane.X1_flag == 1)
                            {
                                DvFootnote = "3";
                                addFootnote(fnDict, DvFootnote);
                            }
                            else if (outputLane.X1_flag == 2)
                            {
                                DvFootnote = "4";
                                addFootnote(fnDict, DvFootnote);
                            }

                            lanerow.Cells.Add(createSuperscriptCell(DvFootnote, TextAlignment.Left));

                            // for underutilised lanes highlight:
                            int underutilFlag = outputLane.Underutil_flag;
                            string UtilFootnote = "";

                            // Underutilisation flags 1, 2 and 3 map to footnotes 5, 6 and 7; any
                            // other value, including 0, adds none.
                            switch (underutilFlag)
                            {
                                default:
                                    break;

                                case 1:
                                    UtilFootnote = "5";
                                    addFootnote(fnDict, UtilFootnote);
                                    break;

                                case 2:
                                    UtilFootnote = "6";
                                    addFootnote(fnDict, UtilFootnote);
                                    break;

                                case 3:
                                    UtilFootnote = "7";
                                    addFootnote(fnDict, UtilFootnote);
                                    break;
                            }

                            // Utilisation factor is stored as a fraction and shown as a whole
                            // percent, e.g. 0.854 becomes "85".
                            lanerow.Cells.Add(createValueCell((outputLane.Util_factor * 100).ToString("F0"), enumSITableCellSuperscript.Superscript));
                            lanerow.Cells.Add(createSuperscriptCell(UtilFootnote, TextAlignment.Left));

                            string strSuperscript = "";
                            string BlockageFootnote = "";

                            // The blockage footnote is decided here but written in the last cell
                            // of the row, after the blockage probability; short lanes never get
                            // it.
                            if (outputLane.T2_reduced && !lane.IsShortLane)
                            {
                                BlockageFootnote = "8";
                                addFootnote(fnDict, BlockageFootnote);
                            }

                            lanerow.Cells.Add(createValueCell(outputLane.Delay_ctrl.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            lanerow.Cells.Add(createSuperscriptCell(strSuperscript, TextAlignment.Left));

                            // LOS text is highlighted only when the lane is flagged and the user
                            // option is on, while footnote 11 is added whenever the lane is
                            // flagged, regardless of the highlight option.
                            lanerow.Cells.Add(createValueCell(LOStoStr_Lane(outputLane.Level_of_service), outputLane.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                            string LOSFootnote = "";
                            if (outputLane.Is_LOS_highlighted)
                            {
                                LOSFootnote = "11";
                                addFootnote(fnDict, LOSFootnote);
                            }

                            lanerow.Cells.Add(createSuperscriptCell(LOSFootnote, TextAlignment.Left));

                            // Matches the header chosen earlier: option 2 shows mean back of
                            // queue, any other option the percentile value. Lane distance is
                            // derived here as vehicles times queue space per vehicle, e.g. 3.2
                            // vehicles at 7.0 m gives 22.4; legs and the site use stored distances
                            // instead.
                            if ((Site.ModelSetting.Percentile_queue_option != 2))
                            {
                                lanerow.Cells.Add(createValueCellWithSuperScript(outputLane.Queue_maxback_percentile.ToString("F1"), strSuperscript, TextAlignment.Right, false));
                                lanerow.Cells.Add(createValueCellWithSuperScript((outputLane.Queue_maxback_percentile * outputLane.Queue_space).ToString("F1"), strSuperscript, TextAlignment.Right, false));
                            }
                            else
                            {
                                lanerow.Cells.Add(createValueCellWithSuperScript(outputLane.Queue_maxback_mean.ToString("F1"), strSuperscript, TextAlignment.Right, false));
                                lanerow.Cells.Add(createValueCellWithSuperScript((outputLane.Queue_maxback_mean * outputLane.Queue_space).ToString("F1"), strSuperscript, TextAlignment.Right, false));
                            }

                            string ConfigFootnote = "";

                            // A moved short lane flow (footnote 9) takes precedence over the
                            // configuration 4 footnote (10), so a lane gets at most one
                            // configuration footnote.
                            if (outputLane.Shortlane_flow_moved)
                            {
                                ConfigFootnote = "9";
                                addFootnote(fnDict, ConfigFootnote);
                            }
                            else if (lane.Configuration == 4)
                            {
                                ConfigFootnote = "10";
                                addFootnote(fnDict, ConfigFootnote);
                            }

                            // Configuration short text comes from a resource keyed by the
                            // configuration number.
                            lanerow.Cells.Add(createValueCellWithSuperScript(TryFindResource("enumLaneConfigInShortText_" + lane.Configuration.ToString()) as string, ConfigFootnote, TextAlignment.Right, false));

                            string LengthFootnote = "";

                            // Short lane capacity options 1 and 2 map to length footnotes 16 and
                            // 17; other options add none. The option is read from the lane's
                            // approach, so every lane on that approach gets the same footnote.
                            if (outputLane.Lane.LaneApproach.Shortlane_capacity_option == 1)
                            {
                                LengthFootnote = "16";
                                addFootnote(fnDict, LengthFootnote);
                            }
                            else if (outputLane.Lane.LaneApproach.Shortlane_capacity_option == 2)
                            {
                                LengthFootnote = "17";
                                addFootnote(fnDict, LengthFootnote);
                            }

                            lanerow.Cells.Add(createValueCell((lane.Length).ToString("F0"), enumSITableCellSuperscript.Superscript));
                            lanerow.Cells.Add(createSuperscriptCell(LengthFootnote, TextAlignment.Left));
                            lanerow.Cells.Add(createValueCell(outputLane.Capacity_adj.ToString("F1"), enumSITableCellSuperscript.Superscript));

                            // Blockage probability exists only for configurations 1 and 4 and is
                            // shown as a percent with one decimal; it is highlighted when above
                            // 0.001 percent and the user option is on. Other configurations show
                            // the not available text.
                            if (lane.Configuration == 1 || lane.Configuration == 4)
                            {
                                lanerow.Cells.Add(createValueCell((outputLane.Prob_blockage * 100).ToString("F1"), Math.Abs(outputLane.Prob_blockage * 100) > 0.001 && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                            }
                            else
                            {
                                lanerow.Cells.Add(createValueCell(_notAvailable, enumSITableCellSuperscript.Superscript));
                            }

                            lanerow.Cells.Add(createSuperscriptCell(BlockageFootnote, TextAlignment.Left));

                            #endregion

                            // Add lane row to entire row group
                            tablerowgroupLaneOutput.Rows.Add(lanerow);
                        }
                    }
                    finally
                    {
                        if (lanesEnumerator != null)
                            lanesEnumerator.Dispose();
                    }
                    #endregion

                    #region Approach row
                    // Approach totals for the leg. Empty cells hold the place of lane only columns
                    // such as capacity, utilisation, configuration and length so the leg values
                    // fall under the matching headers.
                    TableRow approachrow = new TableRow();

                    TableCell _approachCell = createApproachCell(TryFindResource("reportLaneSummaryApproach") as string, TextAlignment.Left);
                    _approachCell.ColumnSpan = 1;
                    approachrow.Cells.Add(_approachCell);

                    approachrow.Cells.Add(createApproachCell(outputLeg.Flow_total.ToString("F0"), TextAlignment.Right));
                    approachrow.Cells.Add(createApproachCell(outputLeg.Flow_HV_pct.ToString("F1"), TextAlignment.Right));

                    // Same rule as the lane row: highlight only when the difference is at least
                    // 0.1 and visible after rounding to whole vehicles.
                    if ((Math.Abs(outputLeg.Flow_total - outputLeg.Flow_total_capconstr) >= 0.1) &&
                        (Math.Round(outputLeg.Flow_total, 0) != Math.Round(outputLeg.Flow_total_capconstr, 0)))
                    {
                        approachrow.Cells.Add(createApproachCell(outputLeg.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                    }
                    else
                    {
                        approachrow.Cells.Add(createApproachCell(outputLeg.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, false));
                    }

                    approachrow.Cells.Add(createApproachCell(outputLeg.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Right));
                    approachrow.Cells.Add(createApproachCell(""));
                    approachrow.Cells.Add(createApproachSuperscriptCell(""));

                    approachrow.Cells.Add(createApproachCell(outputLeg.Deg_satn.ToString("F3")));
                    approachrow.Cells.Add(createApproachSuperscriptCell(""));

                    approachrow.Cells.Add(createApproachCell(""));
                    approachrow.Cells.Add(createApproachSuperscriptCell(""));

                    approachrow.Cells.Add(createApproachCell(outputLeg.Delay_control_average.ToString("F1")));
                    approachrow.Cells.Add(createApproachSuperscriptCell(""));

                    // for LOS highlight:
                    bool HighlightRow = outputLeg.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                    // Leg LOS uses the site LOS text conversion rather than the lane one.
                    approachrow.Cells.Add(createApproachCell(LOStoStr_Site(outputLeg.Level_of_service),
                                                            HighlightRow));

                    string approachFootnote = "";

                    // Shares key "11" with the lane rows, so the LOS footnote is listed once
                    // however many rows are flagged.
                    if (outputLeg.Is_LOS_highlighted)
                    {
                        approachFootnote = "11";
                        addFootnote(fnDict, approachFootnote);
                    }
                    approachrow.Cells.Add(createApproachSuperscriptCell(approachFootnote));

                    // Uses the leg's stored queue distances rather than multiplying by queue space
                    // as the lane rows do.
                    if ((Site.ModelSetting.Percentile_queue_option != 2))
                    {
                        approachrow.Cells.Add(createApproachCell(outputLeg.Queue_maxback_percentile.ToString("F1"), TextAlignment.Right));
                        approachrow.Cells.Add(createApproachCell(outputLeg.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Right));
                    }
                    else
                    {
                        approachrow.Cells.Add(createApproachCell(outputLeg.Queue_maxback_mean.ToString("F1"), TextAlignment.Right));
                        approachrow.Cells.Add(createApproachCell(outputLeg.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right));
                    }

                    approachrow.Cells.Add(createApproachCell(""));
                    approachrow.Cells.Add(createApproachCell(""));
                    approachrow.Cells.Add(createApproachCell(""));
                    approachrow.Cells.Add(createApproachCell(""));
                    approachrow.Cells.Add(createApproachSuperscriptCell(""));

                    // Add approach row to entire row group
                    tablerowgroupLaneOutput.Rows.Add(approachrow);
                    #endregion
                }
            }
            finally
            {
                if (legsEnumerator != null)
                    legsEnumerator.Dispose();
            }

            #region Site row

            // Site totals come from the first site vehicle output entry; the row lists all
            // vehicles for the whole site.
            Output_site_vehicle outputVeh = Outputset.Output_site_vehicles.FirstOrDefault();

            // Row for site (all vehicles)
            TableRow siterow = new TableRow();
            siterow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

            TableCell _sitecell = createIntersectionCell(TryFindResource("reportLaneSummaryAllVehicles") as string, TextAlignment.Left);
            _sitecell.ColumnSpan = 1;
            siterow.Cells.Add(_sitecell);

            siterow.Cells.Add(createIntersectionCell((outputVeh.Flow_total).ToString("F0"), TextAlignment.Right));
            siterow.Cells.Add(createIntersectionCell(outputVeh.Flow_HV_pct.ToString("F1"), TextAlignment.Right));

            // Same visible difference rule as for lanes and legs, applied to site totals.
            if ((Math.Abs(outputVeh.Flow_total - outputVeh.Flow_total_capconstr) >= 0.1) &&
                (Math.Round(outputVeh.Flow_total, 0) != Math.Round(outputVeh.Flow_total_capconstr, 0)))
            {
                siterow.Cells.Add(createIntersectionCell(outputVeh.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
            }
            else
            {
                siterow.Cells.Add(createIntersectionCell(outputVeh.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, false));
            }

            siterow.Cells.Add(createIntersectionCell(outputVeh.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Right));
            siterow.Cells.Add(createIntersectionCell(""));
            siterow.Cells.Add(createIntersectionSuperscriptCell(""));
            siterow.Cells.Add(createIntersectionCell(outputVeh.Deg_satn.ToString("F3")));
            siterow.Cells.Add(createIntersectionSuperscriptCell(""));
            siterow.Cells.Add(createIntersectionCell(""));
            siterow.Cells.Add(createIntersectionSuperscriptCell(""));
            siterow.Cells.Add(createIntersectionCell(outputVeh.Delay_control_average.ToString("F1")));
            siterow.Cells.Add(createIntersectionSuperscriptCell(""));
            siterow.Cells.Add(createIntersectionCell(LOStoStr_Site(outputVeh.Level_of_service),
                                                    outputVeh.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

            string siteFootnote = "";

            // Adds footnote 11 only if no earlier row already added it.
            if (outputVeh.Is_LOS_highlighted)
            {
                siteFootnote = "11";
                addFootnote(fnDict, siteFootnote);
            }
            siterow.Cells.Add(createIntersectionSuperscriptCell(siteFootnote));

            if ((Site.ModelSetting.Percentile_queue_option != 2))
            {
                siterow.Cells.Add(createIntersectionCell(outputVeh.Queue_maxback_percentile.ToString("F1"), TextAlignment.Right));
                siterow.Cells.Add(createIntersectionCell(outputVeh.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Right));
            }
            else
            {
                siterow.Cells.Add(createIntersectionCell(outputVeh.Queue_maxback_mean.ToString("F1"), TextAlignment.Right));
                siterow.Cells.Add(createIntersectionCell(outputVeh.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right));
            }

            siterow.Cells.Add(createIntersectionCell(""));
            siterow.Cells.Add(createIntersectionCell(""));
            siterow.Cells.Add(createIntersectionCell(""));
            siterow.Cells.Add(createIntersectionCell(""));
            siterow.Cells.Add(createIntersectionSuperscriptCell(""));

            // Add site row to entire row group
            tablerowgroupLaneOutput.Rows.Add(siterow);
            // Runs after every row, including the site row, has been added so the padding reaches
            // all of them.
            applyRowLeftRightPadding(tablerowgroupLaneOutput);
            #endregion

            #region Footnotes

            bool footnotesVisible;

            // Footnote visibility comes first from a user template fragment, then from the
            // standard report settings named by ReportID, and otherwise from the fixed report 108
            // fragment 10801 settings.
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else if (ReportID != 0)
            {
                // The parent report is the first whose ID is a textual prefix of ReportID, e.g.
                // ReportID 10801 matches report 108 because "10801" starts with "108"; then the
                // fragment with exactly that ID supplies the flag. If several report IDs are
                // prefixes, the first in the list is used.
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => ReportID.ToString().StartsWith(s.ReportID.ToString()))
                                                      .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == ReportID)
                                                      .FootnotesVisible;
            }
            else
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 108)
                                                      .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10801)
                                                      .FootnotesVisible;
            }

            // Showing footnotes rebuilds both the method description and the footnote rows; hiding
            // them clears both groups so no stale text from an earlier build remains.
            if (footnotesVisible)
            {
                generateReportDescription(outputVeh);
                // Cleared before populating so a rebuild does not append to the previous
                // footnotes.
                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }
            else
            {
                rowgroupLOSMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
            }
            #endregion
        }

        /// <summary>
        /// Adds a footnote once per key, looking up its text by resource name
        /// "reportLaneSummaryFootnote_" plus the key. Keys "1" and "1x" share the dictionary key
        /// "1" but load different text; whichever arrives first wins, e.g. "1x" stores the 1x text
        /// under "1" and a later "1" is ignored. Within one build both come from the same site
        /// setting, so only one of them is used.
        /// </summary>
        void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            switch (key)
            {
                case "1":
                case "1x":
                    if (fnDict.ContainsKey("1") == false)
                    {
                        fnDict.Add("1", TryFindResource("reportLaneSummaryFootnote_" + key) as string);
                    }
                    break;

                default:
                    if (fnDict.ContainsKey(key) == false)
                    {
                        fnDict.Add(key, TryFindResource("reportLaneSummaryFootnote_" + key) as string);
                    }
                    break;
            }
        }

        /// <summary>
        /// Clears the description group and then asks ReportCommon for each method note in turn, so
        /// whatever rows those calls add appear in this order. Most calls take the site, which lets
        /// them decide from its settings what to add.
        /// </summary>
        private void generateReportDescription(Output_site_vehicle outputVeh)
        {
            rowgroupLOSMethodDescrip.Rows.Clear();
            ReportCommon.AddRowLOSMethod(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowRoundaboutLOSMethod(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneSummaryLOSValues(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneLOSFMessage(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneSummaryMinorRoadIntersectionLOS(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneSummaryLOSValuesNA(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowRoundaboutCapacityModel(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowTWSCCapacityModel(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowDelayEquationUsed(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowQueueEquationUsed(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowGapAcceptanceCapacity(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowHVPercentNote(rowgroupLOSMethodDescrip);
            ReportCommon.AddAWSCAndUnsettledResultNote(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddArrivalFlowsNote2(rowgroupLOSMethodDescrip);
        }
        #endregion
    }
}
