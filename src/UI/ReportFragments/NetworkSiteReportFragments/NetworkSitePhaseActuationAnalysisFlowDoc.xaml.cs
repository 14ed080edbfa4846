/*
 * Builds a WPF flow-document table that lists, leg by leg, the movement class green periods
 * flagged for minor phase actuation, with their phase range, timing values and arrival
 * probability, plus footnotes. CreateDocumentContent delegates to populatePhaseActuationTable,
 * which clears and rebuilds the rows from NetworkSite.SiteOutputset. The table is rebuilt when the
 * network is replaced, when the signal-timing output or leg-order settings change, or when the
 * report template fragment changes. The timing number format is cached in a field and re-read from
 * user settings by the settings handler before it rebuilds.
 */
using System.Collections.Generic;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Linq;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{

    public partial class NetworkSitePhaseActuationAnalysisFlowDoc : BaseNetworkSiteOutputFlowDocument
    {

        /// <summary>
        /// Format string applied to most timing columns; set in the constructor and refreshed
        /// whenever the signal-timing output or leg-order setting raises its event.
        /// </summary>
        private string _formatTimingResults;

        public NetworkSitePhaseActuationAnalysisFlowDoc()
        {
            // Read before InitializeComponent so the first build already uses the user's current
            // format.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            // No Distance Format Options for this ReportFragment

            InitializeComponent();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // A cleared network returns early, before the base call and before any subscription is
            // added.
            if (args.NewValue == null)
                return;

            if (args.OldValue != null)
            {
                // Detaching from the static settings events before reattaching keeps a replaced
                // network from leaving this handler subscribed twice.
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
                // The leg-order event shares the timing handler because a rebuild re-sorts the
                // legs with the current leg-order settings.
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            // Base handling runs between the unsubscribe and the new subscriptions.
            base.NetworkPropertyChanged(args);

            // Add subscriptions to new network properties here
            UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
        }

        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, System.EventArgs e)
        {
            // Refresh the cached format before rebuilding, so the new rows use the changed
            // setting.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            // Restyles the header row and its paragraph to match the selected site output option.
            trPhase.Background = GetSiteOutputOptionBrush();
            paraPhase.Style = GetSiteOutputOptionParaStyle();
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // The rebuild reads NetworkSite output, so nothing is built until a network is set.
            if (Network == null)
                return;
            CreateDocumentContent();
        }

        private void populatePhaseActuationTable()
        {
            // Rows are grouped by leg, then by destination, then by movement class, and one row is
            // written per flagged green period.
            var oSets = NetworkSite.SiteOutputset;
            // Sorted by key so the footnotes list in the order "1", "2" however they were first
            // met.
            var fnDict = new SortedDictionary<string, string>();

            // Set when any leg has a flagged green period; when it stays false, a single message
            // row takes the place of the data.
            var phaseActuationIsApplicableToSite = false;

            // The method runs on every rebuild, so the old rows are cleared first.
            tablerowgroupPhaseActuationAnalysisOutput.Rows.Clear();

            // Cycle thru legs <tr>
            foreach (var outputleg in oSets.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                                                      UserSettingsManager.Options_Interface.StartingLegInReports,
                                                      UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // A lazy query, enumerated again by the checks and the loops below; it keeps
                // possible, existing movements that start from this leg.
                var legOutputMovements = oSets.Output_movement_vehicle_ods.Where(i => i.Origin == outputleg.Orientation && i.MovVehOD.IsPossibleAndExisting);

                // Skips a leg when all its calculated classes have effective control 4; All also
                // returns true when there are no calculated classes, so such legs are skipped too.
                if (legOutputMovements.SelectMany(od => od.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists)).All(m => m.Effective_control == 4))
                    continue;

                // This first pass only decides whether the leg has any flagged green period, so a
                // leg header is never written without rows under it.
                var legPhaseActuationExists = false;

                foreach (var outputMovementOD in legOutputMovements.OrderBy(i => i.LocalDestinationForSorting))
                {
                    foreach (var outputmovmc in outputMovementOD.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists && m.Effective_control != 4))
                    {
                        int greenPeriods = outputmovmc.Green_periods;
                        int greenPeriodIndex = 1;

                        // Green periods are numbered 1 to Green_periods and each is matched by its
                        // Greenperiod number.
                        while (greenPeriodIndex <= greenPeriods)
                        {
                            var outputMovementPhaseActuationGP = outputmovmc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(o1 => o1.Greenperiod == greenPeriodIndex);

                            // Flags 0 and 3 mean the green period is not shown; any other value
                            // counts as phase actuation.
                            if (outputMovementPhaseActuationGP.Prob_veh_arrival_flag != 0 && outputMovementPhaseActuationGP.Prob_veh_arrival_flag != 3)
                            {
                                legPhaseActuationExists = true;
                                phaseActuationIsApplicableToSite = true;
                            }

                            greenPeriodIndex = greenPeriodIndex + 1;
                        }
                    }
                }

                if (!legPhaseActuationExists)
                    continue;

                /*
                 * 
                 * table row - Leg x
                 * 
                 */
                var tr = new TableRow();
                // The leg header row uses the alternate row background from resources.
                tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                string formatLeg = "{0}: {1}";

                // For example, a leg's orientation resource text and the leg name make
                // "orientation text: leg name" in one cell spanning all columns.
                var tc = new TableCell(new Paragraph(new Run(string.Format(formatLeg, TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()), outputleg.Leg.Name))))
                {
                    Padding = new Thickness(0, 3, 0, 3),
                    ColumnSpan = tablePhaseActuationAnalysis.Columns.Count
                };

                tr.Cells.Add(tc);
                tablerowgroupPhaseActuationAnalysisOutput.Rows.Add(tr);

                /*
                 * 
                 * table rows - one per movement green period
                 * 
                 */

                foreach (var o in legOutputMovements.OrderBy(i => i.LocalDestinationForSorting))
                {
                    // Same test as the leg-level skip, applied to each movement.
                    if (o.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists).All(mov => mov.Effective_control == 4))
                        continue;

                    foreach (var outputmovmc in o.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists && m.Effective_control != 4))
                    {
                        // Counts only the rows written for this class, so the first row written
                        // gets the identification columns even when green period 1 is not flagged.
                        int rowNumber = 1; // count number of phase actuation entries
                        // Number of green period records held for the class, compared below to
                        // find the class's last row.
                        int greenPeriodCount = outputmovmc.Output_movement_vehicle_od_mc_gps.Count();
                        int greenPeriod = 1;

                        while (greenPeriod <= outputmovmc.Green_periods)
                        {
                            var outputMovementPhaseActuationGreenPeriod = outputmovmc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(o1 => o1.Greenperiod == greenPeriod);
                            var flag = outputMovementPhaseActuationGreenPeriod.Prob_veh_arrival_flag;

                            if (flag != 0 && flag != 3)
                            {
                                /* new row in table */
                                var createNewRow = new TableRow();
                                // For example, with two green periods and two records, both
                                // flagged: the second row has greenPeriod 2 and rowNumber 2, so it
                                // is last and gets the divider. If only period 2 is flagged,
                                // rowNumber is still 1 there, so no divider is drawn.
                                var isLastRow = greenPeriod == outputmovmc.Green_periods && rowNumber == greenPeriodCount;

                                // Chooses a divider or a plain value cell so that every cell of
                                // the row matches isLastRow.
                                TableCell createCell(string text, TextAlignment alignment)
                                {
                                    if (isLastRow)
                                        return createDividerCell(text, alignment, enumSITableCellSuperscript.Superscript);
                                    return createValueCell(text, alignment, enumSITableCellSuperscript.Superscript);
                                }

                                // Identification columns are written only on the first row shown
                                // for the class; later rows get blanks so the movement reads as one
                                // block.
                                if (rowNumber == 1)
                                {
                                    createNewRow.Cells.Add(createCell(o.MovVehOD.Display_od_id, TextAlignment.Left));
                                    createNewRow.Cells.Add(createCell(o.MovVehOD.ODMovName, TextAlignment.Left));
                                    createNewRow.Cells.Add(createCell(outputmovmc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left));
                                    createNewRow.Cells.Add(createCell(outputmovmc.Flow.ToString("F0"), TextAlignment.Left));
                                    createNewRow.Cells.Add(createCell(greenPeriod.ToString(), TextAlignment.Left));
                                }
                                else
                                {
                                    createNewRow.Cells.Add(createCell("", TextAlignment.Left));
                                    createNewRow.Cells.Add(createCell("", TextAlignment.Left));
                                    createNewRow.Cells.Add(createCell("", TextAlignment.Left));
                                    createNewRow.Cells.Add(createCell("", TextAlignment.Left));
                                    createNewRow.Cells.Add(createCell(greenPeriod.ToString(), TextAlignment.Left));
                                }

                                // Phases are found by Position, matching the green period's
                                // Start_phase and End_phase.
                                var phases = oSets.CurrentOutputSequence.Sequence.Phases;
                                var phaseFrom = phases.FirstOrDefault(p => p.Position == outputMovementPhaseActuationGreenPeriod.Start_phase);
                                var phaseTo = phases.FirstOrDefault(p => p.Position == outputMovementPhaseActuationGreenPeriod.End_phase);

                                createNewRow.Cells.Add(createCell(phaseFrom.Name, TextAlignment.Center));
                                createNewRow.Cells.Add(createCell(phaseTo.Name, TextAlignment.Center));
                                // Empty cells keep the later values under their column headers.
                                createNewRow.Cells.Add(createCell("", TextAlignment.Center));
                                createNewRow.Cells.Add(createCell(outputMovementPhaseActuationGreenPeriod.Start_intergrn_noact.ToString(_formatTimingResults), TextAlignment.Center));
                                createNewRow.Cells.Add(createCell(outputMovementPhaseActuationGreenPeriod.Start_loss.ToString(_formatTimingResults), TextAlignment.Center));
                                createNewRow.Cells.Add(createCell(outputMovementPhaseActuationGreenPeriod.End_gain.ToString(_formatTimingResults), TextAlignment.Center));
                                createNewRow.Cells.Add(createCell(outputMovementPhaseActuationGreenPeriod.Adjusted_lost_time_noact.ToString(_formatTimingResults), TextAlignment.Center));
                                createNewRow.Cells.Add(createCell(outputMovementPhaseActuationGreenPeriod.Min_green_noact.ToString(_formatTimingResults), TextAlignment.Center));
                                // Tmin uses a fixed one-decimal format instead of the user timing
                                // format.
                                createNewRow.Cells.Add(createCell(outputMovementPhaseActuationGreenPeriod.Tmin_noact.ToString("F1"), TextAlignment.Center));
                                createNewRow.Cells.Add(createCell("", TextAlignment.Center));

                                // Only flags 1 and 2 add the probability cell; other shown flags
                                // end the row after the blank cell.
                                if (flag == 1 || flag == 2)
                                {
                                    // The footnote key is the flag itself, and it appears as a
                                    // superscript beside the probability.
                                    var footnoteKey = flag == 1 ? "1" : "2";
                                    addFootnote(fnDict, footnoteKey);

                                    var probability = outputMovementPhaseActuationGreenPeriod.Prob_veh_arrival.ToString("F1");
                                    if (isLastRow)
                                        createNewRow.Cells.Add(createDividerRightSuperscriptCell(footnoteKey, probability, TextAlignment.Center));
                                    else
                                        createNewRow.Cells.Add(createRightSuperscriptCell(footnoteKey, probability, TextAlignment.Center));
                                }

                                // Incremented only when a row is written, so skipped green periods
                                // do not advance it.
                                rowNumber++;
                                tablerowgroupPhaseActuationAnalysisOutput.Rows.Add(createNewRow);
                            }

                            greenPeriod = greenPeriod + 1;
                        }
                    }
                }
            }

            // No leg had a flagged green period, so a single spanning message row is written.
            if (!phaseActuationIsApplicableToSite)
            {
                /*
                 * 
                 * no movements with Minor Phase Actuation
                 * 
                 */

                var trRowActuation = new TableRow();
                var tcRowActuation = new TableCell(new Paragraph(new Run("There are no movements with Minor Phase Actuation at this Site.")))
                {
                    Padding = new Thickness(0, 3, 0, 3),
                    ColumnSpan = tablePhaseActuationAnalysis.Columns.Count
                };

                trRowActuation.Foreground = Brushes.DarkBlue;
                trRowActuation.Cells.Add(tcRowActuation);
                tablerowgroupPhaseActuationAnalysisOutput.Rows.Add(trRowActuation);
            }

            // Applied after all rows are added, so the message row also gets the padding.
            applyRowLeftRightPadding(tablerowgroupPhaseActuationAnalysisOutput);

            // The template fragment's setting decides footnote visibility when one is set;
            // otherwise the standard report settings for report 111, fragment 11102, decide.
            if (UserRepTemplateReportFragment != null)
            {
                if (UserRepTemplateReportFragment.FootnotesVisible.Value)
                {
                    // Footnote rows are always cleared first so a rebuild does not repeat them.
                    tablerowgroupFootnote.Rows.Clear();
                    PopulateFootnotes(tablerowgroupFootnote, fnDict);
                }
                else
                    tablerowgroupFootnote.Rows.Clear();
            }
            else
                if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 111)
                        .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11102).FootnotesVisible)
                {
                    // Same clearing and filling as the template case, driven by the standard
                    // setting.
                    tablerowgroupFootnote.Rows.Clear();
                    PopulateFootnotes(tablerowgroupFootnote, fnDict);
                }
                else
                {
                    // Hidden footnotes leave the footnote group empty.
                    tablerowgroupFootnote.Rows.Clear();
                }
        }

        protected override void CreateDocumentContent()
        {
            // The whole document content is the phase actuation table and its footnotes.
            populatePhaseActuationTable();
        }

        // For this report fragment - keys for phase actuation footnotes are: 1, 2
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Each key is added once per build; its text is the resource
            // "reportTimingAnalysisPhaseActuationFootnote_" plus the key, and it is null when the
            // resource is not a string.
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource(string.Format("reportTimingAnalysisPhaseActuationFootnote_{0}", key)) as string);
            }
        }
    }
}
