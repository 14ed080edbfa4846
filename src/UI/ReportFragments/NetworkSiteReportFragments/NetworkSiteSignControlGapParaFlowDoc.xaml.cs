/*
 * Builds a flow-document report of gap acceptance parameters for a sign-controlled site, with one
 * header row per leg and one data row per opposed lane movement beneath it. CreateDocumentContent
 * does the building: it picks the pedestrian layout or the vehicle-only layout from whether the
 * site has running pedestrian movements. It then fills the capacity-model and message text runs,
 * adds the rows, and lists the footnotes those rows referenced. Footnote keys are gathered in a
 * sorted dictionary while rows are built, so each note is listed once and in key order. The report
 * template fragment property and the leg-order setting event both rerun the builder, which clears
 * its row groups before adding rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteSignControlGapParaFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteSignControlGapParaFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        public NetworkSiteSignControlGapParaFlowDoc()
            {
                InitializeComponent();
            }

            /// <summary>
            /// Ties the leg-order event to the network: the handler is removed when there was an
            /// old network and added when there is a new one. Replacing a network therefore leaves
            /// one subscription, and clearing it leaves none, so a document without a network is
            /// not rebuilt by the event.
            /// </summary>
            protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
            {
                base.NetworkPropertyChanged(args);

                if (args.OldValue != null)
                    UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;

                if (args.NewValue != null)
                    UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }

            /// <summary>
            /// Rebuilds on a template fragment change because its FootnotesVisible value decides
            /// which runs and footnote rows are filled. The Network check skips building before a
            /// network is attached, since the builder reads NetworkSite.Network.
            /// </summary>
            protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
            {
                base.UserReportTemplateReportFragmentPropertyChanged(args);

                if (Network != null)
                    CreateDocumentContent();
            }

            /// <summary>
            /// Raised when the report leg order changes; a full rebuild is needed because data rows
            /// are emitted in the order SortedOutput_Legs_User_Settings returns.
            /// </summary>
            private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
            {
                CreateDocumentContent();
            }

            /// <summary>
            /// Rebuilds the whole document, the same way the leg-order handler does; no row is
            /// updated in place.
            /// </summary>
            private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
            {
                CreateDocumentContent();
            }

            /// <summary>
            /// Restyles only the fixed sign row and paragraph from the base class brush and
            /// paragraph style; the table rows are left as they are.
            /// </summary>
            protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
            {
                base.SiteOutputOptionPropertyChanged(args);

                trSign.Background = GetSiteOutputOptionBrush();
                paraSign.Style = GetSiteOutputOptionParaStyle();
            }

            /// <summary>
            /// Nothing is cleared or drawn unless both the site output set and the network output
            /// exist, so with either one null the content from an earlier build stays in the
            /// document.
            /// </summary>
            protected override void CreateDocumentContent()
            {
                var site = NetworkSite.Site;
                var siteOutput = NetworkSite.SiteOutputset;
                var netOutput = NetworkSite.Network.NetworkOutput;

                if (siteOutput == null || netOutput == null)
                    return;

                // Create dictionary of footnotes
                var fnDict = new SortedDictionary<string, string>();

                // Collects the calibration message and then the gap parameter reset message shown
                // under the table. It starts empty so appendGapAccParaResetMessage can tell
                // whether a line break is needed.
                string signControlAnalysisText = "";

                // Pedestrian layout: it adds columns for the opposing pedestrian factor, the
                // opposing pedestrian flow and the total opposing flow.
                if (site.HasRunningMovementPeds)
                {
                    #region Enable/Disable Document Sections

                    // Hides the vehicle-only section and empties this layout's row group, so a
                    // rebuild does not append rows after the old ones.
                    if (Blocks.Contains(sectionSignControlGapAccParaTable))
                        Blocks.Remove(sectionSignControlGapAccParaTable);

                    tablerowgroupSignControlGapAccParawPed.Rows.Clear();

                    #endregion

                    #region Prepare capacity model footnote

                    // For all-way stop sites neither capacity run is touched. For other sites the
                    // TWSC model text is set only when the site is sign controlled, while the gap
                    // acceptance capacity text is set either way. Hidden footnotes blank both.
                    if (!site.IsAWS)
                    {
                        if (site.IsSignControlled)
                        {
                            string capmodText = getCapacityModelText(site);
                            runTWSCCapacityModelPed.Text = footnotesVisible() ? capmodText : "";
                        }

                        runGapAccCapacityModelwPed.Text = footnotesVisible() ? getGapAcceptanceCapacityText(site) : "";
                    }

                    #endregion

                    #region Prepare footnotes

                    // With footnotes shown, the approach travel distance unit and three messages
                    // fill their runs; otherwise the runs are blanked so text from an earlier
                    // build with footnotes on does not remain.
                    if (footnotesVisible())
                    {
                        runCriticalGapDistwPedUnit.Text = site.GetNumericDataItemsUnitsString(
                            "numericdataitem_approach_travel_distance_veh");
                        runHVAdjustMessagewPed.Text = TryFindResource(
                            "reportSignControlAnalysisHVAdjustMessage") as string;
                        runHVAdjustPedMessagewPed.Text =
                            TryFindResource("reportSignControlAnalysisPedMessage") as string;
                        runSensitivityAnalysisMessagewPed.Text = getSensitivityAnalysisText(netOutput);
                    }
                    else
                    {
                        runCriticalGapDistwPedUnit.Text = "";
                        runHVAdjustMessagewPed.Text = "";
                        runHVAdjustPedMessagewPed.Text = "";
                        runSensitivityAnalysisMessagewPed.Text = "";
                    }

                    // A calibration flag of 1 starts the message under the table; any other value
                    // leaves it empty at this point.
                    if (siteOutput.TWSC_calib_adjusted == 1)
                        signControlAnalysisText = TryFindResource("reportSignControlAnalysisMessage_TWSCcalibAdj") as string;

                    #endregion

                    #region Add gap acceptance parameter rows

                    // Becomes true once any row has a non-default critical gap or follow-up
                    // headway flag, which decides whether the reset message is appended.
                    bool gapAccParaAdjusted = false;
                    // Legs come in the order, starting leg and pairing chosen in the interface
                    // options, which is why a leg-order change triggers a rebuild.
                    foreach (Output_leg outputleg in siteOutput.SortedOutput_Legs_User_Settings(
                                 UserSettingsManager.Options_Interface.LegOrderInReports,
                                 UserSettingsManager.Options_Interface.StartingLegInReports,
                                 UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                    {
                        if (outputleg.SortedOutputApproachLanes.Count() < 1)
                        {
                            // No movements. Don't show anything
                            continue;
                        }

                        // The header row spans every column of the table; its span is reused if a
                        // no-opposed-movements message row follows.
                        int numColLegOrientation = addLegHeaderRow(outputleg, tableSignControlGapAccParawPed,
                            tablerowgroupSignControlGapAccParawPed);

                        // A leg that has lanes but no opposed movement gets its header and a
                        // single message row in place of data rows.
                        if (!outputleg.Leg.SortedExistingMovVehODs.Any(i => i.IsOpposed))
                        {
                            addNoOpposedMovementsRow(numColLegOrientation, tablerowgroupSignControlGapAccParawPed);
                            continue;
                        }

                        foreach (Output_lane outputlane in outputleg.SortedOutputApproachLanes)
                        {
                            // Visits only lane ODs that were calculated and are served by an
                            // existing lane movement to the destination leg, sorted by
                            // destination.
                            foreach (Output_lane_od lane_od in getLaneOdsWithMovements(outputlane))
                            {
                                // Show opposed movements only
                                if (!outputleg.Leg.SortedExistingMovVehODs.Any(m =>
                                        m.Origin == outputleg.Orientation &&
                                        m.Destination == lane_od.Destination &&
                                        m.IsOpposed))
                                    continue;

                                // Cells are added strictly in column order, so adding or dropping
                                // one cell shifts every later value into the neighbouring column.
                                TableRow trow = new TableRow();
                                // Lane numbers are zero-based in the data and shown one-based,
                                // e.g. Laneno 0 is printed as 1.
                                trow.Cells.Add(createValueCell((lane_od.Output_lane.Laneno + 1).ToString(),
                                    TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                trow.Cells.Add(createValueCell(
                                    string.Format(TryFindResource($"enumLegOrientation_{lane_od.Destination}") as string),
                                    TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                                // Stays empty unless the opposing flow is flagged. In that case
                                // footnote 14 marks the opposing flow, opposing pcu flow and total
                                // opposing flow cells.
                                string superscript = "";
                                if (lane_od.Opposing_flow_flag == 1)
                                {
                                    superscript = "14";
                                    addFootnote(fnDict, "14");
                                }

                                // Get vehs data
                                Movement_vehicle_od odVehicle = outputleg.Leg.SortedExistingMovVehODs
                                    .FirstOrDefault(m => m.Origin == outputleg.Orientation &&
                                                         m.Destination == lane_od.Destination);

                                // odVehicle cannot be null here, because the opposed-movement
                                // check above already found a vehicle OD with this origin and
                                // destination. FirstOrDefault takes the first such OD, which need
                                // not be the opposed one.
                                trow.Cells.Add(createValueCell(odVehicle.ODMovName, TextAlignment.Left,
                                    enumSITableCellSuperscript.Superscript));
                                // Y marks a movement to which the TWSC adjustment was applied;
                                // otherwise the cell stays empty.
                                trow.Cells.Add(createValueCell(odVehicle.Is_TWSC_adj_applied ? "Y" : "",
                                    TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                                // Opposing flow
                                trow.Cells.Add(createValueCell(lane_od.Opposing_flow.ToString("F0"),
                                    TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                trow.Cells.Add(createSuperscriptCell(superscript, TextAlignment.Left));

                                // Opposing flow pcu
                                trow.Cells.Add(createValueCell(lane_od.Opposing_flow_pcu.ToString("F0"),
                                    TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                trow.Cells.Add(createSuperscriptCell(superscript, TextAlignment.Left));

                                // Opposing pedestrians
                                switch (lane_od.Opposing_flow_ped_flag)
                                {
                                    // Flag 1 puts an asterisk in both pedestrian cells and adds
                                    // the asterisk footnote. Flags 0 and 2 show the lane's
                                    // pedestrian factor and the OD's pedestrian flow. Any other
                                    // value adds neither cell.
                                    case 1:
                                        trow.Cells.Add(createNormalFlagCell("*"));
                                        trow.Cells.Add(createNormalFlagCell("*"));
                                        addFootnote(fnDict, "*");
                                        break;
                                    case 0:
                                    case 2:
                                        // The factor belongs to the lane, so every OD row of one
                                        // lane shows the same value.
                                        trow.Cells.Add(createValueCell(outputlane.Opposing_ped_factor.ToString("F2"),
                                            enumSITableCellSuperscript.Superscript));
                                        trow.Cells.Add(createValueCell(lane_od.Opposing_flow_ped.ToString("F0"),
                                            enumSITableCellSuperscript.Superscript));
                                        break;
                                }

                                // Total opposing flow
                                trow.Cells.Add(createValueCell(
                                    (lane_od.Opposing_flow_pcu + lane_od.Opposing_flow_ped).ToString("F0"),
                                    TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                // The total opposing flow cell before this one is the pcu flow
                                // plus the pedestrian flow, e.g. 420 + 35 prints 455. It is
                                // computed even when the pedestrian cells show asterisks, and it
                                // carries the same footnote 14 marker.
                                trow.Cells.Add(createSuperscriptCell(superscript, TextAlignment.Left));

                                // Two spaces serve as the blank superscript, the same placeholder
                                // that the critical gap and follow-up checks compare against. A
                                // headway flag of 1 marks the value with footnote 11.
                                trow.Cells.Add(createRightSuperscriptCell(
                                    lane_od.Intrabunch_headway_flag == 1 ? "11" : "  ",
                                    lane_od.Intrabunch_headway.ToString("F2"), TextAlignment.Right));
                                if (lane_od.Intrabunch_headway_flag == 1)
                                    addFootnote(fnDict, "11");

                                // Proportion bunched is shown to three decimals, e.g. 0.4567 as
                                // 0.457, with footnote 15 when its flag is 1.
                                trow.Cells.Add(createRightSuperscriptCell(
                                    lane_od.Proportion_bunched_flag == 1 ? "15" : "  ",
                                    lane_od.Proportion_bunched.ToString("F3"), TextAlignment.Right));
                                if (lane_od.Proportion_bunched_flag == 1)
                                    addFootnote(fnDict, "15");

                                trow.Cells.Add(createValueCell(lane_od.HVE_for_entry.ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));

                                // In this layout a flag of 2 maps to footnote 20 on a
                                // SignControlledJunctionRAB site and to 17 elsewhere, and only a
                                // real footnote key is added to the dictionary.
                                string critGapSuperscript = getAdjustedParameterSuperscript(lane_od.Crit_gap_flag, site);
                                trow.Cells.Add(createRightSuperscriptCell(critGapSuperscript,
                                    lane_od.Crit_gap.ToString("F2"), TextAlignment.Right));
                                if (critGapSuperscript != "  ")
                                    addFootnote(fnDict, critGapSuperscript);

                                // Critical spacing is printed as NA when the pedestrian flag is 2,
                                // and as a number with one decimal otherwise.
                                if (lane_od.Opposing_flow_ped_flag == 2)
                                    trow.Cells.Add(createValueCell("NA", enumSITableCellSuperscript.Superscript));
                                else
                                    trow.Cells.Add(createValueCell(lane_od.Critical_spacing.ToString("F1"),
                                        enumSITableCellSuperscript.Superscript));

                                // Follow-up headway uses the same flag-to-footnote mapping as the
                                // critical gap.
                                string follUpSuperscript = getAdjustedParameterSuperscript(lane_od.Foll_up_hdwy_flag, site);
                                trow.Cells.Add(createRightSuperscriptCell(follUpSuperscript,
                                    lane_od.Foll_up_hdwy.ToString("F2"), TextAlignment.Right));
                                if (follUpSuperscript != "  ")
                                    addFootnote(fnDict, follUpSuperscript);

                                // Check if parameters are default
                                if (lane_od.Crit_gap_flag != 0 || lane_od.Foll_up_hdwy_flag != 0)
                                    gapAccParaAdjusted = true;

                                // Ratio of follow-up headway to critical gap, e.g. 2.40 / 4.00
                                // gives 0.60.
                                var TurnFactor = lane_od.Foll_up_hdwy / lane_od.Crit_gap;
                                trow.Cells.Add(createValueCell(TurnFactor.ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));
                                tablerowgroupSignControlGapAccParawPed.Rows.Add(trow);
                            }
                        }
                    }

                    // apply cell padding to entire table
                    applyRowLeftRightPadding(tablerowgroupSignControlGapAccParawPed);

                    #endregion

                    #region Set footnote numbers

                    // With footnotes hidden, the footnote rows and the message are cleared and the
                    // method stops here; the data rows stay.
                    if (!footnotesVisible())
                    {
                        tablerowgroupFootNotewPed.Rows.Clear();
                        runTWSCcalibAdjMessagePed.Text = "";
                        return;
                    }

                    tablerowgroupFootNotewPed.Rows.Clear();
                    addFootnoteRows(tablerowgroupFootNotewPed, fnDict);

                    // When no parameter was adjusted and no calibration applied, the method stops
                    // here and runTWSCcalibAdjMessagePed is not written.
                    if (!gapAccParaAdjusted && siteOutput.TWSC_calib_adjusted != 1)
                        return;

                    // Reaching this point means a parameter was adjusted or calibration applied,
                    // so the reset message is appended after the calibration message when there is
                    // one.
                    runTWSCcalibAdjMessagePed.Text = appendGapAccParaResetMessage(signControlAnalysisText);

                    #endregion
                }
                else
                {
                    #region Enable/Disable Document Sections

                    // Vehicle-only layout: the pedestrian section is removed, this section is
                    // added back if an earlier build removed it, and then its rows are cleared.
                    if (Blocks.Contains(sectionSignControlGapAccParawPedTable))
                        Blocks.Remove(sectionSignControlGapAccParawPedTable);

                    if (!Blocks.Contains(sectionSignControlGapAccParaTable))
                        Blocks.Add(sectionSignControlGapAccParaTable);

                    tablerowgroupSignControlGapAccPara.Rows.Clear();

                    #endregion

                    #region Prepare capacity model footnote

                    // Same capacity text rules as the pedestrian layout, written to this section's
                    // runs.
                    if (!site.IsAWS)
                    {
                        if (site.IsSignControlled)
                        {
                            string capmodText = getCapacityModelText(site);
                            runTWSCCapacityModel.Text = footnotesVisible() ? capmodText : "";
                        }

                        runGapAccCapacityModel.Text = footnotesVisible() ? getGapAcceptanceCapacityText(site) : "";
                    }

                    #endregion

                    #region Prepare footnotes

                    if (footnotesVisible())
                    {
                        runCriticalGapDistUnit.Text = site.GetNumericDataItemsUnitsString(
                            "numericdataitem_approach_travel_distance_veh");
                        runHVAdjustMessage.Text = TryFindResource(
                            "reportSignControlAnalysisHVAdjustMessage") as string;
                        runHVAdjustPedMessage.Text =
                            TryFindResource("reportSignControlAnalysisPedMessage") as string;
                        runSensitivityAnalysisMessage.Text = getSensitivityAnalysisText(netOutput);
                    }
                    else
                    {
                        runCriticalGapDistUnit.Text = "";
                        runHVAdjustMessage.Text = "";
                        runHVAdjustPedMessage.Text = "";
                        runSensitivityAnalysisMessage.Text = "";
                    }

                    if (siteOutput.TWSC_calib_adjusted == 1)
                        signControlAnalysisText = TryFindResource("reportSignControlAnalysisMessage_TWSCcalibAdj") as string;

                    #endregion

                    #region Add gap acceptance parameter rows

                    bool gapAccParaAdjusted = false;
                    foreach (Output_leg outputleg in siteOutput.SortedOutput_Legs_User_Settings(
                                 UserSettingsManager.Options_Interface.LegOrderInReports,
                                 UserSettingsManager.Options_Interface.StartingLegInReports,
                                 UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                    {
                        if (outputleg.SortedOutputApproachLanes.Count() < 1)
                        {
                            // No movements. Don't show anything
                            continue;
                        }

                        int numColLegOrientation = addLegHeaderRow(outputleg, tableSignControlGapAccPara,
                            tablerowgroupSignControlGapAccPara);

                        if (!outputleg.Leg.SortedExistingMovVehODs.Any(i => i.IsOpposed))
                        {
                            addNoOpposedMovementsRow(numColLegOrientation, tablerowgroupSignControlGapAccPara);
                            continue;
                        }

                        foreach (Output_lane outputlane in outputleg.SortedOutputApproachLanes)
                        {
                            foreach (Output_lane_od lane_od in getLaneOdsWithMovements(outputlane))
                            {
                                // Show opposed movements only
                                if (!outputleg.Leg.SortedExistingMovVehODs.Any(m =>
                                        m.Origin == outputleg.Orientation &&
                                        m.Destination == lane_od.Destination &&
                                        m.IsOpposed))
                                    continue;

                                // Same columns as the pedestrian layout, minus the pedestrian
                                // factor, pedestrian flow and total opposing flow columns.
                                TableRow row = new TableRow();
                                row.Cells.Add(createValueCell((lane_od.Output_lane.Laneno + 1).ToString(),
                                    TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(
                                    string.Format(TryFindResource($"enumLegOrientation_{lane_od.Destination}") as string),
                                    TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                                string superscript = "";
                                if (lane_od.Opposing_flow_flag == 1)
                                {
                                    superscript = "14";
                                    addFootnote(fnDict, "14");
                                }

                                // Get vehicle data
                                Movement_vehicle_od odVehicle = outputleg.Leg.SortedExistingMovVehODs
                                    .FirstOrDefault(m => m.Origin == outputleg.Orientation &&
                                                         m.Destination == lane_od.Destination);

                                row.Cells.Add(createValueCell(odVehicle.ODMovName, TextAlignment.Left,
                                    enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(odVehicle.Is_TWSC_adj_applied ? "Y" : "",
                                    TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                                // Opposing flow
                                row.Cells.Add(createValueCell(lane_od.Opposing_flow.ToString("F0"),
                                    TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createSuperscriptCell(superscript, TextAlignment.Left));

                                // Opposing flow pcu
                                row.Cells.Add(createValueCell(lane_od.Opposing_flow_pcu.ToString("F0"),
                                    TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createSuperscriptCell(superscript, TextAlignment.Left));

                                row.Cells.Add(createRightSuperscriptCell(
                                    lane_od.Intrabunch_headway_flag == 1 ? "11" : "  ",
                                    lane_od.Intrabunch_headway.ToString("F2"), TextAlignment.Right));
                                if (lane_od.Intrabunch_headway_flag == 1)
                                    addFootnote(fnDict, "11");

                                row.Cells.Add(createRightSuperscriptCell(
                                    lane_od.Proportion_bunched_flag == 1 ? "15" : "  ",
                                    lane_od.Proportion_bunched.ToString("F3"), TextAlignment.Right));
                                if (lane_od.Proportion_bunched_flag == 1)
                                    addFootnote(fnDict, "15");

                                row.Cells.Add(createValueCell(lane_od.HVE_for_entry.ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));

                                // Here a flag of 2 always maps to footnote 17, whatever the site
                                // type, and the critical spacing below is always shown as a
                                // number.
                                row.Cells.Add(createRightSuperscriptCell(
                                    lane_od.Crit_gap_flag == 1 ? "16" : lane_od.Crit_gap_flag == 2 ? "17" : "  ",
                                    lane_od.Crit_gap.ToString("F2"), TextAlignment.Right));
                                if (lane_od.Crit_gap_flag == 1)
                                    addFootnote(fnDict, "16");
                                else if (lane_od.Crit_gap_flag == 2)
                                    addFootnote(fnDict, "17");

                                row.Cells.Add(createValueCell(lane_od.Critical_spacing.ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));

                                row.Cells.Add(createRightSuperscriptCell(
                                    lane_od.Foll_up_hdwy_flag == 1 ? "16" : lane_od.Foll_up_hdwy_flag == 2 ? "17" : "  ",
                                    lane_od.Foll_up_hdwy.ToString("F2"), TextAlignment.Right));
                                if (lane_od.Foll_up_hdwy_flag == 1)
                                    addFootnote(fnDict, "16");
                                else if (lane_od.Foll_up_hdwy_flag == 2)
                                    addFootnote(fnDict, "17");

                                // Check if parameters are default
                                if (lane_od.Crit_gap_flag != 0 || lane_od.Foll_up_hdwy_flag != 0)
                                    gapAccParaAdjusted = true;

                                var TurnFactor = lane_od.Foll_up_hdwy / lane_od.Crit_gap;
                                row.Cells.Add(createValueCell(TurnFactor.ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));
                                tablerowgroupSignControlGapAccPara.Rows.Add(row);
                            }
                        }
                    }

                    // apply cell padding to entire table
                    applyRowLeftRightPadding(tablerowgroupSignControlGapAccPara);

                    #endregion

                    #region Set footnote numbers

                    // Hidden footnotes clear the footnote rows and blank the message before
                    // returning, as in the pedestrian layout.
                    if (!footnotesVisible())
                    {
                        tablerowgroupFootNote.Rows.Clear();
                        runTWSCcalibAdjMessage.Text = "";
                        return;
                    }

                    tablerowgroupFootNote.Rows.Clear();
                    addFootnoteRows(tablerowgroupFootNote, fnDict);

                    // Unlike the pedestrian layout, the message run is always assigned: it ends up
                    // holding the calibration message, the reset message, both, or an empty
                    // string.
                    if (gapAccParaAdjusted || siteOutput.TWSC_calib_adjusted == 1)
                        signControlAnalysisText = appendGapAccParaResetMessage(signControlAnalysisText);

                    runTWSCcalibAdjMessage.Text = signControlAnalysisText;

                    #endregion
                }
            }

            /// <summary>
            /// The template fragment's setting is used when a template is attached; otherwise the
            /// flag comes from the standard report settings entry with report ID 116 and fragment
            /// ID 11602.
            /// </summary>
            private bool footnotesVisible()
            {
                if (UserRepTemplateReportFragment != null)
                    return UserRepTemplateReportFragment.FootnotesVisible.Value;

                return UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 116)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 11602)
                    .FootnotesVisible;
            }

            /// <summary>
            /// Fills the capacity model message with the alternate method name when the model's
            /// Is_UM_US_Model is set, and with the primary method name otherwise.
            /// </summary>
            private string getCapacityModelText(Site site)
            {
                string capacitymodel = "reportSignControlCapacityModel";
                string capacitymodelAlt = "dialogtextAMSRoundaboutCapacityMethodAlternate_0";
                string capacitymodelPrimary = "dialogtextAMSRoundaboutCapacityMethod_0";

                return site.Model.Is_UM_US_Model
                    ? string.Format(TryFindResource(capacitymodel) as string,
                        TryFindResource(capacitymodelAlt) as string)
                    : string.Format(TryFindResource(capacitymodel) as string,
                        TryFindResource(capacitymodelPrimary) as string);
            }

            /// <summary>
            /// Starts with a line break so the text sits on its own line. The method name resource
            /// is chosen by the site's gap acceptance capacity setting, e.g. a setting of 1 reads
            /// dialogtextAMSComboGapAcceptCapacity_1.
            /// </summary>
            private string getGapAcceptanceCapacityText(Site site)
            {
                return string.Format("\r\n" + TryFindResource("reportGapAcceptanceCapacity")?.ToString(),
                    TryFindResource($"dialogtextAMSComboGapAcceptCapacity_{site.ModelSetting.Gap_acceptance_capacity}") as string);
            }

            /// <summary>
            /// Returns text only when the analysis method is 1 and the selected sensitivity
            /// parameter is demand flow scale, with the scale printed to one decimal, e.g. 1.14 as
            /// 1.1. Otherwise it returns an empty string, which blanks the run.
            /// </summary>
            private string getSensitivityAnalysisText(NetworkOutput netOutput)
            {
                string sensitivityAnalysisText = "";

                if (netOutput.Analysis_method == 1 &&
                    netOutput.Network.AnalysisData.SelectedSensitivityParameter == (int)enumTreeCollectionDataItem.Sensitivity_Demand_flow_scale)
                {
                    string strSensitivityAnalysis =
                        TryFindResource("reportRouAnalysisRouSensitivityAnalysisMessage") as string;
                    sensitivityAnalysisText = string.Format(strSensitivityAnalysis,
                        netOutput.Selected_parameter_scale.ToString("F1"));
                }

                return sensitivityAnalysisText;
            }

            /// <summary>
            /// Maps a gap parameter flag to its footnote key: 1 gives 16, 2 gives 20 on a
            /// SignControlledJunctionRAB site and 17 elsewhere. Any other value gives the two-space
            /// blank, which callers test for to skip adding a footnote.
            /// </summary>
            private string getAdjustedParameterSuperscript(int flag, Site site)
            {
                if (flag == 1)
                    return "16";

                if (flag == 2)
                    return site.Sitetype == enumSIIntersectionTypes.SignControlledJunctionRAB ? "20" : "17";

                return "  ";
            }

            /// <summary>
            /// Puts the reset message on a new line only when the text already holds something, so
            /// an empty start yields just the reset message.
            /// </summary>
            private string appendGapAccParaResetMessage(string text)
            {
                if (text.Equals(""))
                    return text + (TryFindResource("reportSignControlAnalysisMessage_GapAccParaReset") as string);

                return text + Environment.NewLine +
                       TryFindResource("reportSignControlAnalysisMessage_GapAccParaReset")?.ToString();
            }

            /// <summary>
            /// An OD qualifies when it was calculated and its lane has an existing lane movement
            /// whose destination lane lies on the leg the OD points to. The results are ordered by
            /// destination.
            /// </summary>
            private IEnumerable<Output_lane_od> getLaneOdsWithMovements(Output_lane outputlane)
            {
                return outputlane.Output_lane_ods
                    .Where(m => m.Calc_exists &&
                                m.Output_lane.Lane.Lane_movements_as_SourceLane
                                    .Any(i => i.Exists && i.DestinationLane.Leg.Orientation == m.Destination))
                    .OrderBy(i => i.Destination);
            }

            /// <summary>
            /// Adds a shaded full-width header reading orientation name, colon, leg name, and
            /// returns the table's column count so a following message row can span the same width.
            /// </summary>
            private int addLegHeaderRow(Output_leg outputleg, Table table, TableRowGroup rowGroup)
            {
                // Create row and add leg header
                TableRow trowOrientation = new TableRow();
                trowOrientation.Background =
                    TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                Paragraph paraLegOrientation = new Paragraph(new Run(string.Format("{0}: {1}",
                    TryFindResource($"enumLegOrientation_{outputleg.Orientation}"),
                    outputleg.Leg.Name)));
                paraLegOrientation.Padding = new Thickness(0, 2, 0, 2);
                TableCell tcLegOrientation = new TableCell(paraLegOrientation);
                int numColLegOrientation = table.Columns.Count;
                tcLegOrientation.ColumnSpan = numColLegOrientation;
                trowOrientation.Cells.Add(tcLegOrientation);
                rowGroup.Rows.Add(trowOrientation);

                return numColLegOrientation;
            }

            /// <summary>
            /// Wraps the message in a one-column nested table inside a cell spanning numColumns,
            /// styled as a leg cell with dark blue text.
            /// </summary>
            private void addNoOpposedMovementsRow(int numColumns, TableRowGroup rowGroup)
            {
                TableRow trowMessage = new TableRow();
                TableCell tcMessage = new TableCell(createMessageCellTable(
                    TryFindResource("reportSignControlAnalysisNoOpposedMovsMessage") as string));
                tcMessage.ColumnSpan = numColumns;
                tcMessage.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                trowMessage.Cells.Add(tcMessage);
                trowMessage.Foreground = System.Windows.Media.Brushes.DarkBlue;
                rowGroup.Rows.Add(trowMessage);
            }

            /// <summary>
            /// Adds one row per collected footnote, in the dictionary's key order: the number cell
            /// first, then the left-aligned text.
            /// </summary>
            private void addFootnoteRows(TableRowGroup rowGroup, SortedDictionary<string, string> fnDict)
            {
                foreach (var fn in fnDict)
                {
                    TableRow trowFn = new TableRow();

                    trowFn.Cells.Add(createFootNoteNumCell(fn.Key));

                    Paragraph paraFn = new Paragraph(new Run(fn.Value));
                    paraFn.TextAlignment = TextAlignment.Left;
                    trowFn.Cells.Add(new TableCell(paraFn));

                    rowGroup.Rows.Add(trowFn);
                }
            }

            /// <summary>
            /// Ignores keys already present, so a footnote referenced by many rows is listed once.
            /// Key 13 reads a resource with the roundabout capacity model appended, e.g. model 2
            /// gives reportRoundaboutAnalysisFootnote_132; other keys read
            /// reportRoundaboutAnalysisFootnote_ plus the key, e.g. _14.
            /// </summary>
            private void addFootnote(
                System.Collections.Generic.SortedDictionary<string, string> fnDict, string key)
            {
                if (fnDict.ContainsKey(key))
                    return;

                if (key.Equals("13"))
                    fnDict.Add(key,
                        TryFindResource(string.Format("reportRoundaboutAnalysisFootnote_{0}{1}", key,
                            NetworkSite.Site.ModelSetting.Rou_capacity_model)) as string);
                else
                    fnDict.Add(key, TryFindResource(string.Format("reportRoundaboutAnalysisFootnote_{0}", key)) as string);
            }

            /// <summary>
            /// Builds a one-row, one-column table holding the text, with a bottom margin of 5 and
            /// no padding, to sit inside a spanning cell.
            /// </summary>
            private Table createMessageCellTable(string str)
            {
                Table tableMessage = new Table();

                tableMessage.Margin = new Thickness(0, 0, 0, 5);
                tableMessage.Padding = new Thickness(0);

                // Colmuns
                TableColumn column1 = new TableColumn();
                tableMessage.Columns.Add(column1);

                // Rows, Cells and Paragraphs
                TableRowGroup rowGroup1 = new TableRowGroup();

                TableRow row1 = new TableRow();
                TableCell c1Row1 =
                    new TableCell(new Paragraph(new Run(str)));

                row1.Cells.Add(c1Row1);
                rowGroup1.Rows.Add(row1);

                tableMessage.RowGroups.Add(rowGroup1);
                return tableMessage;
            }
        }
    }
