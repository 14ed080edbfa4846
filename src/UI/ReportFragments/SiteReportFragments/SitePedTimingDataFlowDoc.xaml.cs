/*
 * Builds the pedestrian timing data section of a site's signal timing report as a WPF flow
 * document table. CreateDocumentContent first clears the output row group. It then writes a header
 * row and movement rows for each leg with signalised pedestrian movements, and optionally a block
 * for the diagonal crossing. Last, it fills the footnote table from ids collected in a sorted
 * dictionary while the rows were built. The content is rebuilt when the report template fragment
 * changes while a site is set, and when the leg order option raises its event. That subscription
 * follows the Site property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Utilities;


namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SitePedTimingDataFlowDoc.xaml
    /// </summary>
    public partial class SitePedTimingDataFlowDoc : BaseSiteOutputFlowDocument
    {
        /// <summary>
        /// Number format from the user's signal timing output options, applied with ToString to
        /// every timing value. Crossing speed is the exception and always uses "F1". It is read
        /// once in the constructor, so an instance keeps the format it was created with.
        /// </summary>
        string _formatTimingResults;

        public SitePedTimingDataFlowDoc()
        {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            InitializeComponent();
        }
        
        /// <summary>
        /// Keeps one leg-order subscription per assigned site: the handler is detached for the old
        /// site and attached for the new one. Without the removal, replacing a site would leave an
        /// extra handler and each leg-order change would rebuild the content more than once.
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
        /// Rebuilds only when a site is set, because CreateDocumentContent reads Site members with
        /// no null check.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            if (Site != null)
            {
                CreateDocumentContent();
            }            
        }

        /// <summary>
        /// Rebuilds the table so the leg header rows come out in the newly chosen leg order.
        /// </summary>
        void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the whole document, the same way the leg order handler does.
        /// </summary>
        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds every row from the current Site and Outputset, so it can run repeatedly. Each
        /// movement row gets one cell per column, built by createValueCell or, for clearance 2, by
        /// createRightSuperscriptCell.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            #region cleanup

            // Footnote texts keyed by footnote id. addFootnote fills it while rows are built, and
            // PopulateFootnotes reads it at the end. Because it is sorted, footnote "1" comes
            // before "2" whatever order the rows use them. It is local, so each rebuild starts
            // with no footnotes.
            var cleanup = new SortedDictionary<string, string>();

            // Sets the crossing speed unit label from the site's unit system before the early
            // return below, so the label follows the site even when the table is dropped.
            if (Site.Units == (int)enumUnits.US)
            {
                runCrossingSpeed.Text = TryFindResource("unitstring_Ft_S") as string;
            }
            else
            {
                runCrossingSpeed.Text = TryFindResource("unitstring_M_S") as string;
            }

            // The table and footnote blocks are removed, and nothing more is built, when the site
            // is not signalised, has no running pedestrian movements, or has only zebra pedestrian
            // movements.
            if (!Site.IsSignals || !Site.HasRunningMovementPeds || Site.HasZebraMovementPedsOnly)
            {
                Blocks.Remove(PedestrianTimingData);
                Blocks.Remove(PedestrianTimingDataFootnotes);
                return;
            }

            // Clearing first keeps a rebuild from appending a second copy of every row.
            tablerowgroupPedestrianTimingDataOutput.Rows.Clear();

            #endregion

            #region output timing movements

            //  Generate table of results for individual pedestrian movements

            foreach (var leg in Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov))
            {
                // Legs arrive in the user's report order (leg order, starting leg and pairing
                // option), filtered to those with signalised pedestrian movements. Each gets a
                // header row on the alternate background brush.
                var legRow = new TableRow();

                legRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                TableCell legCell;

                // Orientation text is the resource named "enumLegOrientation_" plus the enum
                // value's name, followed by a colon and the leg name. If that resource is missing,
                // TryFindResource returns null and string.Format writes nothing in its place.
                legCell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource(String.Concat("enumLegOrientation_", leg.Orientation.ToString())), leg.Name))));

                legCell.Padding = new Thickness(0, 3, 0, 3);

                // Spanning every column makes the header a full-width divider above the leg's
                // movements.
                legCell.ColumnSpan = tablePedestrianTimingData.Columns.Count;

                legRow.Cells.Add(legCell);

                tablerowgroupPedestrianTimingDataOutput.Rows.Add(legRow);

                // Output movements keep the output set's sorted order but are filtered to those
                // whose movement is in this leg's signalised movement list. An output movement
                // listed on no leg is not shown by this loop.
                foreach (Output_movement_ped outputPedMov in Outputset.SortedOutputMovementPeds.Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)))
                {
                    var movRow = new TableRow();

                    // Stays empty unless clearance 2 is programmed with option 1 or 2. An empty id
                    // is what the value branch passes to createRightSuperscriptCell.
                    string fnID = "";

                    movRow.Cells.Add(createValueCell(outputPedMov.Movement_ped.Display_id, TextAlignment.Left));

                    // Crossing type cell

                    switch ((int)outputPedMov.Type)
                    {
                        // The type, cast to int, chooses the crossing label: 1 full, 2 slip, 3
                        // staged, 4 diagonal. For type 3, stage 0 gives the stage 1 label and
                        // stage 1 gives the stage 2 label. Any other stage number or type adds no
                        // cell here, leaving the row one cell short.
                        case 1:
                            movRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Center));
                            break;

                        case 2:
                            movRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Center));
                            break;

                        case 3:
                            if (outputPedMov.Stage_no == 0)
                            {
                                movRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Center));
                            }
                            else if (outputPedMov.Stage_no == 1)
                            {
                                movRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Center));
                            }
                            break;

                        case 4:
                            movRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Center));
                            break;

                        default:
                            break;
                    }

                    // Crossing speed always has one decimal, whatever the user's timing number
                    // format is.
                    movRow.Cells.Add(createValueCell(outputPedMov.Movement_ped.Crossing_speed.ToString("F1"), TextAlignment.Center));

                    movRow.Cells.Add(createValueCell(outputPedMov.Movement_ped.Minimum_walk_time.ToString(_formatTimingResults), TextAlignment.Center));

                    movRow.Cells.Add(createValueCell(outputPedMov.Movement_ped.Minimum_clearance_time.ToString(_formatTimingResults), TextAlignment.Center));

                    // Clearance 1 time

                    if (!outputPedMov.Movement_ped.Clearance1_time_user)
                    {
                        // Clearance 1 reads "Prog" when it is not user-set. When it and minimum
                        // green are both user-set, the cell shows minimum green minus minimum
                        // walk; for example 12 - 7 gives 5. Otherwise the stored Clearance1_time
                        // is shown.
                        movRow.Cells.Add(createValueCell("Prog", TextAlignment.Center));
                    }
                    else if (outputPedMov.Movement_ped.Minimum_green_time_user)
                    {
                        movRow.Cells.Add(createValueCell((outputPedMov.Movement_ped.Minimum_green_time - outputPedMov.Movement_ped.Minimum_walk_time).ToString(_formatTimingResults), TextAlignment.Center));
                    }
                    else
                    {
                        movRow.Cells.Add(createValueCell(outputPedMov.Movement_ped.Clearance1_time.ToString(_formatTimingResults), TextAlignment.Center));
                    }

                    // Clearance 2 time

                    if (outputPedMov.Movement_ped.Clearance2_time_option == 1)
                    {
                        // Options 1 and 2 both show "Prog" but carry different superscript ids,
                        // and the matching footnote tells them apart. addFootnote stores each id
                        // once, however many rows use it.
                        fnID = "1";
                        addFootnote(cleanup, fnID);
                        movRow.Cells.Add(createRightSuperscriptCell(fnID, "Prog", TextAlignment.Center));
                    }
                    else if (outputPedMov.Movement_ped.Clearance2_time_option == 2)
                    {
                        fnID = "2";
                        addFootnote(cleanup, fnID);
                        movRow.Cells.Add(createRightSuperscriptCell(fnID, "Prog", TextAlignment.Center));
                    }
                    else
                    {
                        // Any other option shows the stored clearance 2 value, with the empty
                        // footnote id.
                        movRow.Cells.Add(createRightSuperscriptCell(fnID, outputPedMov.Movement_ped.Clearance2_time.ToString(_formatTimingResults), TextAlignment.Center));
                    }

                    // Minimum and maximum green show their values only when user-set; otherwise
                    // they read "Prog".
                    movRow.Cells.Add(outputPedMov.Movement_ped.Minimum_green_time_user ? createValueCell(outputPedMov.Movement_ped.Minimum_green_time.ToString(_formatTimingResults), TextAlignment.Right) : createValueCell("Prog", TextAlignment.Right));

                    movRow.Cells.Add(outputPedMov.Movement_ped.Maximum_green_time_user ? createValueCell(outputPedMov.Movement_ped.Maximum_green_time.ToString(_formatTimingResults), TextAlignment.Right) : createValueCell("Prog", TextAlignment.Right));

                    // Actuation option 0 shows "None", 1 shows "Prog", and 2 shows the actuation
                    // percent in the timing format. Any other option adds no cell.
                    switch (outputPedMov.Movement_ped.Actuation_option)
                    {
                        case 0:
                            movRow.Cells.Add(createValueCell("None", TextAlignment.Right));
                            break;
                        case 1:
                            movRow.Cells.Add(createValueCell("Prog", TextAlignment.Right));
                            break;
                        case 2:
                            movRow.Cells.Add(createValueCell(outputPedMov.Movement_ped.Actuation_percent.ToString(_formatTimingResults), TextAlignment.Right));
                            break;
                        default:
                            break;
                    }

                    // The walk-time-extended and high-priority flags render as "Y" or "-".
                    if (outputPedMov.Movement_ped.Is_walk_time_extended)
                    {
                        movRow.Cells.Add(createValueCell("Y", TextAlignment.Right));
                    }
                    else
                    {
                        movRow.Cells.Add(createValueCell("-", TextAlignment.Right));
                    }

                    if (outputPedMov.Movement_ped.Is_high_priority)
                    {
                        movRow.Cells.Add(createValueCell("Y", TextAlignment.Right));
                    }
                    else
                    {
                        movRow.Cells.Add(createValueCell("-", TextAlignment.Right));
                    }

                    // Start loss and end gain are always shown as numbers in the timing format.
                    movRow.Cells.Add(createValueCell(outputPedMov.Movement_ped.Start_loss.ToString(_formatTimingResults), TextAlignment.Right));

                    movRow.Cells.Add(createValueCell(outputPedMov.Movement_ped.End_gain.ToString(_formatTimingResults), TextAlignment.Right));


                    // Added right after its leg's header row and any earlier movements, so
                    // movements sit under their leg.
                    tablerowgroupPedestrianTimingDataOutput.Rows.Add(movRow);
                }
            }

            // Generate table of results for diagonal pedestrian movements


            var diagonal = Outputset.OutputMovementPed_DiagonalCrossing;

            // The diagonal crossing gets its own titled section after all legs, with the same
            // columns and the same cell rules as the leg rows. When the output set has no diagonal
            // movement, the section is left out.
            if (diagonal != null)
            {
                var legRow = new TableRow();

                legRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                TableCell legCell;

                legCell = new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)));

                legCell.Padding = new Thickness(0, 3, 0, 3);

                legCell.ColumnSpan = tablePedestrianTimingData.Columns.Count;

                legRow.Cells.Add(legCell);

                tablerowgroupPedestrianTimingDataOutput.Rows.Add(legRow);

                var movRow = new TableRow();

                // Footnote ids added here go into the same dictionary as the leg rows, so a
                // footnote those rows already added is not listed twice.
                string fnID = "";

                // Cells below are added in the same column order as for leg movements, so the
                // diagonal row lines up under the shared header.
                movRow.Cells.Add(createValueCell(diagonal.Movement_ped.Display_id, TextAlignment.Left));

                // Crossing type cell

                switch ((int)diagonal.Type)
                {
                    case 1:
                        movRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Center));
                        break;

                    case 2:
                        movRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Center));
                        break;

                    case 3:
                        if (diagonal.Stage_no == 0)
                        {
                            movRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Center));
                        }
                        else if (diagonal.Stage_no == 1)
                        {
                            movRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Center));
                        }
                        break;

                    case 4:
                        movRow.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Center));
                        break;

                    default:
                        break;
                }

                movRow.Cells.Add(createValueCell(diagonal.Movement_ped.Crossing_speed.ToString("F1"), TextAlignment.Center));

                movRow.Cells.Add(createValueCell(diagonal.Movement_ped.Minimum_walk_time.ToString(_formatTimingResults), TextAlignment.Center));

                movRow.Cells.Add(createValueCell(diagonal.Movement_ped.Minimum_clearance_time.ToString(_formatTimingResults), TextAlignment.Center));

                // Clearance 1 time

                if (!diagonal.Movement_ped.Clearance1_time_user)
                {
                    movRow.Cells.Add(createValueCell("Prog", TextAlignment.Center));
                }
                else if (diagonal.Movement_ped.Minimum_green_time_user)
                {
                    movRow.Cells.Add(createValueCell((diagonal.Movement_ped.Minimum_green_time - diagonal.Movement_ped.Minimum_walk_time).ToString(_formatTimingResults), TextAlignment.Center));
                }
                else
                {
                    movRow.Cells.Add(createValueCell(diagonal.Movement_ped.Clearance1_time.ToString(_formatTimingResults), TextAlignment.Center));
                }

                // Clearance 2 time

                if (diagonal.Movement_ped.Clearance2_time_option == 1)
                {
                    fnID = "1";
                    addFootnote(cleanup, fnID);
                    movRow.Cells.Add(createRightSuperscriptCell(fnID, "Prog", TextAlignment.Center));
                }
                else if (diagonal.Movement_ped.Clearance2_time_option == 2)
                {
                    fnID = "2";
                    addFootnote(cleanup, fnID);
                    movRow.Cells.Add(createRightSuperscriptCell(fnID, "Prog", TextAlignment.Center));
                }
                else
                {
                    movRow.Cells.Add(createRightSuperscriptCell(fnID, diagonal.Movement_ped.Clearance2_time.ToString(_formatTimingResults), TextAlignment.Center));
                }

                movRow.Cells.Add(diagonal.Movement_ped.Minimum_green_time_user ? createValueCell(diagonal.Movement_ped.Minimum_green_time.ToString(_formatTimingResults), TextAlignment.Right) : createValueCell("Prog", TextAlignment.Right));

                movRow.Cells.Add(diagonal.Movement_ped.Maximum_green_time_user ? createValueCell(diagonal.Movement_ped.Maximum_green_time.ToString(_formatTimingResults), TextAlignment.Right) : createValueCell("Prog", TextAlignment.Right));

                switch (diagonal.Movement_ped.Actuation_option)
                {
                    case 0:
                        movRow.Cells.Add(createValueCell("None", TextAlignment.Right));
                        break;
                    case 1:
                        movRow.Cells.Add(createValueCell("Prog", TextAlignment.Right));
                        break;
                    case 2:
                        movRow.Cells.Add(createValueCell(diagonal.Movement_ped.Actuation_percent.ToString(_formatTimingResults), TextAlignment.Right));
                        break;
                    default:
                        break;
                }

                if (diagonal.Movement_ped.Is_walk_time_extended)
                {
                    movRow.Cells.Add(createValueCell("Y", TextAlignment.Right));
                }
                else
                {
                    movRow.Cells.Add(createValueCell("-", TextAlignment.Right));
                }

                if (diagonal.Movement_ped.Is_high_priority)
                {
                    movRow.Cells.Add(createValueCell("Y", TextAlignment.Right));
                }
                else
                {
                    movRow.Cells.Add(createValueCell("-", TextAlignment.Right));
                }

                movRow.Cells.Add(createValueCell(diagonal.Movement_ped.Start_loss.ToString(_formatTimingResults), TextAlignment.Right));
                movRow.Cells.Add(createValueCell(diagonal.Movement_ped.End_gain.ToString(_formatTimingResults), TextAlignment.Right));

                tablerowgroupPedestrianTimingDataOutput.Rows.Add(movRow);

            }

            // Runs once after all rows exist, so it pads both the leg rows and the diagonal rows.
            applyRowLeftRightPadding(tablerowgroupPedestrianTimingDataOutput);

            #endregion

            #region populate footnotes

            bool footnotesVisible;

            // Footnote visibility comes from the attached report template fragment when there is
            // one. Otherwise it comes from the standard report settings entry with the report and
            // fragment ids shown. Both of those entries must exist, because each FirstOrDefault
            // result is dereferenced directly.
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 131).
                      StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 13104).FootnotesVisible;
            }

            // Cleared even when footnotes are hidden, so footnotes from an earlier build do not
            // stay on screen after being turned off.
            tablerowgroupFootnote.Rows.Clear();

            if (footnotesVisible)
            {
                // Only ids that some row referenced during this build are in the dictionary, so
                // footnotes appear only for markers actually used.
                PopulateFootnotes(tablerowgroupFootnote, cleanup);
            }

            #endregion
        }

        /// <summary>
        /// Stores each footnote id once. Its text is the resource named
        /// "reportPedestrianAnalysisTimingDataFootnote_" plus the id, so id "2" reads
        /// "reportPedestrianAnalysisTimingDataFootnote_2". If the resource is missing, the stored
        /// text is null.
        /// </summary>
        void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource("reportPedestrianAnalysisTimingDataFootnote_" + key) as string);
            }
        }
    }
}
