/*
 * Builds a printable table of per-lane signal coordination results for one network site, with a
 * heading row for each leg and one row for each green period of each approach lane. The table is
 * rebuilt when the report template fragment changes while a network is set, and when the leg-order
 * options change. That second trigger comes from a static event subscription that follows the
 * Network property. CreateDocumentContent walks legs in the user's configured order, then lanes,
 * then green periods, gathering footnote markers and an N/A flag as it goes. It then uses them to
 * fill the footnote runs and rows, or blanks them if footnotes are hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;

using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// An IDocumentPaginatorSource holding pages of content for printing - Signal Coordination - Lane flows
    /// </summary>
    public partial class NetworkSiteSignalCoordinationLaneFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NetworkSiteSignalCoordinationLaneFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves the static leg-order subscription with the Network value. An old network unhooks
        /// and a new one hooks, so replacing one network with another leaves a single subscription.
        /// Clearing Network to null leaves none, so the static event's delegate list no longer
        /// keeps this document reachable.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Must call base method
            base.NetworkPropertyChanged(args);

            // Unhooking runs before hooking so a non-null to non-null change removes the old
            // handler before adding it again.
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
        /// Rebuilds only when a network is present, because the footnote step of
        /// CreateDocumentContent reads Network.IsPlatoonDispersionApplied.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Must call base method
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Rebuilds the whole table, since leg row order comes from the user interface options,
        /// which are read only at build time.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the whole table in the same way as the leg-order handler.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Must call base method
            base.SiteOutputOptionPropertyChanged(args);

            // Set the coloured stripe for this flow document
            trCoord.Background = GetSiteOutputOptionBrush();

            // Set the appropriate sub-header for the coloured stripe
            paraCoord.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Creates contents of flow document
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Without an output set the method returns before clearing rows, so any rows from an
            // earlier build stay in place.
            Outputset os = NetworkSite.SiteOutputset;
            if (os == null)
            {
                return;
            }

            // TryFindResource returns null if the key is absent, and the "as string" cast also
            // gives null for a non-string resource.
            string NAText = TryFindResource("reportValueNAText") as string;

            // Footnotes are keyed by marker in a sorted dictionary, so each marker appears once
            // and the footnote rows come out in key order. addedNAFootnote records whether any row
            // printed N/A, which selects the wording of the queue clearance footnote.
            SortedDictionary<string, string> footnotes        = new SortedDictionary<string, string>();
            bool                             addedNAFootnote  = false;

            Output_leg outputLeg_SelMov;

            // Clearing first means repeated rebuilds replace the rows instead of appending
            // duplicates.
            tablerowgroupCoordLanes.Rows.Clear();

            // Leg order follows three interface options: the ordering rule, the starting leg and
            // whether legs are paired.
            foreach (Output_leg outputLeg in os.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports,UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                outputLeg_SelMov = outputLeg;

                // Legs without approach lanes are not reported
                if (outputLeg_SelMov.SortedOutputApproachLanes.Count() < 1)
                {
                    continue;
                }

                // Heading row for leg
                TableRow tr = new TableRow();
                tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                // The orientation label is looked up with a resource key built from the leg's
                // orientation value, and the leg name follows it.
                TableCell th = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputLeg_SelMov.Orientation), outputLeg_SelMov.Leg.Name))));
                th.Padding = new Thickness(0, 3, 0, 3);
                // Spanning every column lets the heading act as a full-width separator above the
                // leg's lane rows.
                th.ColumnSpan = tableCoordLanes.Columns.Count;
                tr.Cells.Add(th);
                tablerowgroupCoordLanes.Rows.Add(tr);

                // The lane count is compared with lanecounter to find the leg's last lane, which
                // is drawn without a divider.
                int numApLanes = outputLeg_SelMov.SortedOutputApproachLanes.Count();

                int lanecounter = 0;

                foreach (Output_lane outputLane in outputLeg_SelMov.SortedOutputApproachLanes)
                {
                    lanecounter += 1;
                    // Laneno is zero-based, so lane 0 is printed as lane 1.
                    string laneString = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, outputLane.Laneno + 1);

                    // Each green period gives one row. A lane with zero green periods adds no
                    // rows, but it still counts toward lanecounter. Example: in a leg of three
                    // lanes, a first lane with two periods produces a value row (i=0), then a
                    // divider row (i=1). The third lane's rows all use value cells.
                    for (int i = 0; i < outputLane.Green_periods; i++)
                    {
                        TableRow tr2 = new TableRow();
                        // The marker stays empty unless that green period is flagged. An empty
                        // marker still gets its own superscript cell so every row has the same
                        // column count.
                        string marker = "";

                        // The last green period of a lane is drawn with a divider, except for the last lane of the leg
                        if ((i == (outputLane.Green_periods - 1)) && (lanecounter != numApLanes))
                        {
                            // Lane, flow, capacity, degree of saturation, arrival type, % arriving during green, platoon ratio and progression factors
                            if (i == 0)
                            {
                                // Only the first green period row carries the lane-level values.
                                // F0 prints whole numbers and F3 prints three decimals.
                                tr2.Cells.Add(createDividerCell(laneString, TextAlignment.Left, false));
                                tr2.Cells.Add(createDividerCell(outputLane.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, false));
                                tr2.Cells.Add(createDividerCell(outputLane.Capacity.ToString("F0"), TextAlignment.Right, false));
                                tr2.Cells.Add(createDividerCell(outputLane.Deg_satn.ToString("F3"), TextAlignment.Right, false));

                                // For control type 4 a dash is printed in place of the equivalent
                                // arrival type.
                                if (outputLane.Control_type == 4)
                                {
                                    tr2.Cells.Add(createDividerCell("-", TextAlignment.Right, false));
                                }
                                else
                                {
                                    tr2.Cells.Add(createDividerCell(outputLane.Equivalent_AT.ToString("F0"), TextAlignment.Right, false));
                                }

                                tr2.Cells.Add(createDividerCell(outputLane.Perc_arriving_during_green.ToString("F1"), TextAlignment.Right, false));
                                tr2.Cells.Add(createDividerCell(outputLane.Platoon_ratio.ToString("F3"), TextAlignment.Right, false));
                                tr2.Cells.Add(createDividerCell(outputLane.Progression_factor_delay.ToString("F3"), TextAlignment.Center, false));
                                tr2.Cells.Add(createDividerCell(outputLane.Progression_factor_queue.ToString("F3"), TextAlignment.Center, false));
                            }
                            else
                            {
                                // Nine blank cells stand in for the nine lane-level columns filled
                                // when i is 0, so later period rows line up under the green period
                                // column.
                                tr2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                            }

                            // Green period number
                            tr2.Cells.Add(createDividerCell((i + 1).ToString(), TextAlignment.Right, false));

                            // Queue discharge rate and queue clearance time
                            if (NetworkSite.SiteOutputset.NwSite_SignalPlatoonMode == 1)
                            {
                                // Green periods are numbered from 1 while i starts at 0, hence the
                                // match on i+1. A flagged period gets marker "5", and its footnote
                                // is registered once through addFootnote.
                                if (outputLane.Output_lane_greenperiods.Where(g => g.Greenperiod == i+1).FirstOrDefault().Depflow_gt_adjsatn == 1)
                                {
                                    marker = "5";
                                    addFootnote(footnotes, marker);
                                }

                                // The green period record is looked up again for each column.
                                // Discharge rate and clearance time are printed with no decimals.
                                tr2.Cells.Add(createDividerCell(outputLane.Output_lane_greenperiods.Where(g => g.Greenperiod == i+1).FirstOrDefault().Queue_discharge_rate.ToString("F0"), TextAlignment.Right, false));
                                tr2.Cells.Add(createDividerCell(outputLane.Output_lane_greenperiods.Where(g => g.Greenperiod == i+1).FirstOrDefault().Queclearance_time.ToString("F0"), TextAlignment.Right, false));
                                tr2.Cells.Add(createSuperscriptWithDividerCell(marker, TextAlignment.Left));
                            }
                            else
                            {
                                // Outside platoon mode 1 both columns show the N/A text, and the
                                // flag switches the footnote wording later.
                                addedNAFootnote = true;
                                tr2.Cells.Add(createDividerCell(NAText, TextAlignment.Right, false));
                                tr2.Cells.Add(createDividerCell(NAText, TextAlignment.Right, false));
                                // The superscript cell is added even though the marker is empty
                                // here, to keep the column count constant.
                                tr2.Cells.Add(createSuperscriptWithDividerCell(marker, TextAlignment.Left));
                            }

                            // g/C ratio
                            tr2.Cells.Add(createDividerCell(outputLane.Output_lane_greenperiods.Where(g => g.Greenperiod == i+1).FirstOrDefault().Green_ratio.ToString("F3"), TextAlignment.Right, false));
                        }
                        else
                        {
                            // Lane, flow, capacity, degree of saturation, arrival type, % arriving during green, platoon ratio and progression factors
                            if (i == 0)
                            {
                                // These are the same columns and formats as the divider branch;
                                // only the cell factory differs.
                                tr2.Cells.Add(createValueCell(laneString, TextAlignment.Left, false));
                                tr2.Cells.Add(createValueCell(outputLane.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, false));
                                tr2.Cells.Add(createValueCell(outputLane.Capacity.ToString("F0"), TextAlignment.Right, false));
                                tr2.Cells.Add(createValueCell(outputLane.Deg_satn.ToString("F3"), TextAlignment.Right, false));

                                if (outputLane.Control_type == 4)
                                {
                                    tr2.Cells.Add(createValueCell("-", TextAlignment.Right, false));
                                }
                                else
                                {
                                    tr2.Cells.Add(createValueCell(outputLane.Equivalent_AT.ToString("F0"), TextAlignment.Right, false));
                                }

                                tr2.Cells.Add(createValueCell(outputLane.Perc_arriving_during_green.ToString("F1"), TextAlignment.Right, false));
                                tr2.Cells.Add(createValueCell(outputLane.Platoon_ratio.ToString("F3"), TextAlignment.Right, false));
                                tr2.Cells.Add(createValueCell(outputLane.Progression_factor_delay.ToString("F3"), TextAlignment.Center, false));
                                tr2.Cells.Add(createValueCell(outputLane.Progression_factor_queue.ToString("F3"), TextAlignment.Center, false));
                            }
                            else
                            {
                                tr2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            }

                            // Green period number
                            tr2.Cells.Add(createValueCell((i + 1).ToString(), TextAlignment.Right, false));

                            // Queue discharge rate and queue clearance time
                            if (NetworkSite.SiteOutputset.NwSite_SignalPlatoonMode == 1)
                            {
                                // Uses the same marker and footnote logic as the divider branch,
                                // matching the period by i+1.
                                if (outputLane.Output_lane_greenperiods.Where(g => g.Greenperiod == i+1).FirstOrDefault().Depflow_gt_adjsatn == 1)
                                {
                                    marker = "5";
                                    addFootnote(footnotes, marker);
                                }

                                // Uses the same per-column lookup of the green period record as
                                // the divider branch.
                                tr2.Cells.Add(createValueCell(outputLane.Output_lane_greenperiods.Where(g => g.Greenperiod == i+1).FirstOrDefault().Queue_discharge_rate.ToString("F0"), TextAlignment.Right, false));
                                tr2.Cells.Add(createValueCell(outputLane.Output_lane_greenperiods.Where(g => g.Greenperiod == i+1).FirstOrDefault().Queclearance_time.ToString("F0"), TextAlignment.Right, false));
                                tr2.Cells.Add(createSuperscriptCell(marker, TextAlignment.Left));
                            }
                            else
                            {
                                // Setting the flag here as well means any N/A row, with or without
                                // a divider, switches the footnote wording.
                                addedNAFootnote = true;
                                tr2.Cells.Add(createValueCell(NAText, TextAlignment.Right, false));
                                tr2.Cells.Add(createValueCell(NAText, TextAlignment.Right, false));
                                tr2.Cells.Add(createSuperscriptCell(marker, TextAlignment.Left));
                            }

                            // g/C ratio
                            tr2.Cells.Add(createValueCell(outputLane.Output_lane_greenperiods.Where(g => g.Greenperiod == i+1).FirstOrDefault().Green_ratio.ToString("F3"), TextAlignment.Right, false));
                        }

                        // Each row is added once all its cells exist, so rows appear in leg, lane,
                        // period order.
                        tablerowgroupCoordLanes.Rows.Add(tr2);

                    } // Green_period cycles
                }
            }

            // Padding is applied after every row exists, so heading and data rows are both
            // covered.
            applyRowLeftRightPadding(tablerowgroupCoordLanes);

            bool footnotesVisible;
            // A report template fragment's setting takes precedence; without one, the standard
            // settings entry for report 115, fragment 11502 decides.
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 115).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11502).FootnotesVisible;
            }

            if (footnotesVisible)
            {
                // The dispersion "yes" text appears only when platoon mode is 1 and the network
                // applies platoon dispersion; every other case gets the "no" text. Example: mode 0
                // gives "no" whatever the network says.
                if (NetworkSite.SiteOutputset.NwSite_SignalPlatoonMode != 1)
                {
                    runPlatoonDispFootnote2.Text = TryFindResource("reportSignalCoordinationPlatoonDispNoFootnote") as string;
                }
                else if (Network.IsPlatoonDispersionApplied)
                {
                    runPlatoonDispFootnote2.Text = TryFindResource("reportSignalCoordinationPlatoonDispYesFootnote") as string;
                }
                else
                {
                    runPlatoonDispFootnote2.Text = TryFindResource("reportSignalCoordinationPlatoonDispNoFootnote") as string;
                }

                // Picks the N/A wording if any green period row printed N/A during this build.
                if (addedNAFootnote)
                {
                    runNAFootnote2.Text = TryFindResource("reportSignalCoordinationLaneFootnoteQueClearNA") as string;
                }
                else
                {
                    runNAFootnote2.Text = TryFindResource("reportSignalCoordinationLaneFootnoteQueClear") as string;
                }

                // Old footnote rows are cleared before the markers gathered in this build are
                // written.
                tablerowgroupFootNote1.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootNote1, footnotes);
            }
            else
            {
                // With footnotes hidden, both runs are blanked and the rows cleared, so text from
                // an earlier visible build does not remain.
                runPlatoonDispFootnote2.Text = "";
                runNAFootnote2.Text = "";
                tablerowgroupFootNote1.Rows.Clear();
            }
        }

        /// <summary>
        /// Adds a footnote only on a marker's first use, so a marker set on many rows yields one
        /// entry. Its text comes from a resource key built from the marker and may be null if that
        /// key is missing.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource(string.Format("reportSignalCoordinationFootnote_{0}", key)) as string);
            }
        }
    }
}
