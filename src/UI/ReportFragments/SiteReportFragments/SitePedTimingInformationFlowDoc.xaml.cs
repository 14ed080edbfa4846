/*
 * Builds the pedestrian timing table of a site report as a WPF flow document. For signalised sites
 * with running pedestrian movements, it writes one heading row per leg, in the user's leg order,
 * and then one row per green period of each pedestrian movement on that leg. A diagonal crossing,
 * if the output set has one, follows in its own section. As rows are built, footnote numbers go
 * into a sorted dictionary shared by the whole build, and the footnote table is filled from it
 * when footnotes are visible. Sites without such movements have both the table block and the
 * footnote block removed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SitePedTimingInformationFlowDoc : BaseSiteOutputFlowDocument
    {
        /// <summary>
        /// Number format for most timing cells, read from user settings only in the constructor, so
        /// every rebuild of this instance uses the format that was current when it was created.
        /// </summary>
        private string _formatTimingResults;

        public SitePedTimingInformationFlowDoc()
        {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

            InitializeComponent();
        }

        /// <summary>
        /// Moves the settings subscription along with the Site property: it is detached for the old
        /// site and attached for the new one, so a site-to-site change leaves exactly one
        /// subscription and clearing the site leaves none.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            if (args.OldValue != null)
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;

            if (args.NewValue != null)
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        /// <summary>
        /// Rebuilds only once a site is set, because CreateDocumentContent reads Site and Outputset
        /// throughout.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Site == null)
                return;

            CreateDocumentContent();
        }

        /// <summary>
        /// Attached to the leg order change event, so changing the leg order rebuilds the table
        /// with the legs in their new order.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Loads the control contents
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Maps footnote number to footnote text for every marker used in the rows. As a sorted
            // string-keyed dictionary it orders by string, so the keys "1", "10" and "2" come out
            // in that order.
            SortedDictionary<string, string> fnDict = new();

            // The crossing speed column heading follows the site's units: US sites get the
            // feet-per-second label, any other unit setting gets metres per second.
            if (Site.Units == (int)enumUnits.US)
                runCrossingSpeed.Text = TryFindResource("unitstring_Ft_S") as string;
            else
                runCrossingSpeed.Text = TryFindResource("unitstring_M_S") as string;

            // Non-signalised sites, sites without running pedestrian movements and sites with only
            // zebra crossings get no table at all, and no rows or footnotes are built.
            if (!Site.IsSignals || !Site.HasRunningMovementPeds || Site.HasZebraMovementPedsOnly)
            {
                // Remove the unused ones
                Blocks.Remove(PedestrianTimingInformation);
                Blocks.Remove(PedestrianTimingInformationFootnote);
                return;
            }

            #region Analysis output

            // Clears the rows from any earlier build so that a rebuild does not append a second
            // copy of the table.
            tablerowgroupPedestrianTimingInformationOutput.Rows.Clear();

            // Legs with no signalised pedestrian movement are skipped entirely and get no heading
            // row.
            foreach (Leg leg in Site.SortedLegs_Sort_By_User_Settings(
                UserSettingsManager.Options_Interface.LegOrderInReports,
                UserSettingsManager.Options_Interface.StartingLegInReports,
                UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
                .Where(leg => leg.HasSignalisedPedMov))
            {
                // Add a row with the leg name at the start of each new section
                TableRow row = new TableRow();
                row.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                // The heading cell spans every table column and shows the localised orientation
                // label, a colon and the leg name.
                row.Cells.Add(new TableCell(new Paragraph(new Run(
                    string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation), leg.Name))))
                { Padding = new Thickness(0, 3, 0, 3), ColumnSpan = tablePedestrianTimingInformation.Columns.Count });

                tablerowgroupPedestrianTimingInformationOutput.Rows.Add(row);

                int movementNo = 1;
                // Counts this leg's movements with the same filter the loop below uses, so that
                // movementNo equals noOfMovements exactly on the leg's last movement. For example,
                // a leg with movement A (2 green periods) and movement B (1) yields: A period 1
                // without a divider, A period 2 with a divider, and B period 1 without one.
                int noOfMovements = Outputset.SortedOutputMovementPeds
                    .Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped))
                    .Count();

                foreach (Output_movement_ped outputMovementPed in Outputset.SortedOutputMovementPeds
                    .Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)))
                {
                    // Only the first green period passes showMovement, so the movement id and
                    // crossing type appear once per movement. A movement with zero green periods
                    // adds no rows but still advances movementNo.
                    for (int greenPeriod = 1; greenPeriod <= outputMovementPed.Green_periods; greenPeriod++)
                    {
                        // The last green period of a movement is separated from the next movement of the leg
                        bool divider = greenPeriod == outputMovementPed.Green_periods && movementNo != noOfMovements;

                        // Row for next green period
                        tablerowgroupPedestrianTimingInformationOutput.Rows.Add(
                            createPedestrianTimingRow(fnDict, outputMovementPed, greenPeriod, greenPeriod == 1, divider));
                    }

                    movementNo++;
                }
            }

            // The diagonal crossing is not tied to any leg, so it is placed after all leg sections
            // under its own heading.
            Output_movement_ped diagonalCrossing = Outputset.OutputMovementPed_DiagonalCrossing;

            if (diagonalCrossing != null)
            {
                // Add a row heading the diagonal crossing section
                TableRow row = new TableRow();
                row.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                row.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)))
                { Padding = new Thickness(0, 3, 0, 3), ColumnSpan = tablePedestrianTimingInformation.Columns.Count });

                tablerowgroupPedestrianTimingInformationOutput.Rows.Add(row);

                // Every diagonal row shows the movement columns and none draws a divider.
                for (int greenPeriod = 1; greenPeriod <= diagonalCrossing.Green_periods; greenPeriod++)
                {
                    // Row for next green period
                    tablerowgroupPedestrianTimingInformationOutput.Rows.Add(
                        createPedestrianTimingRow(fnDict, diagonalCrossing, greenPeriod, true, false));
                }
            }

            // Called once all heading, leg and diagonal rows are in the group.
            applyRowLeftRightPadding(tablerowgroupPedestrianTimingInformationOutput);

            #endregion

            #region Footnotes and footer

            bool footnotesVisible;

            // A user report template's own footnote setting takes precedence over the standard
            // report settings.
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 131)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 13101)
                    .FootnotesVisible;
            }

            if (footnotesVisible)
            {
                // Footnote rows are cleared before repopulating, for the same reason as the table
                // rows above. The dictionary is filled whether or not footnotes are shown.
                runFootnoteFixed.Text = TryFindResource("reportPedestrianAnalysisFootnote_neg") as string;
                tablerowgroupFootnote.Rows.Clear();

                PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }
            else
            {
                runFootnoteFixed.Text = "";
                // With footnotes hidden, both the fixed footnote text and the numbered footnote
                // rows are emptied.
                tablerowgroupFootnote.Rows.Clear();
            }

            #endregion
        }

        /// <summary>
        /// Builds one table row whose cells must follow the table's column order. The local
        /// functions pick divider-styled or plain cells, so each cell call below stays the same
        /// whichever style the row uses.
        /// </summary>
        private TableRow createPedestrianTimingRow(SortedDictionary<string, string> fnDict, Output_movement_ped outputMovementPed, int greenPeriod, bool showMovement, bool divider)
        {
            TableRow tr = new TableRow();
            // Every later value is read from this entry, so the output must hold one green-period
            // entry for each number from 1 to Green_periods.
            Output_movement_ped_gp output_movement_ped_gp = outputMovementPed.Output_movement_ped_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod);
            string cellContent;

            TableCell valueCell(string text, TextAlignment alignment) => divider
                ? createDividerCell(text, alignment, enumSITableCellSuperscript.Superscript)
                : createValueCell(text, alignment, enumSITableCellSuperscript.Superscript);

            TableCell superscriptCell(string text) => divider
                ? createDividerSuperscriptCell(text, TextAlignment.Left)
                : createSuperscriptCell(text, TextAlignment.Left);

            TableCell rightSuperscriptCell(string superscript, string text) => divider
                ? createDividerRightSuperscriptCell(superscript, text, TextAlignment.Right)
                : createRightSuperscriptCell(superscript, text, TextAlignment.Right);

            if (showMovement)
            {
                tr.Cells.Add(valueCell(outputMovementPed.Movement_ped.Display_id, TextAlignment.Left));

                // Crossing type
                string crossingTypeKey = null;

                // Maps the numeric crossing type to a label resource. For type 3, a Stage_no of 0
                // selects the first-stage label and 1 selects the second-stage label.
                switch ((int)outputMovementPed.Type)
                {
                    case 1:
                        crossingTypeKey = "reportPedestrianAnalysisCrossingTypeFull";
                        break;

                    case 2:
                        crossingTypeKey = "reportPedestrianAnalysisCrossingTypeSlip";
                        break;

                    case 3:
                        if (outputMovementPed.Stage_no == 0)
                            crossingTypeKey = "reportPedestrianAnalysisCrossingTypeStage1";
                        else if (outputMovementPed.Stage_no == 1)
                            crossingTypeKey = "reportPedestrianAnalysisCrossingTypeStage2";
                        break;

                    case 4:
                        crossingTypeKey = "reportPedestrianAnalysisCrossingTypeDiagonal";
                        break;
                }

                if (crossingTypeKey != null)
                    tr.Cells.Add(valueCell(TryFindResource(crossingTypeKey) as string, TextAlignment.Left));
            }
            else
            {
                // Two blank cells stand in for the movement id and crossing type, so the remaining
                // cells stay under their own columns.
                tr.Cells.Add(valueCell("", TextAlignment.Left));
                tr.Cells.Add(valueCell("", TextAlignment.Left));
            }

            // Green periods
            tr.Cells.Add(valueCell(greenPeriod.ToString(), TextAlignment.Left));

            // Crossing distance
            if (outputMovementPed.Crossing_dist_user_spec)
            {
                // A user-specified crossing distance is marked with footnote 1 as a superscript
                // next to the value. Distances always use one decimal place, not the timing
                // format.
                cellContent = "1";
                addFootnote(fnDict, cellContent);

                tr.Cells.Add(rightSuperscriptCell(cellContent, outputMovementPed.Crossing_dist.ToString("F1")));
            }
            else
            {
                tr.Cells.Add(valueCell(outputMovementPed.Crossing_dist.ToString("F1"), TextAlignment.Right));
            }

            // Crossing speed
            tr.Cells.Add(valueCell(outputMovementPed.Movement_ped.Crossing_speed.ToString("F1"), TextAlignment.Right));

            // PRET 1
            tr.Cells.Add(valueCell(output_movement_ped_gp.Min_walk_time.ToString(_formatTimingResults), TextAlignment.Right));

            // Clearance 1
            if (output_movement_ped_gp.Clearance1_time_option == 1)
            {
                cellContent = "2";
                addFootnote(fnDict, cellContent);

                tr.Cells.Add(rightSuperscriptCell(cellContent, output_movement_ped_gp.Clearance1_time.ToString(_formatTimingResults)));
            }
            else if (output_movement_ped_gp.Clearance1_time_option == 2)
            {
                cellContent = "4";
                addFootnote(fnDict, cellContent);

                tr.Cells.Add(rightSuperscriptCell(cellContent, output_movement_ped_gp.Clearance1_time.ToString(_formatTimingResults)));
            }
            else
            {
                cellContent = "3";
                addFootnote(fnDict, cellContent);

                tr.Cells.Add(rightSuperscriptCell(cellContent, output_movement_ped_gp.Clearance1_time.ToString(_formatTimingResults)));
            }

            // Clearance 2
            if (output_movement_ped_gp.Clearance2_time_option == 1)
            {
                cellContent = "5";
                addFootnote(fnDict, cellContent);

                tr.Cells.Add(rightSuperscriptCell(cellContent, output_movement_ped_gp.Clearance2_time.ToString(_formatTimingResults)));
            }
            else if (output_movement_ped_gp.Clearance2_time_option == 2)
            {
                cellContent = "6";
                addFootnote(fnDict, cellContent);

                tr.Cells.Add(rightSuperscriptCell(cellContent, output_movement_ped_gp.Clearance2_time.ToString(_formatTimingResults)));
            }
            else
            {
                tr.Cells.Add(valueCell(output_movement_ped_gp.Clearance2_time.ToString(_formatTimingResults), TextAlignment.Right));
            }

            // Clearance total
            tr.Cells.Add(valueCell(output_movement_ped_gp.Clearance_time_total.ToString(_formatTimingResults), TextAlignment.Right));

            // Pedestrian minimum phase length
            if (output_movement_ped_gp.Ped_minimum_time_user_spec)
            {
                // The minimum phase length takes two cells, a value and a separate superscript
                // cell. The superscript cell holds "" when no footnote applies, so the column
                // count stays the same.
                cellContent = "7";
                addFootnote(fnDict, cellContent);

                tr.Cells.Add(valueCell(output_movement_ped_gp.Ped_minimum_time.ToString(_formatTimingResults), TextAlignment.Center));
                tr.Cells.Add(superscriptCell(cellContent));
            }
            else
            {
                tr.Cells.Add(valueCell(output_movement_ped_gp.Ped_minimum_time.ToString(_formatTimingResults), TextAlignment.Center));
                tr.Cells.Add(superscriptCell(""));
            }

            // Pedestrian maximum phase length
            if (output_movement_ped_gp.Ped_maximum_time_option == 0)
            {
                tr.Cells.Add(valueCell("-", TextAlignment.Center));
                tr.Cells.Add(superscriptCell(""));
            }
            else if (output_movement_ped_gp.Ped_maximum_time_option == 1)
            {
                cellContent = "8";
                addFootnote(fnDict, cellContent);

                tr.Cells.Add(valueCell(output_movement_ped_gp.Ped_maximum_time.ToString(_formatTimingResults), TextAlignment.Center));
                tr.Cells.Add(superscriptCell(cellContent));
            }
            else if (output_movement_ped_gp.Ped_maximum_time_option == 2)
            {
                cellContent = "9";
                addFootnote(fnDict, cellContent);

                tr.Cells.Add(valueCell(output_movement_ped_gp.Ped_maximum_time.ToString(_formatTimingResults), TextAlignment.Center));
                tr.Cells.Add(superscriptCell(cellContent));
            }

            // Probabilistic ped arrival
            if (output_movement_ped_gp.Prob_ped_arrival_option == 0)
            {
                tr.Cells.Add(valueCell("-", TextAlignment.Center));
                tr.Cells.Add(superscriptCell(""));
            }
            else if (output_movement_ped_gp.Prob_ped_arrival_option == 1)
            {
                cellContent = "10";
                addFootnote(fnDict, cellContent);

                tr.Cells.Add(valueCell(output_movement_ped_gp.Prob_ped_arrival.ToString("F1"), TextAlignment.Center));
                tr.Cells.Add(superscriptCell(cellContent));
            }
            else if (output_movement_ped_gp.Prob_ped_arrival_option == 2)
            {
                cellContent = "11";
                addFootnote(fnDict, cellContent);

                tr.Cells.Add(valueCell(output_movement_ped_gp.Prob_ped_arrival.ToString("F1"), TextAlignment.Center));
                tr.Cells.Add(superscriptCell(cellContent));
            }
            else if (output_movement_ped_gp.Prob_ped_arrival_option == 3)
            {
                cellContent = "12";
                addFootnote(fnDict, cellContent);

                tr.Cells.Add(valueCell(output_movement_ped_gp.Prob_ped_arrival.ToString("F1"), TextAlignment.Center));
                tr.Cells.Add(superscriptCell(cellContent));
            }

            // Walk extension, Total walk, Negative end gain, Effective green
            tr.Cells.Add(valueCell(output_movement_ped_gp.Walk_extension_time.ToString(_formatTimingResults), TextAlignment.Center));
            tr.Cells.Add(valueCell(output_movement_ped_gp.Total_walk_time.ToString(_formatTimingResults), TextAlignment.Center));
            tr.Cells.Add(valueCell(output_movement_ped_gp.Ped_negative_end_gain.ToString(_formatTimingResults), TextAlignment.Center));
            tr.Cells.Add(valueCell(output_movement_ped_gp.Eff_green.ToString(_formatTimingResults), TextAlignment.Center));

            return tr;
        }

        /// <summary>
        /// Records a footnote the first time its number is used. The ContainsKey check lets many
        /// rows share one number without the exception Add throws on a duplicate key. The text
        /// comes from the resource named by the number, so key "7" looks up
        /// "reportPedestrianAnalysisFootnote_7".
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
                fnDict.Add(key, TryFindResource(string.Format("reportPedestrianAnalysisFootnote_{0}", key)) as string);
        }
    }
}
