/*
 * Builds a signal-coordination report table for one network site from its output set, with one
 * header row per leg followed by one row per green period of each movement class leaving that leg,
 * plus a footnote table. CreateDocumentContent does all the building and is re-run when the report
 * template fragment or the leg-order option changes. While it fills the table it collects footnote
 * keys in a shared SortedDictionary and sets a flag for legs with no connection. It then fills the
 * footnote area from that dictionary. IsLegAffectedByMidblockInflow walks upstream through
 * connected sites to decide whether a leg header gets the midblock footnote.
 */
using AlroVex.SI.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteSignalCoordinationMovFlowDoc : Controls.BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Read once in the constructor, so every later rebuild of this instance formats effective
        /// green and stop-line travel time with the value the setting had at construction.
        /// </summary>
        private string _formatTimingResults;    // string format for timings displayed in this doc

        public AssignNetworkSiteSignalCoordinationMovFlowDoc()
        {
            // Assigned before InitializeComponent, so the format string is already set if anything
            // during initialisation triggers a content build.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

            InitializeComponent();
        }

        /// <summary>
        /// Unsubscribing on the old value and subscribing on the new one keeps at most one handler
        /// attached while a scheme is set, including when one non-null scheme replaces another.
        /// </summary>
        protected override void AssignSchemePropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            if (args.OldValue is not null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            if (args.NewValue is not null)
            {
                // A change in the leg-order option rebuilds the table, because the leg loop in
                // CreateDocumentContent sorts by LegOrderInReports, StartingLegInReports and
                // PairLegsTogetherInReports.
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// The rebuild is needed because footnote visibility is read from
        /// UserRepTemplateReportFragment when it is set.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Only restyles the header row and paragraph with the base class brush and style; it does
        /// not rebuild the table rows.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            this.trCoord.Background                                 = GetSiteOutputOptionBrush();

            this.paraCoord.Style                                     = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Rows come from the sorted output legs, then the existing vehicle movements whose origin
        /// is that leg, then their movement classes with Calc_exists ordered by MC_class, then one
        /// row per green period. Footnote keys gathered along the way decide which superscripts
        /// appear and which footnote rows are added at the end.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            Site         site         = NetworkSite.Site;
            Outputset    siteOutput   = SiteOutput;

            // Both guards return before the table is cleared, so nothing is rebuilt without an
            // output set and an assign scheme.
            if (siteOutput is null)
                return;

            if (AssignScheme == null)
                return;

            // Shown in place of stop-line distance and time for legs whose network leg has no
            // connected legs.
            string       NAText       = TryFindResource("reportValueNAText") as string;
            // Keys are footnote numbers as strings; SortedDictionary keeps them in key order for
            // PopulateFootnotes, and addFootnote stops a key from being added twice.
            var          footnotes    = new SortedDictionary<string, string>();
            // Set only while writing the first green-period row of a class on an unconnected leg;
            // it later decides whether the NA footnote text is filled in.
            bool         hasOpenLegs  = false;

            // Only the stop-line distance unit label changes with the site units; the distance
            // values are written as they are stored.
            if (site.Units == (int)enumUnits.US)
            {
                this.runStoplDistUnit.Text = TryFindResource("unitstring_Ft") as string;
            }
            else
            {
                this.runStoplDistUnit.Text = TryFindResource("unitstring_M") as string;
            }

            // define code table row group
            this.tablerowgroupCoordMov.Rows.Clear();

            // loop through legs in order
            foreach (Output_leg outputleg in siteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                                                                                        UserSettingsManager.Options_Interface.StartingLegInReports,
                                                                                        UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // A leg with no approach lanes gets neither a header row nor movement rows.
                if (outputleg.SortedOutputApproachLanes.Count() < 1)
                    continue;

                // setup leg header
                string legName = string.Format("{0}: {1}", TryFindResource($"enumLegOrientation_{outputleg.Orientation}"), outputleg.Leg.Name);

                // The header row gets the alternate background brush, and CreateLegNameCell makes
                // its single cell span every column of tableCoordMovements.
                TableRow row = new TableRow
                {
                    Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
                };

                row.Cells.Add(CreateLegNameCell(legName, outputleg, footnotes));
                this.tablerowgroupCoordMov.Rows.Add(row);

                // Counts the movements of this leg ahead of the loop so isLastRowOfLeg can
                // recognise the final movement; movCounter is 1-based to match it.
                int movs = siteOutput.SortedOutput_movement_vehicle_ods_exists.Where(i => i.Origin == outputleg.Orientation).Count();
                int movCounter = 0;

                // format table rows
                foreach (Output_movement_vehicle_od outputod in siteOutput.SortedOutput_movement_vehicle_ods_exists.Where(i => i.Origin == outputleg.Orientation))
                {
                    movCounter = movCounter + 1;
                    // The query is enumerated twice, once by Count and once by the foreach, and
                    // mcCounter is compared with that count to find the last class.
                    var odMcOutputs = outputod.CurrentVersionOutputMovementVehicleODMCs.Where(m => m.Calc_exists).OrderBy(m => m.MC_class);
                    var odMCCount = odMcOutputs.Count();
                    var mcCounter = 0;

                    foreach (Output_movement_vehicle_od_mc odmcOutput in odMcOutputs)
                    {
                        mcCounter = mcCounter + 1;

                        // A class with zero Green_periods gives no rows at all, so its control,
                        // travel and coordination values do not appear anywhere.
                        for (int greenperiodLoopCounter = 0; greenperiodLoopCounter < odmcOutput.Green_periods; greenperiodLoopCounter++)
                        {
                            var row2 = new TableRow();
                            var stoplineTimeFn = "";

                            // True when the network leg with the same orientation as this output
                            // leg has at least one connected leg; it picks between real stop-line
                            // values and the NA text.
                            bool isLegConnected = NetworkSite.NetworkLegs.FirstOrDefault(l => l.Leg.Orientation == outputleg.Leg.Orientation).ConnectedLegs.Any();

                            // Footnote 2 marks a user-entered stop-line travel time, and it is
                            // only flagged on connected legs where that time is actually shown.
                            if (isLegConnected && odmcOutput.MovVehODMC.Stopline_travel_time_user)
                            {
                                stoplineTimeFn = "2";
                                addFootnote(footnotes, stoplineTimeFn);
                            }

                            // arrival type footnote
                            var movTimingFn = "";

                            // Signal_coordination values 5 and 7 give key 1 and value 6 gives key
                            // 3; only otherwise does Coordination_type pick key 2 (type 1) or 4
                            // (type 2). For example, Signal_coordination 6 with Coordination_type
                            // 2 gives key 3, not 4.
                            if (odmcOutput.Signal_coordination == 5 || odmcOutput.Signal_coordination == 7)
                            {
                                movTimingFn = "1";
                                addFootnote(footnotes, movTimingFn);
                            }
                            else if (odmcOutput.Signal_coordination == 6)
                            {
                                movTimingFn = "3";
                                addFootnote(footnotes, movTimingFn);
                            }
                            else if (odmcOutput.MovVehODMC.Coordination_type == 1)
                            {
                                movTimingFn = "2";
                                addFootnote(footnotes, movTimingFn);
                            }
                            else if (odmcOutput.MovVehODMC.Coordination_type == 2)
                            {
                                movTimingFn = "4";
                                addFootnote(footnotes, movTimingFn);
                            }

                            // percentage arriving during green footnote
                            var signalControlFn = "";

                            // Keys 1 and 3 are not added here because the arrival-type block above
                            // has already added them for exactly the same Signal_coordination
                            // values. Only key 2, for Coordination_type 2, is added here.
                            if (odmcOutput.Signal_coordination == 5 || odmcOutput.Signal_coordination == 7)
                            {
                                signalControlFn = "1";
                            }
                            else if (odmcOutput.Signal_coordination == 6)
                            {
                                signalControlFn = "3";
                            }
                            else if (odmcOutput.MovVehODMC.Coordination_type == 2)
                            {
                                signalControlFn = "2";
                                addFootnote(footnotes, signalControlFn);
                            }

                            // platoon ratio footnote
                            var cycleTimesFn = "";

                            // Like the branches above, this adds nothing to the dictionary,
                            // because keys 1 and 3 are already present whenever these conditions
                            // hold.
                            if (odmcOutput.Signal_coordination == 5 || odmcOutput.Signal_coordination == 7)
                            {
                                cycleTimesFn = "1";
                            }
                            else if (odmcOutput.Signal_coordination == 6)
                            {
                                cycleTimesFn = "3";
                            }

                            // With Green_periods = 3 the loop counter runs 0, 1, 2, and only 2
                            // counts as the last period.
                            bool isLastGreenPeriod = greenperiodLoopCounter + 1 == odmcOutput.Green_periods;
                            // True only for the final green period of the final class of the final
                            // movement of this leg. For two movements each with one class of two
                            // periods, the rows are value, divider, value, value.
                            bool isLastRowOfLeg    = movCounter == movs && mcCounter == odMCCount;

                            // Divider cells close off each class on its last green period, except
                            // on the leg's very last row, which uses plain value cells like the
                            // other rows.
                            if (isLastGreenPeriod && !isLastRowOfLeg)
                            {
                                // last row of a movement class - cells with divider
                                if (greenperiodLoopCounter == 0)
                                {
                                    // Only the first green-period row carries the movement, class
                                    // and coordination values; later periods leave these columns
                                    // blank.
                                    row2.Cells.Add(createDividerCell(outputod.MovVehOD.Display_od_id.ToString(), TextAlignment.Left));
                                    row2.Cells.Add(createDividerCell(outputod.MovVehOD.ODMovName, TextAlignment.Center));
                                    row2.Cells.Add(createDividerCell(odmcOutput.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Center));
                                    // A non-actuated class shows the _EQ text under the Egan
                                    // analysis method and the _NA text otherwise; an actuated
                                    // class shows the _VA text.
                                    row2.Cells.Add(createDividerCell(odmcOutput.Non_actuated ?
                                        ((site.Signal_analysis_method == enumSISignalAnalysisMethods.Egan) ? TryFindResource("reportSignalCoordinationControl_EQ") as string : TryFindResource("reportSignalCoordinationControl_NA") as string) :
                                        TryFindResource("reportSignalCoordinationControl_VA") as string,
                                        TextAlignment.Center));

                                    // Unconnected legs show NAText for distance and time and raise
                                    // hasOpenLegs so the NA footnote is written later.
                                    if (isLegConnected)
                                    {
                                        row2.Cells.Add(createDividerCell(odmcOutput.Travel_distance_stopline_total.ToString("F1"), TextAlignment.Right));
                                        row2.Cells.Add(createDividerCell(odmcOutput.Travel_time_stopline_total.ToString(_formatTimingResults), TextAlignment.Right));
                                    }
                                    else
                                    {
                                        hasOpenLegs = true;
                                        row2.Cells.Add(createDividerCell(NAText, TextAlignment.Right));
                                        row2.Cells.Add(createDividerCell(NAText, TextAlignment.Right));
                                    }

                                    row2.Cells.Add(createSuperscriptWithDividerCell(stoplineTimeFn, TextAlignment.Left));
                                    row2.Cells.Add(createDividerCell(TryFindResource($"reportSignalCoordinationCoord_{odmcOutput.Signal_coordination}") as string,
                                                                     TextAlignment.Center));

                                    // A Signal_coordination value of 4 shows a dash in place of
                                    // Equivalent_AT.
                                    if (odmcOutput.Signal_coordination == 4)
                                    {
                                        row2.Cells.Add(createDividerCell("-", TextAlignment.Right));
                                    }
                                    else
                                    {
                                        row2.Cells.Add(createDividerCell(odmcOutput.Equivalent_AT.ToString("F0"), TextAlignment.Right));
                                    }

                                    // Each value column is followed by a superscript column that
                                    // holds the footnote key chosen above, or an empty string when
                                    // none applies.
                                    row2.Cells.Add(createSuperscriptWithDividerCell(movTimingFn, TextAlignment.Left));
                                    row2.Cells.Add(createDividerCell(odmcOutput.Perc_arriving_during_green.ToString("F1"), TextAlignment.Right));
                                    row2.Cells.Add(createSuperscriptWithDividerCell(signalControlFn, TextAlignment.Left));
                                    row2.Cells.Add(createDividerCell(odmcOutput.Platoon_ratio.ToString("F3"), TextAlignment.Right));
                                    row2.Cells.Add(createSuperscriptWithDividerCell(cycleTimesFn, TextAlignment.Left));
                                }
                                else
                                {
                                    // Fourteen blank cells, the same number the first-period
                                    // branch adds, so the green-period columns stay lined up with
                                    // the rows above.
                                    row2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                    row2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                    row2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                    row2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                }

                                // The period number is 1-based, and the matching per-period output
                                // is looked up by that same number.
                                row2.Cells.Add(createDividerCell((greenperiodLoopCounter + 1).ToString(), TextAlignment.Right));
                                var gpOutput = odmcOutput.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == greenperiodLoopCounter + 1);

                                // If no per-period output matches, the effective green and
                                // green-time ratio cells are left out, so that row is two cells
                                // shorter.
                                if (gpOutput is not null)
                                {
                                    row2.Cells.Add(createDividerCell(gpOutput.Eff_green.ToString(_formatTimingResults), TextAlignment.Right));

                                    // Green_time_ratio belongs to the class rather than to a
                                    // period, so it appears only on the first period's row.
                                    if (greenperiodLoopCounter == 0)
                                    {
                                        row2.Cells.Add(createDividerCell(odmcOutput.Green_time_ratio.ToString("F3"), TextAlignment.Right));
                                    }
                                    else
                                    {
                                        row2.Cells.Add(createDividerCell("", TextAlignment.Right));
                                    }
                                }
                            }
                            else
                            {
                                // Mirrors the divider branch cell for cell with value and
                                // superscript cells, so both kinds of row have the same column
                                // layout.
                                if (greenperiodLoopCounter == 0)
                                {
                                    row2.Cells.Add(createValueCell(outputod.MovVehOD.Display_od_id.ToString(), TextAlignment.Left));
                                    row2.Cells.Add(createValueCell(outputod.MovVehOD.ODMovName, TextAlignment.Center));
                                    row2.Cells.Add(createValueCell(odmcOutput.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Center));
                                    row2.Cells.Add(createDividerCell(odmcOutput.Non_actuated ?
                                        (site.Signal_analysis_method == enumSISignalAnalysisMethods.Egan ? TryFindResource("reportSignalCoordinationControl_EQ") as string : TryFindResource("reportSignalCoordinationControl_NA") as string) :
                                        TryFindResource("reportSignalCoordinationControl_VA") as string,
                                        TextAlignment.Center));

                                    if (isLegConnected)
                                    {
                                        row2.Cells.Add(createValueCell(odmcOutput.Travel_distance_stopline_total.ToString("F1"), TextAlignment.Right));
                                        row2.Cells.Add(createValueCell(odmcOutput.Travel_time_stopline_total.ToString(_formatTimingResults), TextAlignment.Right));
                                    }
                                    else
                                    {
                                        hasOpenLegs = true;
                                        row2.Cells.Add(createValueCell(NAText, TextAlignment.Right));
                                        row2.Cells.Add(createValueCell(NAText, TextAlignment.Right));
                                    }

                                    row2.Cells.Add(createSuperscriptCell(stoplineTimeFn, TextAlignment.Left));
                                    row2.Cells.Add(createValueCell(TryFindResource($"reportSignalCoordinationCoord_{odmcOutput.Signal_coordination}") as string,
                                                                   TextAlignment.Center));

                                    if (odmcOutput.Signal_coordination == 4)
                                    {
                                        row2.Cells.Add(createValueCell("-", TextAlignment.Right));
                                    }
                                    else
                                    {
                                        row2.Cells.Add(createValueCell(odmcOutput.Equivalent_AT.ToString("F0"), TextAlignment.Right));
                                    }

                                    row2.Cells.Add(createSuperscriptCell(movTimingFn, TextAlignment.Left));
                                    row2.Cells.Add(createValueCell(odmcOutput.Perc_arriving_during_green.ToString("F1"), TextAlignment.Right));
                                    row2.Cells.Add(createSuperscriptCell(signalControlFn, TextAlignment.Left));
                                    row2.Cells.Add(createValueCell(odmcOutput.Platoon_ratio.ToString("F3"), TextAlignment.Right));
                                    row2.Cells.Add(createSuperscriptCell(cycleTimesFn, TextAlignment.Left));
                                }
                                else
                                {
                                    row2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                    row2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                    row2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                    row2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    row2.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                }

                                row2.Cells.Add(createValueCell((greenperiodLoopCounter + 1).ToString(), TextAlignment.Right));
                                var gpOutput = odmcOutput.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == greenperiodLoopCounter + 1);

                                if (gpOutput is not null)
                                {
                                    row2.Cells.Add(createValueCell(gpOutput.Eff_green.ToString(_formatTimingResults), TextAlignment.Right));

                                    if (greenperiodLoopCounter == 0)
                                    {
                                        row2.Cells.Add(createValueCell(odmcOutput.Green_time_ratio.ToString("F3"), TextAlignment.Right));
                                    }
                                    else
                                    {
                                        row2.Cells.Add(createValueCell("", TextAlignment.Right));
                                    }
                                }
                            }

                            // Rows are added in loop order, so each class's periods sit directly
                            // under their leg header.
                            this.tablerowgroupCoordMov.Rows.Add(row2);
                        }
                    }
                }
            }

            // Padding is applied once all rows exist, so it reaches the header and movement rows
            // alike.
            applyRowLeftRightPadding(this.tablerowgroupCoordMov);

            // footnotes
            bool footnotesVisible;

            // A report template fragment, when present, takes precedence over the standard report
            // settings.
            if (this.UserRepTemplateReportFragment is not null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                // Looks up standard report 115, fragment 11501, and treats a missing or null
                // FootnotesVisible value as hidden.
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 115).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11501).FootnotesVisible == true;
            }

            // When footnotes are hidden, both footnote runs are cleared and the footnote rows are
            // removed. The method returns before the platoon and NA texts are chosen.
            if (!footnotesVisible)
            {
                this.runPlatoonDispFootnote.Text = "";
                this.runNAFootnote.Text = "";

                this.tablerowgroupFootNote.Rows.Clear();
                return;
            }

            // The "yes" platoon dispersion text needs both conditions: the output set's platoon
            // mode equals enumPlatoonDisp.Yes and the network reports dispersion as applied. Every
            // other combination gets the "no" text.
            if (SiteOutput.NwSite_SignalPlatoonMode == (int)enumPlatoonDisp.Yes)
            {
                if (this.Network.IsPlatoonDispersionApplied)
                {
                    this.runPlatoonDispFootnote.Text = TryFindResource("reportSignalCoordinationPlatoonDispYesFootnote") as string;
                }
                else
                {
                    this.runPlatoonDispFootnote.Text = TryFindResource("reportSignalCoordinationPlatoonDispNoFootnote") as string;
                }
            }
            else
            {
                this.runPlatoonDispFootnote.Text = TryFindResource("reportSignalCoordinationPlatoonDispNoFootnote") as string;
            }

            if (hasOpenLegs)
            {
                this.runNAFootnote.Text = TryFindResource("reportSignalCoordinationNAFootnote") as string;
            }

            // The rows are cleared before PopulateFootnotes adds the ones collected in this build,
            // so rebuilding does not duplicate footnotes.
            this.tablerowgroupFootNote.Rows.Clear();

            PopulateFootnotes(this.tablerowgroupFootNote, footnotes);
        }

        /// <summary>
        /// Returns false straight away when the site is not effectively coordinated. Otherwise it
        /// starts the upstream search with a fresh visited list that is shared by every branch of
        /// the recursion.
        /// </summary>
        private bool IsLegAffectedByMidblockInflow(Output_leg outputLeg)
        {
            if (!NetworkSite.IsEffectiveCoordinated) return false;

            var searchedLegs = new List<NetworkLeg>();
            return IsLegAffectedByMidblockInflow(outputLeg, searchedLegs);
        }

        /// <summary>
        /// A leg counts as affected if its own Net_inflow_capconstr exceeds 100, or if, moving
        /// upstream, some feeding approach leg counts as affected. Only movements that are possible
        /// and existing and are either unopposed or under continuous control pass the search on.
        /// </summary>
        private bool IsLegAffectedByMidblockInflow(Output_leg outputLeg, List<NetworkLeg> searchedLegs)
        {
            if (outputLeg.Net_inflow_capconstr > 100)
            {
                // leg with inflow midblock
                return true;
            }

            // Finds the network leg for this output leg in the network site that owns the leg's
            // site; it is both the visited-list entry and the starting point for the upstream
            // step.
            NetworkLeg exitLeg = Network.NetworkSites.FirstOrDefault(nws => nws.Site == outputLeg.Leg.Site)
                                    .NetworkLegs.FirstOrDefault(nwl => nwl.Leg == outputLeg.Leg);

            // The visited list is shared across all branches, so a leg reached a second time,
            // whether through a cycle or another path, ends that path with false and the search
            // always terminates.
            if (searchedLegs.Contains(exitLeg))
            {
                // loop
                return false;
            }

            // no midblock - search up stream
            searchedLegs.Add(exitLeg);
            // ApproachConnectedLeg is the leg of the neighbouring site joined to this one. When it
            // is null the chain ends here, and the result is false because this leg's own inflow
            // was already checked above.
            NetworkLeg upstrExitLeg = exitLeg.ApproachConnectedLeg;

            if (upstrExitLeg is null)
            {
                return false;
            }

            // Each other leg of the upstream site that has its own connection is a possible feeder
            // into upstrExitLeg, and these legs are checked in turn.
            foreach (NetworkLeg upstrApproachLeg in upstrExitLeg.NetworkSite.NetworkLegs.Where(l => l != upstrExitLeg && l.ApproachConnectedLeg is not null))
            {
                // The feeder's output leg comes from the assign scheme's output set for the
                // upstream site, so its Net_inflow_capconstr is checked in the next recursive
                // step.
                Output_leg cInflowOutputLeg = AssignScheme.GetNetworkSiteOutputset(upstrApproachLeg.NetworkSite).Output_legs.FirstOrDefault(l => l.Leg == upstrApproachLeg.Leg);
                int        indexOriginLeg   = (int)upstrApproachLeg.Orientation;
                int        indexDestLeg     = (int)upstrExitLeg.Orientation;

                // The movement is matched by comparing integer orientations, origin being the
                // feeder leg and destination the upstream exit leg.
                Movement_vehicle_od cUnopposedMoveKeyOD = upstrApproachLeg.NetworkSite.Site.Movement_vehicle_ods.FirstOrDefault(m => (int)m.Origin == indexOriginLeg && (int)m.Destination == indexDestLeg);

                if (cUnopposedMoveKeyOD is null)
                    continue;

                if (!cUnopposedMoveKeyOD.IsPossibleAndExisting)
                    continue;

                // An opposed movement without continuous control is skipped, so inflow reached
                // only through such a movement does not mark the leg.
                if (cUnopposedMoveKeyOD.IsOpposed && !cUnopposedMoveKeyOD.HasContinuousControl)
                    continue;

                // recursive function
                if (IsLegAffectedByMidblockInflow(cInflowOutputLeg, searchedLegs))
                {
                    // The first affected feeder ends the search with true; the remaining feeders
                    // are not visited.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Add footnote to footnote dictionary; or ignore key if already in dictionary.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Adding a key that is already present leaves its text unchanged, so repeated flags
            // for the same footnote are harmless.
            if (fnDict.ContainsKey(key))
            {
                // do nothing - key already exists
            }
            else
            {
                // The footnote text is found by appending the key to
                // "reportSignalCoordinationFootnote_", so each key used here needs a matching
                // resource.
                fnDict.Add(key, TryFindResource("reportSignalCoordinationFootnote_" + key) as string);
            }
        }

        /// <summary>
        /// Builds the leg header cell and, as a side effect, adds footnote 6 to fnDict whenever the
        /// leg is affected by midblock inflow.
        /// </summary>
        private TableCell CreateLegNameCell(string legName, Output_leg outputLeg, SortedDictionary<string, string> fnDict)
        {
            Paragraph cParagraph = new Paragraph();

            cParagraph.Inlines.Add(new Run(legName));

            // This runs the full upstream search once for each leg header row.
            if (IsLegAffectedByMidblockInflow(outputLeg))
            {
                string key = "6";
                addFootnote(fnDict, key);
                Run runSuper = new Run(key)
                {
                    Style = TryFindResource("outputReportStyleRunSuperscriptNetwork") as System.Windows.Style
                };
                cParagraph.Inlines.Add(runSuper);
            }

            // The cell spans every column of tableCoordMovements, so the header stays full width
            // if columns are added to the table.
            return new TableCell(cParagraph)
            {
                Padding = new System.Windows.Thickness(0, 3, 0, 3),
                ColumnSpan = this.tableCoordMovements.Columns.Count
            };

        }
    }
}
