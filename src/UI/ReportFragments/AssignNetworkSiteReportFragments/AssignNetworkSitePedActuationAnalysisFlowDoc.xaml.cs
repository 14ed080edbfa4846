/*
 * Builds the pedestrian actuation analysis table in a flow document from a network site's output
 * set. It adds a header row for each leg that has signalised pedestrian movements, then one row
 * per green period of each movement, and ends with a separate block for the diagonal crossing.
 * Footnote ids used by the probability column are collected in a sorted dictionary during the
 * build, then written to the footnote table. The content is cleared and rebuilt each time the
 * report template fragment changes or the leg order setting fires, which is hooked up while a
 * scheme is assigned.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSitePedActuationAnalysisFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Read only once, in the constructor, so every rebuild uses the number format in effect
        /// when this document was created.
        /// </summary>
        private string _formatTimingResults;

        public AssignNetworkSitePedActuationAnalysisFlowDoc() : base()
        {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            InitializeComponent();
        }

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            // Detach from the old scheme before attaching for the new one, so replacing a scheme
            // never leaves two handlers that each rebuild the table; clearing the scheme leaves
            // the handler detached.
            if (args.OldValue != null) UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            if (args.NewValue != null) UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The template fragment controls whether footnotes show, so the table and footnotes
            // are rebuilt to match.
            CreateDocumentContent();
        }

        void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            // Heading row colour and paragraph style follow the current site output option.
            trActuation.Background = GetSiteOutputOptionBrush();
            paraActuation.Style = GetSiteOutputOptionParaStyle();

        }

        protected override void CreateDocumentContent()
        {
            // Keys are footnote ids "1" to "3", each added once, and the dictionary keeps them in
            // order for the footnote table.
            SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>();
            AlroVex.SI.Data.Outputset outputset = SiteOutput;
            int footnoteId;

            // Sites without signals, without running pedestrian movements, with only zebra
            // movements, or without a scheme get no table: both blocks are taken out of the
            // document and nothing else is built.
            if (!NetworkSite.Site.IsSignals || !NetworkSite.Site.HasRunningMovementPeds || NetworkSite.Site.HasZebraMovementPedsOnly || AssignScheme == null)
            {
                Blocks.Remove(PedestrianActuationAnalysis);
                Blocks.Remove(PedestrianActuationAnalysisFootnotes);
                return;
            }

            // Clearing first stops a rebuild from appending a second copy of every row.
            tablerowgroupPedestrianActuationAnalysisOutput.Rows.Clear();

            // Legs follow the user's report order, starting leg and pairing options, and only legs
            // with a signalised pedestrian movement get a block.
            foreach (Leg leg in NetworkSite.Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov))
            {
                TableRow tableRow = new TableRow();
                tableRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // The orientation label comes from a resource keyed by the enum name; if no
                // resource is found TryFindResource returns null and the text starts with ": " and
                // the leg name.
                TableCell tableCell = new TableCell(new Paragraph(new Run($"{TryFindResource($"enumLegOrientation_{leg.Orientation.ToString()}")}: {leg.Name}"))) { Padding = new Thickness(0, 3, 0, 3) };
                tableCell.ColumnSpan = tablePedestrianActuationAnalysis.Columns.Count;
                tableRow.Cells.Add(tableCell);

                tablerowgroupPedestrianActuationAnalysisOutput.Rows.Add(tableRow);

                // Despite its name, this counts movements rather than green periods: it starts at
                // 1 and goes up once per movement at the end of the loop below.
                int actuationGreenPeriods = 1;
                // Number of output movements on this leg, used with actuationGreenPeriods to tell
                // which movement is the leg's last.
                int legOutputMovementPedCount = outputset.SortedOutputMovementPeds.Count(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped));

                foreach (Output_movement_ped movPed in outputset.SortedOutputMovementPeds.Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)))
                {
                    for (int greenPeriod = 1; greenPeriod <= movPed.Green_periods; greenPeriod++)
                    {
                        // Entry holding this green period's timing values, matched on Greenperiod.
                        Output_movement_ped_gp outputMovPedGP = movPed.Output_movement_ped_gps.FirstOrDefault(m => m.Greenperiod == greenPeriod);

                        // the last green period of every movement but the leg's last one closes with a divider line
                        bool useDivider = greenPeriod == movPed.Green_periods && actuationGreenPeriods != legOutputMovementPedCount;
                        // Example: a leg with two movements gives a count of 2; movement 1
                        // (counter 1) with two green periods puts divider cells on its second row,
                        // while the last row of movement 2 (counter 2) gets none.
                        Func<string, TextAlignment, TableCell> createCell = (text, alignment) => useDivider
                            ? createDividerCell(text, alignment, enumSITableCellSuperscript.Superscript)
                            : createValueCell(text, alignment, enumSITableCellSuperscript.Superscript);

                        TableRow row = new TableRow();

                        // Id, crossing type and demand appear only on a movement's first green
                        // period; later periods get blank cells so their values stay under the
                        // same columns.
                        if (greenPeriod == 1)
                        {
                            row.Cells.Add(createCell(movPed.Movement_ped.Display_id, TextAlignment.Left));

                            string crossingTypeKey = getCrossingTypeResourceKey(movPed);
                            if (crossingTypeKey != null)
                            {
                                row.Cells.Add(createCell(TryFindResource(crossingTypeKey) as string, TextAlignment.Left));
                            }

                            // F0 rounds demand to a whole number, for example 123.6 shows as
                            // "124".
                            row.Cells.Add(createCell(movPed.Demand_flow_total.ToString("F0"), TextAlignment.Left));
                        }
                        else
                        {
                            row.Cells.Add(createCell("", TextAlignment.Left));
                            row.Cells.Add(createCell("", TextAlignment.Left));
                            row.Cells.Add(createCell("", TextAlignment.Left));
                        }
                        row.Cells.Add(createCell(greenPeriod.ToString(), TextAlignment.Left));

                        // Start and end phases are found by matching a phase's Position against
                        // the start and end phase numbers stored for this green period.
                        Phase phase1 = outputset.CurrentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == movPed.Output_movement_ped_gps.FirstOrDefault(m => m.Greenperiod == greenPeriod).Start_phase);
                        Phase phase2 = outputset.CurrentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == movPed.Output_movement_ped_gps.FirstOrDefault(m => m.Greenperiod == greenPeriod).End_phase);

                        row.Cells.Add(createCell(phase1.Name, TextAlignment.Center));
                        row.Cells.Add(createCell(phase2.Name, TextAlignment.Center));
                        // An empty cell keeps the following timing values in their columns.
                        row.Cells.Add(createCell("", TextAlignment.Center));
                        // These four timing values use the user's report number format.
                        row.Cells.Add(createCell(outputMovPedGP.Start_intergrn_noact.ToString(_formatTimingResults), TextAlignment.Center));
                        row.Cells.Add(createCell(outputMovPedGP.Adjusted_lost_time_noact.ToString(_formatTimingResults), TextAlignment.Center));
                        row.Cells.Add(createCell(outputMovPedGP.Ped_minimum_time.ToString(_formatTimingResults), TextAlignment.Center));
                        row.Cells.Add(createCell(outputMovPedGP.Eff_min_walk_time_noact.ToString(_formatTimingResults), TextAlignment.Center));
                        // Tmin always shows one decimal place, whatever the user's number format.
                        row.Cells.Add(createCell(outputMovPedGP.Tmin_noact.ToString("F1"), TextAlignment.Center));
                        row.Cells.Add(createCell("", TextAlignment.Center));

                        // Option 0 shows a dash; options 1 to 3 show the probability with that
                        // option number as its footnote; other values add no cell to this row.
                        if (outputMovPedGP.Prob_ped_arrival_option == 0)
                        {
                            row.Cells.Add(createCell("-", TextAlignment.Center));
                        }
                        else if (outputMovPedGP.Prob_ped_arrival_option >= 1 && outputMovPedGP.Prob_ped_arrival_option <= 3)
                        {
                            // Example: option 2 registers footnote "2", and a probability of 0.46
                            // shows as "0.5" with a superscript 2.
                            footnoteId = outputMovPedGP.Prob_ped_arrival_option;
                            addFootnote(fnDict, footnoteId.ToString());
                            string probability = outputMovPedGP.Prob_ped_arrival.ToString("F1");
                            // A divider version is chosen here too, so the probability cell lines
                            // up with the rest of a divider row.
                            row.Cells.Add(useDivider
                                ? createDividerRightSuperscriptCell(footnoteId.ToString(), probability, TextAlignment.Center)
                                : createRightSuperscriptCell(footnoteId.ToString(), probability, TextAlignment.Center));
                        }

                        tablerowgroupPedestrianActuationAnalysisOutput.Rows.Add(row);
                    }

                    actuationGreenPeriods++;
                }
            }

            // The diagonal crossing is listed once, after all legs, under its own header row
            // instead of under a leg.
            Output_movement_ped outputMovPedDiagonal = outputset.OutputMovementPed_DiagonalCrossing;

            if (outputMovPedDiagonal != null)
            {
                TableRow tableRow = new TableRow();
                tableRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                TableCell tableCellDiagonal = new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string))) { Padding = new Thickness(0, 3, 0, 3) };
                tableCellDiagonal.ColumnSpan = tablePedestrianActuationAnalysis.Columns.Count;
                tableRow.Cells.Add(tableCellDiagonal);
                tablerowgroupPedestrianActuationAnalysisOutput.Rows.Add(tableRow);

                // Unlike the leg rows, each diagonal green period repeats id, crossing type and
                // demand, and its cells are plain value cells.
                for (int diagonalGreenPeriod = 1; diagonalGreenPeriod <= outputMovPedDiagonal.Green_periods; diagonalGreenPeriod++)
                {
                    TableRow row = new TableRow();

                    Output_movement_ped_gp diagonalOutputMovPedGP = outputMovPedDiagonal.Output_movement_ped_gps.FirstOrDefault(o => o.Greenperiod == diagonalGreenPeriod);

                    // Diagonal rows have no leg-end check, so plain value cells are used
                    // throughout.
                    row.Cells.Add(createValueCell(outputMovPedDiagonal.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    string crossingTypeKey = getCrossingTypeResourceKey(outputMovPedDiagonal);
                    if (crossingTypeKey != null)
                    {
                        row.Cells.Add(createValueCell(TryFindResource(crossingTypeKey) as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }

                    row.Cells.Add(createValueCell(outputMovPedDiagonal.Demand_flow_total.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(diagonalGreenPeriod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    Phase phase1 = outputset.CurrentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == outputMovPedDiagonal.Output_movement_ped_gps.FirstOrDefault(m => m.Greenperiod == diagonalGreenPeriod).Start_phase);
                    Phase phase2 = outputset.CurrentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == outputMovPedDiagonal.Output_movement_ped_gps.FirstOrDefault(m => m.Greenperiod == diagonalGreenPeriod).End_phase);

                    row.Cells.Add(createValueCell(phase1.Name, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(phase2.Name, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(diagonalOutputMovPedGP.Start_intergrn_noact.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(diagonalOutputMovPedGP.Adjusted_lost_time_noact.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(diagonalOutputMovPedGP.Ped_minimum_time.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(diagonalOutputMovPedGP.Eff_min_walk_time_noact.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(diagonalOutputMovPedGP.Tmin_noact.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    if (diagonalOutputMovPedGP.Prob_ped_arrival_option == 0)
                    {
                        row.Cells.Add(createValueCell("-", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    }
                    else if (diagonalOutputMovPedGP.Prob_ped_arrival_option == 1)
                    {
                        // The footnote number is the same as the arrival option, as in the leg
                        // rows.
                        footnoteId = 1;
                        addFootnote(fnDict, footnoteId.ToString());
                        row.Cells.Add(createRightSuperscriptCell(footnoteId.ToString(), diagonalOutputMovPedGP.Prob_ped_arrival.ToString("F1"), TextAlignment.Center));
                    }
                    else if (diagonalOutputMovPedGP.Prob_ped_arrival_option == 2)
                    {
                        footnoteId = 2;
                        addFootnote(fnDict, footnoteId.ToString());
                        row.Cells.Add(createRightSuperscriptCell(footnoteId.ToString(), diagonalOutputMovPedGP.Prob_ped_arrival.ToString("F1"), TextAlignment.Center));
                    }
                    else if (diagonalOutputMovPedGP.Prob_ped_arrival_option == 3)
                    {
                        footnoteId = 3;
                        addFootnote(fnDict, footnoteId.ToString());
                        // Option 3 alone uses a divider cell for the probability in diagonal rows.
                        row.Cells.Add(createDividerRightSuperscriptCell(footnoteId.ToString(), diagonalOutputMovPedGP.Prob_ped_arrival.ToString("F1"), TextAlignment.Center));
                    }

                    tablerowgroupPedestrianActuationAnalysisOutput.Rows.Add(row);
                }
            }

            // Called after both the leg and diagonal rows are added, so the padding covers every
            // row in the group.
            applyRowLeftRightPadding(tablerowgroupPedestrianActuationAnalysisOutput);

            bool footnotesVisible;
            // A template fragment decides footnote visibility when one is set; otherwise the
            // standard report settings entry for this fragment is used.
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 131).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 13102).FootnotesVisible;
            }

            // Old footnotes are always cleared, so when footnotes are hidden the footnote table
            // stays empty, and when shown it lists only the ids used in this build.
            tablerowgroupFootnote.Rows.Clear();
            if (footnotesVisible)
            {
                PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }
        }

        /// <summary>
        /// Maps the movement's numeric Type to a crossing type resource key; type 3 is split by
        /// Stage_no 0 or 1, and any other value returns null, in which case callers add no crossing
        /// type cell.
        /// </summary>
        private string getCrossingTypeResourceKey(Output_movement_ped movPed)
        {
            if ((int)movPed.Type == 1)
            {
                return "reportPedestrianAnalysisCrossingTypeFull";
            }
            if ((int)movPed.Type == 2)
            {
                return "reportPedestrianAnalysisCrossingTypeSlip";
            }
            if ((int)movPed.Type == 3)
            {
                if (movPed.Stage_no == 0)
                {
                    return "reportPedestrianAnalysisCrossingTypeStage1";
                }
                if (movPed.Stage_no == 1)
                {
                    return "reportPedestrianAnalysisCrossingTypeStage2";
                }
                return null;
            }
            if ((int)movPed.Type == 4)
            {
                return "reportPedestrianAnalysisCrossingTypeDiagonal";
            }
            return null;
        }

        /// <summary>
        /// The first call for an id stores its text and later calls do nothing; the text comes from
        /// a resource whose key ends in the id, for example
        /// "reportPedestrianAnalysisPedestrianActuationFootnote_2", and is stored as null if that
        /// resource is not found.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource(string.Format("reportPedestrianAnalysisPedestrianActuationFootnote_{0}", key)) as string);
            }
        }
    }
}
