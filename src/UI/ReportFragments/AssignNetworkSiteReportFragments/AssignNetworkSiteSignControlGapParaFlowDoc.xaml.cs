/*
 * Rebuilds a flow-document report fragment that tabulates gap-acceptance parameters for each
 * opposed lane movement of a network site, along with the footnotes and model messages that go
 * with them. CreateDocumentContent does every rebuild. It runs when the report template fragment
 * changes or the leg-order setting fires, and each time it runs after the base class handler. It
 * picks one of two tables depending on whether the site has pedestrians on running movements,
 * clears that table's row group, then walks legs, lanes and lane origin-destination records from
 * the site output to add rows. Footnote keys gathered in a sorted dictionary during that walk,
 * through addFootnote, become the footnote rows at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteSignControlGapParaFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteSignControlGapParaFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Builds the XAML-declared sections, tables, runs and row groups that the rest of the
        /// class fills in; rows are only added later, by CreateDocumentContent.
        /// </summary>
        public AssignNetworkSiteSignControlGapParaFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves the leg-order subscription from the old scheme value to the new one. Unsubscribing
        /// before subscribing means a switch between two non-null schemes leaves exactly one
        /// handler attached. Clearing the scheme leaves none, so the document no longer rebuilds
        /// when that setting changes.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
            if (args.OldValue != null) UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            if (args.NewValue != null) UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        /// <summary>
        /// A new template fragment can change FootnotesVisible, which CreateDocumentContent reads,
        /// so the whole document is rebuilt after the base handler runs.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        /// <summary>
        /// Raised through the leg-order subscription made in AssignSchemePropertyChanged. A new leg
        /// order changes the row order produced by SortedOutput_Legs_User_Settings, so the tables
        /// are rebuilt.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the document in the same way as the other handlers when raised.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Only restyles the XAML header row and paragraph from the base class's output-option
        /// brush and style; table rows are not rebuilt.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            trSign.Background = GetSiteOutputOptionBrush();
            paraSign.Style = GetSiteOutputOptionParaStyle();
        }


        /// <summary>
        /// Every path writes into XAML-declared row groups and runs and clears rows first, so
        /// repeated calls replace content rather than append to it. Early returns leave whatever
        /// the previous call built in place.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            bool FootnotesVisible;
            int columnSpan = 0;
            int columnSpanwPed = 0;

            // Without a scheme there is no network output to read, so nothing is rebuilt.
            if ((AssignScheme == null))
            {
                return;
            }

            Site site = NetworkSite.Site;
            Outputset output = SiteOutput;
            NetworkOutput assignOutput = AssignScheme.NetworkOutput;

            // Both the site output and the scheme's network output feed the rows and messages
            // below. If either is missing, the method stops before touching any table.
            if (output == null || assignOutput == null)
            {
                return;
            }

            TryFindResource("reportValueNAText");

            // Maps each footnote key to its text and is filled by addFootnote as flagged values
            // are met. Because it is sorted, footnotes are listed by key order rather than order
            // of first use: keys met as 16, 11, 14 are printed as 11, 14, 16.
            SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>();

            string gapAccCapacityModelMessage = "";
            string TWSCCapacityModelMessage = "";
            string calibrationAdjustmentMethodMessage = "";
            string sensitivityAnalysisMessage = "";
            bool gapAccParaReset = false;

            // A template fragment's own setting wins. Otherwise the value comes from the user's
            // standard report settings entry for report 116, fragment 11602.
            if (UserRepTemplateReportFragment != null)
            {
                FootnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                FootnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 116).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11602).FootnotesVisible;
            }

            // The site's pedestrian state decides which of the two XAML tables is shown. Without
            // running-movement pedestrians, the plain table is kept in Blocks and the pedestrian
            // one removed. The kept table's rows are cleared before being rebuilt.
            if (!site.HasRunningMovementPeds)
            {
                if (this.Blocks.Contains(sectionSignControlGapAccParawPedTable)) this.Blocks.Remove(sectionSignControlGapAccParawPedTable);
                if (!this.Blocks.Contains(sectionSignControlGapAccParaTable)) this.Blocks.Add(sectionSignControlGapAccParaTable);

                tablerowgroupSignControlGapAccPara.Rows.Clear();

                // Capacity-model messages are written only when IsAWS is false. Each run is set to
                // an empty string when footnotes are hidden, so text from an earlier rebuild does
                // not linger.
                if (!site.IsAWS)
                {
                    if (site.IsSignControlled)
                    {
                        // The same format string gets one of two method names, depending on
                        // whether the site's model has Is_UM_US_Model set.
                        if (site.Model.Is_UM_US_Model)
                        {
                            TWSCCapacityModelMessage = string.Format(TryFindResource("reportSignControlCapacityModel") as string, TryFindResource("dialogtextAMSRoundaboutCapacityMethodAlternate_0") as string);
                        }
                        else
                        {
                            TWSCCapacityModelMessage = string.Format(TryFindResource("reportSignControlCapacityModel") as string, TryFindResource("dialogtextAMSRoundaboutCapacityMethod_0") as string);
                        }

                        runTWSCCapacityModel.Text = FootnotesVisible ? TWSCCapacityModelMessage : "";
                    }

                    // The leading line break puts this message on its own line. The resource name
                    // suffix is the site's gap-acceptance capacity setting: a setting of 1 looks
                    // up dialogtextAMSComboGapAcceptCapacity_1, whose text fills the format
                    // placeholder.
                    gapAccCapacityModelMessage = string.Concat("\r\n", TryFindResource("reportGapAcceptanceCapacity")?.ToString());
                    gapAccCapacityModelMessage = string.Format(gapAccCapacityModelMessage, TryFindResource("dialogtextAMSComboGapAcceptCapacity_" + site.ModelSetting.Gap_acceptance_capacity) as string);

                    runGapAccCapacityModel.Text = FootnotesVisible ? gapAccCapacityModelMessage : "";
                }

                // The unit text, heavy-vehicle note, pedestrian note and sensitivity note are only
                // shown with footnotes; the else branch blanks the same four runs.
                if (FootnotesVisible)
                {
                    runCriticalGapDistUnit.Text = site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh");
                    runHVAdjustMessage.Text = TryFindResource("reportSignControlAnalysisHVAdjustMessage") as string;
                    runHVAdjustPedMessage.Text = TryFindResource("reportSignControlAnalysisPedMessage") as string;

                    // The sensitivity note appears only when the analysis method value is 1 and
                    // the selected sensitivity parameter is demand flow scale. The scale is
                    // printed with one decimal, so 1.234 becomes "1.2". Otherwise the run gets the
                    // empty initial message.
                    if (assignOutput.Analysis_method == 1 && assignOutput.Network.AnalysisData.SelectedSensitivityParameter == (int)enumTreeCollectionDataItem.Sensitivity_Demand_flow_scale)
                    {
                        sensitivityAnalysisMessage = string.Format(TryFindResource("reportRouAnalysisRouSensitivityAnalysisMessage") as string, assignOutput.Selected_parameter_scale.ToString("F1"));
                    }

                    runSensitivityAnalysisMessage.Text = sensitivityAnalysisMessage;
                }
                else
                {
                    runCriticalGapDistUnit.Text = "";
                    runHVAdjustMessage.Text = "";
                    runHVAdjustPedMessage.Text = "";
                    runSensitivityAnalysisMessage.Text = "";
                }
            }
            else
            {
                // Pedestrian variant: the plain table section is taken out of Blocks and the
                // pedestrian table's rows are cleared. The steps below mirror the plain branch but
                // write to the runs with the wPed or Ped suffix.
                if (this.Blocks.Contains(sectionSignControlGapAccParaTable)) this.Blocks.Remove(sectionSignControlGapAccParaTable);

                tablerowgroupSignControlGapAccParawPed.Rows.Clear();

                if (!site.IsAWS)
                {
                    if (site.IsSignControlled)
                    {
                        if (site.Model.Is_UM_US_Model)
                        {
                            TWSCCapacityModelMessage = string.Format(TryFindResource("reportSignControlCapacityModel") as string, TryFindResource("dialogtextAMSRoundaboutCapacityMethodAlternate_0") as string);
                        }
                        else
                        {
                            TWSCCapacityModelMessage = string.Format(TryFindResource("reportSignControlCapacityModel") as string, TryFindResource("dialogtextAMSRoundaboutCapacityMethod_0") as string);
                        }

                        runTWSCCapacityModelPed.Text = FootnotesVisible ? TWSCCapacityModelMessage : "";
                    }

                    gapAccCapacityModelMessage = string.Concat("\r\n", TryFindResource("reportGapAcceptanceCapacity")?.ToString());
                    gapAccCapacityModelMessage = string.Format(gapAccCapacityModelMessage, TryFindResource("dialogtextAMSComboGapAcceptCapacity_" + site.ModelSetting.Gap_acceptance_capacity) as string);

                    runGapAccCapacityModelwPed.Text = FootnotesVisible ? gapAccCapacityModelMessage : "";
                }

                if (FootnotesVisible)
                {
                    runCriticalGapDistwPedUnit.Text = site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh");
                    runHVAdjustMessagewPed.Text = TryFindResource("reportSignControlAnalysisHVAdjustMessage") as string;
                    runHVAdjustPedMessagewPed.Text = TryFindResource("reportSignControlAnalysisPedMessage") as string;

                    if (assignOutput.Analysis_method == 1 && assignOutput.Network.AnalysisData.SelectedSensitivityParameter == (int)enumTreeCollectionDataItem.Sensitivity_Demand_flow_scale)
                    {
                        sensitivityAnalysisMessage = string.Format(TryFindResource("reportRouAnalysisRouSensitivityAnalysisMessage") as string, assignOutput.Selected_parameter_scale.ToString("F1"));
                    }

                    runSensitivityAnalysisMessagewPed.Text = sensitivityAnalysisMessage;
                }
                else
                {
                    runCriticalGapDistwPedUnit.Text = "";
                    runHVAdjustMessagewPed.Text = "";
                    runHVAdjustPedMessagewPed.Text = "";
                    runSensitivityAnalysisMessagewPed.Text = "";
                }
            }

            // The calibration text is prepared once here because both branches later combine it
            // with the gap-parameter reset note.
            if (output.TWSC_calib_adjusted == 1)
            {
                calibrationAdjustmentMethodMessage = TryFindResource("reportSignControlAnalysisMessage_TWSCcalibAdj") as string;
            }


            // Rows follow the leg order, starting leg and pairing chosen in the interface options,
            // so changing those options changes the table layout on the next rebuild.
            if (!site.HasRunningMovementPeds)
            {
                foreach (Output_leg outputLeg in output.SortedOutput_Legs_User_Settings(
                                                 UserSettingsManager.Options_Interface.LegOrderInReports,
                                                 UserSettingsManager.Options_Interface.StartingLegInReports,
                                                 UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // Legs with no approach lanes get no header row at all.
                    if (outputLeg.SortedOutputApproachLanes.Count() < 1)
                    {
                        continue;
                    }

                    // Each leg gets a shaded header row reading "orientation: leg name", with the
                    // orientation text looked up as enumLegOrientation_ plus the orientation
                    // value.
                    TableRow trLegHeader = new TableRow();
                    trLegHeader.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    Paragraph paraLeg = new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputLeg.Orientation.ToString()), outputLeg.Leg.Name)));
                    paraLeg.Padding = new Thickness(0, 2, 0, 2);
                    TableCell tBodyLeg = new TableCell(paraLeg);
                    // The header cell spans every column of the XAML table, whatever the column
                    // count is, so it reads as one banner across the row.
                    columnSpan = tableSignControlGapAccPara.Columns.Count;
                    tBodyLeg.ColumnSpan = columnSpan;
                    trLegHeader.Cells.Add(tBodyLeg);
                    tablerowgroupSignControlGapAccPara.Rows.Add(trLegHeader);

                    // the leg has no opposed movements: show a message instead of the lanes
                    if ((!outputLeg.Leg.SortedExistingMovVehODs.Any(i => i.IsOpposed)))
                    {
                        TableRow trHeader = new TableRow();

                        // The message is wrapped in its own one-cell nested table (see
                        // createMessageCellTable), spanned across all columns and drawn in dark
                        // blue. The continue skips the lane loop for this leg.
                        TableCell tBodyNoMvmts = new TableCell(createMessageCellTable(TryFindResource("reportSignControlAnalysisNoOpposedMovsMessage") as string));
                        tBodyNoMvmts.ColumnSpan = columnSpan;
                        tBodyNoMvmts.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                        trHeader.Cells.Add(tBodyNoMvmts);
                        trHeader.Foreground = Brushes.DarkBlue;

                        tablerowgroupSignControlGapAccPara.Rows.Add(trHeader);
                        continue;
                    }

                    foreach (Output_lane outputLane in outputLeg.SortedOutputApproachLanes)
                    {
                        // Lists only lane origin-destination records that were calculated and
                        // whose lane has an existing lane movement into a lane on the destination
                        // leg, sorted by destination.
                        var lsMOD_list_insertion = outputLane.Output_lane_ods.Where(m => m.Calc_exists && m.Output_lane.Lane.Lane_movements_as_SourceLane.Any(i => i.Exists && i.DestinationLane.Leg.Orientation == m.Destination)).OrderBy(i => i.Destination);

                        // for each of the lane_OD's on the lane..
                        foreach (Output_lane_od lane_od in lsMOD_list_insertion)
                        {
                            // A record is listed only if the leg's own movement to that
                            // destination is opposed, so unopposed movements on an otherwise
                            // opposed leg are skipped.
                            if (!outputLeg.Leg.SortedExistingMovVehODs.Any(m => m.Origin == outputLeg.Orientation && m.Destination == lane_od.Destination && m.IsOpposed))
                            {
                                continue;
                            }

                            TableRow trBody1 = new TableRow();

                            string superscriptRefCode;

                            // Lane numbers are stored from zero and shown from one: Laneno 0
                            // prints as "1".
                            trBody1.Cells.Add(createValueCell((lane_od.Output_lane.Laneno + 1).ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            trBody1.Cells.Add(createValueCell(string.Format(TryFindResource("enumLegOrientation_" + lane_od.Destination) as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            superscriptRefCode = "";

                            // When the opposing flow is flagged, footnote 14 is recorded and the
                            // same marker is placed after both the opposing flow and its pcu
                            // value.
                            if (lane_od.Opposing_flow_flag == 1)
                            {
                                superscriptRefCode = "14";
                                addFootnote(fnDict, "14");
                            }

                            // The movement name and the "Y" marker for an applied adjustment both
                            // come from the leg movement whose origin is this leg's orientation
                            // and whose destination is the record's destination.
                            trBody1.Cells.Add(createValueCell(outputLeg.Leg.SortedExistingMovVehODs.FirstOrDefault(m => m.Origin == outputLeg.Orientation && m.Destination == lane_od.Destination).ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            trBody1.Cells.Add(createValueCell(outputLeg.Leg.SortedExistingMovVehODs.FirstOrDefault(i => i.Origin == outputLeg.Orientation && i.Destination == lane_od.Destination).Is_TWSC_adj_applied ? "Y" : "", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            trBody1.Cells.Add(createValueCell(lane_od.Opposing_flow.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            trBody1.Cells.Add(createSuperscriptCell(superscriptRefCode, TextAlignment.Left));
                            trBody1.Cells.Add(createValueCell(lane_od.Opposing_flow_pcu.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            trBody1.Cells.Add(createSuperscriptCell(superscriptRefCode, TextAlignment.Left));

                            // A flagged value carries its footnote number as a superscript, and
                            // the footnote is registered in the same step. An unflagged value gets
                            // two spaces in place of the number.
                            trBody1.Cells.Add(createRightSuperscriptCell(lane_od.Intrabunch_headway_flag == 1 ? "11" : "  ", (lane_od.Intrabunch_headway).ToString("F2"), TextAlignment.Right));
                            if (lane_od.Intrabunch_headway_flag == 1) addFootnote(fnDict, "11");

                            trBody1.Cells.Add(createRightSuperscriptCell(lane_od.Proportion_bunched_flag == 1 ? "15" : "  ", (lane_od.Proportion_bunched).ToString("F3"), TextAlignment.Right));
                            if (lane_od.Proportion_bunched_flag == 1) addFootnote(fnDict, "15");

                            trBody1.Cells.Add(createValueCell((lane_od.HVE_for_entry).ToString("F2"), enumSITableCellSuperscript.Superscript));

                            // Flag 1 maps to footnote 16 and flag 2 to footnote 17, for both
                            // critical gap and follow-up headway. Any other non-zero flag shows no
                            // number but still counts in the reset check below.
                            trBody1.Cells.Add(createRightSuperscriptCell(lane_od.Crit_gap_flag == 1 ? "16" : lane_od.Crit_gap_flag == 2 ? "17" : "  ", (lane_od.Crit_gap).ToString("F2"), TextAlignment.Right));
                            if (lane_od.Crit_gap_flag == 1) addFootnote(fnDict, "16");
                            else if (lane_od.Crit_gap_flag == 2) addFootnote(fnDict, "17");

                            trBody1.Cells.Add(createValueCell((lane_od.Critical_spacing).ToString("F1"), enumSITableCellSuperscript.Superscript));

                            trBody1.Cells.Add(createRightSuperscriptCell(lane_od.Foll_up_hdwy_flag == 1 ? "16" : lane_od.Foll_up_hdwy_flag == 2 ? "17" : "  ", (lane_od.Foll_up_hdwy).ToString("F2"), TextAlignment.Right));
                            if (lane_od.Foll_up_hdwy_flag == 1) addFootnote(fnDict, "16");
                            else if (lane_od.Foll_up_hdwy_flag == 2) addFootnote(fnDict, "17");

                            // Any non-zero critical gap or follow-up headway flag marks the
                            // parameters as reset, which later adds the reset note to the
                            // calibration message.
                            if (lane_od.Crit_gap_flag != 0 || lane_od.Foll_up_hdwy_flag != 0) gapAccParaReset = true;

                            // The last column is follow-up headway over critical gap, to two
                            // decimals: 2.60 over 4.00 prints "0.65".
                            trBody1.Cells.Add(createValueCell((lane_od.Foll_up_hdwy / lane_od.Crit_gap).ToString("F2"), enumSITableCellSuperscript.Superscript));

                            tablerowgroupSignControlGapAccPara.Rows.Add(trBody1);
                        }
                    }
                }

                // Padding is applied only after all rows exist, since it works on the rows already
                // in the row group.
                applyRowLeftRightPadding(tablerowgroupSignControlGapAccPara);

                if (FootnotesVisible)
                {
                    // Footnote rows are rebuilt from scratch, one per collected key, each with a
                    // number cell then a text cell.
                    tablerowgroupFootNote.Rows.Clear();

                    foreach (var fn in fnDict)
                    {
                        TableRow tableRow = new TableRow();
                        tableRow.Cells.Add(createFootNoteNumCell(fn.Key));
                        Paragraph paraComment = new Paragraph(new Run(fn.Value));
                        paraComment.TextAlignment = TextAlignment.Left;
                        tableRow.Cells.Add(new TableCell(paraComment));
                        tablerowgroupFootNote.Rows.Add(tableRow);
                    }

                    // With calibration adjusted, the message is the calibration text, a new line,
                    // then the reset note. With only a reset, it is just the reset note. With
                    // neither, it stays as prepared above and may be empty.
                    if (gapAccParaReset || output.TWSC_calib_adjusted == 1)
                    {
                        if (calibrationAdjustmentMethodMessage.Equals(""))
                        {
                            calibrationAdjustmentMethodMessage += TryFindResource("reportSignControlAnalysisMessage_GapAccParaReset") as string;
                        }
                        else
                        {
                            calibrationAdjustmentMethodMessage = string.Concat(calibrationAdjustmentMethodMessage, Environment.NewLine, TryFindResource("reportSignControlAnalysisMessage_GapAccParaReset")?.ToString());
                        }
                    }

                    runTWSCcalibAdjMessage.Text = calibrationAdjustmentMethodMessage;
                }
                else
                {
                    tablerowgroupFootNote.Rows.Clear();
                    runTWSCcalibAdjMessage.Text = "";
                }
            }
            else
            {
                // Follows the same leg, lane and record walk as the plain branch but adds rows to
                // the pedestrian table. That table's extra columns hold the pedestrian factor, the
                // pedestrian flow and the combined opposing flow.
                foreach (Output_leg outputLeg in output.SortedOutput_Legs_User_Settings(
                                                  UserSettingsManager.Options_Interface.LegOrderInReports,
                                                  UserSettingsManager.Options_Interface.StartingLegInReports,
                                                  UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    if (outputLeg.SortedOutputApproachLanes.Count() < 1)
                    {
                        continue;
                    }

                    TableRow trLegHeader = new TableRow();
                    trLegHeader.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    Paragraph paraLeg = new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputLeg.Orientation.ToString()), outputLeg.Leg.Name)));
                    paraLeg.Padding = new Thickness(0, 2, 0, 2);
                    TableCell tBodyLeg = new TableCell(paraLeg);
                    // Spans use the pedestrian table's own column count rather than the plain
                    // table's.
                    columnSpanwPed = tableSignControlGapAccParawPed.Columns.Count;
                    tBodyLeg.ColumnSpan = columnSpanwPed;
                    trLegHeader.Cells.Add(tBodyLeg);
                    tablerowgroupSignControlGapAccParawPed.Rows.Add(trLegHeader);

                    if ((!outputLeg.Leg.SortedExistingMovVehODs.Any(i => i.IsOpposed)))
                    {
                        TableRow trHeader = new TableRow();

                        TableCell tBodyNoMvmts = new TableCell(createMessageCellTable(TryFindResource("reportSignControlAnalysisNoOpposedMovsMessage") as string));
                        tBodyNoMvmts.ColumnSpan = columnSpanwPed;
                        tBodyNoMvmts.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                        trHeader.Cells.Add(tBodyNoMvmts);
                        trHeader.Foreground = Brushes.DarkBlue;

                        tablerowgroupSignControlGapAccParawPed.Rows.Add(trHeader);
                        continue;
                    }

                    foreach (Output_lane outputLane in outputLeg.SortedOutputApproachLanes)
                    {
                        var lsMOD_list_insertion = outputLane.Output_lane_ods.Where(m => m.Calc_exists && m.Output_lane.Lane.Lane_movements_as_SourceLane.Any(i => i.Exists && i.DestinationLane.Leg.Orientation == m.Destination)).OrderBy(i => i.Destination);

                        foreach (Output_lane_od lane_od in lsMOD_list_insertion)
                        {
                            if (!outputLeg.Leg.SortedExistingMovVehODs.Any(m => m.Origin == outputLeg.Orientation && m.Destination == lane_od.Destination && m.IsOpposed))
                            {
                                continue;
                            }

                            TableRow trBody2 = new TableRow();

                            string superscriptRefCode;

                            trBody2.Cells.Add(createValueCell((lane_od.Output_lane.Laneno + 1).ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            trBody2.Cells.Add(createValueCell(string.Format(TryFindResource("enumLegOrientation_" + lane_od.Destination) as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            superscriptRefCode = "";

                            if (lane_od.Opposing_flow_flag == 1)
                            {
                                superscriptRefCode = "14";
                                addFootnote(fnDict, "14");
                            }

                            trBody2.Cells.Add(createValueCell(outputLeg.Leg.SortedExistingMovVehODs.FirstOrDefault(m => m.Origin == outputLeg.Orientation && m.Destination == lane_od.Destination).ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            trBody2.Cells.Add(createValueCell(outputLeg.Leg.SortedExistingMovVehODs.FirstOrDefault(i => i.Origin == outputLeg.Orientation && i.Destination == lane_od.Destination).Is_TWSC_adj_applied ? "Y" : "", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            trBody2.Cells.Add(createValueCell(lane_od.Opposing_flow.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            trBody2.Cells.Add(createSuperscriptCell(superscriptRefCode, TextAlignment.Left));
                            trBody2.Cells.Add(createValueCell(lane_od.Opposing_flow_pcu.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            trBody2.Cells.Add(createSuperscriptCell(superscriptRefCode, TextAlignment.Left));

                            // pedestrian considerations of the opposing flow
                            if (lane_od.Opposing_flow_ped_flag == 1)
                            {
                                // A flag of 1 puts an asterisk in both pedestrian columns and
                                // registers the "*" footnote.
                                trBody2.Cells.Add(createNormalFlagCell("*"));
                                trBody2.Cells.Add(createNormalFlagCell("*"));
                                addFootnote(fnDict, "*");
                            }
                            else if (lane_od.Opposing_flow_ped_flag == 0 || lane_od.Opposing_flow_ped_flag == 2)
                            {
                                // Flags 0 and 2 show the lane's opposing pedestrian factor and the
                                // record's pedestrian opposing flow.
                                trBody2.Cells.Add(createValueCell(outputLane.Opposing_ped_factor.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                trBody2.Cells.Add(createValueCell(lane_od.Opposing_flow_ped.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            }

                            // The combined opposing flow is pcu plus pedestrian flow, so 420 and
                            // 35 print "455". It takes the same footnote marker as the opposing
                            // flow.
                            trBody2.Cells.Add(createValueCell((lane_od.Opposing_flow_pcu + lane_od.Opposing_flow_ped).ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            trBody2.Cells.Add(createSuperscriptCell(superscriptRefCode, TextAlignment.Left));

                            trBody2.Cells.Add(createRightSuperscriptCell(lane_od.Intrabunch_headway_flag == 1 ? "11" : "  ", (lane_od.Intrabunch_headway).ToString("F2"), TextAlignment.Right));
                            if (lane_od.Intrabunch_headway_flag == 1) addFootnote(fnDict, "11");

                            trBody2.Cells.Add(createRightSuperscriptCell(lane_od.Proportion_bunched_flag == 1 ? "15" : "  ", (lane_od.Proportion_bunched).ToString("F3"), TextAlignment.Right));
                            if (lane_od.Proportion_bunched_flag == 1) addFootnote(fnDict, "15");

                            trBody2.Cells.Add(createValueCell((lane_od.HVE_for_entry).ToString("F2"), enumSITableCellSuperscript.Superscript));

                            // In this table, flag 2 maps to footnote 20 on roundabout sites and 17
                            // elsewhere, while flag 1 is still 16. The same rule applies to
                            // follow-up headway below.
                            trBody2.Cells.Add(createRightSuperscriptCell(lane_od.Crit_gap_flag == 1 ? "16" : lane_od.Crit_gap_flag == 2 ? site.Sitetype != enumSIIntersectionTypes.Roundabout ? "17" : "20" : "  ", (lane_od.Crit_gap).ToString("F2"), TextAlignment.Right));
                            if (lane_od.Crit_gap_flag == 1) addFootnote(fnDict, "16");
                            else if (lane_od.Crit_gap_flag == 2 && site.Sitetype != enumSIIntersectionTypes.Roundabout) addFootnote(fnDict, "17");
                            else if (lane_od.Crit_gap_flag == 2) addFootnote(fnDict, "20");

                            // When the pedestrian flag is 2, critical spacing is shown as "NA"
                            // instead of its value.
                            if (lane_od.Opposing_flow_ped_flag == 2)
                            {
                                trBody2.Cells.Add(createValueCell("NA", enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                trBody2.Cells.Add(createValueCell((lane_od.Critical_spacing).ToString("F1"), enumSITableCellSuperscript.Superscript));
                            }

                            trBody2.Cells.Add(createRightSuperscriptCell(lane_od.Foll_up_hdwy_flag == 1 ? "16" : lane_od.Foll_up_hdwy_flag == 2 ? site.Sitetype != enumSIIntersectionTypes.Roundabout ? "17" : "20" : "  ", (lane_od.Foll_up_hdwy).ToString("F2"), TextAlignment.Right));
                            if (lane_od.Foll_up_hdwy_flag == 1) addFootnote(fnDict, "16");
                            else if (lane_od.Foll_up_hdwy_flag == 2 && site.Sitetype != enumSIIntersectionTypes.Roundabout) addFootnote(fnDict, "17");
                            else if (lane_od.Foll_up_hdwy_flag == 2) addFootnote(fnDict, "20");

                            if (lane_od.Crit_gap_flag != 0 || lane_od.Foll_up_hdwy_flag != 0) gapAccParaReset = true;

                            trBody2.Cells.Add(createValueCell((lane_od.Foll_up_hdwy / lane_od.Crit_gap).ToString("F2"), enumSITableCellSuperscript.Superscript));

                            tablerowgroupSignControlGapAccParawPed.Rows.Add(trBody2);
                        }
                    }
                }

                applyRowLeftRightPadding(tablerowgroupSignControlGapAccParawPed);

                // Footnote rows and the combined calibration message are built as in the plain
                // branch, but into the pedestrian footnote group. The message is written to the
                // pedestrian run only when a reset or calibration adjustment applies.
                if (FootnotesVisible)
                {
                    tablerowgroupFootNotewPed.Rows.Clear();

                    foreach (var fn in fnDict)
                    {
                        TableRow tableRow = new TableRow();
                        tableRow.Cells.Add(createFootNoteNumCell(fn.Key));
                        Paragraph paraComment = new Paragraph(new Run(fn.Value));
                        paraComment.TextAlignment = TextAlignment.Left;
                        tableRow.Cells.Add(new TableCell(paraComment));
                        tablerowgroupFootNotewPed.Rows.Add(tableRow);
                    }

                    if (gapAccParaReset || output.TWSC_calib_adjusted == 1)
                    {
                        if (calibrationAdjustmentMethodMessage.Equals(""))
                        {
                            calibrationAdjustmentMethodMessage += TryFindResource("reportSignControlAnalysisMessage_GapAccParaReset") as string;
                        }
                        else
                        {
                            calibrationAdjustmentMethodMessage = string.Concat(calibrationAdjustmentMethodMessage, Environment.NewLine, TryFindResource("reportSignControlAnalysisMessage_GapAccParaReset")?.ToString());
                        }

                        runTWSCcalibAdjMessagePed.Text = calibrationAdjustmentMethodMessage;
                    }
                }
                else
                {
                    tablerowgroupFootNotewPed.Rows.Clear();
                    runTWSCcalibAdjMessagePed.Text = "";
                }
            }
        }


        /// <summary>
        /// Looks up footnote text once per key and leaves a key that is already present as it is,
        /// so repeated flags across many rows add a single footnote. The stored text is whatever
        /// TryFindResource returns, as a string, for the built resource name.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            //if the dictionary doesn't contain the key, add it in
            if (!fnDict.ContainsKey(key))
            {
                // For key 13, the resource name also ends with the site's roundabout capacity
                // model value, so model 2 gives reportRoundaboutAnalysisFootnote_132. Every other
                // key uses reportRoundaboutAnalysisFootnote_ followed by the key.
                if (key.Equals("13"))
                    fnDict.Add(key, TryFindResource(string.Format("reportRoundaboutAnalysisFootnote_{0}{1}", key, NetworkSite.Site.ModelSetting.Rou_capacity_model)) as string);

                else
                    fnDict.Add(key, TryFindResource(string.Format("reportRoundaboutAnalysisFootnote_{0}", key)) as string);
            }
        }

        /// <summary>
        /// Builds a one-column, one-row table holding the given text in a paragraph, with a 5-unit
        /// bottom margin and no padding, so a message can sit inside a spanned cell of the main
        /// table.
        /// </summary>
        private Table createMessageCellTable(string str)
        {
            Table table;
            table = new Table();
            table.Margin = new Thickness(0, 0, 0, 5);
            table.Padding = new Thickness(0);
            TableColumn column;
            column = new TableColumn();
            table.Columns.Add(column);

            TableRowGroup tableRowGroup;
            tableRowGroup = new TableRowGroup();

            TableRow tableRow;
            tableRow = new TableRow();

            TableCell tableCell;
            tableCell = new TableCell(new Paragraph(new Run(str)));
            tableRow.Cells.Add(tableCell);

            tableRowGroup.Rows.Add(tableRow);
            table.RowGroups.Add(tableRowGroup);
            return table;


        }


    }
}
