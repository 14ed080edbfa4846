/*
 * Builds the pedestrian timing section of a signalised site report as a WPF flow document, with
 * one table row for each green period of each pedestrian movement. CreateDocumentContent rebuilds
 * the table whenever the report template fragment changes while a network is set, or when the
 * leg-order setting event fires after a network has been assigned. For each leg, in the user's
 * report order, it adds a header row and then timing rows filled by addPedTimingCells. A diagonal
 * crossing follows in a block of its own. While building cells, addPedTimingCells records each
 * footnote number it uses in a dictionary that the whole build shares, and that dictionary fills
 * the footnote table at the end if footnotes are turned on.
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
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSitePedTimingInformationFlowDoc.xaml
    /// </summary>
    public partial class NetworkSitePedTimingInformationFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        // Var for the saved format string for formatting signal timing results
        private string _formatTimingResults;

        public NetworkSitePedTimingInformationFlowDoc()
        {
            // The number format is read once, here. Every timing value this instance formats uses
            // that string, even if the user setting changes later.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

            InitializeComponent();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            // The handler is removed before it is added again, so replacing one network with
            // another leaves a single subscription and one rebuild per setting change.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Building the content reads NetworkSite, so it is skipped until a network is present.
            if (Network != null)
                CreateDocumentContent();
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Both the row background and the paragraph style come from the base class's current
            // site output option, so they follow that property whenever it changes.
            trTimingInfo.Background = GetSiteOutputOptionBrush();
            paraTimingInfo.Style = GetSiteOutputOptionParaStyle();
        }

        protected override void CreateDocumentContent()
        {
            // Footnotes are gathered across every row of this build, keyed by footnote number as
            // text, with the resolved footnote text as the value. Keys sort as text, so "10" comes
            // before "2".
            var footnotes = new SortedDictionary<string, string>();

            // The unit system of the site decides which unit label the crossing speed heading
            // shows.
            if (NetworkSite.Site.Units == (int)enumUnits.US)
                runCrossingSpeed.Text = TryFindResource("unitstring_Ft_S") as string;
            else
                runCrossingSpeed.Text = TryFindResource("unitstring_M_S") as string;

            // Zebra movements at a signal are not coded as signalised movements but instead are normal Approach Movements
            // so the Pedestrian Timing Information table is not relevant to a site with only Zebra movements
            if (!NetworkSite.Site.IsSignals || !NetworkSite.Site.HasRunningMovementPeds || NetworkSite.Site.HasZebraMovementPedsOnly)
            {
                // The table is only relevant to signalised sites with running pedestrian movements
                // that are not solely zebra crossings. In other cases the table and its footnote
                // block are taken out of the document and nothing more is built.
                Blocks.Remove(PedestrianTimingInformation);
                Blocks.Remove(PedestrianTimingInformationFootnote);
                return;
            }

            // Clearing the rows first lets this method run again and again without rows piling up.
            tablerowgroupPedestrianTimingInformationOutput.Rows.Clear();

            // Legs are ordered by the interface's report settings: order, starting leg and
            // pairing. Only legs with a signalised pedestrian movement get a section.
            foreach (var leg in NetworkSite.Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                                                                                  UserSettingsManager.Options_Interface.StartingLegInReports,
                                                                                  UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
                                           .Where(leg => leg.HasSignalisedPedMov))
            {
                var legTimingRow = new TableRow();
                legTimingRow.Background = (TryFindResource("outputReportBrushTableRowAlternBackground") as Brush);
                // The header reads as the orientation resource text, a colon, then the leg name,
                // and it spans every column of the table.
                legTimingRow.Cells.Add(new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource($"enumLegOrientation_{leg.Orientation}"), leg.Name))))
                {
                    Padding = new Thickness(0, 3, 0, 3),
                    ColumnSpan = tablePedestrianTimingInformation.Columns.Count
                });
                tablerowgroupPedestrianTimingInformationOutput.Rows.Add(legTimingRow);

                // This counter is 1-based so it can be compared directly with movementsInLeg_Count
                // to spot the last movement of the leg.
                int legMovementCount = 1;

                // The count uses the same filter as the loop below, so the two agree on which
                // movement is last.
                var movementsInLeg_Count = NetworkSite.SiteOutputset.SortedOutputMovementPeds.Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)).Count();

                foreach (var outPedMovementInLeg in NetworkSite.SiteOutputset.SortedOutputMovementPeds.Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)))
                {
                    int greenPeriod = 1;

                    // Green periods are numbered from 1 up to and including Green_periods, one row
                    // each. A movement with zero periods adds no rows.
                    while (greenPeriod <= outPedMovementInLeg.Green_periods)
                    {
                        var movementRow_greenPeriod = new TableRow();

                        // The timing data for this row is the entry whose Greenperiod number
                        // matches the row.
                        var gps = outPedMovementInLeg.Output_movement_ped_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod);

                        // The last green period of a movement closes with a divider, unless it is the last movement of the leg
                        bool dividerRow = greenPeriod == outPedMovementInLeg.Green_periods && legMovementCount != movementsInLeg_Count;

                        // Only the first period shows the movement ID and crossing type. Later
                        // periods put blank cells in those columns so the timing columns stay
                        // aligned.
                        if (greenPeriod == 1)
                        {
                            movementRow_greenPeriod.Cells.Add(createTimingCell(dividerRow, outPedMovementInLeg.Movement_ped.Display_id, TextAlignment.Left));

                            var crossingTypeKey = getCrossingTypeResourceKey(outPedMovementInLeg);
                            if (crossingTypeKey != null)
                                movementRow_greenPeriod.Cells.Add(createTimingCell(dividerRow, TryFindResource(crossingTypeKey) as string, TextAlignment.Left));
                        }
                        else
                        {
                            movementRow_greenPeriod.Cells.Add(createTimingCell(dividerRow, "", TextAlignment.Left));
                            movementRow_greenPeriod.Cells.Add(createTimingCell(dividerRow, "", TextAlignment.Left));
                        }

                        movementRow_greenPeriod.Cells.Add(createTimingCell(dividerRow, greenPeriod.ToString(), TextAlignment.Left));

                        // The divider flag is passed on so every cell in the row draws with the
                        // same style.
                        addPedTimingCells(movementRow_greenPeriod, outPedMovementInLeg, gps, footnotes, dividerRow);

                        tablerowgroupPedestrianTimingInformationOutput.Rows.Add(movementRow_greenPeriod);
                        greenPeriod++;
                    }

                    legMovementCount++;
                }
            }

            // The diagonal crossing belongs to no leg, so it is listed after all legs under its
            // own header row.
            var diagPedMovement = NetworkSite.SiteOutputset.OutputMovementPed_DiagonalCrossing;

            if (diagPedMovement != null)
            {
                var legTimingRow = new TableRow();
                legTimingRow.Background = (TryFindResource("outputReportBrushTableRowAlternBackground") as Brush);
                legTimingRow.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)))
                {
                    ColumnSpan = tablePedestrianTimingInformation.Columns.Count,
                    Padding = new Thickness(0, 3, 0, 3)
                });
                tablerowgroupPedestrianTimingInformationOutput.Rows.Add(legTimingRow);

                int greenPeriod = 1;

                while (greenPeriod <= diagPedMovement.Green_periods)
                {
                    var movementRow_diag_greenPeriod = new TableRow();

                    var gps = diagPedMovement.Output_movement_ped_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod);

                    // Diagonal rows always use plain value cells, and addPedTimingCells gets false
                    // for the divider, so no divider is drawn in this block.
                    movementRow_diag_greenPeriod.Cells.Add(createValueCell(diagPedMovement.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    var crossingTypeKey = getCrossingTypeResourceKey(diagPedMovement);
                    if (crossingTypeKey != null)
                        movementRow_diag_greenPeriod.Cells.Add(createValueCell(TryFindResource(crossingTypeKey) as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    movementRow_diag_greenPeriod.Cells.Add(createValueCell(greenPeriod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    addPedTimingCells(movementRow_diag_greenPeriod, diagPedMovement, gps, footnotes, false);

                    tablerowgroupPedestrianTimingInformationOutput.Rows.Add(movementRow_diag_greenPeriod);
                    greenPeriod++;
                }
            }

            // Padding is applied once, after every row exists, so the leg rows and the diagonal
            // rows all receive it.
            applyRowLeftRightPadding(tablerowgroupPedestrianTimingInformationOutput);

            bool footnotesVisible;

            // A user report template decides footnote visibility when one is set. Otherwise the
            // standard report fragment settings decide it.
            if (UserRepTemplateReportFragment != null)
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            else
            {
                // Get the footnote string
                var footnote = UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 131).FirstOrDefault()
                                ?.StandardReportFragmentSettings.Where(s => s.ReportFragmentID == 13101).FirstOrDefault();

                footnotesVisible = footnote.FootnotesVisible == true;
            }

            if (footnotesVisible)
            {
                // The fixed footnote text is shown first, then the table is rebuilt from only the
                // footnote numbers that the rows used.
                runFootnoteFixed.Text = TryFindResource("reportPedestrianAnalysisFootnote_neg") as string;

                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, footnotes);
            }
            else
            {
                // With footnotes hidden, both the fixed text and the numbered rows are emptied, so
                // nothing from an earlier build remains.
                runFootnoteFixed.Text = "";
                tablerowgroupFootnote.Rows.Clear();
            }
        }

        /// <summary>
        /// Maps the movement Type to a resource key: 1 gives full, 2 gives slip, 3 gives stage 1 or
        /// stage 2 depending on Stage_no being 0 or 1, and 4 gives diagonal. Any other combination
        /// returns null.
        /// </summary>
        private string getCrossingTypeResourceKey(Output_movement_ped outPedMovement)
        {
            if ((int)outPedMovement.Type == 1)
                return "reportPedestrianAnalysisCrossingTypeFull";
            else if ((int)outPedMovement.Type == 2)
                return "reportPedestrianAnalysisCrossingTypeSlip";
            else if ((int)outPedMovement.Type == 3)
            {
                if (outPedMovement.Stage_no == 0)
                    return "reportPedestrianAnalysisCrossingTypeStage1";
                else if (outPedMovement.Stage_no == 1)
                    return "reportPedestrianAnalysisCrossingTypeStage2";
            }
            else if ((int)outPedMovement.Type == 4)
                return "reportPedestrianAnalysisCrossingTypeDiagonal";

            return null;
        }

        /// <summary>
        /// Appends the timing cells in the table's column order: crossing distance, speed, minimum
        /// walk, clearance 1, clearance 2, total clearance, minimum and maximum pedestrian time,
        /// arrival probability, walk extension, total walk, negative end gain and effective green.
        /// Each value is built through the createTiming helpers so the divider style carries
        /// through. Every footnote number placed in a cell is also added to footnotes.
        /// </summary>
        private void addPedTimingCells(TableRow row, Output_movement_ped outPedMovement, Output_movement_ped_gp gps, SortedDictionary<string, string> footnotes, bool divider)
        {
            // Crossing distance
            if (outPedMovement.Crossing_dist_user_spec)
            {
                addFootnote(footnotes, "1");
                // A distance entered by the user carries footnote 1. Distance and speed use a
                // fixed one-decimal format instead of the user's timing format.
                row.Cells.Add(createTimingRightSuperscriptCell(divider, "1", outPedMovement.Crossing_dist.ToString("F1")));
            }
            else
                row.Cells.Add(createTimingCell(divider, outPedMovement.Crossing_dist.ToString("F1"), TextAlignment.Center));

            row.Cells.Add(createTimingCell(divider, outPedMovement.Movement_ped.Crossing_speed.ToString("F1"), TextAlignment.Center));
            row.Cells.Add(createTimingCell(divider, gps.Min_walk_time.ToString(_formatTimingResults), TextAlignment.Center));

            // Clearance 1 time
            string clearance1Footnote;
            // Example: option 1 gives footnote 2, option 2 gives footnote 4, and any other value,
            // such as 0, falls through to footnote 3. Clearance 1 therefore always carries a
            // footnote.
            if (gps.Clearance1_time_option == 1)
                clearance1Footnote = "2";
            else if (gps.Clearance1_time_option == 2)
                clearance1Footnote = "4";
            else
                clearance1Footnote = "3";

            addFootnote(footnotes, clearance1Footnote);
            row.Cells.Add(createTimingRightSuperscriptCell(divider, clearance1Footnote, gps.Clearance1_time.ToString(_formatTimingResults)));

            // Clearance 2 time
            if (gps.Clearance2_time_option == 1)
            {
                addFootnote(footnotes, "5");
                row.Cells.Add(createTimingRightSuperscriptCell(divider, "5", gps.Clearance2_time.ToString(_formatTimingResults)));
            }
            else if (gps.Clearance2_time_option == 2)
            {
                addFootnote(footnotes, "6");
                row.Cells.Add(createTimingRightSuperscriptCell(divider, "6", gps.Clearance2_time.ToString(_formatTimingResults)));
            }
            else
                row.Cells.Add(createTimingCell(divider, gps.Clearance2_time.ToString(_formatTimingResults), TextAlignment.Center));

            row.Cells.Add(createTimingCell(divider, gps.Clearance_time_total.ToString(_formatTimingResults), TextAlignment.Center));

            // Minimum pedestrian time
            if (gps.Ped_minimum_time_user_spec)
            {
                addFootnote(footnotes, "7");
                row.Cells.Add(createTimingCell(divider, gps.Ped_minimum_time.ToString(_formatTimingResults), TextAlignment.Right));
                row.Cells.Add(createTimingSuperscriptCell(divider, "7"));
            }
            else
            {
                row.Cells.Add(createTimingCell(divider, gps.Ped_minimum_time.ToString(_formatTimingResults), TextAlignment.Right));
                row.Cells.Add(createTimingSuperscriptCell(divider, ""));
            }

            // Maximum pedestrian time
            if (gps.Ped_maximum_time_option == 0)
            {
                row.Cells.Add(createTimingCell(divider, "-", TextAlignment.Right));
                row.Cells.Add(createTimingSuperscriptCell(divider, ""));
            }
            else if (gps.Ped_maximum_time_option == 1)
            {
                addFootnote(footnotes, "8");
                row.Cells.Add(createTimingCell(divider, gps.Ped_maximum_time.ToString(_formatTimingResults), TextAlignment.Right));
                row.Cells.Add(createTimingSuperscriptCell(divider, "8"));
            }
            else if (gps.Ped_maximum_time_option == 2)
            {
                addFootnote(footnotes, "9");
                row.Cells.Add(createTimingCell(divider, gps.Ped_maximum_time.ToString(_formatTimingResults), TextAlignment.Right));
                row.Cells.Add(createTimingSuperscriptCell(divider, "9"));
            }

            // Probability of pedestrian arrival
            if (gps.Prob_ped_arrival_option == 0)
            {
                row.Cells.Add(createTimingCell(divider, "-", TextAlignment.Right));
                row.Cells.Add(createTimingSuperscriptCell(divider, ""));
            }
            else if (gps.Prob_ped_arrival_option == 1)
            {
                addFootnote(footnotes, "10");
                row.Cells.Add(createTimingCell(divider, gps.Prob_ped_arrival.ToString("F1"), TextAlignment.Right));
                row.Cells.Add(createTimingSuperscriptCell(divider, "10"));
            }
            else if (gps.Prob_ped_arrival_option == 2)
            {
                addFootnote(footnotes, "11");
                row.Cells.Add(createTimingCell(divider, gps.Prob_ped_arrival.ToString("F1"), TextAlignment.Right));
                row.Cells.Add(createTimingSuperscriptCell(divider, "11"));
            }
            else if (gps.Prob_ped_arrival_option == 3)
            {
                addFootnote(footnotes, "12");
                row.Cells.Add(createTimingCell(divider, gps.Prob_ped_arrival.ToString("F1"), TextAlignment.Right));
                row.Cells.Add(createTimingSuperscriptCell(divider, "12"));
            }

            row.Cells.Add(createTimingCell(divider, gps.Walk_extension_time.ToString(_formatTimingResults), TextAlignment.Right));
            row.Cells.Add(createTimingCell(divider, gps.Total_walk_time.ToString(_formatTimingResults), TextAlignment.Right));
            row.Cells.Add(createTimingCell(divider, gps.Ped_negative_end_gain.ToString(_formatTimingResults), TextAlignment.Right));
            row.Cells.Add(createTimingCell(divider, gps.Eff_green.ToString(_formatTimingResults), TextAlignment.Right));
        }

        /// <summary>
        /// Picks the base class's divider or plain value cell so that the last green period of a
        /// movement draws a divider.
        /// </summary>
        private TableCell createTimingCell(bool divider, string text, TextAlignment alignment)
        {
            if (divider)
                return createDividerCell(text, alignment, enumSITableCellSuperscript.Superscript);
            else
                return createValueCell(text, alignment, enumSITableCellSuperscript.Superscript);
        }

        /// <summary>
        /// Builds a left-aligned cell holding only the footnote marker, with or without the divider
        /// style.
        /// </summary>
        private TableCell createTimingSuperscriptCell(bool divider, string footnoteKey)
        {
            if (divider)
                return createDividerSuperscriptCell(footnoteKey, TextAlignment.Left);
            else
                return createSuperscriptCell(footnoteKey, TextAlignment.Left);
        }

        /// <summary>
        /// Builds a centred cell holding a value with its footnote marker attached, with or without
        /// the divider style.
        /// </summary>
        private TableCell createTimingRightSuperscriptCell(bool divider, string footnoteKey, string text)
        {
            if (divider)
                return createDividerRightSuperscriptCell(footnoteKey, text, TextAlignment.Center);
            else
                return createRightSuperscriptCell(footnoteKey, text, TextAlignment.Center);
        }

        /// <summary>
        /// Only the first use of a footnote number looks up its text, from the resource key
        /// "reportPedestrianAnalysisFootnote_" plus the number. Later uses are ignored, so each
        /// footnote is listed once.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key) == false)
            {
                fnDict.Add(key, TryFindResource($"reportPedestrianAnalysisFootnote_{key}") as string);
            }
        }
    }
}
