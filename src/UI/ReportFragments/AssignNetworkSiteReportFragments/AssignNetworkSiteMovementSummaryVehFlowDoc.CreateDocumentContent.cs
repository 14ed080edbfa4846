/*
 * Builds the body of a vehicle movement summary report for one network site by filling
 * tablerowgroupVehicles with rows, then decides whether footnotes are shown. Output legs are
 * walked in the user's configured order. Each leg gets a full-width name row, one row per
 * displayed origin–destination movement, optional per-movement-class rows beneath each movement,
 * and an approach totals row, and a site-wide totals row closes the table. Footnote keys met while
 * building rows accumulate in one sorted dictionary that is rendered at the end when footnotes are
 * visible, so every row must exist before PopulateFootnotes runs. Highlighting of flagged values
 * depends on the IsSpecialResultsHighlighted interface option throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteMovementSummaryVehFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteMovementSummaryVehFlowDoc : BaseNetworkSiteOutputFlowDocument, System.Windows.Markup.IComponentConnector
    {

        /// <summary>
        /// Rebuilds the report table from the current AssignScheme and SiteOutput each time it
        /// runs, since the row group is cleared first. Every data row adds nineteen cells in the
        /// same fixed order, with a label spanning three counting as three: identifier, name, class
        /// label, flow, heavy-vehicle percentage, constrained flow and its percentage, degree of
        /// saturation, a superscript slot, delay, level of service, its superscript slot, two queue
        /// values, proportion queued, a superscript slot, stop rate, cycles to depart and travel
        /// speed. A column change must be made in every branch below so the rows keep aligning.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Site supplies the unit system and the signal flag used below. AssignScheme and
            // SiteOutput are read into locals once, before the null check.
            Site _site = NetworkSite.Site;

            AssignScheme assignScheme = AssignScheme;

            Outputset siteOutput = SiteOutput;

            // Without a scheme or output there is nothing to report. This return comes before the
            // row group is cleared, so any rows the document already holds stay in place and no
            // footnote handling runs.
            if (assignScheme == null || siteOutput == null)
                return;

            // Text from the reportValueNAText resource. It is written into class-row cells for
            // proportion queued, stop rate and cycles to depart, which are shown only at movement,
            // leg and site level.
            string naString = TryFindResource("reportValueNAText") as string;

            // Placeholder "-" written into the result cells of a class row whose class carries no
            // volume.
            string unitCapacity = "-";

            // Footnote keys collected from every row built below, kept in key order by the default
            // string comparer. Keys used here are "3", "4", "11", "＊", "N7", "N8" and "N9".
            SortedDictionary<string, string> footnotes = new SortedDictionary<string, string>();

            // Queue column heading. When Percentile_queue_option is 2, the report shows mean
            // back-of-queue values and uses the average heading. Any other option shows percentile
            // values and inserts Network.Percentile_queue into the heading format; a value of 95
            // goes into the format's placeholder. The same option test picks mean or percentile
            // fields in every row below.
            runPercentileBackQueue.Text = Network.Percentile_queue_option == 2 ? TryFindResource("reportPercentileBackQueue_AvgUpperCase") as string : string.Format(TryFindResource("reportPercentileBackQueueUpperCase") as string, Network.Percentile_queue);

            // Units equal to 1 selects feet and miles per hour for the queue distance and speed
            // headings; any other value selects metres and kilometres per hour. Only the heading
            // units change; the numbers are printed as stored.
            if (_site.Units == 1)
            {
                runPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
                runAvgSpeedUnit.Text = TryFindResource("unitstring_Mph") as string;
            }
            else
            {
                runPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_M") as string;
                runAvgSpeedUnit.Text = TryFindResource("unitstring_Km_H") as string;
            }

            // Clears rows from any earlier run so a rebuild does not append a second copy of the
            // table.
            tablerowgroupVehicles.Rows.Clear();

            #region Determine Displaying Reports For User's Selected Movement Classes
            // Movement class numbers included at this site. Both queries here are deferred, so
            // they are evaluated again every time they are enumerated below, by Count, foreach and
            // Contains.
            var selectedMovementClasses = from m in _site.IncludedMovementClasses
                                          select m.MC_class;

            // Classes that are ticked for the report with ReportID 103 and are also present at the
            // site. Intersect returns distinct values in the order of the user's option list, and
            // that order sets the order of class rows under each movement. Whether this holds
            // exactly one class decides which movement rows use divider cells.
            var siteSelectedMovementClasses = (from mc in AlroVex.SI.UI.Classes.UserSettingsManager.Options_StandardReportMCs
                                               where mc.ReportID == 103 && mc.IsSelected == true
                                               select mc.MC_class).Intersect(selectedMovementClasses);
            #endregion


            // Legs come back ordered by the user's leg order, starting leg and leg-pairing
            // preferences, so the report sequence follows interface options rather than stored
            // order.
            foreach (Output_leg _legOutput in siteOutput.SortedOutput_Legs_User_Settings(
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.LegOrderInReports,
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.StartingLegInReports,
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // A leg with no approach lanes produces no rows at all, not even its name row or
                // totals row.
                if (_legOutput.SortedOutputApproachLanes.Count() < 1)
                    continue;

                #region Show Leg Row
                TableRow rowLegName = new TableRow();
                // The leg heading row uses the alternate background brush, as does the site totals
                // row at the end.
                rowLegName.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // The heading text is the localized orientation name, found by the resource key
                // enumLegOrientation_ plus the enum value's name, followed by a colon and the
                // leg's name.
                TableCell cellLegName = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}",
                    TryFindResource($"enumLegOrientation_{_legOutput.Orientation.ToString()}"),
                    _legOutput.Leg.Name))));
                // Spans every column of tableVehicleMovements, so the heading runs across the full
                // table width whatever the column count.
                cellLegName.ColumnSpan = (FindName("tableVehicleMovements") as Table).Columns.Count;
                cellLegName.Padding = new Thickness(0, 3, 0, 3);

                rowLegName.Cells.Add(cellLegName);

                tablerowgroupVehicles.Rows.Add(rowLegName);
                #endregion


                #region Determine Display Number
                // Counts the movements the loop below will visit, using the same leg and
                // Display_mov filter, so the running index can tell when the leg's last movement
                // is reached. Example: three displayed movements give displayedMovCount 3, and the
                // third iteration has index 3.
                int displayedMovCount = siteOutput.Output_movement_vehicle_ods.Where(i => i.LocalSourceLegForSorting == _legOutput.Leg.Local_leg_id && i.Display_mov == true).Count();

                // One-based position of the current movement within the leg; it is incremented at
                // the top of each iteration.
                int indexOfOutput_movement_vehicle_od = 0;
                #endregion


                // Only movements that start from this leg and are marked for display, sorted by
                // their destination sort key.
                foreach (Output_movement_vehicle_od output_movement_vehicle_od in siteOutput.Output_movement_vehicle_ods.Where(i => i.LocalSourceLegForSorting == _legOutput.Leg.Local_leg_id && i.Display_mov == true).OrderBy(i => i.LocalDestinationForSorting))
                {
                    indexOfOutput_movement_vehicle_od++;

                    #region Movement Row
                    TableRow rowMovement = new TableRow();

                    // X1_flag 1 drives the footnote "3". When special results are highlighted, it
                    // also highlights the identifier, name, flow and degree of saturation cells.
                    bool is_x1_B = output_movement_vehicle_od.X1_flag == 1;
                    // Constrained flow counts as different only if it differs by at least 0.1 and
                    // also rounds to a different whole number, so the printed F0 values visibly
                    // differ. Example: 100.4 against 100.6 differ by 0.2 and round to 100 and 101,
                    // so the flow is flagged. 100.2 against 100.4 also differ by 0.2, but both
                    // round to 100, so it is not.
                    bool isIndividualVehFlowConstraintApplied = Math.Abs(output_movement_vehicle_od.Flow_total - output_movement_vehicle_od.Flow_total_capconstr) >= 0.1 &&
                                                                Math.Round(output_movement_vehicle_od.Flow_total, 0) != Math.Round(output_movement_vehicle_od.Flow_total_capconstr, 0);

                    bool isMovementHighlighted = is_x1_B && AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;
                    // The constrained-flow cell is highlighted for either the flow difference or
                    // X1_flag 1, while the other cells use only the flag. Both cases also need the
                    // highlighting option.
                    bool isMovementFlowHighlighted = (isIndividualVehFlowConstraintApplied | is_x1_B) && AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                    string footNoteDisplayID_MinVehFlow = "";

                    // X1_flag 1 and 2 attach the footnote keys "3" and "4" to the superscript cell
                    // after degree of saturation; any other value leaves that cell empty. Flag 2
                    // adds the footnote but never highlighting.
                    if (output_movement_vehicle_od.X1_flag == 1)
                    {
                        footNoteDisplayID_MinVehFlow = "3";
                        addFootnote(footnotes, footNoteDisplayID_MinVehFlow);
                    }
                    else if (output_movement_vehicle_od.X1_flag == 2)
                    {
                        footNoteDisplayID_MinVehFlow = "4";
                        addFootnote(footnotes, footNoteDisplayID_MinVehFlow);
                    }

                    // A movement is critical only at signalised sites, and only when some movement
                    // class of it has some group entry marked Critical_mov. Its degree of
                    // saturation then carries the "＊" footnote.
                    bool isCriticalMovement = _site.IsSignals && output_movement_vehicle_od.ExistingOutputMovVehODMCs.Any(m => m.Output_movement_vehicle_od_mc_gps.Any(g => g.Critical_mov));
                    string footNoteVehFlowDemandForSiteConstraint = "";

                    if (isCriticalMovement)
                    {
                        footNoteVehFlowDemandForSiteConstraint = "＊";
                        addFootnote(footnotes, footNoteVehFlowDemandForSiteConstraint);
                    }

                    string footNoteMovementLOS = "";

                    // The LOS footnote "11" is recorded whenever the movement's LOS is flagged,
                    // even with highlighting turned off. Highlighting itself also needs the
                    // interface option.
                    if (output_movement_vehicle_od.Is_LOS_highlighted)
                    {
                        footNoteMovementLOS = "11";
                        addFootnote(footnotes, footNoteMovementLOS);
                    }

                    bool isMovementLOSHighlighted = output_movement_vehicle_od.Is_LOS_highlighted && AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                    // Chooses plain value cells or the createDivider variants for the movement
                    // row. Value cells are used when the number of selected classes is not exactly
                    // one, and for the leg's last displayed movement. Example: with one selected
                    // class and three movements, rows one and two use divider cells and row three
                    // uses value cells. With zero or two classes, all three rows use value cells.
                    if (siteSelectedMovementClasses.Count() != 1 || indexOfOutput_movement_vehicle_od == displayedMovCount)
                    {
                        rowMovement.Cells.Add(createValueCell(output_movement_vehicle_od.MovVehOD.Display_od_id.ToString(), TextAlignment.Left, isMovementHighlighted));
                        rowMovement.Cells.Add(createValueCell(output_movement_vehicle_od.MovVehOD.ODMovName, TextAlignment.Right, isMovementHighlighted));
                        // The movement-level row stands for all classes together and is labelled
                        // with the fixed text "All MCs".
                        rowMovement.Cells.Add(createValueCell("All MCs", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        rowMovement.Cells.Add(createValueCell(output_movement_vehicle_od.Flow_total.ToString("F0"), TextAlignment.Center, isMovementHighlighted));
                        rowMovement.Cells.Add(createValueCell(output_movement_vehicle_od.Flow_HV_pct.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                        rowMovement.Cells.Add(createValueCellWithSuperScript(output_movement_vehicle_od.Flow_total_capconstr.ToString("F0"), "", TextAlignment.Center, isMovementFlowHighlighted));
                        rowMovement.Cells.Add(createValueCell(output_movement_vehicle_od.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                        // A critical movement shows its degree of saturation with the "＊" marker
                        // attached through createValueCellWithFootnote; other movements get a
                        // plain cell, highlighted or not.
                        if (isCriticalMovement)
                            rowMovement.Cells.Add(createValueCellWithFootnote(output_movement_vehicle_od.Deg_satn.ToString("F3"), isMovementHighlighted, footNoteVehFlowDemandForSiteConstraint));
                        else
                            rowMovement.Cells.Add(createValueCell(output_movement_vehicle_od.Deg_satn.ToString("F3"), isMovementHighlighted));

                        // Superscript slot for the "3" or "4" footnote key chosen above; it stays
                        // empty when X1_flag is neither.
                        rowMovement.Cells.Add(createSuperscriptCell(footNoteDisplayID_MinVehFlow, TextAlignment.Left));
                        rowMovement.Cells.Add(createValueCell(output_movement_vehicle_od.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));

                        // Movement and class LOS is formatted with LOStoStr_Lane, whereas the leg
                        // and site totals use LOStoStr_Site.
                        rowMovement.Cells.Add(createValueCell(LOStoStr_Lane(output_movement_vehicle_od.Level_of_service), isMovementLOSHighlighted));
                        rowMovement.Cells.Add(createSuperscriptCell(footNoteMovementLOS, TextAlignment.Left));

                        // Queue columns. The mean option takes precedence over every queue flag.
                        // Otherwise, on the movement row, a downstream queue plus a constraint
                        // prints "-" with N9, a downstream queue alone prints "-" with N7, a
                        // constraint alone prints the percentile values with N8, and neither
                        // prints the plain percentile values. Each branch emits exactly two cells.
                        if (Network.Percentile_queue_option == 2)
                        {
                            rowMovement.Cells.Add(createValueCell(output_movement_vehicle_od.Queue_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            rowMovement.Cells.Add(createValueCell(output_movement_vehicle_od.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }
                        else if (output_movement_vehicle_od.IsQueueFromDownstream && output_movement_vehicle_od.QueueConstraintApplied)
                        {
                            rowMovement.Cells.Add(createValueCellWithSuperScript("-", "N9", TextAlignment.Right, false));
                            rowMovement.Cells.Add(createValueCellWithSuperScript("-", "N9", TextAlignment.Right, false));
                            addFootnote(footnotes, "N9");
                        }
                        else if (output_movement_vehicle_od.IsQueueFromDownstream)
                        {
                            // At movement level a downstream-only queue shows "-" with N7. Class,
                            // leg and site rows print the percentile values with N7 in this case.
                            rowMovement.Cells.Add(createValueCellWithSuperScript("-", "N7", TextAlignment.Right, false));
                            rowMovement.Cells.Add(createValueCellWithSuperScript("-", "N7", TextAlignment.Right, false));
                            addFootnote(footnotes, "N7");
                        }
                        else if (output_movement_vehicle_od.QueueConstraintApplied)
                        {
                            // In the constraint-only case the movement row keeps the percentile
                            // numbers visible, marked N8. Class rows and the leg and site totals
                            // print "-" in this case.
                            rowMovement.Cells.Add(createValueCellWithSuperScript(output_movement_vehicle_od.Queue_maxback_percentile.ToString("F1"), "N8", TextAlignment.Right, false));
                            rowMovement.Cells.Add(createValueCellWithSuperScript(output_movement_vehicle_od.Queue_dist_maxback_percentile.ToString("F1"), "N8", TextAlignment.Right, false));
                            addFootnote(footnotes, "N8");
                        }
                        else
                        {
                            rowMovement.Cells.Add(createValueCell(output_movement_vehicle_od.Queue_maxback_percentile.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            rowMovement.Cells.Add(createValueCell(output_movement_vehicle_od.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }

                        // Proportion queued, an empty superscript slot, stop rate, cycles to
                        // depart and travel speed close the row in the same order as every other
                        // row type.
                        rowMovement.Cells.Add(createValueCell(output_movement_vehicle_od.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowMovement.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                        rowMovement.Cells.Add(createValueCell(output_movement_vehicle_od.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowMovement.Cells.Add(createValueCell(output_movement_vehicle_od.Avg_num_of_cycles_to_depart.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowMovement.Cells.Add(createValueCell(output_movement_vehicle_od.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        // Same cells and values as the branch above, built with divider helpers. A
                        // change to one branch must be repeated in the other to keep both layouts
                        // in step.
                        rowMovement.Cells.Add(createDividerCell(output_movement_vehicle_od.MovVehOD.Display_od_id.ToString(), TextAlignment.Left, isMovementHighlighted));
                        rowMovement.Cells.Add(createDividerCell(output_movement_vehicle_od.MovVehOD.ODMovName, TextAlignment.Right, isMovementHighlighted));
                        rowMovement.Cells.Add(createDividerCell("All MCs", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        rowMovement.Cells.Add(createDividerCell(output_movement_vehicle_od.Flow_total.ToString("F0"), TextAlignment.Center, isMovementHighlighted));
                        rowMovement.Cells.Add(createDividerCell(output_movement_vehicle_od.Flow_HV_pct.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                        rowMovement.Cells.Add(createDividerCellWithSuperScript(output_movement_vehicle_od.Flow_total_capconstr.ToString("F0"), "", TextAlignment.Center, isMovementFlowHighlighted));
                        rowMovement.Cells.Add(createDividerCell(output_movement_vehicle_od.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                        if (isCriticalMovement)
                            rowMovement.Cells.Add(createDividerCellWithFootnote(output_movement_vehicle_od.Deg_satn.ToString("F3"), isMovementHighlighted, footNoteVehFlowDemandForSiteConstraint));
                        else
                            rowMovement.Cells.Add(createDividerCell(output_movement_vehicle_od.Deg_satn.ToString("F3"), isMovementHighlighted));

                        rowMovement.Cells.Add(createDividerSuperScriptCell(footNoteDisplayID_MinVehFlow));
                        rowMovement.Cells.Add(createDividerCell(output_movement_vehicle_od.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));

                        rowMovement.Cells.Add(createDividerCell(LOStoStr_Lane(output_movement_vehicle_od.Level_of_service), isMovementLOSHighlighted));
                        rowMovement.Cells.Add(createDividerSuperScriptCell(footNoteMovementLOS));

                        // These queue branches mirror the value-cell branch exactly, including the
                        // choice of N7, N8 and N9 footnotes.
                        if (Network.Percentile_queue_option == 2)
                        {
                            rowMovement.Cells.Add(createDividerCell(output_movement_vehicle_od.Queue_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            rowMovement.Cells.Add(createDividerCell(output_movement_vehicle_od.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }
                        else if (output_movement_vehicle_od.IsQueueFromDownstream && output_movement_vehicle_od.QueueConstraintApplied)
                        {
                            rowMovement.Cells.Add(createDividerCellWithSuperScript("-", "N9", TextAlignment.Right, false));
                            rowMovement.Cells.Add(createDividerCellWithSuperScript("-", "N9", TextAlignment.Right, false));
                            addFootnote(footnotes, "N9");
                        }
                        else if (output_movement_vehicle_od.IsQueueFromDownstream)
                        {
                            rowMovement.Cells.Add(createDividerCellWithSuperScript("-", "N7", TextAlignment.Right, false));
                            rowMovement.Cells.Add(createDividerCellWithSuperScript("-", "N7", TextAlignment.Right, false));
                            addFootnote(footnotes, "N7");
                        }
                        else if (output_movement_vehicle_od.QueueConstraintApplied)
                        {
                            rowMovement.Cells.Add(createDividerCellWithSuperScript(output_movement_vehicle_od.Queue_maxback_percentile.ToString("F1"), "N8", TextAlignment.Right, false));
                            rowMovement.Cells.Add(createDividerCellWithSuperScript(output_movement_vehicle_od.Queue_dist_maxback_percentile.ToString("F1"), "N8", TextAlignment.Right, false));
                            addFootnote(footnotes, "N8");
                        }
                        else
                        {
                            rowMovement.Cells.Add(createDividerCell(output_movement_vehicle_od.Queue_maxback_percentile.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            rowMovement.Cells.Add(createDividerCell(output_movement_vehicle_od.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }

                        rowMovement.Cells.Add(createDividerCell(output_movement_vehicle_od.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowMovement.Cells.Add(createDividerSuperScriptCell(""));
                        rowMovement.Cells.Add(createDividerCell(output_movement_vehicle_od.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowMovement.Cells.Add(createDividerCell(output_movement_vehicle_od.Avg_num_of_cycles_to_depart.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowMovement.Cells.Add(createDividerCell(output_movement_vehicle_od.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }

                    // The movement row is added before its class rows, so the classes appear
                    // directly beneath it.
                    tablerowgroupVehicles.Rows.Add(rowMovement);
                    #endregion


                    // Position among the class rows actually emitted for this movement; it is
                    // reset for each movement.
                    int indexOfOutput_movement_vehicle_od_mc = 0;

                    // Takes the first three characters of the version string that produced the
                    // output, or the whole string if it is shorter; Count() on a string counts
                    // characters. Example: a string starting "9.0" yields "9.0".
                    string generatedByVersion = siteOutput.GeneratedByVersion.Count() >= 3 ? siteOutput.GeneratedByVersion.Substring(0, 3) : siteOutput.GeneratedByVersion;

                    // For output whose version prefix is "9.0", class rows are skipped. The
                    // continue moves straight to the next movement, so the movement row is still
                    // shown.
                    if (generatedByVersion == "9.0")
                        continue;


                    #region By MC class
                    // One row per selected class, in the order of siteSelectedMovementClasses;
                    // classes this movement lacks are skipped below.
                    foreach (int mc in siteSelectedMovementClasses)
                    {
                        TableRow rowMovementMC = new TableRow();

                        // The movement's result for this class, or null when the movement has none
                        // for it.
                        Output_movement_vehicle_od_mc oVOMC = output_movement_vehicle_od.ExistingOutputMovVehODMCs.FirstOrDefault(m => m.MovVehODMC.Movement_class.MC_class == mc);

                        // Number of this movement's class results whose class is selected, which
                        // is how many class rows will be emitted. It is compared with the running
                        // index to find the last class row, and recomputing it each iteration
                        // gives the same value.
                        int displayedMCCount = output_movement_vehicle_od.ExistingOutputMovVehODMCs.Count(m => siteSelectedMovementClasses.Contains(m.MovVehODMC.Movement_class.MC_class));

                        // The skip happens before the index increment, so absent classes do not
                        // shift the position used to pick the divider row.
                        if (oVOMC == null)
                            continue;

                        // Volume bin selected for this site in the network's selected scenario.
                        // When it is null, the volume source below may switch to the class's own
                        // volume.
                        SiteVolumeBin selectedVolumeBin = NetworkSite.Network.SelectedNetworkScenario.GetSiteScenarioByNetworkSite(NetworkSite).SelectedVolumeBin;

                        // Operator precedence makes this (minimum demand applied || bin selected)
                        // ? bin volume : class volume. When either condition holds, the volume
                        // comes from the entry retrieved for selectedVolumeBin; otherwise it comes
                        // from the class's own Volume. A zero volume blanks the class's result
                        // cells and suppresses its footnotes.
                        bool hasVolume = AssignScheme.SchemeParameter.IsMinimumSiteMovementDemandApplied || selectedVolumeBin != null
                            ? oVOMC.RetrieveSiteVolumeMovVehODMCFromVolumeBin(selectedVolumeBin).Volume != 0
                            : oVOMC.MovVehODMC.Volume != 0;

                        indexOfOutput_movement_vehicle_od_mc++;

                        // The last class row under a movement uses divider cells, except under the
                        // leg's last movement. Example: two selected classes are both present and
                        // this is movement 1 of 3. The second class row has index 2, equal to
                        // displayedMCCount 2, and the movement index 1 differs from 3, so it is a
                        // divider row. Under movement 3 it is not.
                        bool isDividerMCRow = indexOfOutput_movement_vehicle_od_mc == displayedMCCount && indexOfOutput_movement_vehicle_od != displayedMovCount;

                        bool isX1MC = oVOMC.X1_flag == 1;
                        // Same rule as the movement row, at least 0.1 apart and different when
                        // rounded, applied here to the class flows.
                        bool isFlowDiff = Math.Abs(oVOMC.Flow - oVOMC.Flow_capconstr) >= 0.1 &&
                                          Math.Round(oVOMC.Flow, 0) != Math.Round(oVOMC.Flow_capconstr, 0);

                        bool isMCHighlighted = isX1MC && AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;
                        bool isMCFlowHighlighted = (isX1MC | isFlowDiff) && AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                        string footNoteDisplayID_MC = "";
                        bool isCriticalMC = false;
                        string footNoteCriticalMC = "";

                        if (hasVolume)
                        {
                            // The footnote key comes from the parent movement's X1_flag, not the
                            // class's own flag, so every class row with volume repeats the
                            // movement's "3" or "4" marker.
                            if (output_movement_vehicle_od.X1_flag == 1)
                            {
                                footNoteDisplayID_MC = "3";
                                addFootnote(footnotes, footNoteDisplayID_MC);
                            }
                            else if (output_movement_vehicle_od.X1_flag == 2)
                            {
                                footNoteDisplayID_MC = "4";
                                addFootnote(footnotes, footNoteDisplayID_MC);
                            }

                            // Class criticality is judged from this class's own group entries,
                            // again only at signalised sites, and is checked only when the class
                            // has volume.
                            isCriticalMC = _site.IsSignals && oVOMC.Output_movement_vehicle_od_mc_gps.Any(g => g.Critical_mov);

                            if (isCriticalMC)
                            {
                                footNoteCriticalMC = "＊";
                                addFootnote(footnotes, footNoteCriticalMC);
                            }
                        }

                        // Non-divider rows use value cells; the else branch builds the same cells
                        // with divider helpers.
                        if (!isDividerMCRow)
                        {
                            // Identifier and name cells stay empty on class rows, and the third
                            // cell shows the class display identifier. The heavy-vehicle
                            // percentage cells are also left empty at class level.
                            rowMovementMC.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            rowMovementMC.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            rowMovementMC.Cells.Add(createValueCell(oVOMC.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            rowMovementMC.Cells.Add(createValueCell(oVOMC.Flow.ToString("F0"), TextAlignment.Center, isMCHighlighted));
                            rowMovementMC.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                            rowMovementMC.Cells.Add(createValueCellWithSuperScript(oVOMC.Flow_capconstr.ToString("F0"), "", TextAlignment.Center, isMCFlowHighlighted));
                            rowMovementMC.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                            // A class with volume shows its own degree of saturation, delay, LOS,
                            // queues and travel speed. Proportion queued, stop rate and cycles to
                            // depart show naString instead.
                            if (hasVolume)
                            {
                                if (isCriticalMC)
                                    rowMovementMC.Cells.Add(createValueCellWithFootnote(oVOMC.Deg_satn.ToString("F3"), isMCHighlighted, footNoteCriticalMC));
                                else
                                    rowMovementMC.Cells.Add(createValueCell(oVOMC.Deg_satn.ToString("F3"), isMCHighlighted));

                                rowMovementMC.Cells.Add(createSuperscriptCell(footNoteDisplayID_MC, TextAlignment.Left));
                                rowMovementMC.Cells.Add(createValueCell(oVOMC.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                // Class LOS is never highlighted and has no LOS footnote, unlike
                                // the movement row.
                                rowMovementMC.Cells.Add(createValueCell(LOStoStr_Lane(oVOMC.Level_of_service), enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createSuperscriptCell("", TextAlignment.Left));

                                // Class queue branches differ from the movement row's. A
                                // downstream queue alone prints the percentile values with N7, a
                                // constraint alone prints "-" with N8, and both together print "-"
                                // with N9.
                                if (Network.Percentile_queue_option == 2)
                                {
                                    rowMovementMC.Cells.Add(createValueCell(oVOMC.Queue_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    rowMovementMC.Cells.Add(createValueCell(oVOMC.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                }
                                else if (oVOMC.IsQueueFromDownstream && oVOMC.QueueConstraintApplied)
                                {
                                    rowMovementMC.Cells.Add(createValueCellWithSuperScript("-", "N9", TextAlignment.Right, false));
                                    rowMovementMC.Cells.Add(createValueCellWithSuperScript("-", "N9", TextAlignment.Right, false));
                                    addFootnote(footnotes, "N9");
                                }
                                else if (oVOMC.IsQueueFromDownstream)
                                {
                                    rowMovementMC.Cells.Add(createValueCellWithSuperScript(oVOMC.Queue_maxback_percentile.ToString("F1"), "N7", TextAlignment.Right, false));
                                    rowMovementMC.Cells.Add(createValueCellWithSuperScript(oVOMC.Queue_dist_maxback_percentile.ToString("F1"), "N7", TextAlignment.Right, false));
                                    addFootnote(footnotes, "N7");
                                }
                                else if (oVOMC.QueueConstraintApplied)
                                {
                                    rowMovementMC.Cells.Add(createValueCellWithSuperScript("-", "N8", TextAlignment.Right, false));
                                    rowMovementMC.Cells.Add(createValueCellWithSuperScript("-", "N8", TextAlignment.Right, false));
                                    addFootnote(footnotes, "N8");
                                }
                                else
                                {
                                    rowMovementMC.Cells.Add(createValueCell(oVOMC.Queue_maxback_percentile.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    rowMovementMC.Cells.Add(createValueCell(oVOMC.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                }

                                rowMovementMC.Cells.Add(createValueCell(naString, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                rowMovementMC.Cells.Add(createValueCell(naString, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createValueCell(naString, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createValueCell(oVOMC.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                // Without volume, every result cell holds "-" except proportion
                                // queued, stop rate and cycles to depart, which hold naString.
                                // Cell count and order match the branch with volume.
                                rowMovementMC.Cells.Add(createValueCell(unitCapacity, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                rowMovementMC.Cells.Add(createValueCell(unitCapacity, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createValueCell(unitCapacity, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                rowMovementMC.Cells.Add(createValueCell(unitCapacity, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createValueCell(unitCapacity, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createValueCell(naString, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                rowMovementMC.Cells.Add(createValueCell(naString, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createValueCell(naString, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createValueCell(unitCapacity, enumSITableCellSuperscript.Superscript));
                            }
                        }
                        else
                        {
                            // Divider version of the class row; its content and footnote logic
                            // match the value branch above.
                            rowMovementMC.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                            rowMovementMC.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                            rowMovementMC.Cells.Add(createDividerCell(oVOMC.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            rowMovementMC.Cells.Add(createDividerCell(oVOMC.Flow.ToString("F0"), TextAlignment.Center, isMCHighlighted));
                            rowMovementMC.Cells.Add(createDividerCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                            rowMovementMC.Cells.Add(createDividerCellWithSuperScript(oVOMC.Flow_capconstr.ToString("F0"), "", TextAlignment.Center, isMCFlowHighlighted));
                            rowMovementMC.Cells.Add(createDividerCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                            if (hasVolume)
                            {
                                if (isCriticalMC)
                                    rowMovementMC.Cells.Add(createDividerCellWithFootnote(oVOMC.Deg_satn.ToString("F3"), isMCHighlighted, footNoteCriticalMC));
                                else
                                    rowMovementMC.Cells.Add(createDividerCell(oVOMC.Deg_satn.ToString("F3"), isMCHighlighted));

                                rowMovementMC.Cells.Add(createDividerSuperScriptCell(footNoteDisplayID_MC));
                                rowMovementMC.Cells.Add(createDividerCell(oVOMC.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createDividerCell(LOStoStr_Lane(oVOMC.Level_of_service), enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createDividerSuperScriptCell(""));

                                if (Network.Percentile_queue_option == 2)
                                {
                                    rowMovementMC.Cells.Add(createDividerCell(oVOMC.Queue_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    rowMovementMC.Cells.Add(createDividerCell(oVOMC.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                }
                                else if (oVOMC.IsQueueFromDownstream && oVOMC.QueueConstraintApplied)
                                {
                                    rowMovementMC.Cells.Add(createDividerCellWithSuperScript("-", "N9", TextAlignment.Right, false));
                                    rowMovementMC.Cells.Add(createDividerCellWithSuperScript("-", "N9", TextAlignment.Right, false));
                                    addFootnote(footnotes, "N9");
                                }
                                else if (oVOMC.IsQueueFromDownstream)
                                {
                                    rowMovementMC.Cells.Add(createDividerCellWithSuperScript(oVOMC.Queue_maxback_percentile.ToString("F1"), "N7", TextAlignment.Right, false));
                                    rowMovementMC.Cells.Add(createDividerCellWithSuperScript(oVOMC.Queue_dist_maxback_percentile.ToString("F1"), "N7", TextAlignment.Right, false));
                                    addFootnote(footnotes, "N7");
                                }
                                else if (oVOMC.QueueConstraintApplied)
                                {
                                    rowMovementMC.Cells.Add(createDividerCellWithSuperScript("-", "N8", TextAlignment.Right, false));
                                    rowMovementMC.Cells.Add(createDividerCellWithSuperScript("-", "N8", TextAlignment.Right, false));
                                    addFootnote(footnotes, "N8");
                                }
                                else
                                {
                                    rowMovementMC.Cells.Add(createDividerCell(oVOMC.Queue_maxback_percentile.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    rowMovementMC.Cells.Add(createDividerCell(oVOMC.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                }

                                rowMovementMC.Cells.Add(createDividerCell(naString, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createDividerSuperScriptCell(""));
                                rowMovementMC.Cells.Add(createDividerCell(naString, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createDividerCell(naString, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createDividerCell(oVOMC.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                rowMovementMC.Cells.Add(createDividerCell(unitCapacity, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createDividerSuperScriptCell(""));
                                rowMovementMC.Cells.Add(createDividerCell(unitCapacity, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createDividerCell(unitCapacity, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createDividerSuperScriptCell(""));
                                rowMovementMC.Cells.Add(createDividerCell(unitCapacity, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createDividerCell(unitCapacity, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createDividerCell(naString, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createDividerSuperScriptCell(""));
                                rowMovementMC.Cells.Add(createDividerCell(naString, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createDividerCell(naString, enumSITableCellSuperscript.Superscript));
                                rowMovementMC.Cells.Add(createDividerCell(unitCapacity, enumSITableCellSuperscript.Superscript));
                            }
                        }

                        // The class row follows its movement row and any earlier class rows of the
                        // same movement.
                        tablerowgroupVehicles.Rows.Add(rowMovementMC);
                    }
                    #endregion
                }


                #region Show Leg Data Row
                // Approach totals for the leg, added after all of its movement and class rows.
                TableRow rowLegSummary = new TableRow();

                // The label cell spans three columns, taking the place of the identifier, name and
                // class cells.
                TableCell cellApproach = createApproachCell(TryFindResource("reportMovementSummaryApproach") as string, TextAlignment.Left);
                cellApproach.ColumnSpan = 3;
                rowLegSummary.Cells.Add(cellApproach);

                // Same flow-difference rule as the movement rows, applied to the leg totals;
                // highlighting also needs the interface option.
                bool isHighlightFlowDiff = Math.Abs(_legOutput.Flow_total - _legOutput.Flow_total_capconstr) >= 0.1 &&
                                           Math.Round(_legOutput.Flow_total, 0) != Math.Round(_legOutput.Flow_total_capconstr, 0);

                rowLegSummary.Cells.Add(createApproachCell(_legOutput.Flow_total.ToString("F0"), TextAlignment.Center));
                rowLegSummary.Cells.Add(createApproachCell(_legOutput.Flow_HV_pct.ToString("F1"), TextAlignment.Center));

                string _lineLegPCUCapacityFootNote = "";

                rowLegSummary.Cells.Add(createApproachValueSuperscriptCell(_legOutput.Flow_total_capconstr.ToString("F0"), _lineLegPCUCapacityFootNote, TextAlignment.Center, isHighlightFlowDiff && AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                rowLegSummary.Cells.Add(createApproachCell(_legOutput.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Center));
                // Leg degree of saturation carries no critical marker and no X1 footnote, and the
                // superscript slot after it is empty.
                rowLegSummary.Cells.Add(createApproachCell(_legOutput.Deg_satn.ToString("F3")));

                rowLegSummary.Cells.Add(createApproachSuperscriptCell(""));
                rowLegSummary.Cells.Add(createApproachCell(_legOutput.Delay_control_average.ToString("F1")));

                string footNoteLegLOS = "";

                // The leg LOS footnote "11" and its highlighting follow the same rule as
                // movements, but the text comes from LOStoStr_Site.
                if (_legOutput.Is_LOS_highlighted)
                {
                    footNoteLegLOS = "11";
                    addFootnote(footnotes, footNoteLegLOS);
                }

                bool isLOSHighlighted = _legOutput.Is_LOS_highlighted && AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                rowLegSummary.Cells.Add(createApproachCell(LOStoStr_Site(_legOutput.Level_of_service), isLOSHighlighted));
                rowLegSummary.Cells.Add(createApproachSuperscriptCell(footNoteLegLOS));

                // Leg queue columns check the mean option first. Otherwise they print "-" with N9,
                // percentile values with N7, "-" with N8, or plain percentile values, the same
                // choices as the class rows.
                if (Network.Percentile_queue_option == 2)
                {
                    rowLegSummary.Cells.Add(createApproachCell(_legOutput.Queue_maxback_mean.ToString("F1"), TextAlignment.Right));
                    rowLegSummary.Cells.Add(createApproachCell(_legOutput.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right));
                }
                else if (_legOutput.IsQueueFromDownstream && _legOutput.QueueConstraintApplied)
                {
                    rowLegSummary.Cells.Add(createApproachValueSuperscriptCell("-", "N9", TextAlignment.Right, false));
                    rowLegSummary.Cells.Add(createApproachValueSuperscriptCell("-", "N9", TextAlignment.Right, false));
                    addFootnote(footnotes, "N9");
                }
                else if (_legOutput.IsQueueFromDownstream)
                {
                    rowLegSummary.Cells.Add(createApproachValueSuperscriptCell(_legOutput.Queue_maxback_percentile.ToString("F1"), "N7", TextAlignment.Right, false));
                    rowLegSummary.Cells.Add(createApproachValueSuperscriptCell(_legOutput.Queue_dist_maxback_percentile.ToString("F1"), "N7", TextAlignment.Right, false));
                    addFootnote(footnotes, "N7");
                }
                else if (_legOutput.QueueConstraintApplied)
                {
                    rowLegSummary.Cells.Add(createApproachValueSuperscriptCell("-", "N8", TextAlignment.Right, false));
                    rowLegSummary.Cells.Add(createApproachValueSuperscriptCell("-", "N8", TextAlignment.Right, false));
                    addFootnote(footnotes, "N8");
                }
                else
                {
                    rowLegSummary.Cells.Add(createApproachCell(_legOutput.Queue_maxback_percentile.ToString("F1"), TextAlignment.Right));
                    rowLegSummary.Cells.Add(createApproachCell(_legOutput.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Right));
                }

                rowLegSummary.Cells.Add(createApproachCell(_legOutput.Proportion_queued.ToString("F2")));
                rowLegSummary.Cells.Add(createApproachSuperscriptCell(""));
                rowLegSummary.Cells.Add(createApproachCell(_legOutput.Stop_rate.ToString("F2")));
                rowLegSummary.Cells.Add(createApproachCell(_legOutput.Avg_num_of_cycles_to_depart.ToString("F2")));
                rowLegSummary.Cells.Add(createApproachCell(_legOutput.Travel_speed.ToString("F1")));

                // The leg totals row closes this leg's block before the next leg's heading row.
                tablerowgroupVehicles.Rows.Add(rowLegSummary);
                #endregion
            }


            #region Show Site Data Row
            // Site totals row after all legs, with the alternate background like the leg heading
            // rows.
            TableRow rowSum = new TableRow();
            rowSum.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

            // The first site vehicle output supplies every site total below.
            Output_site_vehicle oOSV = siteOutput.Output_site_vehicles.FirstOrDefault();

            // Same flow-difference rule, applied to the site totals.
            bool isSiteFlowDiff = Math.Abs(oOSV.Flow_total - oOSV.Flow_total_capconstr) >= 0.1 &&
                                  Math.Round(oOSV.Flow_total, 0) != Math.Round(oOSV.Flow_total_capconstr, 0);

            // The label cell spans three columns, like the leg totals label.
            var tabCell = createSumValueCell(TryFindResource("reportMovementSummaryAllVehicles") as string, TextAlignment.Left);
            tabCell.ColumnSpan = 3;
            rowSum.Cells.Add(tabCell);

            rowSum.Cells.Add(createSumValueCell(oOSV.Flow_total.ToString("F0"), TextAlignment.Center));
            rowSum.Cells.Add(createSumValueCell(oOSV.Flow_HV_pct.ToString("F1"), TextAlignment.Center));

            string lineSitePCUCapacityFootNote = "";

            rowSum.Cells.Add(createSumValueSuperscriptCell(oOSV.Flow_total_capconstr.ToString("F0"), lineSitePCUCapacityFootNote, TextAlignment.Center, isSiteFlowDiff && AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
            rowSum.Cells.Add(createSumValueCell(oOSV.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Center));
            rowSum.Cells.Add(createSumValueCell(oOSV.Deg_satn.ToString("F3")));

            rowSum.Cells.Add(createSumSuperscriptCell(""));
            rowSum.Cells.Add(createSumValueCell(oOSV.Delay_control_average.ToString("F1")));

            string footNoteSiteLOS = "";

            if (oOSV.Is_LOS_highlighted)
            {
                footNoteSiteLOS = "11";
                addFootnote(footnotes, footNoteSiteLOS);
            }

            bool isSiteLOSHighlighted = oOSV.Is_LOS_highlighted && AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

            rowSum.Cells.Add(createSumValueCell(LOStoStr_Site(oOSV.Level_of_service), isSiteLOSHighlighted));
            rowSum.Cells.Add(createSumSuperscriptCell(footNoteSiteLOS));

            // Site queue columns follow the same precedence and footnote choices as the leg
            // totals.
            if (Network.Percentile_queue_option == 2)
            {
                rowSum.Cells.Add(createSumValueCell(oOSV.Queue_maxback_mean.ToString("F1"), TextAlignment.Right));
                rowSum.Cells.Add(createSumValueCell(oOSV.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right));
            }
            else if (oOSV.IsQueueFromDownstream && oOSV.QueueConstraintApplied)
            {
                rowSum.Cells.Add(createSumValueSuperscriptCell("-", "N9", TextAlignment.Right, false));
                rowSum.Cells.Add(createSumValueSuperscriptCell("-", "N9", TextAlignment.Right, false));
                addFootnote(footnotes, "N9");
            }
            else if (oOSV.IsQueueFromDownstream)
            {
                rowSum.Cells.Add(createSumValueSuperscriptCell(oOSV.Queue_maxback_percentile.ToString("F1"), "N7", TextAlignment.Right, false));
                rowSum.Cells.Add(createSumValueSuperscriptCell(oOSV.Queue_dist_maxback_percentile.ToString("F1"), "N7", TextAlignment.Right, false));
                addFootnote(footnotes, "N7");
            }
            else if (oOSV.QueueConstraintApplied)
            {
                rowSum.Cells.Add(createSumValueSuperscriptCell("-", "N8", TextAlignment.Right, false));
                rowSum.Cells.Add(createSumValueSuperscriptCell("-", "N8", TextAlignment.Right, false));
                addFootnote(footnotes, "N8");
            }
            else
            {
                rowSum.Cells.Add(createSumValueCell(oOSV.Queue_maxback_percentile.ToString("F1"), TextAlignment.Right));
                rowSum.Cells.Add(createSumValueCell(oOSV.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Right));
            }

            rowSum.Cells.Add(createSumValueCell(oOSV.Proportion_queued.ToString("F2")));

            rowSum.Cells.Add(createSumSuperscriptCell(""));
            rowSum.Cells.Add(createSumValueCell(oOSV.Stop_rate.ToString("F2")));
            rowSum.Cells.Add(createSumValueCell(oOSV.Avg_num_of_cycles_to_depart.ToString("F2")));
            rowSum.Cells.Add(createSumValueCell(oOSV.Travel_speed.ToString("F1")));
            tablerowgroupVehicles.Rows.Add(rowSum);

            // Padding is applied once all rows exist, so it reaches every row, including the
            // totals.
            applyRowLeftRightPadding(tablerowgroupVehicles);
            #endregion

            // sectionSpecialFootnote is removed from the document's blocks on every run that
            // reaches this point, before footnote visibility is decided.
            Blocks.Remove(sectionSpecialFootnote);


            #region Footnote
            // A user report template fragment, when present, decides footnote visibility.
            // Otherwise the standard report settings with ReportID 103 and fragment ID 10301
            // decide.
            if (UserRepTemplateReportFragment != null)
            {
                // With footnotes hidden, both the LOS method description rows and the footnote
                // rows are cleared and the method returns. generateReportDescription then does not
                // run, and the collected keys are discarded.
                if (!UserRepTemplateReportFragment.FootnotesVisible.Value)
                {
                    rowgroupLOSMethodDescrip.Rows.Clear();
                    tablerowgroupFootNote.Rows.Clear();
                    return;
                }
            }
            else if (!AlroVex.SI.UI.Classes.UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 103)
                         .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10301).FootnotesVisible)
            {
                rowgroupLOSMethodDescrip.Rows.Clear();
                tablerowgroupFootNote.Rows.Clear();
                return;
            }

            // With footnotes visible, the report description is generated, old footnote rows are
            // cleared, and the keys gathered while building the table are rendered in their sorted
            // order.
            generateReportDescription();
            tablerowgroupFootNote.Rows.Clear();
            PopulateFootnotes(tablerowgroupFootNote, footnotes);
            #endregion
        }

    }
}
