/*
 * Builds the pedestrian actuation analysis table of a report flow document for a signalised site,
 * and rebuilds it whenever the report template fragment or the leg-order setting changes.
 * CreateDocumentContent clears the output rows and writes, for each leg with signalised pedestrian
 * movements, a header row and then one row per green period of each pedestrian output movement. A
 * diagonal-crossing section follows if the output set has one. While rows are written, the
 * footnote numbers they use are collected in a sorted dictionary, which is then handed to
 * PopulateFootnotes if footnotes are visible. The helper methods pick crossing-type text, choose
 * divider or plain cells, and add the probability cell with its superscript footnote marker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using Leg = AlroVex.SI.Data.Leg;
using Output_movement_ped = AlroVex.SI.Data.Output_movement_ped;
using Output_movement_ped_gp = AlroVex.SI.Data.Output_movement_ped_gp;
using Phase = AlroVex.SI.Data.Phase;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SitePedActuationAnalysisFlowDoc.xaml
    /// </summary>
    public partial class SitePedActuationAnalysisFlowDoc
    {
        #region Fields

        /// <summary>
        /// Number format for most timing columns, read once in the constructor, so a later change
        /// to the setting only reaches new instances of this fragment.
        /// </summary>
        private string _formatTimingResults;

        #endregion

        #region Setup

        public SitePedActuationAnalysisFlowDoc()
        {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            InitializeComponent();
        }

        /// <summary>
        /// The base handler runs first, then the leg-order event subscription follows the site. It
        /// is dropped when an old site existed and added when a new one is set, so swapping one
        /// site for another keeps exactly one subscription.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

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
        /// The rebuild is skipped while no site is attached, because CreateDocumentContent reads
        /// Site properties straight away.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            if 
                (Site != null) 
                    CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the whole table so that the leg header rows and their movements follow the new
        /// leg order.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the whole table so that footnote visibility from the standard report settings
        /// is applied again.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region XAML document formatting code

        /// <summary>
        /// Generates document content by populating the table rows
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Local collection to store variables for populating footnotes
            var fnDict = new SortedDictionary<string, string>();

            // Clearing first keeps repeated rebuilds from stacking duplicate rows in the same row
            // group.
            tablerowgroupPedestrianActuationAnalysisOutput.Rows.Clear();

            ///////////////////////////////////////////////////////////////////
            // This code deals with Pedestrian movements

            if 
                (!Site.IsSignals || !Site.HasRunningMovementPeds || Site.HasZebraMovementPedsOnly)
            {
                // For sites without signals, without running pedestrian movements, or with only
                // zebra crossings, both the table block and its footnote block are removed from
                // the document. Nothing in this method adds them back on a later rebuild.
                Blocks.Remove(PedestrianActuationAnalysis);
                Blocks.Remove(PedestrianActuationAnalysisFootnotes);
                return;
            }

            #region Actuated pedestrians

            // Green period counter, shared by the leg loop and the diagonal loop and reset to 1
            // before each movement.
            int greenPeriod;
            // Legs are ordered by the three report-order interface settings and then filtered to
            // those with a signalised pedestrian movement, so legs without one get no header row.
            foreach 
                (var leg in Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, 
                                                                  UserSettingsManager.Options_Interface.StartingLegInReports, 
                                                                  UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov))
            {
                // Leg header row spanning every column: the orientation text looked up from an
                // enum-named resource key, then a colon and the leg name.
                var legRow = new TableRow {Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush};
                legRow.Cells.Add(new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource(string.Format("enumLegOrientation_{0}", leg.Orientation.ToString())), leg.Name))))
                    {
                        Padding = new Thickness(0, 3.0, 0, 3.0),
                        ColumnSpan = tablePedestrianActuationAnalysis.Columns.Count
                    });
                tablerowgroupPedestrianActuationAnalysisOutput.Rows.Add(legRow);

                // gpCounter is the 1-based position of the current movement within this leg, and
                // gpCounterTotal counts the leg's matching movements. For example, with three
                // movements of two green periods each, dividers go under period 2 of movements 1
                // and 2, but not under movement 3.
                int gpCounter = 1; 
                var gpCounterTotal = Outputset.SortedOutputMovementPeds.Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)).Count();

                foreach 
                    (var movPed in Outputset.SortedOutputMovementPeds.Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)))
                {
                    // Periods run from 1 to Green_periods inclusive, so a movement with zero green
                    // periods adds no rows at all.
                    greenPeriod = 1;
                    while (greenPeriod <= movPed.Green_periods)
                    {
                        // The green-period output record is matched by its Greenperiod number, not
                        // by its index in the list.
                        var outputMovPed_Gp = movPed.Output_movement_ped_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod);
                        var tableRow        = new System.Windows.Documents.TableRow();

                        // The last green period of a movement is separated from the next movement of the same leg
                        var withDivider = greenPeriod == movPed.Green_periods && gpCounter != gpCounterTotal;

                        // The order in which columns is added to Rows requires the order in the XAML to be followed

                        #region Ped movement ID, crossing type and flow rate (first green period only)

                        if (greenPeriod == 1)
                        {
                            // Only the first green period row shows the movement ID, crossing type
                            // and flow rate. The crossing type cell is added only when a resource
                            // key exists for the movement type.
                            addPedestrianCell(tableRow, movPed.Movement_ped.Display_id, TextAlignment.Left, withDivider);

                            var crossingTypeKey = getCrossingTypeResourceKey(movPed);
                            if (crossingTypeKey != null)
                                addPedestrianCell(tableRow, TryFindResource(crossingTypeKey) as string, TextAlignment.Left, withDivider);

                            // Total demand flow is shown as a whole number with format F0.
                            addPedestrianCell(tableRow, movPed.Demand_flow_total.ToString("F0"), TextAlignment.Left, withDivider);
                        }
                        else
                        {
                            // Later green periods get three blank cells so the following columns
                            // keep their positions, because cells are placed by order and not by
                            // column name.
                            addPedestrianCell(tableRow, "", TextAlignment.Left, withDivider);
                            addPedestrianCell(tableRow, "", TextAlignment.Left, withDivider);
                            addPedestrianCell(tableRow, "", TextAlignment.Left, withDivider);
                        }

                        #endregion

                        #region Ped crossing 'Green period'

                        addPedestrianCell(tableRow, greenPeriod.ToString(), TextAlignment.Left, withDivider);

                        #endregion

                        #region Start and end phases for Peds

                        // Start and end phases are stored as phase positions in the green-period
                        // record. They are resolved to phases of the current output sequence so
                        // that their names can be displayed.
                        var phaseF = Outputset.CurrentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == movPed.Output_movement_ped_gps.FirstOrDefault(m => m.Greenperiod == greenPeriod).Start_phase);
                        var phaseT = Outputset.CurrentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == movPed.Output_movement_ped_gps.FirstOrDefault(m => m.Greenperiod == greenPeriod).End_phase);

                        addPedestrianCell(tableRow, phaseF.Name, TextAlignment.Right, withDivider);
                        addPedestrianCell(tableRow, phaseT.Name, TextAlignment.Right, withDivider);
                        // Blank cell that fills the column after the two phase names.
                        addPedestrianCell(tableRow, "", TextAlignment.Right, withDivider);

                        #endregion

                        #region Timings without pedestrian actuation

                        // The first four timing values use the user's report number format, while
                        // Tmin_noact below is always shown with one decimal place.
                        addPedestrianCell(tableRow, outputMovPed_Gp.Start_intergrn_noact.ToString(_formatTimingResults), TextAlignment.Right, withDivider);
                        addPedestrianCell(tableRow, outputMovPed_Gp.Adjusted_lost_time_noact.ToString(_formatTimingResults), TextAlignment.Right, withDivider);
                        addPedestrianCell(tableRow, outputMovPed_Gp.Ped_minimum_time.ToString(_formatTimingResults), TextAlignment.Right, withDivider);
                        addPedestrianCell(tableRow, outputMovPed_Gp.Eff_min_walk_time_noact.ToString(_formatTimingResults), TextAlignment.Right, withDivider);
                        addPedestrianCell(tableRow, outputMovPed_Gp.Tmin_noact.ToString("F1"), TextAlignment.Right, withDivider);
                        addPedestrianCell(tableRow, "", TextAlignment.Right, withDivider);

                        #endregion

                        #region Ped crossing 'Probability of pedestrian arrivals'

                        // Adds the probability cell and, for options 1 to 3, also records the
                        // matching footnote text in fnDict.
                        addProbabilityOfArrivalCell(tableRow, fnDict, outputMovPed_Gp, withDivider);

                        #endregion

                        tablerowgroupPedestrianActuationAnalysisOutput.Rows.Add(tableRow);
                        greenPeriod++;
                    }

                    gpCounter++;
                }
            }

            #endregion

            #region Diagonal pedestrians

            // The diagonal crossing is a single output movement held apart from the per-leg
            // movements, and it is listed after all the legs.
            var outputMovPedDiagonal = Outputset.OutputMovementPed_DiagonalCrossing;

            if (outputMovPedDiagonal != null)
            {
                // Header row for the diagonal section, spanning all columns like the leg header
                // rows.
                var diagonalRow = new TableRow {Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush};
                diagonalRow.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)))
                    {
                        Padding = new Thickness(0, 3.0, 0, 3.0),
                        ColumnSpan = tablePedestrianActuationAnalysis.Columns.Count
                    });
                tablerowgroupPedestrianActuationAnalysisOutput.Rows.Add(diagonalRow);

                // Resets the shared counter that the leg loop left past its last value.
                greenPeriod = 1;

                while (greenPeriod <= outputMovPedDiagonal.Green_periods)
                {
                    #region New row settings

                    // Diagonal rows use plain value cells and no dividers. Unlike leg rows, they
                    // repeat the movement ID, crossing type and flow rate on every green period.
                    var tableRow_AllRedPeriodSetting = new TableRow();
                    var outputMovPedDiagonal_Gp = outputMovPedDiagonal.Output_movement_ped_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod);

                    #endregion

                    #region Ped movement ID and crossing type

                    // Movement ID goes in the first column, with the default alignment of
                    // createValueCell.
                    tableRow_AllRedPeriodSetting.Cells.Add(createValueCell(outputMovPedDiagonal.Movement_ped.Display_id));

                    var crossingTypeKey = getCrossingTypeResourceKey(outputMovPedDiagonal);
                    if (crossingTypeKey != null)
                        tableRow_AllRedPeriodSetting.Cells.Add(createValueCell(TryFindResource(crossingTypeKey) as string));

                    #endregion

                    #region Ped crossing 'Flow rate'

                    tableRow_AllRedPeriodSetting.Cells.Add(createValueCell(outputMovPedDiagonal.Demand_flow_total.ToString("F0")));

                    #endregion

                    #region Ped crossing 'Green period'

                    tableRow_AllRedPeriodSetting.Cells.Add(createValueCell(greenPeriod.ToString()));

                    #endregion

                    #region Start and end phases for Peds

                    // Phase lookup works the same way as for leg movements: green-period phase
                    // positions are matched against the current output sequence.
                    var phaseF = Outputset.CurrentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == outputMovPedDiagonal.Output_movement_ped_gps.FirstOrDefault(m => m.Greenperiod == greenPeriod).Start_phase);
                    var phaseT = Outputset.CurrentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == outputMovPedDiagonal.Output_movement_ped_gps.FirstOrDefault(m => m.Greenperiod == greenPeriod).End_phase);

                    tableRow_AllRedPeriodSetting.Cells.Add(createValueCell(phaseF.Name, TextAlignment.Right));
                    tableRow_AllRedPeriodSetting.Cells.Add(createValueCell(phaseT.Name, TextAlignment.Right));
                    tableRow_AllRedPeriodSetting.Cells.Add(createValueCell("", TextAlignment.Right));

                    #endregion

                    #region Timings without pedestrian actuation

                    // Same timing columns and formats as the leg rows, written through
                    // createValueCell directly rather than addPedestrianCell.
                    tableRow_AllRedPeriodSetting.Cells.Add(createValueCell(outputMovPedDiagonal_Gp.Start_intergrn_noact.ToString(_formatTimingResults), TextAlignment.Right));
                    tableRow_AllRedPeriodSetting.Cells.Add(createValueCell(outputMovPedDiagonal_Gp.Adjusted_lost_time_noact.ToString(_formatTimingResults), TextAlignment.Right));
                    tableRow_AllRedPeriodSetting.Cells.Add(createValueCell(outputMovPedDiagonal_Gp.Ped_minimum_time.ToString(_formatTimingResults), TextAlignment.Right));
                    tableRow_AllRedPeriodSetting.Cells.Add(createValueCell(outputMovPedDiagonal_Gp.Eff_min_walk_time_noact.ToString(_formatTimingResults), TextAlignment.Right));
                    tableRow_AllRedPeriodSetting.Cells.Add(createValueCell(outputMovPedDiagonal_Gp.Tmin_noact.ToString("F1"), TextAlignment.Right));
                    tableRow_AllRedPeriodSetting.Cells.Add(createValueCell("", TextAlignment.Right));

                    #endregion

                    #region Ped crossing 'Probability of pedestrian arrivals'

                    // Probability sequence settings are stored within each Ped_gp
                    switch (outputMovPedDiagonal_Gp.Prob_ped_arrival_option)
                    {
                        // Option 0 shows a dash and records no footnote. Options 1 to 3 record the
                        // footnote whose number matches the option, then show the probability with
                        // one decimal and a superscript of that number. Option 3 uses the divider
                        // variant of the superscript cell, and any other value adds no cell.
                        case 0:
                            tableRow_AllRedPeriodSetting.Cells.Add(createValueCell("-", TextAlignment.Right));
                            break;
                        case 1: // Sequence
                            addFootnote(fnDict, "1");
                            tableRow_AllRedPeriodSetting.Cells.Add(createRightSuperscriptCell("1", outputMovPedDiagonal_Gp.Prob_ped_arrival.ToString("F1"), TextAlignment.Right));
                            break;
                        case 2: // Set probability
                            addFootnote(fnDict, "2");
                            tableRow_AllRedPeriodSetting.Cells.Add(createRightSuperscriptCell("2", outputMovPedDiagonal_Gp.Prob_ped_arrival.ToString("F1"), TextAlignment.Right));
                            break;
                        case 3: // Automatic
                            addFootnote(fnDict, "3");
                            tableRow_AllRedPeriodSetting.Cells.Add(createDividerRightSuperscriptCell("3", outputMovPedDiagonal_Gp.Prob_ped_arrival.ToString("F1"), TextAlignment.Right));
                            break;
                    }

                    #endregion

                    #region Finishing

                    // The row is added only after all its cells are built, then the counter moves
                    // to the next green period.
                    tablerowgroupPedestrianActuationAnalysisOutput.Rows.Add(tableRow_AllRedPeriodSetting);
                    greenPeriod++;

                    #endregion
                }
            }

            // Left and right row padding is applied once, after both the leg rows and the diagonal
            // rows are in the row group.
            applyRowLeftRightPadding(tablerowgroupPedestrianActuationAnalysisOutput);

            #endregion

            #region Footnotes

            // Visibility of footnotes can be reset by users. The code thus needs to clear updated output before adding new.
            tablerowgroupFootnote.Rows.Clear();
            // A report template fragment, when attached, decides footnote visibility. Otherwise
            // the standard settings for report 131, fragment 13102, decide it. In both cases only
            // the footnotes collected in fnDict are written, in key order.
            if (UserRepTemplateReportFragment != null)
            {
                if 
                    ((bool) UserRepTemplateReportFragment.FootnotesVisible)
                    PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }
            else if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 131).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 13102).FootnotesVisible)
                PopulateFootnotes(tablerowgroupFootnote, fnDict);

            #endregion
        }

        /// <summary>
        /// Returns the resource key of the crossing type text, or null when no crossing type is shown
        /// </summary>
        private string getCrossingTypeResourceKey(Output_movement_ped movPed)
        {
            // Type 1 and type 2 map to fixed keys, and type 4 maps to the diagonal key. Type 3
            // depends on Stage_no: 0 gives the Stage1 key, 1 gives the Stage2 key, and any other
            // stage gives null. Unknown types also give null, and callers then leave out the cell.
            switch ((int)movPed.Type)
            {
                case 1:
                    return "reportPedestrianAnalysisCrossingTypeFull";
                case 2:
                    return "reportPedestrianAnalysisCrossingTypeSlip";
                case 3:
                    if (movPed.Stage_no == 0)
                        return "reportPedestrianAnalysisCrossingTypeStage1";
                    if (movPed.Stage_no == 1)
                        return "reportPedestrianAnalysisCrossingTypeStage2";
                    return null;
                case 4:
                    return "reportPedestrianAnalysisCrossingTypeDiagonal";
                default:
                    return null;
            }
        }

        /// <summary>
        /// withDivider picks the cell variant that draws the separator under the last green period
        /// of a movement. Otherwise a plain value cell with the same text and alignment is added.
        /// </summary>
        private void addPedestrianCell(TableRow tableRow, string text, TextAlignment alignment, bool withDivider)
        {
            if (withDivider)
                tableRow.Cells.Add(createDividerCell(text, alignment));
            else
                tableRow.Cells.Add(createValueCell(text, alignment));
        }

        /// <summary>
        /// The probability option picks the footnote number: 1 for sequence, 2 for set probability,
        /// 3 for automatic. Option 0 adds a dash cell with no footnote, and any other value returns
        /// without adding a cell.
        /// </summary>
        private void addProbabilityOfArrivalCell(TableRow tableRow, SortedDictionary<string, string> fnDict, Output_movement_ped_gp outputMovPed_Gp, bool withDivider)
        {
            // Probability sequence settings are stored within each Ped_gp
            string footNoteNumber;
            switch (outputMovPed_Gp.Prob_ped_arrival_option)
            {
                case 0:
                    addPedestrianCell(tableRow, "-", TextAlignment.Right, withDivider);
                    return;
                case 1: // Sequence
                    footNoteNumber = "1";
                    break;
                case 2: // Set probability
                    footNoteNumber = "2";
                    break;
                case 3: // Automatic
                    footNoteNumber = "3";
                    break;
                default:
                    return;
            }

            // The footnote is recorded before the cell is built, so that every superscript in the
            // table has a matching entry in fnDict.
            addFootnote(fnDict, footNoteNumber);
            if (withDivider)
                tableRow.Cells.Add(createDividerRightSuperscriptCell(footNoteNumber, outputMovPed_Gp.Prob_ped_arrival.ToString("F1"), TextAlignment.Right));
            else
                tableRow.Cells.Add(createRightSuperscriptCell(footNoteNumber, outputMovPed_Gp.Prob_ped_arrival.ToString("F1"), TextAlignment.Right));
        }

        /// <summary>
        /// Only the first use of a key adds an entry, so a footnote shared by many rows is listed
        /// once. For key "2" the text comes from resource
        /// reportPedestrianAnalysisPedestrianActuationFootnote_2, and the value is null when that
        /// resource is not found.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
                fnDict.Add(key, TryFindResource(string.Format("reportPedestrianAnalysisPedestrianActuationFootnote_{0}", key)) as string);
        }

        #endregion

    }
}
