/*
 * Builds a WPF flow-document table of phase actuation results for a site, grouped by leg, with
 * superscript footnotes for the arrival probability flags. A leg header row is written only for
 * legs that have at least one green period with a probability flag of 1 or 2. A data row follows
 * for each such green period. When the site is assigned, the page subscribes to the
 * signal-timing-output and leg-order settings events, and either event re-reads the number format
 * and rebuilds the table. Changing the template fragment also triggers a full rebuild, through
 * CreateDocumentContent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using UserSettingsManager = AlroVex.SI.UI.Classes.UserSettingsManager;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SitePhaseActuationAnalysisFlowDoc : BaseSiteOutputFlowDocument
    {
        /// <summary>
        /// Number format for the timing columns, taken from the signal timing output options. It is
        /// refreshed whenever those options or the leg order change. Tmin and probability ignore it
        /// and always use one decimal.
        /// </summary>
        string _formatTimingResults;

        public SitePhaseActuationAnalysisFlowDoc()
            : base()
        {
            // Read before InitializeComponent so that any build triggered later already has the
            // current user format.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

            InitializeComponent();
        }

        /// <summary>
        /// Detaching from the old site before attaching for the new one keeps a single subscription
        /// per page when one site replaces another, since both branches run then. Both events share
        /// one handler, so a leg order change also re-reads the format and rebuilds.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            base.SitePropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        /// <summary>
        /// Runs the base handling first. It rebuilds only when a site is assigned, because the
        /// table is read from the site's output set.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Site == null)
                return;

            CreateDocumentContent();
        }

        /// <summary>
        /// Re-reads the format before repopulating, so the rebuilt rows use the new setting.
        /// </summary>
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            populatePhaseActuationTable();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Works in two passes per leg. The first pass only decides whether the leg has any
        /// qualifying green period. The second pass writes the header and rows. Footnote keys are
        /// gathered along the way and emitted after the table.
        /// </summary>
        private void populatePhaseActuationTable()
        {
            // Sorted by key, so footnotes print in flag order ("1" before "2") whatever order the
            // rows raised them in.
            var fnDict = new SortedDictionary<string, string>();
            var ct = "-";
            // Set by the first pass of any leg. It decides whether the "no movements" row is
            // shown.
            var anyRowIsExisting = false;
            bool showFootnotes;

            // Cleared first so a rebuild does not append to the previous rows.
            tablerowgroupPhaseActuationAnalysisOutput.Rows.Clear();

            // Legs follow the user's interface options: leg order, starting leg, and whether legs
            // are paired.
            foreach (var outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                                                                                UserSettingsManager.Options_Interface.StartingLegInReports,
                                                                                UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // Skips the leg when every calculated movement class from it has effective control
                // 4. All() is true on an empty sequence, so a leg with no possible, existing
                // calculated movements is skipped too.
                if (Outputset.Output_movement_vehicle_ods.Where(od => od.Origin == outputleg.Orientation && od.MovVehOD.IsPossibleAndExisting)
                                                         .SelectMany(od => od.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists))
                                                         .All(m => m.Effective_control == 4))
                    continue;

                var legHasRows = false;

                foreach (var i in Outputset.Output_movement_vehicle_ods.Where(od => od.Origin == outputleg.Orientation && od.MovVehOD.IsPossibleAndExisting).OrderBy(od => od.LocalDestinationForSorting))
                {
                    foreach (var outputmovmc in i.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists && !(m.Effective_control == 4)))
                    {
                        // Green periods are numbered from 1 up to Green_periods inclusive.
                        for (int greenPeriod = 1, greenperiods = outputmovmc.Green_periods;
                                greenPeriod <= greenperiods;
                                greenPeriod++)
                        {
                            var gp = outputmovmc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod);

                            // Only flags 1 and 2 count; periods flagged 0 or 3 produce no row.
                            if (gp.Prob_veh_arrival_flag != 0 && gp.Prob_veh_arrival_flag != 3)
                            {
                                legHasRows = true;
                                anyRowIsExisting = true;
                            }
                        }
                    }
                }

                // No header is written for a leg without a qualifying period.
                if (!legHasRows)
                    continue;

                var tr = new TableRow();
                tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                {
                    // The header text is the localized orientation found under
                    // "enumLegOrientation_" plus the orientation name, then a colon and the leg
                    // name.
                    var cell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()), outputleg.Leg.Name))));
                    {
                        cell.Padding = new Thickness(0, 3, 0, 3);
                        // Spans every column so the header reads as a band across the table.
                        cell.ColumnSpan = tablePhaseActuationAnalysis.Columns.Count;
                    }
                    tr.Cells.Add(cell);

                    tablerowgroupPhaseActuationAnalysisOutput.Rows.Add(tr);
                }

                // Uses the same filter and order as the first pass, so the rows written here match
                // the decision to write the header.
                foreach (var i in Outputset.Output_movement_vehicle_ods.Where(od => od.Origin == outputleg.Orientation && od.MovVehOD.IsPossibleAndExisting).OrderBy(od => od.LocalDestinationForSorting))
                {
                    // Destinations whose calculated movements are all control 4 (or that have
                    // none) add nothing.
                    if (i.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists).All(mov => mov.Effective_control == 4))
                        continue;

                    foreach (var outputmovmc in i.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists && !(m.Effective_control == 4)))
                    {
                        // Counts rows actually written for this movement class. Skipped periods do
                        // not advance it, so only the first written row carries the movement
                        // details.
                        var rowNumber = 1;
                        // Number of green period records, compared with rowNumber to detect the
                        // final row.
                        var gpCount = outputmovmc.Output_movement_vehicle_od_mc_gps.Count();

                        for (int greenPeriod = 1; greenPeriod <= outputmovmc.Green_periods; greenPeriod++)
                        {
                            var gp = outputmovmc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod);

                            if (gp.Prob_veh_arrival_flag == 0 || gp.Prob_veh_arrival_flag == 3)
                                continue;

                            var down = "";
                            // Example: Green_periods 3 and gpCount 3, with every flag 1 or 2. At
                            // period 3, rowNumber is 3, so the row uses divider cells. If period 2
                            // had flag 0, rowNumber at period 3 would be 2, and plain cells would
                            // be used.
                            var isLastRow = greenPeriod == outputmovmc.Green_periods && rowNumber == gpCount;

                            // Every cell in the row uses the divider style on the last row and the
                            // plain value style otherwise.
                            TableCell newCell(string text, TextAlignment alignment) =>
                                isLastRow ? createDividerCell(text, alignment, enumSITableCellSuperscript.Superscript)
                                          : createValueCell(text, alignment, enumSITableCellSuperscript.Superscript);

                            tr = new TableRow();

                            // Movement id, turn, class and flow appear only on the first row
                            // written for the movement. Later rows get four empty cells so the
                            // remaining cells stay under their columns.
                            if (rowNumber == 1)
                            {
                                tr.Cells.Add(newCell(i.MovVehOD.Display_od_id, TextAlignment.Left));
                                tr.Cells.Add(newCell(i.MovVehOD.ODMovName, TextAlignment.Left));
                                tr.Cells.Add(newCell(outputmovmc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left));
                                tr.Cells.Add(newCell(outputmovmc.Flow.ToString("F0"), TextAlignment.Left));
                            }
                            else
                            {
                                tr.Cells.Add(newCell("", TextAlignment.Left));
                                tr.Cells.Add(newCell("", TextAlignment.Left));
                                tr.Cells.Add(newCell("", TextAlignment.Left));
                                tr.Cells.Add(newCell("", TextAlignment.Left));
                            }
                            // The 1-based green period number, not rowNumber.
                            tr.Cells.Add(newCell(greenPeriod.ToString(), TextAlignment.Left));

                            // Phase names are looked up by position in the current output sequence
                            // for the start and end phases of the period.
                            tr.Cells.Add(newCell(Outputset.CurrentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == gp.Start_phase).Name, TextAlignment.Center));
                            tr.Cells.Add(newCell(Outputset.CurrentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == gp.End_phase).Name, TextAlignment.Center));
                            // An empty cell that keeps the column layout.
                            tr.Cells.Add(newCell("", TextAlignment.Center));
                            tr.Cells.Add(newCell(gp.Start_intergrn_noact.ToString(_formatTimingResults), TextAlignment.Center));
                            tr.Cells.Add(newCell(gp.Start_loss.ToString(_formatTimingResults), TextAlignment.Center));
                            tr.Cells.Add(newCell(gp.End_gain.ToString(_formatTimingResults), TextAlignment.Center));
                            tr.Cells.Add(newCell(gp.Adjusted_lost_time_noact.ToString(_formatTimingResults), TextAlignment.Center));
                            tr.Cells.Add(newCell(gp.Min_green_noact.ToString(_formatTimingResults), TextAlignment.Center));
                            // Fixed at one decimal regardless of the user format.
                            tr.Cells.Add(newCell(gp.Tmin_noact.ToString("F1"), TextAlignment.Center));
                            // Another empty column ahead of the probability cell.
                            tr.Cells.Add(newCell("", TextAlignment.Center));

                            // The superscript key equals the flag value. The footnote for that key
                            // is registered the first time it is seen.
                            switch (gp.Prob_veh_arrival_flag)
                            {
                                case 0:
                                    tr.Cells.Add(newCell(ct, TextAlignment.Center));
                                    break;
                                case 1:
                                    down = "1";
                                    addFootnote(fnDict, down);
                                    break;
                                case 2:
                                    down = "2";
                                    addFootnote(fnDict, down);
                                    break;
                                case 3:
                                    down = "3";
                                    addFootnote(fnDict, down);
                                    break;
                            }

                            // Appends the probability at one decimal with its flag superscript,
                            // using the divider variant when this is the movement's final row.
                            if (gp.Prob_veh_arrival_flag == 1 || gp.Prob_veh_arrival_flag == 2 || gp.Prob_veh_arrival_flag == 3)
                            {
                                if (isLastRow)
                                    tr.Cells.Add(createDividerRightSuperscriptCell(down, gp.Prob_veh_arrival.ToString("F1"), TextAlignment.Center));
                                else
                                    tr.Cells.Add(createRightSuperscriptCell(down, gp.Prob_veh_arrival.ToString("F1"), TextAlignment.Center));
                            }

                            // Advanced after the row is built, so the next written row for this
                            // movement gets blank detail cells.
                            rowNumber++;
                            tablerowgroupPhaseActuationAnalysisOutput.Rows.Add(tr);
                        }
                    }
                }
            }

            // No qualifying green period on any leg gives a single full-width message row instead.
            if (!anyRowIsExisting)
            {
                var tr1 = new TableRow();
                {
                    var cell2 = new TableCell(new Paragraph(new Run("There are no movements with Minor Phase Actuation at this Site.")));
                    {
                        cell2.Padding = new Thickness(0, 3, 0, 3);
                        cell2.ColumnSpan = tablePhaseActuationAnalysis.Columns.Count;
                        tr1.Foreground = Brushes.DarkBlue;
                    }
                    tr1.Cells.Add(cell2);

                    tablerowgroupPhaseActuationAnalysisOutput.Rows.Add(tr1);
                }
            }

            // Applied after all rows exist, so header and message rows are padded as well.
            applyRowLeftRightPadding(tablerowgroupPhaseActuationAnalysisOutput);

            // A template fragment decides footnote visibility when present. Otherwise the standard
            // settings entry for report 111, fragment 11102, is used.
            if (UserRepTemplateReportFragment != null)
                showFootnotes = UserRepTemplateReportFragment.FootnotesVisible.Value;
            else
                showFootnotes = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 111)
                                                   .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11102)
                                                   .FootnotesVisible;

            // Always cleared, so hiding footnotes removes those shown by an earlier build.
            tablerowgroupFootnote.Rows.Clear();
            if (showFootnotes)
                PopulateFootnotes(tablerowgroupFootnote, fnDict);
        }

        /// <summary>
        /// A full rebuild is just a repopulation of the table and its footnotes.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            populatePhaseActuationTable();
        }

        /// <summary>
        /// Adds a key only once. The text comes from the resource
        /// "reportTimingAnalysisPhaseActuationFootnote_" plus the key; key "2", for example, reads
        /// ...Footnote_2.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
            {
                if (fnDict.ContainsKey(key))
                    return;
            
                fnDict.Add(key, TryFindResource(string.Format("reportTimingAnalysisPhaseActuationFootnote_{0}", key)) as string);            
            }
    }
}
