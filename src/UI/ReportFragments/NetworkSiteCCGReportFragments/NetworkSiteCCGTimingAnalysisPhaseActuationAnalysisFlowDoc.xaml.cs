/*
 * Builds the phase actuation table of a WPF flow document report, listing, for each network site,
 * the movement green periods whose arrival flag is neither 0 nor 3, with start and end phase
 * names, timing values and a footnoted arrival probability. CreateDocumentContent clears the
 * output row group and passes one shared footnote dictionary to populatePhaseActuationTable for
 * each sorted site. It then adds a placeholder row if no site wrote rows, applies padding and
 * refills the footnote rows when they are visible. The timing number format is read at
 * construction and again when signal timing or leg order options change, and each such change
 * rebuilds the whole table.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Resources;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for TimingAnalysisPhaseActuationAnalysisFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGTimingAnalysisPhaseActuationAnalysisFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Number format applied to most timing values in the table; Flow, Tmin_noact and the
        /// arrival probability use fixed "F0"/"F1" formats instead, so they do not follow this
        /// setting.
        /// </summary>
        string _formatTimingResults;

        /// <summary>
        /// Initialises the interface with default data and a default user report template.
        /// </summary>
        public NetworkSiteCCGTimingAnalysisPhaseActuationAnalysisFlowDoc() :
            base()
        {
            // The format is loaded before any content is built, because every rebuild formats
            // timing cells with this field rather than reading the settings itself.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            this.InitializeComponent();
        }

        /// <summary>
        /// Handles user interface elements when the ApproachResults change.
        /// </summary>
        /// <param name="args">An object containing information about a change
        /// to a property (such as <see cref="BaseOutputFlowDocument.Network">Network</see>).</param>
        protected override void NetworkCCGPropertyChanged(DependencyPropertyChangedEventArgs args) {

            // The old subscriptions are removed before new ones are added, so switching from one
            // network to another keeps a single subscription per event; without this, each
            // reassignment would add another handler and rebuild the table once per duplicate.
            // Removing a freshly created delegate works because delegate removal matches by target
            // and method.
            if (args.OldValue != null) {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
                UserSettingsManager.Options_LegOrder_Changed -= new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
            }

            // The base class applies the network change between the unsubscribe and resubscribe
            // steps.
            base.NetworkCCGPropertyChanged(args);

            // Subscriptions are only restored when a network is present, so clearing the network
            // leaves the fragment detached from both events. Leg order changes use the same
            // handler because leg order is read while building rows.
            if (args.NewValue != null) {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
                UserSettingsManager.Options_LegOrder_Changed += new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
            }
            
        }
        
        /// <summary>
        /// Handles user interface elements when the UserReportTemplateReportFragment changes.
        /// </summary>
        /// <param name="args">An object containing information about a change
        /// to a property (such as <see cref="BaseOutputFlowDocument.UserReportTemplate">UserReportTemplate</see>).</param>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // CreateDocumentContent reads NetworkCCG.Network without a null check, so the rebuild
            // is skipped until a network is assigned.
            if (Network != null)
                CreateDocumentContent();
        }

        /// <summary>
        /// Updates the user interface when the signal timing user setttings changes.
        /// </summary>
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {            
            // The format is re-read before rebuilding so the new rows use it; for a leg order
            // change the format is simply read again and the new leg order is picked up inside
            // populatePhaseActuationTable.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            CreateDocumentContent();
        }

        /// <summary>
        /// Updates the user interface when the report fragment settings change.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary> 
        /// This method creates the Phase Actuation Analysis Table in the report fragment.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // fnDict collects footnote texts keyed by footnote mark across all sites; rowsExist
            // records whether any site wrote at least one row.
            SortedDictionary<string, string> fnDict;
            bool rowsExist = false;
            bool footnotesVisible;

            // This method populates the Phase Actuation Analysis table
            if (NetworkCCG.Network.NetworkOutput != null)
            {
                // One dictionary for the whole table, so a footnote mark used at several sites is
                // listed once; the sorted keys list "1" before "2".
                fnDict = new SortedDictionary<string, string>();

                // Clear table row group
                tablerowgroupPhaseActuationAnalysisOutput.Rows.Clear();

                // Each site appends its heading, leg rows and green period rows after those of the
                // previous site, in SortedNetworkSites order.
                foreach (NetworkSite networkSite in NetworkCCG.SortedNetworkSites)
                {
                    // The call is made for every site regardless of earlier results, because it
                    // writes the rows as well as reporting whether any were written.
                    if (populatePhaseActuationTable(networkSite, fnDict))
                        rowsExist = true;
                }

                // No rows, so populate the table with a single row
                if (!rowsExist)
                {
                    // Placeholder row shown when no site has a green period with a reportable
                    // arrival flag.
                    TableRow tableRow = new TableRow();

                    TableCell tableCell = new TableCell(new Paragraph(new Run("There are no movements with Minor Phase Actuation at these Sites.")));
                    
                    tableCell.Padding = new Thickness(0, 3, 0, 3);
                    // Spanning every column lets the message run across the full table width.
                    tableCell.ColumnSpan = tablePhaseActuationAnalysis.Columns.Count;
                    tableRow.Foreground = Brushes.DarkBlue;
                    
                    tableRow.Cells.Add(tableCell);

                    tablerowgroupPhaseActuationAnalysisOutput.Rows.Add(tableRow);
                }

                // Manage padding
                applyRowLeftRightPadding(tablerowgroupPhaseActuationAnalysisOutput);

                // Set visibility of footnotes
                if (UserRepTemplateReportFragment != null)
                    footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
                else
                    footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 111).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11102).FootnotesVisible;

                // Footnote rows are cleared on every rebuild, even when footnotes are hidden, so
                // switching them off removes rows from an earlier build; fnDict is filled either
                // way.
                tablerowgroupFootnote.Rows.Clear();

                // Populated table
                if (footnotesVisible)
                    PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }
        }

        /// <summary>
        /// This method adds the data for the Phase Actuation Analysis table display to the flow document.
        /// </summary>
        /// <param name="networkSite">The network site whose movements are listed.</param>
        /// <param name="fnDict">The footnotes collected for the report fragment.</param>
        /// <returns>True if at least one row was added for the site.</returns>
        private bool populatePhaseActuationTable(NetworkSite networkSite, SortedDictionary<string, string> fnDict)
        {
            Site site = networkSite.Site;
            Outputset outputSet = networkSite.SiteOutputset;
            // The current output sequence maps the phase positions stored on each green period to
            // phase names.
            Output_sequence currentOutputSequence = outputSet.CurrentOutputSequence;

            int colCount = tablePhaseActuationAnalysis.Columns.Count;

            bool rowsExist = false;
            // The site heading row is built up front but added only when the first leg with rows
            // is found, so sites with no reportable green periods add nothing to the table.
            bool siteRowAdded = false;

            // Site Name
            TableRow tableRow = new TableRow();

            TableCell tableCell = createSiteNameCell(site);
            tableCell.ColumnSpan = colCount;
            tableCell.Padding = new Thickness(0, 3, 0, 3);
            tableRow.Cells.Add(tableCell);

            // Legs follow the user's report leg order, starting leg and pairing options, so
            // changing those options changes row order.
            foreach (Output_leg outputleg in outputSet.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // Skip legs where no movement is controlled by the signals
                if (outputSet.Output_movement_vehicle_ods.Where(o => o.Origin == outputleg.Orientation && o.MovVehOD.IsPossibleAndExisting)
                    .SelectMany(o => o.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists))
                    .All(m => m.Effective_control == 4))
                    continue;

                // The preceding check skips legs where every calculated movement class has
                // Effective_control 4; because All is true on an empty sequence, a leg with no
                // calculated classes is skipped too. This first pass then decides whether the leg
                // will write any row before its heading is added, and must use the same filters as
                // the writing pass below.
                bool legRowsExist = false;

                foreach (Output_movement_vehicle_od i in outputSet.Output_movement_vehicle_ods.Where(i => i.Origin == outputleg.Orientation && i.MovVehOD.IsPossibleAndExisting).OrderBy(i => i.LocalDestinationForSorting))
                    foreach (Output_movement_vehicle_od_mc m in i.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists && m.Effective_control != 4))
                    {
                        int green_periods = m.Green_periods;

                        // Green periods are numbered from 1 to Green_periods and looked up by
                        // number, so a record is expected for each number in that range.
                        for (int gp = 1; gp <= green_periods; gp++)
                        {
                            Output_movement_vehicle_od_mc_gp mov = m.Output_movement_vehicle_od_mc_gps.FirstOrDefault(o => o.Greenperiod == gp);

                            // Only flags other than 0 and 3 produce a row; the writing pass skips
                            // exactly those two values.
                            if (mov.Prob_veh_arrival_flag != 0 && mov.Prob_veh_arrival_flag != 3)
                            {
                                legRowsExist = true;
                                rowsExist = true;
                            }
                        }
                    }

                if (!legRowsExist)
                    continue;

                if (!siteRowAdded)
                {
                    siteRowAdded = true;
                    // Added at most once per site, just before the first leg heading.
                    tablerowgroupPhaseActuationAnalysisOutput.Rows.Add(tableRow);
                }

                // Moving to a new leg affects the coloring of the rows
                TableRow tableRowLeg = new TableRow();
                // The alternate background marks the leg heading; if the resource is not found the
                // cast yields null and the row keeps the default background.
                tableRowLeg.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // The orientation label comes from a resource keyed by the orientation's enum
                // name, followed by the leg name, as in "label: leg name".
                tableCell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()), outputleg.Leg.Name))));
                tableCell.Padding = new Thickness(0, 3, 0, 3);
                tableCell.ColumnSpan = tablePhaseActuationAnalysis.Columns.Count;

                tableRowLeg.Cells.Add(tableCell);

                tablerowgroupPhaseActuationAnalysisOutput.Rows.Add(tableRowLeg);

                foreach (Output_movement_vehicle_od outputmovod in outputSet.Output_movement_vehicle_ods.Where(i => i.Origin == outputleg.Orientation && i.MovVehOD.IsPossibleAndExisting).OrderBy(i => i.LocalDestinationForSorting))
                {
                    // Same Effective_control 4 test as the leg filter, applied per movement so
                    // fully uncontrolled movements write no rows.
                    if (outputmovod.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists).All(mov => mov.Effective_control == 4))
                        continue;

                    foreach (Output_movement_vehicle_od_mc outputmovmc in outputmovod.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists && m.Effective_control != 4))
                    {
                        // gpRow counts the rows actually written for this movement class, while
                        // gpCount is the number of green period records it holds.
                        int gpRow = 1;
                        int gpCount = outputmovmc.Output_movement_vehicle_od_mc_gps.Count;

                        // each GP is its own line/row
                        for (int greenPeriod = 1; greenPeriod <= outputmovmc.Green_periods; greenPeriod++)
                        {
                            // The record for this green period number, matched the same way as in
                            // the first pass.
                            Output_movement_vehicle_od_mc_gp mov = outputmovmc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod);

                            // Green periods flagged 0 or 3 write no row and leave gpRow unchanged.
                            if (mov.Prob_veh_arrival_flag == 0 || mov.Prob_veh_arrival_flag == 3)
                                continue;

                            // The last row of a movement is drawn with a divider line
                            bool lastRow = (greenPeriod == outputmovmc.Green_periods) && (gpRow == gpCount);

                            TableRow tableRowGp = new TableRow();

                            // The identifying columns (ID, turn, class, flow) are filled only on
                            // the first row written for the movement. Later rows of the same
                            // movement leave them blank, so they read as continuation lines.
                            if (gpRow == 1)
                            {
                                if (lastRow)
                                {
                                    // Divider cells and value cells carry the same text; only the
                                    // bottom divider styling differs, so the two branches must
                                    // stay in step column by column.
                                    tableRowGp.Cells.Add(createDividerCell(outputmovod.MovVehOD.Display_od_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tableRowGp.Cells.Add(createDividerCell(outputmovod.MovVehOD.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tableRowGp.Cells.Add(createDividerCell(outputmovmc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    // Flow is shown as a whole number, so 412.6 appears as "413".
                                    tableRowGp.Cells.Add(createDividerCell(outputmovmc.Flow.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tableRowGp.Cells.Add(createDividerCell(greenPeriod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    tableRowGp.Cells.Add(createValueCell(outputmovod.MovVehOD.Display_od_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tableRowGp.Cells.Add(createValueCell(outputmovod.MovVehOD.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tableRowGp.Cells.Add(createValueCell(outputmovmc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tableRowGp.Cells.Add(createValueCell(outputmovmc.Flow.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tableRowGp.Cells.Add(createValueCell(greenPeriod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                }
                            }
                            else
                            {
                                // The blank cells keep the column positions aligned with the
                                // header. The cell count per row must stay the same as in the
                                // first-row branch.
                                if (lastRow)
                                {
                                    tableRowGp.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tableRowGp.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tableRowGp.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tableRowGp.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tableRowGp.Cells.Add(createDividerCell(greenPeriod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    tableRowGp.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tableRowGp.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tableRowGp.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tableRowGp.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tableRowGp.Cells.Add(createValueCell(greenPeriod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                }
                            }

                            // Start_phase and End_phase hold phase positions in the current
                            // sequence, and each is resolved to the phase at that position to show
                            // its name.
                            Phase phase1 = currentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == mov.Start_phase);

                            Phase phase2 = currentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == mov.End_phase);

                            if (lastRow)
                            {
                                tableRowGp.Cells.Add(createDividerCell(phase1.Name, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRowGp.Cells.Add(createDividerCell(phase2.Name, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                // Empty cells keep later values under their header columns; the
                                // cell count per row must match the table's columns.
                                tableRowGp.Cells.Add(createDividerCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                                // These five timing values use the user's timing number format
                                // from _formatTimingResults.
                                tableRowGp.Cells.Add(createDividerCell(mov.Start_intergrn_noact.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRowGp.Cells.Add(createDividerCell(mov.Start_loss.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRowGp.Cells.Add(createDividerCell(mov.End_gain.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRowGp.Cells.Add(createDividerCell(mov.Adjusted_lost_time_noact.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRowGp.Cells.Add(createDividerCell(mov.Min_green_noact.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                // Tmin_noact always uses one decimal place, for example 7.26
                                // becomes "7.3".
                                tableRowGp.Cells.Add(createDividerCell(mov.Tmin_noact.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRowGp.Cells.Add(createDividerCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                tableRowGp.Cells.Add(createValueCell(phase1.Name, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRowGp.Cells.Add(createValueCell(phase2.Name, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRowGp.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                                tableRowGp.Cells.Add(createValueCell(mov.Start_intergrn_noact.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRowGp.Cells.Add(createValueCell(mov.Start_loss.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRowGp.Cells.Add(createValueCell(mov.End_gain.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRowGp.Cells.Add(createValueCell(mov.Adjusted_lost_time_noact.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRowGp.Cells.Add(createValueCell(mov.Min_green_noact.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRowGp.Cells.Add(createValueCell(mov.Tmin_noact.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRowGp.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            }

                            // Flags 1 and 2 add the arrival probability as the last cell, with the
                            // flag value as its superscript mark, and register the matching
                            // footnote text.
                            if (mov.Prob_veh_arrival_flag == 1 || mov.Prob_veh_arrival_flag == 2)
                            {
                                // The mark doubles as the footnote key and as the suffix of the
                                // footnote resource name.
                                string fnStar = mov.Prob_veh_arrival_flag == 1 ? "1" : "2";
                                addFootnote(fnDict, fnStar);

                                if (lastRow)
                                    tableRowGp.Cells.Add(createDividerRightSuperscriptCell(fnStar, mov.Prob_veh_arrival.ToString("F1"), TextAlignment.Center));
                                else
                                    tableRowGp.Cells.Add(createRightSuperscriptCell(fnStar, mov.Prob_veh_arrival.ToString("F1"), TextAlignment.Center));
                            }

                            // Incremented only after a written row, so gpRow counts written rows
                            // rather than green period numbers.
                            gpRow++;
                            // The row is added only after all its cells exist, keeping it below
                            // its leg heading and any earlier green period rows.
                            tablerowgroupPhaseActuationAnalysisOutput.Rows.Add(tableRowGp);
                        }
                    }
                }
            }

            // True when at least one leg of the site wrote green period rows, which also means the
            // site heading was added.
            return rowsExist;
        }

        /// <summary>
        /// Registers a footnote mark once per build: the first use stores the text from the
        /// resource named with the key, and later uses of the same key leave the dictionary
        /// unchanged. If the resource is not found or is not a string, the stored text is null.
        /// </summary>
        void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
                fnDict.Add(key, this.TryFindResource(string.Format("reportTimingAnalysisPhaseActuationFootnote_{0}", key)) as string);
        }
        
    }
}
