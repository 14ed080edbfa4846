/*
 * Builds a WPF flow-document table of signal coordination results for every site of a network,
 * with one row for each green period of each movement class. CreateDocumentContent goes through
 * sites, then legs in the user's report order, then movements starting on that leg, then their
 * calculated movement classes, then green periods, and adds each row to one table row group. Along
 * the way it collects footnote numbers in a sorted dictionary and sets a flag whenever a cell
 * shows the not-applicable text. At the end it fills the footnote area from those. The content is
 * rebuilt when the template fragment changes, and also on leg order changes while a network CCG is
 * attached.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    public partial class NetworkSiteCCGSignalCoordinationMovFlowDoc : UI.Controls.BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Number format for timing values, read once from the user's signal timing output options
        /// when the instance is built; later changes to that option do not reach this instance.
        /// </summary>
        private string _formatTimingResults;
        
        public NetworkSiteCCGSignalCoordinationMovFlowDoc()
        {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            InitializeComponent();
        }

        /// <summary>
        /// Removes the leg-order handler when an old CCG is being replaced and adds it only when a
        /// new CCG is set. Swapping CCGs therefore does not stack handlers, and clearing the CCG
        /// leaves no handler attached.
        /// </summary>
        protected override void NetworkCCGPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            base.NetworkCCGPropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Skips the rebuild while Network is null, because CreateDocumentContent reads Network
            // for the platoon dispersion footnote.
            if (Network == null)
            {
                return;
            }

            CreateDocumentContent();
        }

        /// <summary>
        /// Runs on the leg order option change subscribed above. Rebuilding re-sorts each site's
        /// legs into the new order.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // Localized not-applicable text, printed in the travel distance and travel time
            // columns when a leg has no connected legs.
            var na = TryFindResource("reportValueNAText") as string;
            // Maps footnote number to footnote text. It is sorted by key, so PopulateFootnotes
            // lists entries in key order. It is shared by all columns, so a number used by several
            // superscripts appears only once.
            var footnotes = new SortedDictionary<string, string>();
            // Set when any row prints the not-applicable text; it decides whether the N/A footnote
            // is shown.
            bool footnote3 = false;

            // Starts from an empty table so repeated rebuilds do not append duplicate rows.
            tablerowgroupCoordMov.Rows.Clear();

            foreach (NetworkSite cw in NetworkCCG.SortedNetworkSites)
            {
                // The site header row spans every column, and it is added even when the site has
                // no output set.
                TableRow tr = new TableRow();
                TableCell tc = createSiteNameCell(cw.Site);
                tc.ColumnSpan = tableCoordMovements.Columns.Count;
                tc.Padding = new Thickness(0, 3, 0, 3);
                tr.Cells.Add(tc);
                tablerowgroupCoordMov.Rows.Add(tr);

                var s = cw.Site;
                var so = cw.SiteOutputset;

                // Sites without an output set get only their header row and no platoon dispersion
                // footnote update.
                if (so == null)
                {
                    continue;
                }

                // The distance unit run is a single element for the whole table. With several
                // sites, the unit shown is that of the last site that has output.
                if (s.Units == (int)enumUnits.US)
                {
                    runStoplDistUnit.Text = TryFindResource("unitstring_Ft") as string;
                }
                else
                {
                    runStoplDistUnit.Text = TryFindResource("unitstring_M") as string;
                }

                // Orders the site's output legs by the user's report options for leg order,
                // starting leg and leg pairing.
                var os_ls_movs = so.SortedOutput_Legs_User_Settings(
                    UserSettingsManager.Options_Interface.LegOrderInReports,
                    UserSettingsManager.Options_Interface.StartingLegInReports,
                    UserSettingsManager.Options_Interface.PairLegsTogetherInReports);

                foreach (var outputleg in os_ls_movs)
                {
                    // Legs with no approach lanes get neither a header row nor movement rows.
                    if (outputleg.SortedOutputApproachLanes.Count() < 1)
                        continue;

                    tr = new TableRow();
                    tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                    // Leg header text is the localized orientation name, a colon, then the leg
                    // name.
                    tc = new TableCell(new Paragraph(new Run($"{TryFindResource($"enumLegOrientation_{outputleg.Orientation}")}: {outputleg.Leg.Name}")));
                    tc.Padding = new Thickness(0, 3, 0, 3);
                    tc.ColumnSpan = tableCoordMovements.Columns.Count;
                    tr.Cells.Add(tc);

                    tablerowgroupCoordMov.Rows.Add(tr);

                    // Number of movements whose origin is this leg. Together with the
                    // movement-class count below, it lets the loops detect when the final row of
                    // the leg is being written.
                    var iCountUsingSortedOutputMovementVehicleODs = so.SortedOutput_movement_vehicle_ods_exists.Where(i => i.Origin == outputleg.Orientation).Count();
                    int odx = 0;

                    // Uses the same filter as the count above, so odx reaches that count on the
                    // last movement.
                    foreach (Output_movement_vehicle_od movOD in so.SortedOutput_movement_vehicle_ods_exists.Where(i => i.Origin == outputleg.Orientation))
                    {
                        odx += 1;

                        // Counts this movement's calculated classes. The OrderBy does not change
                        // the count; it only mirrors the loop below.
                        int iCountUsingSortedOutputMovementVehicleODMCs =
                            movOD.CurrentVersionOutputMovementVehicleODMCs.Where(m => m.Calc_exists).OrderBy(m => m.MC_class).Count();
                        int mcx = 0;
                        foreach (Output_movement_vehicle_od_mc outputmovOD in movOD.CurrentVersionOutputMovementVehicleODMCs.Where(m => m.Calc_exists).OrderBy(m => m.MC_class))
                        {
                            mcx += 1;

                            int i = 0;
                            // Writes one table row per green period, so a movement class with zero
                            // green periods produces no rows.
                            while (i < outputmovOD.Green_periods)
                            {
                                TableRow tr7 = new TableRow();

                                // Finds the site's network leg with the same orientation as this
                                // output leg. Whether it has connected legs decides if travel
                                // distance and travel time can be shown.
                                bool networkLegHasConnectedLegs = cw.NetworkLegs.FirstOrDefault(l => l.Leg.Orientation == outputleg.Leg.Orientation).ConnectedLegs.Any();

                                string supTravelTime = "";
                                // Travel time gets footnote 2 only when the stop-line travel time
                                // was entered by the user on a leg that has connected legs.
                                if (networkLegHasConnectedLegs && outputmovOD.MovVehODMC.Stopline_travel_time_user)
                                {
                                    supTravelTime = "2";
                                    addFootnote(footnotes, supTravelTime);
                                }

                                string supArrivalType = "";
                                // Arrival type superscript: signal coordination 5 or 7 gives 1 and
                                // 6 gives 3. Otherwise coordination type 1 gives 2 and type 2
                                // gives 4. The checks run in that order, so the signal
                                // coordination value takes precedence over the coordination type.
                                if (outputmovOD.Signal_coordination == 5 || outputmovOD.Signal_coordination == 7)
                                {
                                    supArrivalType = "1";
                                    addFootnote(footnotes, supArrivalType);
                                }
                                else if (outputmovOD.Signal_coordination == 6)
                                {
                                    supArrivalType = "3";
                                    addFootnote(footnotes, supArrivalType);
                                }
                                else if (outputmovOD.MovVehODMC.Coordination_type == 1)
                                {
                                    supArrivalType = "2";
                                    addFootnote(footnotes, supArrivalType);
                                }
                                else if (outputmovOD.MovVehODMC.Coordination_type == 2)
                                {
                                    supArrivalType = "4";
                                    addFootnote(footnotes, supArrivalType);
                                }

                                // Percent arriving on green follows the same precedence. Keys 1
                                // and 3 are not added here because the arrival type block above
                                // already added them under the same conditions, so every
                                // superscript printed has a footnote entry.
                                string supPercGreen = "";
                                if (outputmovOD.Signal_coordination == 5 || outputmovOD.Signal_coordination == 7)
                                {
                                    supPercGreen = "1";
                                }
                                else if (outputmovOD.Signal_coordination == 6)
                                {
                                    supPercGreen = "3";
                                }
                                else if (outputmovOD.MovVehODMC.Coordination_type == 2)
                                {
                                    supPercGreen = "2";
                                    addFootnote(footnotes, supPercGreen);
                                }

                                // Platoon ratio gets a superscript only for signal coordination 6,
                                // whose footnote 3 was already added by the arrival type block.
                                string supPlatoonRatio = "";
                                if (outputmovOD.Signal_coordination == 6)
                                {
                                    supPlatoonRatio = "3";
                                }

                                // Control column: actuated movements get the VA text. Non-actuated
                                // movements get the EQ text under the SIGPAR20 analysis method and
                                // the NA text otherwise.
                                string controlText = outputmovOD.Non_actuated
                                    ? (s.Signal_analysis_method == enumSISignalAnalysisMethods.SIGPAR20
                                        ? TryFindResource("reportSignalCoordinationControl_EQ") as string
                                        : TryFindResource("reportSignalCoordinationControl_NA") as string)
                                    : TryFindResource("reportSignalCoordinationControl_VA") as string;

                                // Coordination text is looked up by the numeric signal
                                // coordination value.
                                string coordText = TryFindResource($"reportSignalCoordinationCoord_{outputmovOD.Signal_coordination}") as string;

                                bool lastGreenPeriod = (i + 1) == outputmovOD.Green_periods;
                                // True only for the last movement class of the last movement on
                                // the leg. Combined with lastGreenPeriod, it marks the leg's final
                                // row.
                                bool lastRowOfLeg = odx == iCountUsingSortedOutputMovementVehicleODs && mcx == iCountUsingSortedOutputMovementVehicleODMCs;

                                Output_movement_vehicle_od_mc_gp outputmvodmcGp;

                                // The last green period row of each movement class uses divider
                                // cells to separate it from the next class, except at the end of a
                                // leg. For example, with two classes of one green period each, the
                                // first class's row uses dividers and the second class's row uses
                                // plain value cells.
                                if (lastGreenPeriod && !lastRowOfLeg)
                                {
                                    // Movement-level values are written only on the first green
                                    // period row of each movement class.
                                    if (i == 0)
                                    {
                                        tr7.Cells.Add(createDividerCell(movOD.MovVehOD.Display_od_id.ToString(), TextAlignment.Left));
                                        tr7.Cells.Add(createDividerCell(movOD.MovVehOD.ODMovName, TextAlignment.Center));
                                        tr7.Cells.Add(createDividerCell(outputmovOD.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Center));
                                        tr7.Cells.Add(createDividerCell(controlText, TextAlignment.Center));

                                        if (networkLegHasConnectedLegs)
                                        {
                                            tr7.Cells.Add(createDividerCell(outputmovOD.Travel_distance_stopline_total.ToString("F1")));
                                            tr7.Cells.Add(createDividerCell(outputmovOD.Travel_time_stopline_total.ToString(_formatTimingResults)));
                                        }
                                        else
                                        {
                                            // No connected legs: print N/A in both travel columns
                                            // and flag the N/A footnote.
                                            footnote3 = true;
                                            tr7.Cells.Add(createDividerCell(na));
                                            tr7.Cells.Add(createDividerCell(na));
                                        }

                                        tr7.Cells.Add(createSuperscriptWithDividerCell(supTravelTime, TextAlignment.Left));
                                        tr7.Cells.Add(createDividerCell(coordText, TextAlignment.Center));

                                        // Signal coordination 4 shows a dash instead of an
                                        // equivalent arrival type.
                                        if (outputmovOD.Signal_coordination == 4)
                                        {
                                            tr7.Cells.Add(createDividerCell("-"));
                                        }
                                        else
                                        {
                                            tr7.Cells.Add(createDividerCell(outputmovOD.Equivalent_AT.ToString("F0")));
                                        }

                                        tr7.Cells.Add(createSuperscriptWithDividerCell(supArrivalType, TextAlignment.Left));
                                        tr7.Cells.Add(createDividerCell(outputmovOD.Perc_arriving_during_green.ToString("F1")));
                                        tr7.Cells.Add(createSuperscriptWithDividerCell(supPercGreen, TextAlignment.Left));
                                        tr7.Cells.Add(createDividerCell(outputmovOD.Platoon_ratio.ToString("F3")));
                                        tr7.Cells.Add(createSuperscriptWithDividerCell(supPlatoonRatio, TextAlignment.Left));
                                    }
                                    else
                                    {
                                        // Later green period rows fill the same 14 movement-level
                                        // columns with blank cells, keeping the green period
                                        // columns aligned under their headers.
                                        tr7.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                        tr7.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                        tr7.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                        tr7.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                    }

                                    // Green period numbers are 1-based, matching the Greenperiod
                                    // values searched for below.
                                    tr7.Cells.Add(createDividerCell($"{i + 1}"));

                                    // If no green period record matches, the effective green and
                                    // green time ratio cells are left off and the row ends early.
                                    outputmvodmcGp = outputmovOD.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == (i + 1));

                                    if (outputmvodmcGp != null)
                                    {
                                        tr7.Cells.Add(createDividerCell(outputmvodmcGp.Eff_green.ToString(_formatTimingResults)));

                                        // Green time ratio belongs to the movement class, so it is
                                        // printed once on the first period; later periods get an
                                        // empty cell.
                                        if (i == 0)
                                        {
                                            tr7.Cells.Add(createDividerCell(outputmovOD.Green_time_ratio.ToString("F3")));
                                        }
                                        else
                                        {
                                            tr7.Cells.Add(createDividerCell(""));
                                        }
                                    }
                                }
                                else
                                {
                                    // Same column layout as the divider branch above, built with
                                    // plain value cells.
                                    if (i == 0)
                                    {
                                        tr7.Cells.Add(createValueCell(movOD.MovVehOD.Display_od_id.ToString(), TextAlignment.Left));
                                        tr7.Cells.Add(createValueCell(movOD.MovVehOD.ODMovName, TextAlignment.Center));
                                        tr7.Cells.Add(createValueCell(outputmovOD.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Center));
                                        tr7.Cells.Add(createValueCell(controlText, TextAlignment.Center));

                                        if (networkLegHasConnectedLegs)
                                        {
                                            tr7.Cells.Add(createValueCell(outputmovOD.Travel_distance_stopline_total.ToString("F1")));
                                            tr7.Cells.Add(createValueCell(outputmovOD.Travel_time_stopline_total.ToString(_formatTimingResults)));
                                        }
                                        else
                                        {
                                            footnote3 = true;
                                            tr7.Cells.Add(createValueCell(na));
                                            tr7.Cells.Add(createValueCell(na));
                                        }

                                        tr7.Cells.Add(createSuperscriptCell(supTravelTime, TextAlignment.Left));
                                        tr7.Cells.Add(createValueCell(coordText, TextAlignment.Center));

                                        if (outputmovOD.Signal_coordination == 4)
                                        {
                                            tr7.Cells.Add(createValueCell("-"));
                                        }
                                        else
                                        {
                                            tr7.Cells.Add(createValueCell(outputmovOD.Equivalent_AT.ToString("F0")));
                                        }

                                        tr7.Cells.Add(createSuperscriptCell(supArrivalType, TextAlignment.Left));
                                        tr7.Cells.Add(createValueCell(outputmovOD.Perc_arriving_during_green.ToString("F1")));
                                        tr7.Cells.Add(createSuperscriptCell(supPercGreen, TextAlignment.Left));
                                        tr7.Cells.Add(createValueCell(outputmovOD.Platoon_ratio.ToString("F3")));
                                        tr7.Cells.Add(createSuperscriptCell(supPlatoonRatio, TextAlignment.Left));
                                    }
                                    else
                                    {
                                        tr7.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                        tr7.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                        tr7.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                        tr7.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr7.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                    }

                                    tr7.Cells.Add(createValueCell($"{i + 1}"));

                                    outputmvodmcGp = outputmovOD.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == (i + 1));

                                    if (outputmvodmcGp != null)
                                    {
                                        tr7.Cells.Add(createValueCell(outputmvodmcGp.Eff_green.ToString(_formatTimingResults)));

                                        if (i == 0)
                                        {
                                            tr7.Cells.Add(createValueCell(outputmovOD.Green_time_ratio.ToString("F3")));
                                        }
                                        else
                                        {
                                            tr7.Cells.Add(createValueCell(""));
                                        }
                                    }
                                }

                                tablerowgroupCoordMov.Rows.Add(tr7);
                                i += 1;
                            }
                        }
                    }
                }

                bool footnotesVisible;
                // Footnote visibility comes from the user report template fragment when one is
                // set. Otherwise it comes from the standard report settings matched by report and
                // fragment ID.
                if (UserRepTemplateReportFragment != null)
                {
                    bool? templateFootnotesVisible = UserRepTemplateReportFragment.FootnotesVisible;
                    footnotesVisible = templateFootnotesVisible.Value;
                }
                else
                {
                    var standardReportFragmentSetting =
                        UserSettingsManager.StandardReportSettings.FirstOrDefault(r => r.ReportID == 115) //Signal Coordination Report
                        ?.StandardReportFragmentSettings.FirstOrDefault(r => r.ReportFragmentID == 11501); //Signal Coordination - Movement
                    footnotesVisible = standardReportFragmentSetting.FootnotesVisible;
                }

                // The platoon dispersion footnote is a single run rewritten for each site, so it
                // ends up reflecting the last site that has output. It shows the "yes" text only
                // when the network applies platoon dispersion and this site's platoon mode is set
                // to yes.
                if (footnotesVisible)
                {
                    // Fill in the Footnote for Platoon Dispersion
                    if (Network.IsPlatoonDispersionApplied && so.NwSite_SignalPlatoonMode == (int)enumPlatoonDisp.Yes)
                    {
                        runPlatoonDispFootnote.Text = TryFindResource("reportSignalCoordinationPlatoonDispYesFootnote") as string;
                    }
                    else
                    {
                        runPlatoonDispFootnote.Text = TryFindResource("reportSignalCoordinationPlatoonDispNoFootnote") as string;
                    }
                }
                else
                {
                    runPlatoonDispFootnote.Text = "";
                }
            }

            // Applied once, after every row exists, so the padding reaches all rows including site
            // and leg headers.
            applyRowLeftRightPadding(tablerowgroupCoordMov);

            // Repeats the visibility lookup from inside the loop, so it also runs when there are
            // no sites or no site has output.
            bool footnotesShown;
            if (UserRepTemplateReportFragment != null)
            {
                bool? templateFootnotesVisible = UserRepTemplateReportFragment.FootnotesVisible;
                footnotesShown = templateFootnotesVisible.Value;
            }
            else
            {
                var standardReportFragmentSetting =
                    UserSettingsManager.StandardReportSettings.FirstOrDefault(r => r.ReportID == 115) //Signal Coordination Report
                    ?.StandardReportFragmentSettings.FirstOrDefault(r => r.ReportFragmentID == 11501); //Signal Coordination - Movement
                footnotesShown = standardReportFragmentSetting.FootnotesVisible;
            }

            // When footnotes are hidden, clear the N/A text and the footnote rows, then stop
            // before any footnote is built.
            if (!footnotesShown)
            {
                runNAFootnote.Text = "";
                tablerowgroupFootNote.Rows.Clear();
                return;
            }

            // The N/A footnote text is set only when at least one row printed N/A.
            if (footnote3)
            {
                runNAFootnote.Text = TryFindResource("reportSignalCoordinationNAFootnote") as string;
            }

            // Cleared before filling so that rebuilds do not duplicate footnote rows.
            tablerowgroupFootNote.Rows.Clear();
            PopulateFootnotes(tablerowgroupFootNote, footnotes);
        }

        /// <summary>
        /// Adds a footnote once per key, taking its text from the resource named after the key.
        /// Later calls with the same key leave the first entry unchanged, so the same number used
        /// in different columns shares one footnote.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource($"reportSignalCoordinationFootnote_{key}") as string);
            }
        }
    }
}
