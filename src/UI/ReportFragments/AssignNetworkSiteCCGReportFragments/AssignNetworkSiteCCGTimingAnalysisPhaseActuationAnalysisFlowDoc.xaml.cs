/*
 * Fills a WPF flow-document report with phase actuation results for every site in the network,
 * with one row per green period, followed by a footnote table. CreateDocumentContent rebuilds
 * everything. It clears the rows, calls populatePhaseActuationTable for each site in
 * NetworkCCG.SortedNetworkSites, adds a message row if no site produced data, and then fills the
 * footnotes. The per-site method and addFootnote share one sorted footnote dictionary, so each
 * footnote number collected anywhere in the document is listed once. Assigning a scheme subscribes
 * the rebuild handler to settings-change events, and changing the report template fragment also
 * triggers a rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    public partial class AssignNetworkSiteCCGTimingAnalysisPhaseActuationAnalysisFlowDoc : UI.Controls.BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Number format for most timing values in the table. It is read when the instance is
        /// created and read again at the start of every rebuild, so a changed setting takes effect
        /// on the next rebuild.
        /// </summary>
        string _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

        public AssignNetworkSiteCCGTimingAnalysisPhaseActuationAnalysisFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves the settings subscriptions along with the scheme: handlers are removed for an old
        /// scheme and added for a new one. Replacing one scheme with another therefore keeps a
        /// single subscription per event, and clearing the scheme leaves none. Removing with a
        /// freshly created delegate works because delegates compare equal on target and method. The
        /// leg-order event is routed to the same rebuild handler because leg order decides the
        /// order of the rows.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
                UserSettingsManager.Options_LegOrder_Changed -= new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
            }

            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
                UserSettingsManager.Options_LegOrder_Changed += new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
            }
        }

        /// <summary>
        /// Rebuilds after the base handling. CreateDocumentContent reads
        /// UserRepTemplateReportFragment to decide whether footnotes are shown.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        /// <summary>
        /// Shared handler for both settings events subscribed above. The sender and event data are
        /// ignored and the whole document is rebuilt.
        /// </summary>
        void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Each call rebuilds both row groups from scratch. Population and footnote display are
        /// driven by the fnDict built during this call only.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Subtable = 11102

            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

            bool PhaseActuationFound = false;

            // Returns before the row groups are cleared, so with no scheme or no network output
            // the rows from the previous build stay in place.
            if (AssignScheme == null || AssignScheme.NetworkOutput == null)
                return;

            // Keyed by footnote number. addFootnote stores each key once across all sites, and the
            // sorted keys "1", "2", "3" come out in that order.
            SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>(); // Used to generate footnotes

            // The populate method only appends rows, so the group must be emptied here first.
            tablerowgroupPhaseActuationAnalysisOutput.Rows.Clear();

            // Sites are visited in NetworkCCG's sorted order, which becomes the order of their
            // blocks in the table.
            foreach (var networkSite in NetworkCCG.SortedNetworkSites)
            {
                // Every site is populated even after one has returned true, and a later false does
                // not clear the flag, so it ends true when any site added data rows.
                if (populatePhaseActuationTable(networkSite, fnDict))
                    PhaseActuationFound = true;
            }

            // If no timing results, so all of the tables are empty, we just need
            // to show one single row in the columns with a message.

            if (!PhaseActuationFound)
            {
                // The message row stands in for the whole table: its single cell spans every
                // column so it fills the full width whatever the column count.
                TableRow tr = new TableRow();
                TableCell cell = new TableCell(new Paragraph(new Run("There are no movements with Minor Phase Actuation at these Sites.")))
                {
                    Padding = new Thickness(0, 3, 0, 3),
                    ColumnSpan = tablePhaseActuationAnalysis.Columns.Count
                };
                tr.Foreground = Brushes.DarkBlue;
                tr.Cells.Add(cell);
                tablerowgroupPhaseActuationAnalysisOutput.Rows.Add(tr);
            }

            // Called once, after every row including the message row is in the group.
            applyRowLeftRightPadding(tablerowgroupPhaseActuationAnalysisOutput);

            // Check whether we need footnotes:
            bool footnotesVisible;
            // A report template fragment, when present, decides footnote visibility instead of the
            // standard report settings.
            if (UserRepTemplateReportFragment != null)
            {
                // The template is expected to set FootnotesVisible, because Value on a null bool?
                // throws InvalidOperationException.
                bool? result = UserRepTemplateReportFragment.FootnotesVisible;
                footnotesVisible = result.Value;
            }
            else
            {
                // Falls back to the standard settings for report 111 and the fragment 11102 named
                // above. If either lookup finds nothing, FirstOrDefault yields null and the
                // following member access throws NullReferenceException, so both entries are
                // expected to exist.
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 111)
                                                      .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11102)
                                                      .FootnotesVisible;
            }

            // Footnote rows are cleared on every rebuild. fnDict was filled during population
            // whether or not footnotes are visible; only the display depends on the flag.
            tablerowgroupFootnote.Rows.Clear();

            if (footnotesVisible)
            {
                // Receives every footnote number registered by any site in this build, in key
                // order.
                PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }
        }

        /// <summary>
        /// Appends this site's rows to the shared output row group and returns true only if at
        /// least one leg had a green period to show. The order is: site header, then for each
        /// qualifying leg a leg header followed by one row per shown green period of each movement
        /// class. A site with nothing to show adds no rows at all, not even its header.
        /// </summary>
        private bool populatePhaseActuationTable(NetworkSite networkSite, SortedDictionary<string, string> fnDict)
        {
            // Text of the probability cell when the arrival flag is 0.
            string cs_Dash = "-"; // Common string

            #region Get the required data

            Site site = networkSite.Site;
            // The site's output set supplies the legs, movements and per-green-period results read
            // below, and its current output sequence supplies the phase names.
            Outputset outputset = AssignScheme.GetNetworkSiteOutputset(networkSite);
            Output_sequence sequence = outputset.CurrentOutputSequence;
            string footnoteNumberString;
            // Set as soon as any leg passes the green-period scan below; it is the method's return
            // value.
            bool tableShowsData = false;
            // Keeps the site header from being added twice. It is inserted only when the first
            // qualifying leg is found.
            bool siteHeaderAdded = false;

            // Header cells span this many columns so they cover the full table width.
            int colCount = tablePhaseActuationAnalysis.Columns.Count;
            #endregion

            #region Populate the Site Name Header row

            // Site Name Header:
            TableRow siteHeaderRow = new TableRow();

            // The header row is built here but inserted into the table only when a leg with data
            // turns up.
            TableCell siteHeaderCell = createSiteNameCell(site);
            siteHeaderCell.ColumnSpan = colCount;
            siteHeaderCell.Padding = new Thickness(0, 3, 0, 3);

            siteHeaderRow.Cells.Add(siteHeaderCell);
            #endregion

            // Legs come in the order set by the user's leg-order, starting-leg and pairing
            // options.
            foreach (var legResult in outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                                                                                UserSettingsManager.Options_Interface.StartingLegInReports,
                                                                                UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                TableRow outputDataRow;

                #region Determine if this leg has any movement with phase actuation...

                // Quick skip: the leg is passed over when every calculated, existing movement
                // class from it has Effective_control 4. All returns true for an empty sequence,
                // so a leg with no such classes is skipped as well.
                if (outputset.Output_movement_vehicle_ods.Where(i => i.Origin == legResult.Orientation &&
                                                                     i.MovVehOD.IsPossibleAndExisting)
                                                          .SelectMany(o => o.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists))
                                                          .All(m => m.Effective_control == 4))
                {
                    continue;
                }

                // Finer check on the same movements. The leg is kept only if some class with a
                // control other than 4 has a green period whose arrival flag is neither 0 nor 3.
                // Those are exactly the green periods the print loop below turns into rows.
                bool phaseActuationFound = false;

                foreach (var movOD in outputset.Output_movement_vehicle_ods.Where(i => i.Origin == legResult.Orientation &&
                                                                                       i.MovVehOD.IsPossibleAndExisting)
                                                                            .OrderBy(i => i.LocalDestinationForSorting))
                {
                    foreach (var outputmovmc in movOD.SortedExistingOutputMovVehODMCs
                                                     .Where(m => m.Calc_exists && m.Effective_control != 4))
                    {
                        int gpMax = outputmovmc.Green_periods;

                        for (int i = 1; i <= gpMax; i++)
                        {
                            // Green periods are numbered from 1 to Green_periods, and a record is
                            // expected for each number. A missing one makes FirstOrDefault return
                            // null, and the flag read then throws.
                            Output_movement_vehicle_od_mc_gp outputmovmcgp = outputmovmc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(o => o.Greenperiod == i);

                            // Flags 0 and 3 leave a green period out of this table, both in this
                            // scan and in the print loop.
                            if (outputmovmcgp.Prob_veh_arrival_flag == 0 || outputmovmcgp.Prob_veh_arrival_flag == 3)
                            {
                                continue;
                            }

                            phaseActuationFound = true;
                            tableShowsData = true;
                            // The break leaves only the green-period loop. The outer loops keep
                            // running, but the flags are already true and cannot change back.
                            break;
                        }
                    }
                }

                if (!phaseActuationFound)
                {
                    continue;
                }
                #endregion

                // First qualifying leg of this site: the site header goes in just before its leg
                // header.
                if (!siteHeaderAdded)
                {
                    siteHeaderAdded = true;
                    tablerowgroupPhaseActuationAnalysisOutput.Rows.Add(siteHeaderRow);
                }

                #region Populate the Leg Name Header row
                TableRow legHeaderRow = new TableRow();
                // Uses the alternate row background from resources. A missing key gives null, and
                // the row then has no background.
                legHeaderRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // Joins the orientation's resource text and the leg name with a colon. For
                // orientation text "A" and leg name "High Road" it reads "A: High Road". A missing
                // resource formats as empty, giving ": High Road".
                legHeaderRow.Cells.Add(new TableCell(new Paragraph(new Run(string.Format("{0}: {1}",
                                                                                        TryFindResource("enumLegOrientation_" +
                                                                                                          legResult.Orientation.ToString()),
                                                                                        legResult.Leg.Name))))
                {
                    Padding = new Thickness(0, 3, 0, 3),
                    ColumnSpan = tablePhaseActuationAnalysis.Columns.Count
                });

                tablerowgroupPhaseActuationAnalysisOutput.Rows.Add(legHeaderRow);
                #endregion


                // Same movement selection as the scan above, ordered by
                // LocalDestinationForSorting, so rows follow destination order within the leg.
                foreach (var movOD in outputset.Output_movement_vehicle_ods.Where(i => i.Origin == legResult.Orientation &&
                                                                                       i.MovVehOD.IsPossibleAndExisting)
                                                                            .OrderBy(i => i.LocalDestinationForSorting))
                {
                    #region Determine if we need to print this movement...
                    // Skips movements whose calculated classes all have control 4, or that have no
                    // calculated classes. A kept movement whose green periods are all flagged 0 or
                    // 3 still adds no rows.
                    if (movOD.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists)
                                                             .All(mov => mov.Effective_control == 4))
                    {
                        continue;
                    }
                    #endregion

                    #region Print the movement...
                    // Only classes with a control other than 4 get rows: one per green period that
                    // passes the flag check.
                    foreach (var outputmovmc in movOD.SortedExistingOutputMovVehODMCs
                                                     .Where(m => m.Calc_exists && m.Effective_control != 4))
                    {
                        // 1-based number of the next row to print for this class. It advances only
                        // after a row is added, so skipped green periods do not count.
                        int gpCount = 1;
                        // Counts all of the class's green-period records, whether printed or not.
                        int gpMax = outputmovmc.Output_movement_vehicle_od_mc_gps.Count();

                        for (int greenPeriod = 1; greenPeriod <= outputmovmc.Green_periods; greenPeriod++)
                        {
                            footnoteNumberString = "";

                            Output_movement_vehicle_od_mc_gp outputmovmcgp = outputmovmc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod);

                            if (outputmovmcgp.Prob_veh_arrival_flag == 0 || outputmovmcgp.Prob_veh_arrival_flag == 3)
                            {
                                continue;
                            }

                            outputDataRow = new TableRow();

                            #region Determine if this is the last row in the turn

                            // The divider row closes the class's block and is used only when the
                            // final green period is printed and every earlier one was too.
                            // Example: Green_periods 2 with two records, both flagged 1. Period 1
                            // has gpCount 1 and is not last; period 2 has gpCount 2, equal to
                            // gpMax 2, so it gets divider cells. If period 1 were flagged 0,
                            // period 2 would have gpCount 1 and no divider would be drawn.
                            bool isLastRowInTurn = greenPeriod == outputmovmc.Green_periods && gpCount == gpMax;
                            #endregion

                            #region Populate Data Row for Turn Name, Movement ID and Movement Class

                            // Both branches add the same five leading cells: ID, name, class, flow
                            // and green period number. They differ only in using value cells or
                            // divider cells.
                            if (!isLastRowInTurn)
                            {
                                // Movement ID, name, class and flow appear only on the first shown green period.
                                // Later periods leave these four cells blank, so they read as a
                                // continuation of the same movement.
                                if (gpCount == 1)
                                {
                                    outputDataRow.Cells.Add(createValueCell(movOD.MovVehOD.Display_od_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    outputDataRow.Cells.Add(createValueCell(movOD.MovVehOD.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    outputDataRow.Cells.Add(createValueCell(outputmovmc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    // Flow is shown with no decimals; for example, 123.6 becomes
                                    // "124".
                                    outputDataRow.Cells.Add(createValueCell(outputmovmc.Flow.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    outputDataRow.Cells.Add(createValueCell(greenPeriod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    outputDataRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    outputDataRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    outputDataRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    outputDataRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    outputDataRow.Cells.Add(createValueCell(greenPeriod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                }
                            }
                            else
                            {
                                if (gpCount == 1)
                                {
                                    outputDataRow.Cells.Add(createDividerCell(movOD.MovVehOD.Display_od_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    outputDataRow.Cells.Add(createDividerCell(movOD.MovVehOD.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    outputDataRow.Cells.Add(createDividerCell(outputmovmc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    outputDataRow.Cells.Add(createDividerCell(outputmovmc.Flow.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    outputDataRow.Cells.Add(createDividerCell(greenPeriod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    outputDataRow.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    outputDataRow.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    outputDataRow.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    outputDataRow.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    outputDataRow.Cells.Add(createDividerCell(greenPeriod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                }
                            }

                            #endregion

                            #region Populate the phase columns, and possibly dividers beneath them

                            // Start and end phases are found by matching the green period's
                            // Start_phase and End_phase against phase positions in the current
                            // sequence. A position with no matching phase gives null, and reading
                            // Name then throws.
                            Phase phaseStart =
                            outputset.CurrentOutputSequence.Sequence.Phases
                                     .FirstOrDefault(p => p.Position ==
                                      outputmovmc.Output_movement_vehicle_od_mc_gps
                                      .FirstOrDefault(m => m.Greenperiod == greenPeriod).Start_phase);

                            Phase phaseEnd =
                            outputset.CurrentOutputSequence.Sequence.Phases
                                     .FirstOrDefault(p => p.Position ==
                                      outputmovmc.Output_movement_vehicle_od_mc_gps
                                      .FirstOrDefault(m => m.Greenperiod == greenPeriod).End_phase);

                            // Ten cells follow, in column order: start phase, end phase, a blank,
                            // five timing values in the user's format, Tmin with one fixed
                            // decimal, and another blank. The else branch adds the same ten cells
                            // as divider cells.
                            if (!isLastRowInTurn)
                            {
                                TextAlignment ta = TextAlignment.Center;

                                outputDataRow.Cells.Add(createValueCell(phaseStart.Name, ta, enumSITableCellSuperscript.Superscript));
                                outputDataRow.Cells.Add(createValueCell(phaseEnd.Name, ta, enumSITableCellSuperscript.Superscript));

                                outputDataRow.Cells.Add(createValueCell("",
                                                                            ta,
                                                                            enumSITableCellSuperscript.Superscript));

                                // With a setting format of "F1", for example, 12.34 shows as
                                // "12.3". Tmin below ignores the setting and uses "F1".
                                outputDataRow.Cells.Add(createValueCell(outputmovmcgp.Start_intergrn_noact.ToString(_formatTimingResults),
                                                                            ta,
                                                                            enumSITableCellSuperscript.Superscript));

                                outputDataRow.Cells.Add(createValueCell(outputmovmcgp.Start_loss.ToString(_formatTimingResults),
                                                                            ta,
                                                                            enumSITableCellSuperscript.Superscript));

                                outputDataRow.Cells.Add(createValueCell(outputmovmcgp.End_gain.ToString(_formatTimingResults),
                                                                            ta,
                                                                            enumSITableCellSuperscript.Superscript));

                                outputDataRow.Cells.Add(createValueCell(outputmovmcgp.Adjusted_lost_time_noact.ToString(_formatTimingResults),
                                                                            ta,
                                                                            enumSITableCellSuperscript.Superscript));

                                outputDataRow.Cells.Add(createValueCell(outputmovmcgp.Min_green_noact.ToString(_formatTimingResults),
                                                                            ta,
                                                                            enumSITableCellSuperscript.Superscript));

                                outputDataRow.Cells.Add(createValueCell(outputmovmcgp.Tmin_noact.ToString("F1"),
                                                                            ta,
                                                                            enumSITableCellSuperscript.Superscript));

                                outputDataRow.Cells.Add(createValueCell("",
                                                                            ta,
                                                                            enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                TextAlignment taCentre = TextAlignment.Center;

                                outputDataRow.Cells.Add(createDividerCell(phaseStart.Name, taCentre, enumSITableCellSuperscript.Superscript));
                                outputDataRow.Cells.Add(createDividerCell(phaseEnd.Name, taCentre, enumSITableCellSuperscript.Superscript));

                                outputDataRow.Cells.Add(createDividerCell("",
                                                                            taCentre,
                                                                            enumSITableCellSuperscript.Superscript));

                                outputDataRow.Cells.Add(createDividerCell(outputmovmcgp.Start_intergrn_noact.ToString(_formatTimingResults),
                                                                            taCentre,
                                                                            enumSITableCellSuperscript.Superscript));

                                outputDataRow.Cells.Add(createDividerCell(outputmovmcgp.Start_loss.ToString(_formatTimingResults),
                                                                            taCentre,
                                                                            enumSITableCellSuperscript.Superscript));

                                outputDataRow.Cells.Add(createDividerCell(outputmovmcgp.End_gain.ToString(_formatTimingResults),
                                                                            taCentre,
                                                                            enumSITableCellSuperscript.Superscript));

                                outputDataRow.Cells.Add(createDividerCell(outputmovmcgp.Adjusted_lost_time_noact.ToString(_formatTimingResults),
                                                                            taCentre,
                                                                            enumSITableCellSuperscript.Superscript));

                                outputDataRow.Cells.Add(createDividerCell(outputmovmcgp.Min_green_noact.ToString(_formatTimingResults),
                                                                            taCentre,
                                                                            enumSITableCellSuperscript.Superscript));

                                outputDataRow.Cells.Add(createDividerCell(outputmovmcgp.Tmin_noact.ToString("F1"),
                                                                            taCentre,
                                                                            enumSITableCellSuperscript.Superscript));

                                outputDataRow.Cells.Add(createDividerCell("",
                                                                            taCentre,
                                                                            enumSITableCellSuperscript.Superscript));
                            }

                            #endregion

                            #region Populate Prob cell (with possible divider)

                            // The probability cell is the last cell in the row. Flag 0 shows a
                            // dash. Flags 1, 2 and 3 each use the footnote with the same number:
                            // it is registered in fnDict, and the probability is shown with one
                            // decimal and that number as a superscript.
                            if (outputmovmcgp.Prob_veh_arrival_flag == 0)
                            {
                                if (!isLastRowInTurn)
                                {
                                    outputDataRow.Cells.Add(createValueCell(cs_Dash, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    outputDataRow.Cells.Add(createDividerCell(cs_Dash, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                }
                            }
                            else if (outputmovmcgp.Prob_veh_arrival_flag == 1)
                            {
                                footnoteNumberString = "1";

                                addFootnote(fnDict, footnoteNumberString);
                            }
                            else if (outputmovmcgp.Prob_veh_arrival_flag == 2)
                            {
                                footnoteNumberString = "2";

                                addFootnote(fnDict, footnoteNumberString);
                            }
                            else if (outputmovmcgp.Prob_veh_arrival_flag == 3)
                            {
                                footnoteNumberString = "3";

                                addFootnote(fnDict, footnoteNumberString);
                            }

                            // footnoteNumberString was reset to empty at the start of this green
                            // period and set just above, so the superscript belongs to this row's
                            // flag.
                            if (outputmovmcgp.Prob_veh_arrival_flag == 1 ||
                                outputmovmcgp.Prob_veh_arrival_flag == 2 ||
                                outputmovmcgp.Prob_veh_arrival_flag == 3)
                            {
                                if (!isLastRowInTurn)
                                {
                                    outputDataRow.Cells.Add(createRightSuperscriptCell(footnoteNumberString, outputmovmcgp.Prob_veh_arrival.ToString("F1"), TextAlignment.Center));
                                }
                                else
                                {
                                    outputDataRow.Cells.Add(createDividerRightSuperscriptCell(footnoteNumberString, outputmovmcgp.Prob_veh_arrival.ToString("F1"), TextAlignment.Center));
                                }
                            }

                            #endregion

                            // Advanced only for rows that are actually added, which the last-row
                            // test above relies on.
                            gpCount++;
                            tablerowgroupPhaseActuationAnalysisOutput.Rows.Add(outputDataRow);
                        }
                    }
                    #endregion
                }
            }

            // True when any leg of this site passed the scan, which also means the site header was
            // added.
            return tableShowsData;
        }

        /// <summary>
        /// Registers a footnote once. The first call for a key stores the text of the resource
        /// "reportTimingAnalysisPhaseActuationFootnote_" plus the key; later calls with the same
        /// key do nothing. A missing or non-string resource stores null as the text. Because all
        /// sites in one build share fnDict, each footnote number appears only once in the footnote
        /// table.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
                fnDict.Add(key, TryFindResource("reportTimingAnalysisPhaseActuationFootnote_" + key) as string);
        }
    }
}
