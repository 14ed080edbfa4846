/*
 * Builds a report section as a flow document: a table of roundabout stream parameters for each
 * approach leg, each lane and each destination, taken from the site's analysis output, with
 * footnote markers beside some values. CreateDocumentContent does all the building. It runs again
 * when the report template fragment changes, and when the leg-order option event fires while a
 * scheme is assigned. Each run clears the row groups and fills them again. During a build,
 * addFootnote gathers footnote texts into one dictionary keyed by marker. When the table is done,
 * those texts are written in marker order to the footnote table, and only if footnotes are
 * visible.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteRouAnalysisStreamParamFlowDoc.xaml
    /// </summary>

    public partial class AssignNetworkSiteRouAnalysisStreamParamFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Text for an empty or not-applicable value, used for the OD factor when its flag is 1.
        /// </summary>
        private string _valueNAStr;
        /// <summary>
        /// Text for a true value, used for the capacity-constraint and priority-sharing columns.
        /// </summary>
        private string _valueTrueStr;
        private string _valueFalseStr;


        public AssignNetworkSiteRouAnalysisStreamParamFlowDoc()
        {
            _valueNAStr = "–";
            _valueTrueStr = "Yes";
            _valueFalseStr = "No";
            InitializeComponent();
        }

        /// <summary>
        /// Moves the leg-order subscription from the old scheme to the new one. Unsubscribing first
        /// means that when one scheme replaces another, the net result is a single subscription, so
        /// each option change triggers one rebuild, not several.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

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
        /// Each change of fragment properties leads to a full rebuild, because the footnote
        /// visibility read by AreFootnotesVisible may have changed.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Call base
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Apply the new report fragment properties:
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the document so the legs appear in the newly chosen order.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Only restyles the existing row and paragraph to match the output option; the table
        /// contents are left as they are.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            // Re-colour the paragraph
            trRou.Background = GetSiteOutputOptionBrush();
            paraRou.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// The footnote setting on the user template fragment takes precedence. Without a fragment,
        /// the value comes from the standard report settings entry found by the report and fragment
        /// IDs shown here.
        /// </summary>
        private bool AreFootnotesVisible()
        {
            if (UserRepTemplateReportFragment != null)
                return UserRepTemplateReportFragment.FootnotesVisible.Value;

            return UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 117).StandardReportFragmentSettings
                        .FirstOrDefault(s => s.ReportFragmentID == 11702).FootnotesVisible;
        }

        /// <summary>
        /// Rebuilds the whole table from the current network output. It returns early, changing
        /// nothing, when there is no scheme, site output or network output.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            if (AssignScheme == null)
                return;

            var site = NetworkSite.Site;
            var siteOutput = SiteOutput;
            var NetOutput = AssignScheme.NetworkOutput;

            if ((siteOutput == null) || (NetOutput == null))
                return;

            // Report data items:

            TryFindResource("reportValueNAText");

            // Collects footnote marker to footnote text for this build only. A marker is added
            // once however many cells use it.
            var fnSortedDictionary1 = new SortedDictionary<string, string>();

            // Cleared first so that a repeated build does not add rows after those from the
            // previous build.
            tablerowgroupRouCirExitStreamPara.Rows.Clear();

            runCriticalGapDistUnit.Text = site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh");

            // Analysis Model Variations

            if (AreFootnotesVisible())
            {
                runCapacityModel.Text = TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;
                runRouCapacityModel.Text = site.ModelSetting.stringRouCapacityModel;

                // The gap acceptance capacity line applies only to capacity model 0. It is
                // cleared for other models, so text set by an earlier build does not remain after
                // the model changes.
                if (site.ModelSetting.Rou_capacity_model == 0)
                {
                    // The leading line break puts this text on its own line after the capacity
                    // model. The gap acceptance setting value picks the resource key whose text is
                    // inserted into the format string.
                    runGapAccCapacityModel.Text = string.Format("\r\n" + TryFindResource(@"reportGapAcceptanceCapacity"), TryFindResource(@"dialogtextAMSComboGapAcceptCapacity_" + site.ModelSetting.Gap_acceptance_capacity) as string);
                }
                else
                {
                    runGapAccCapacityModel.Text = "";
                }

                string sensitivityAnalysisMessageStr = "";

                // The sensitivity message appears only when analysis method 1 is used and the
                // selected sensitivity parameter is the demand flow scale. The scale is shown with
                // one decimal, for example 0.8 as "0.8".
                if ((NetOutput.Analysis_method == 1) && (NetOutput.Network.AnalysisData.SelectedSensitivityParameter == (int)enumTreeCollectionDataItem.Sensitivity_Demand_flow_scale))
                {
                    string s = TryFindResource(@"reportRouAnalysisRouSensitivityAnalysisMessage") as string;
                    sensitivityAnalysisMessageStr = string.Format(s, NetOutput.Selected_parameter_scale.ToString("F1"));
                }

                runSensitivityAnalysisMessage.Text = sensitivityAnalysisMessageStr;
            }
            else
            {
                // With footnotes hidden, all model description runs are blanked, so text from an
                // earlier build with footnotes shown does not remain.
                runCapacityModel.Text = "";
                runRouCapacityModel.Text = "";
                runGapAccCapacityModel.Text = "";
                runSensitivityAnalysisMessage.Text = "";
            }

            // Leg order, starting leg and pairing all come from the interface options, which is
            // why the leg-order change event triggers a rebuild.
            var outputlegs = siteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports);

            foreach (Output_leg outputleg in outputlegs)
            {
                // A leg with no approach lanes gets no header row and no data rows.
                if (outputleg.SortedOutputApproachLanes.Count() < 1)
                    continue;

                var rowgroupHeader = new TableRow();
                rowgroupHeader.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                Paragraph headerPara = null;


                // The header starts with the leg orientation's display name and the leg name in
                // bold. The lines for the capacity model follow, and a model value other than 0, 1
                // or 2 adds nothing after this.
                headerPara = new Paragraph(new Run($"{TryFindResource("enumLegOrientation_" + outputleg.Orientation)}: {outputleg.Leg.Name}") { FontWeight = FontWeights.Bold });
                headerPara.Inlines.Add(new LineBreak());

                // Environment Factor and Entry/Circulating Flow Adjustment
                if (site.ModelSetting.Rou_capacity_model == 0)
                {
                    headerPara.Inlines.Add(new Run($"{TryFindResource("numericdataitem_environment_factor")}:  {outputleg.Leg.LegRoundabout.Environment_factor.ToString("F2")}"));
                    headerPara.Inlines.Add(new LineBreak());
                    headerPara.Inlines.Add(new Run($"{TryFindResource("dialogtextRouDataEntryCircAdjustment")}:  {TryFindResource("dialogtextRouDataEntryCircAdjustment_" + outputleg.Leg.LegRoundabout.Entry_circ_adj)}"));
                }
                // HCM 2010 model options:
                else if (site.ModelSetting.Rou_capacity_model == 1)
                {
                    // Model 1 shows the calibration factor and entry/circulating adjustment stored
                    // for that model, not the environment factor used by model 0.
                    headerPara.Inlines.Add(new Run($"{TryFindResource("dialogtextRoundaboutsHCM2010EnvironmentFactor")}:  {outputleg.Leg.LegRoundabout.Hcm2010_model_calib_factor.ToString("F2")}"));
                    headerPara.Inlines.Add(new LineBreak());
                    headerPara.Inlines.Add(new Run($"{TryFindResource("dialogtextRoundaboutsHCM2010EntryCirculatingFlowAdjustment")}:  {TryFindResource("dialogtextRouDataEntryCircAdjustment_" + outputleg.Leg.LegRoundabout.Hcm2010_entry_circ_adj)}"));
                }
                // HCM 6 (extended) or HCM 2015 model options:
                else if (site.ModelSetting.Rou_capacity_model == 2)
                {
                    // Model 2 reads one of two sets of leg values, chosen by whether the extended
                    // option is applied.
                    if (site.ModelSetting.Is_hcm6_extended_applied)
                    {
                        headerPara.Inlines.Add(new Run($"{TryFindResource("dialogtextRoundaboutsHCM6xEnvironmentFactor")}:  {outputleg.Leg.LegRoundabout.Hcm6x_model_calib_factor.ToString("F2")}"));
                        headerPara.Inlines.Add(new LineBreak());
                        headerPara.Inlines.Add(new Run($"{TryFindResource("dialogtextRoundaboutsHCM6xEntryCirculatingFlowAdjustment")}:  {TryFindResource("dialogtextRouDataEntryCircAdjustment_" + outputleg.Leg.LegRoundabout.Hcm6x_entry_circ_adj)}"));
                    }
                    else
                    {
                        headerPara.Inlines.Add(new Run($"{TryFindResource("dialogtextRoundaboutsHCM2015EnvironmentFactor")}:  {outputleg.Leg.LegRoundabout.Hcm2015_model_calib_factor.ToString("F2")}"));
                        headerPara.Inlines.Add(new LineBreak());
                        headerPara.Inlines.Add(new Run($"{TryFindResource("dialogtextRoundaboutsHCM2015EntryCirculatingFlowAdjustment")}:  {TryFindResource("dialogtextRouDataEntryCircAdjustment_" + outputleg.Leg.LegRoundabout.Hcm2015_entry_circ_adj)}"));
                    }
                }

                headerPara.Padding = new Thickness(0d, 2d, 0d, 2d);

                var columnSpan = new TableCell(headerPara);

                // The header cell spans every column of the table, so it stays full width if
                // columns are added to the markup.
                columnSpan.ColumnSpan = (FindName("tableRouCirExitStreamPara") as Table).Columns.Count;

                rowgroupHeader.Cells.Add(columnSpan);
                tablerowgroupRouCirExitStreamPara.Rows.Add(rowgroupHeader);

                foreach (Output_lane output_lane in outputleg.SortedOutputApproachLanes)
                {
                    // Keeps only lane destinations that were calculated and that this lane
                    // actually serves. This is shown by an existing movement from the lane into a
                    // lane on a leg whose orientation equals the destination.
                    foreach (Output_lane_od lane_od in output_lane.Output_lane_ods.Where(m =>
                             {
                                 if (!m.Calc_exists)
                                     return false;

                                 return (m.Output_lane.Lane.Lane_movements_as_SourceLane.Any(i => i.Exists && (i.DestinationLane.Leg.Orientation == m.Destination)));
                             }))
                    {
                        var tableRow = new TableRow();

                        tableRow.Cells.Add(createValueCell((string)TryFindResource(@"enumLegOrientation_" + lane_od.Destination), TextAlignment.Left));
                        // The movement name comes from the first existing vehicle movement of the
                        // leg that goes to this destination.
                        tableRow.Cells.Add(createValueCell(outputleg.Leg.SortedExistingMovVehODs.FirstOrDefault(i => i.Destination == lane_od.Destination).ODMovName, TextAlignment.Left));
                        // Lane numbers are zero-based in the output and shown one-based, so Laneno
                        // 0 appears as "1".
                        tableRow.Cells.Add(createValueCell((lane_od.Output_lane.Laneno + 1).ToString(), TextAlignment.Left));

                        // Lane type
                        tableRow.Cells.Add(createRightSuperscriptCell(lane_od.Lane_output_type == 5 ? "8" : "", TryFindResource("reportRouAnalysisLaneOutputType_" + lane_od.Lane_output_type) as string, TextAlignment.Left));
                        if (lane_od.Lane_output_type == 5)
                            addFootnote(fnSortedDictionary1, "8");

                        // Rows of lane output type 3 show blank values. The lane type cell is
                        // still filled.
                        bool valuesApply = lane_od.Lane_output_type != 3;

                        // For type 1 lanes whose approach has slip control type 4, values are
                        // shown only when the leg's movement to this destination turns left
                        // locally. Any other turn blanks the row.
                        if ((lane_od.Lane_output_type == 1) && (output_lane.Lane.LaneApproach.Slip_control_type == 4))
                        {
                            var movVehOD = outputleg.Leg.SortedExistingMovVehODs.FirstOrDefault(m => (m.Origin == outputleg.Orientation) && (m.Destination == lane_od.Destination));
                            var localDest = movVehOD.LocalDestination;
                            valuesApply = localDest == enumSILocalTurns.Left;
                        }

                        if (valuesApply)
                        {
                            // Circulating Flow
                            tableRow.Cells.Add(createValueCell((lane_od).Opposing_flow.ToString("F0"), superscript: enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell((lane_od).Opposing_flow_pcu.ToString("F0"), superscript: enumSITableCellSuperscript.Superscript));

                            // Intra-bunch Headway
                            tableRow.Cells.Add(createRightSuperscriptCell(lane_od.Intrabunch_headway_flag == 1 ? "11" : "  ", (lane_od.Intrabunch_headway).ToString("F2"), TextAlignment.Right));
                            if (lane_od.Intrabunch_headway_flag == 1)
                                addFootnote(fnSortedDictionary1, "11");

                            // Proportion Bunched
                            tableRow.Cells.Add(createRightSuperscriptCell(lane_od.Proportion_bunched_flag != 0 ? "#" : "  ", (lane_od.Proportion_bunched).ToString("F3"), TextAlignment.Right));
                            if (lane_od.Proportion_bunched_flag != 0)
                                addFootnote(fnSortedDictionary1, "#");

                            tableRow.Cells.Add(createValueCell(lane_od.Cap_constraint_effect == 0 ? _valueFalseStr : _valueTrueStr, superscript: enumSITableCellSuperscript.Superscript));

                            // Priority Sharing
                            tableRow.Cells.Add(createRightSuperscriptCell(lane_od.Priority_sharing_flag == 1 ? "10" : "  ", lane_od.Priority_sharing_flag == 0 ? _valueFalseStr : _valueTrueStr, TextAlignment.Right));
                            if (lane_od.Priority_sharing_flag == 1)
                                addFootnote(fnSortedDictionary1, "10");

                            // When the OD factor flag is 1, the factor is replaced by the
                            // not-applicable text.
                            tableRow.Cells.Add(createValueCell(lane_od.OD_factor_flag == 1 ? _valueNAStr : lane_od.OD_factor.ToString("F3"), superscript: enumSITableCellSuperscript.Superscript));

                            tableRow.Cells.Add(createValueCell(lane_od.HVE_for_entry.ToString("F2"), superscript: enumSITableCellSuperscript.Superscript));

                            // Follow-up Headway
                            switch (lane_od.Foll_up_hdwy_flag)
                            {
                                case 1:
                                    addFootnote(fnSortedDictionary1, "12");
                                    tableRow.Cells.Add(createRightSuperscriptCell("12", (lane_od.Foll_up_hdwy).ToString("F2"), TextAlignment.Right));
                                    break;
                                case 2:
                                    addFootnote(fnSortedDictionary1, "13");
                                    tableRow.Cells.Add(createRightSuperscriptCell("13", (lane_od.Foll_up_hdwy).ToString("F2"), TextAlignment.Right));
                                    break;
                                case 3:
                                    addFootnote(fnSortedDictionary1, "9");
                                    tableRow.Cells.Add(createRightSuperscriptCell("9", (lane_od.Foll_up_hdwy).ToString("F2"), TextAlignment.Right));
                                    break;
                                default:
                                    tableRow.Cells.Add(createRightSuperscriptCell("  ", (lane_od.Foll_up_hdwy).ToString("F2"), TextAlignment.Right));
                                    break;
                            }

                            // Critical Gap
                            switch (lane_od.Crit_gap_flag)
                            {
                                case 1:
                                    addFootnote(fnSortedDictionary1, "12");
                                    tableRow.Cells.Add(createRightSuperscriptCell("12", (lane_od.Crit_gap).ToString("F2"), TextAlignment.Right));
                                    break;
                                case 2:
                                    addFootnote(fnSortedDictionary1, "13");
                                    tableRow.Cells.Add(createRightSuperscriptCell("13", (lane_od.Crit_gap).ToString("F2"), TextAlignment.Right));
                                    break;
                                default:
                                    tableRow.Cells.Add(createRightSuperscriptCell("  ", (lane_od.Crit_gap).ToString("F2"), TextAlignment.Right));
                                    break;
                            }

                            tableRow.Cells.Add(createValueCell((lane_od.Critical_spacing).ToString("F1"), superscript: enumSITableCellSuperscript.Superscript));
                            // Follow-up headway divided by critical gap, with two decimals. For
                            // example, 2.60 / 4.00 gives "0.65".
                            tableRow.Cells.Add(createValueCell(((lane_od).Foll_up_hdwy / lane_od.Crit_gap).ToString("F2"), superscript: enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            // Blank cells fill the value columns of a row whose values do not
                            // apply.
                            tableRow.Cells.Add(createValueCell("", superscript: enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell("", superscript: enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell("", superscript: enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell("", superscript: enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell("", superscript: enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell("", superscript: enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell("", superscript: enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell("", superscript: enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell("", superscript: enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell("", superscript: enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell("", superscript: enumSITableCellSuperscript.Superscript));
                        }
                        tablerowgroupRouCirExitStreamPara.Rows.Add(tableRow);
                    }
                }
            }
            // Padding is applied after all rows exist, so it covers the header rows as well as the
            // data rows built above.
            applyRowLeftRightPadding(tablerowgroupRouCirExitStreamPara);

            // The footnote table is always cleared, so hidden footnotes also remove rows left by
            // an earlier build. The dictionary is still filled during the build either way.
            bool footnotesVisible = AreFootnotesVisible();

            tablerowgroupFootNote.Rows.Clear();

            if (!footnotesVisible)
                return;

            // The second OrderBy is a stable sort by length, so the final order is by key length
            // and then by key text. For example, "8", "9", "10", "13" stay in numeric order, where
            // a plain string sort would put "10" before "8".
            var dict = fnSortedDictionary1.OrderBy(i => i.Key).OrderBy(i => i.Key.Length);
            foreach (var item in dict)
            {
                var row = new TableRow();
                row.Cells.Add(createFootNoteNumCell(item.Key));
                var paragraph = new Paragraph(new Run(item.Value));
                paragraph.TextAlignment = TextAlignment.Left;
                row.Cells.Add(new TableCell(paragraph));
                tablerowgroupFootNote.Rows.Add(row);
            }
        }

        /// <summary>
        /// Adds the footnote text for a marker the first time it is seen; later calls with the same
        /// key do nothing. A missing resource, or one that is not a string, stores null.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
                switch (key)
                {
                    case "13":
                        // Marker "13" has two texts, picked by the capacity model. Model 0 uses
                        // key suffix "130" and every other model uses "131".
                        fnDict.Add(key, TryFindResource(string.Format("reportRoundaboutAnalysisFootnote_{0}{1}", key, NetworkSite.Site.ModelSetting.Rou_capacity_model == 0 ? "0" : "1")) as string);
                        break;
                    case "*":
                    case "* ":
                    case "*  ":
                        // The asterisk markers, with up to two trailing spaces, read from a
                        // separate resource key family that includes the spaces in the key name.
                        fnDict.Add(key, TryFindResource(string.Format("reportRoundaboutAnalysisReportFootnote_{0}", key)) as string);
                        break;
                    default:
                        // All other markers build the key directly from the marker, for example
                        // "reportRoundaboutAnalysisFootnote_12".
                        fnDict.Add(key, TryFindResource(string.Format("reportRoundaboutAnalysisFootnote_{0}", key)) as string);
                        break;
                }
        }




    }

}
