/*
 * Builds a flow-document table that lists, leg by leg, each vehicle movement class green period
 * whose arrival probability flag is neither 0 nor 3, showing its start and end phases, timing
 * values and arrival probability, with footnotes for the flags used. Each rebuild goes through
 * CreateDocumentContent, which clears and refills the table's row group. Rebuilds are triggered
 * when the user report template fragment changes and, while a scheme is assigned, when the signal
 * timing output or leg order settings change. The number format for most timing columns is held in
 * a field that is read at construction and read again by the settings handler before each rebuild
 * it starts. Footnote keys are collected in a sorted dictionary while rows are created, and they
 * are written afterwards only if the applicable settings make footnotes visible.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSitePhaseActuationAnalysisFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSitePhaseActuationAnalysisFlowDoc
    {
        /// <summary>
        /// Format string passed to ToString for the intergreen, start loss, end gain, adjusted lost
        /// time and minimum green values. It is refreshed only in the constructor and in the timing
        /// output settings handler, so a rebuild from any other trigger uses the value read last.
        /// </summary>
        private string _formatTimingResults;

        public AssignNetworkSitePhaseActuationAnalysisFlowDoc()
        {
            // The number format is read here and used for the intergreen, loss, gain, lost
            // time and minimum green columns. Required time and arrival probability always use one
            // decimal place instead.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            InitializeComponent();
        }

        #region Subscriptions 
        
        /// <summary> Carry out actions when a property in the AssignNetworkSitePhaseActuationAnalysisFlowDoc has changed </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The phase actuation report has just stopped being visible
            if (args.OldValue != null)
            {
                // Some of the text in this report will not change in response to changes to site and scheme user settings
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
                // Detaching before the base call and attaching after it keeps exactly one
                // subscription when one scheme replaces another, because then both the old and new
                // values are non-null and both blocks run.
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            base.AssignSchemePropertyChanged(args);

            // The phase actuation report has just become visible
            if (args.NewValue != null)
            {
                // Some of the text in this report will change in response to changes to site and scheme user settings
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
                // The leg order event shares the timing output handler, so a leg order change also
                // reads the number format again and rebuilds the whole table in the new leg order.
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }
        
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            // The format is read again before the rebuild because populatePhaseActuationTable
            // reads this field while it creates each timing cell.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Rebuilds without reading the number format again, so timing columns keep the format
            // already held in the field.
            CreateDocumentContent();
        }

        /// <summary> Carry out actions when a property in the AssignNetworkSiteOutputFlowDocument has changed </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Unlike the other handlers, this one only restyles the phase heading row and its
            // paragraph and does not call CreateDocumentContent, so the table rows stay as they
            // are.
            base.SiteOutputOptionPropertyChanged(args);

            // Address the possibility that site output options have changed
            // This changes document elements if sitewide reporting changes occur and this report fragment object is being recycled (created once for viewing lots of schemes)
            trPhase.Background = GetSiteOutputOptionBrush();
            paraPhase.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary> Carry out actions when a property in the AssignNetworkSiteOutputFlowDocument has changed </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Rebuilds after the base call, because the template fragment decides at the end of
            // the build whether footnotes are shown.
            CreateDocumentContent();
        }

        #endregion

        #region Report generation

        /// <summary> Create the phase actuation rows for each leg of the site. </summary>
        private void populatePhaseActuationTable()
        {
            // With no site output or no assigned scheme, the method returns before clearing
            // anything, so the row group and footnotes keep the rows from the previous build.
            if (SiteOutput is null)
            {
                return;
            }

            if (AssignScheme is null)
            {
                return;
            }

            //Create footnotes
            var fnDict = new SortedDictionary<string, string>();

            const string ignore = "-";
            // Shared across all legs. If it is still false after the last leg, a single message
            // row is written in place of any leg rows.
            bool foundSignalised = false;

            // Clearing here makes each call a full rebuild, so repeated triggers do not append
            // duplicate rows.
            tablerowgroupPhaseActuationAnalysisOutput.Rows.Clear();

            // Each leg
            foreach (var outputLeg in SiteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, 
                         UserSettingsManager.Options_Interface.StartingLegInReports, 
                         UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // Legs whose existing movements are all pedestrian movements are skipped
                bool onlyPedestrianMovements = SiteOutput.Output_movement_vehicle_ods
                                                         .Where(o => o.Origin == outputLeg.Orientation && o.MovVehOD.IsPossibleAndExisting)
                                                         .SelectMany(o => o.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists))
                                                         .All(m => m.Effective_control == 4);

                // All returns true on an empty sequence. A leg is therefore skipped both when
                // every existing class has an effective control of 4 and when it has no existing
                // classes at all.
                if (onlyPedestrianMovements)
                {
                    continue;
                }

                // ... all possible and existing movements
                var orderedOutputMovVehODs = SiteOutput.Output_movement_vehicle_ods
                                                       .Where(o => o.Origin == outputLeg.Orientation && o.MovVehOD.IsPossibleAndExisting)
                                                       .OrderBy(o => o.LocalDestinationForSorting);

                // Find out whether any green period of this leg has an actuation to report
                bool hasActuatedMovement = false;

                // The first pass only decides whether the leg has any green period to show, so no
                // heading row is written for a leg whose rows would all be skipped. The ordered
                // query is deferred and is evaluated again, in the same order, by the second pass.
                foreach (var outputMovVehOD in orderedOutputMovVehODs)
                {
                    var outputMovVehODMCs = outputMovVehOD.SortedExistingOutputMovVehODMCs
                                                            .Where(m => m.Calc_exists &&
                                                                m.Effective_control != 4);

                    foreach (var outputMovMC in outputMovVehODMCs)
                    {
                        // Green periods are numbered from 1 to Green_periods, and each number is
                        // expected to have a matching record in Output_movement_vehicle_od_mc_gps,
                        // because the flag is read straight from the lookup result.
                        int gn = outputMovMC.Green_periods;
                        // Processing each GreenPeriod
                        for (int greenPeriod = 1; greenPeriod <= gn; greenPeriod++)
                        {
                            var mov_gp = outputMovMC
                                        .Output_movement_vehicle_od_mc_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod);

                            // Periods with flag 0 or 3 are left out of the report, and any other
                            // flag value counts as reportable. The loop keeps going after a match,
                            // but the outcome is the same.
                            if (mov_gp.Prob_veh_arrival_flag == 0 || mov_gp.Prob_veh_arrival_flag == 3)
                            {
                                continue;
                            }

                            hasActuatedMovement = true;
                            // This is not reset between legs, so one reportable green period on
                            // any leg is enough to suppress the no-movements message.
                            foundSignalised = true;
                        }
                    }
                }

                if (!hasActuatedMovement)
                {
                    continue;
                }

                // Leg heading row
                var legRow = new TableRow();
                // The heading background and orientation text are looked up by resource key. If
                // the brush is not found, TryFindResource gives null and the row has no
                // background.
                legRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                var legCell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}",
                                                                                TryFindResource("enumLegOrientation_" + outputLeg.Orientation.ToString()),
                                                                                outputLeg.Leg.Name))))
                {
                    // Spanning all columns keeps the heading a single full-width row, whatever
                    // number of columns the table defines.
                    Padding = new Thickness(0, 3, 0, 3),
                    ColumnSpan = tablePhaseActuationAnalysis.Columns.Count
                };

                legRow.Cells.Add(legCell);
                tablerowgroupPhaseActuationAnalysisOutput.Rows.Add(legRow);

                // The second pass writes rows using the same filters as the first, so it only runs
                // for legs already known to have a reportable period.
                foreach (var outputMovVehOD in orderedOutputMovVehODs)
                {
                    // A movement with no existing classes, or with all of them at effective
                    // control 4, is skipped. The class filter below would give an empty set for it
                    // anyway.
                    bool onlyPedestrianClasses = outputMovVehOD.SortedExistingOutputMovVehODMCs
                                                               .Where(m => m.Calc_exists)
                                                               .All(mov => mov.Effective_control == 4);

                    if (onlyPedestrianClasses)
                    {
                        continue;
                    }

                    var outputMovVehODMCs = outputMovVehOD.SortedExistingOutputMovVehODMCs
                                                            .Where(m => m.Calc_exists &&
                                                                m.Effective_control != 4);

                    foreach (var outputMovMC in outputMovVehODMCs)
                    {
                        // Counts the rows actually written for this class, starting at 1. It
                        // advances only after a row is added, so skipped green periods do not use
                        // up a number.
                        int rowNumber = 1;
                        // The number of green period records, compared with rowNumber to find the
                        // final row of the class.
                        int greenPeriodCount = outputMovMC.Output_movement_vehicle_od_mc_gps.Count();

                        // Processing each GreenPeriod
                        for (int greenPeriod = 1; greenPeriod <= outputMovMC.Green_periods; greenPeriod++)
                        {
                            string footnoteKey = "";

                            var mov_gp = outputMovMC
                                        .Output_movement_vehicle_od_mc_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod);

                            if (mov_gp.Prob_veh_arrival_flag == 0 || mov_gp.Prob_veh_arrival_flag == 3)
                            {
                                continue;
                            }

                            TableRow row = new TableRow();

                            // Phases are matched by Position against the green period's start and
                            // end phase numbers in the current output sequence. A name is read
                            // from each match, so both positions are expected to exist.
                            var startPhase = SiteOutput.CurrentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == mov_gp.Start_phase);
                            var endPhase = SiteOutput.CurrentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == mov_gp.End_phase);

                            // The last row of a movement class is drawn with a divider
                            bool isLastRow = greenPeriod == outputMovMC.Green_periods && rowNumber == greenPeriodCount;

                            // The footnote key is the flag value as text. For example, flag 1
                            // gives the superscript "1" and the resource
                            // reportTimingAnalysisPhaseActuationFootnote_1.
                            if (mov_gp.Prob_veh_arrival_flag == 1)
                            {
                                footnoteKey = "1";
                            }
                            else if (mov_gp.Prob_veh_arrival_flag == 2)
                            {
                                footnoteKey = "2";
                            }
                            else if (mov_gp.Prob_veh_arrival_flag == 3)
                            {
                                footnoteKey = "3";
                            }

                            // For example, a class with Green_periods 2 and two records, both
                            // flagged 1, writes period 1 as rowNumber 1 with value cells and
                            // period 2 as rowNumber 2. That equals the count of 2, so period 2
                            // gets divider cells. If period 1 had flag 0, period 2 would be
                            // rowNumber 1, and that class would get no divider.
                            if (isLastRow)
                            {
                                //Row header has to be added for the first row written only
                                if (rowNumber == 1)
                                {
                                    // The first written row of a class carries the movement id,
                                    // movement name, class id and flow with no decimal places.
                                    // Later rows of the same class leave these four cells blank,
                                    // so the class reads as one block.
                                    row.Cells.Add(createDividerCell(outputMovVehOD.MovVehOD.Display_od_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createDividerCell(outputMovVehOD.MovVehOD.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createDividerCell(outputMovMC.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createDividerCell(outputMovMC.Flow.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    row.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                }

                                // From here the cells are green period, start phase, end phase, a
                                // blank, five timing values in the user format, the minimum time
                                // to one decimal place, another blank and the arrival probability.
                                // This order must stay in step with the table's columns.
                                row.Cells.Add(createDividerCell(greenPeriod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                                row.Cells.Add(createDividerCell(startPhase.Name, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell(endPhase.Name, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell(mov_gp.Start_intergrn_noact.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell(mov_gp.Start_loss.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell(mov_gp.End_gain.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell(mov_gp.Adjusted_lost_time_noact.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell(mov_gp.Min_green_noact.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell(mov_gp.Tmin_noact.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                                if (mov_gp.Prob_veh_arrival_flag == 0)
                                {
                                    row.Cells.Add(createDividerCell(ignore, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                }
                                else if (footnoteKey != "")
                                {
                                    // Each footnote text is recorded once per key, and the cell
                                    // shows the probability to one decimal place with the key as a
                                    // superscript.
                                    addFootnote(fnDict, footnoteKey);
                                    row.Cells.Add(createDividerRightSuperscriptCell(footnoteKey, mov_gp.Prob_veh_arrival.ToString("F1"), TextAlignment.Center));
                                }
                            }
                            else
                            {
                                //Row header has to be added for the first row written only
                                if (rowNumber == 1)
                                {
                                    // This branch mirrors the divider branch cell for cell but
                                    // uses value cells, so any column change has to be made in
                                    // both branches.
                                    row.Cells.Add(createValueCell(outputMovVehOD.MovVehOD.Display_od_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createValueCell(outputMovVehOD.MovVehOD.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createValueCell(outputMovMC.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createValueCell(outputMovMC.Flow.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    row.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                }

                                row.Cells.Add(createValueCell(greenPeriod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                                row.Cells.Add(createValueCell(startPhase.Name, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(endPhase.Name, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(mov_gp.Start_intergrn_noact.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(mov_gp.Start_loss.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(mov_gp.End_gain.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(mov_gp.Adjusted_lost_time_noact.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(mov_gp.Min_green_noact.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(mov_gp.Tmin_noact.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                                if (mov_gp.Prob_veh_arrival_flag == 0)
                                {
                                    row.Cells.Add(createValueCell(ignore, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                }
                                else if (footnoteKey != "")
                                {
                                    addFootnote(fnDict, footnoteKey);
                                    row.Cells.Add(createRightSuperscriptCell(footnoteKey, mov_gp.Prob_veh_arrival.ToString("F1"), TextAlignment.Center));
                                }
                            }

                            // rowNumber advances only here, after a row has been built, and the
                            // isLastRow test depends on that.
                            rowNumber++;
                            tablerowgroupPhaseActuationAnalysisOutput.Rows.Add(row);
                        }
                    }
                }
            }

            // If no leg has a reportable green period, the table shows one dark blue message row
            // across all columns.
            if (!foundSignalised)
            {
                var tr = new TableRow();

                var td = new TableCell(new Paragraph(new Run("There are no movements with Minor Phase Actuation at this Site.")))
                {
                    Padding = new Thickness(0, 3, 0, 3),
                    ColumnSpan = tablePhaseActuationAnalysis.Columns.Count
                };

                // Create text to tell the user that there are no actuated movements at this site
                tr.Foreground = System.Windows.Media.Brushes.DarkBlue;
                tr.Cells.Add(td);
                tablerowgroupPhaseActuationAnalysisOutput.Rows.Add(tr);
            }

            // Padding is applied to the whole row group once all rows have been added, including
            // the message row.
            applyRowLeftRightPadding(tablerowgroupPhaseActuationAnalysisOutput);

            // A user report template fragment, when present, decides whether footnotes are
            // visible. Otherwise the standard report settings are searched by report ID 111 and
            // fragment ID 11102. Either way the footnote rows are cleared, and they are refilled
            // from fnDict only when footnotes are visible.
            if (UserRepTemplateReportFragment != null)
            {
                if (!UserRepTemplateReportFragment.FootnotesVisible.Value)
                {
                    tablerowgroupFootnote.Rows.Clear();
                    return;
                }

                tablerowgroupFootnote.Rows.Clear();
                // fnDict is a SortedDictionary, so footnotes are listed in key order, "1" before
                // "2", whatever order the rows used them in.
                PopulateFootnotes(tablerowgroupFootnote, fnDict);
                return;
            }

            // Both FirstOrDefault lookups are expected to find an entry, because their results are
            // dereferenced directly.
            if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 111)
                                                   .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11102).FootnotesVisible == false)
            {
                tablerowgroupFootnote.Rows.Clear();
                return;
            }

            tablerowgroupFootnote.Rows.Clear();
            PopulateFootnotes(tablerowgroupFootnote, fnDict);

        }
        #endregion

        /// <summary> Create the report for the phase actuation analysis element </summary>
        protected override void CreateDocumentContent()
        {
            // Creating the content consists only of rebuilding the table and its footnotes.
            populatePhaseActuationTable();
        }

        #region Process Footnotes
        /// <summary> Add a footnote to the footnote dictionary </summary>
        /// <param name="fnDict"> The reference to the footnotes dictionary</param>
        /// <param name="key"> The key to add to the dictionary </param>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // A key that is already present is skipped, so each footnote text is looked up and
            // listed once, however many rows use it.
            if (fnDict.ContainsKey(key)) return;
            // The text comes from the resource whose key ends with the footnote key. If that
            // resource is not found or is not a string, the stored text is null.
            fnDict.Add(key, TryFindResource($"reportTimingAnalysisPhaseActuationFootnote_{key}") as string);

        }
        #endregion
    }
}
