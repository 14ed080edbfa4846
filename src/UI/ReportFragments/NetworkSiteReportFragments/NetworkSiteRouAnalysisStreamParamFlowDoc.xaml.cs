/*
 * Builds a flow-document report table of roundabout per-lane, per-destination stream parameters,
 * followed by a footnote table. CreateDocumentContent is the single rebuild routine: it clears and
 * refills both row groups each time it runs. It is triggered when the report template fragment
 * changes and, while a network is set, whenever the static leg-order setting changes. While rows
 * are built, superscript footnote markers are collected into a dictionary through addFootnote.
 * After the rows are done, the dictionary is written out in order when footnotes are visible.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    public partial class NetworkSiteRouAnalysisStreamParamFlowDoc : Controls.BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Display strings used in value cells: the dash marks an OD factor that does not apply,
        /// and Yes/No render the flag-style columns.
        /// </summary>
        readonly string _valueNAStr;
        readonly string _valueTrueStr;
        readonly string _valueFalseStr;

        /// <summary>
        /// The strings are assigned before InitializeComponent, so they are already set if loading
        /// the markup leads to a content rebuild.
        /// </summary>
        public NetworkSiteRouAnalysisStreamParamFlowDoc()
        {
            _valueNAStr = "–";
            _valueTrueStr = "Yes";
            _valueFalseStr = "No";
            InitializeComponent();
        }

        /// <summary>
        /// The subscription follows the Network value. The handler is detached for the old network
        /// before it is attached for the new one, so replacing the network leaves at most one
        /// attachment to the static event. Clearing the network removes it entirely.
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
        /// Rebuilds the content when the user template fragment changes, but only once a network is
        /// present.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            if (Network == null) return;
            CreateDocumentContent();
        }

        /// <summary>
        /// Despite its name, this handler is attached to the leg-order change event, so reordering
        /// legs in the settings rebuilds the table in the new order.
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
        /// Restyles the fixed header row and paragraph with the brush and style for the current
        /// site output option. Generated rows are left as they are.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            trRou.Background = GetSiteOutputOptionBrush();
            paraRou.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Returns early if the site output set or the network output is missing. This happens
        /// before any rows are cleared, so the previously built content stays visible.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            var site = NetworkSite.Site;                                  //Site dataset
            var siteOutput = NetworkSite.SiteOutputset;                                    //Outputset dataset
            var sitenetworkOutput = NetworkSite.Network.NetworkOutput;        //Output dataset

            if (siteOutput == null) return;
            if (sitenetworkOutput == null) return;

            base.TryFindResource("reportValueNAText");
            var footnoteDict = new SortedDictionary<string, string>();

            // Clearing first keeps repeated rebuilds from appending duplicate rows.
            tablerowgroupRouCirExitStreamPara.Rows.Clear();
            // The critical spacing column header takes its unit from the approach travel distance
            // data item's units.
            runCriticalGapDistUnit.Text = site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh");

            bool footnotesVisible;
            // Footnote visibility comes from the user template fragment when one is set. Otherwise
            // it comes from the standard report settings entry with report ID 117 and fragment ID
            // 11702.
            if (UserRepTemplateReportFragment != null)
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            else
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 117).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11702).FootnotesVisible;

            // When footnotes are hidden, the capacity model, gap acceptance and sensitivity notes
            // are blanked as well.
            if (!footnotesVisible)
            {
                runCapacityModel.Text = "";
                runRouCapacityModel.Text = "";
                runGapAccCapacityModel.Text = "";
                runSensitivityAnalysisMessage.Text = "";
            }
            else
            {
                runCapacityModel.Text = base.TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;
                runRouCapacityModel.Text = site.ModelSetting.stringRouCapacityModel;

                // The gap acceptance line is only added for capacity model 0; for other models
                // this run is cleared.
                if (site.ModelSetting.Rou_capacity_model == 0)
                    runGapAccCapacityModel.Text = string.Format("\r\n" + base.TryFindResource("reportGapAcceptanceCapacity")?.ToString(), base.TryFindResource("dialogtextAMSComboGapAcceptCapacity_" + site.ModelSetting.Gap_acceptance_capacity.ToString()) as string);
                else
                    runGapAccCapacityModel.Text = "";

                // The sensitivity note appears only when Analysis_method is 1 and the selected
                // sensitivity parameter is demand flow scale. The scale is shown to one decimal,
                // so 1.5 prints as "1.5".
                if (sitenetworkOutput.Analysis_method == 1 && sitenetworkOutput.Network.AnalysisData.SelectedSensitivityParameter == (int)enumTreeCollectionDataItem.Sensitivity_Demand_flow_scale)
                    runSensitivityAnalysisMessage.Text = string.Format(TryFindResource("reportRouAnalysisRouSensitivityAnalysisMessage") as string, sitenetworkOutput.Selected_parameter_scale.ToString("F1"));
                else
                    runSensitivityAnalysisMessage.Text = "";
            }

            // Legs come back ordered by the user's interface options: leg order, starting leg and
            // whether legs are paired.
            foreach (var outputleg in siteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // A leg with no approach lanes gets neither a header row nor any lane rows.
                if (outputleg.SortedOutputApproachLanes.Count() < 1) continue;

                var tr = new TableRow
                {
                    Background = (TryFindResource("outputReportBrushTableRowAlternBackground") as Brush)
                };

                // The bold heading reads "<localized orientation>: <leg name>".
                Paragraph p = new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()), outputleg.Leg.Name))
                { FontWeight = FontWeights.Bold });
                p.Inlines.Add(new LineBreak());

                // The parameter lines depend on the capacity model. Model 0 shows the environment
                // factor and entry/circulating adjustment. Model 1 shows the HCM2010 fields. Model
                // 2 shows the HCM 6x fields or the HCM2015 fields, depending on
                // Is_hcm6_extended_applied. Any other model leaves only the heading.
                if (site.ModelSetting.Rou_capacity_model == 0)
                {
                    p.Inlines.Add(new Run(string.Format("{0}:  {1}", base.TryFindResource("numericdataitem_environment_factor") as string, outputleg.Leg.LegRoundabout.Environment_factor.ToString("F2"))));
                    p.Inlines.Add(new LineBreak());
                    p.Inlines.Add(new Run(string.Format("{0}:  {1}", base.TryFindResource("dialogtextRouDataEntryCircAdjustment") as string, base.TryFindResource("dialogtextRouDataEntryCircAdjustment_" + outputleg.Leg.LegRoundabout.Entry_circ_adj.ToString()) as string)));
                }
                else if (site.ModelSetting.Rou_capacity_model == 1)
                {
                    p.Inlines.Add(new Run(string.Format("{0}:  {1}", base.TryFindResource("dialogtextRoundaboutsHCM2010EnvironmentFactor") as string, outputleg.Leg.LegRoundabout.Hcm2010_model_calib_factor.ToString("F2"))));
                    p.Inlines.Add(new LineBreak());
                    p.Inlines.Add(new Run(string.Format("{0}:  {1}", base.TryFindResource("dialogtextRoundaboutsHCM2010EntryCirculatingFlowAdjustment") as string, base.TryFindResource("dialogtextRouDataEntryCircAdjustment_" + outputleg.Leg.LegRoundabout.Hcm2010_entry_circ_adj.ToString()) as string)));
                }
                else if (site.ModelSetting.Rou_capacity_model == 2)
                {
                    if (site.ModelSetting.Is_hcm6_extended_applied)
                    {
                        p.Inlines.Add(new Run(string.Format("{0}:  {1}", base.TryFindResource("dialogtextRoundaboutsHCM6xEnvironmentFactor") as string, outputleg.Leg.LegRoundabout.Hcm6x_model_calib_factor.ToString("F2"))));
                        p.Inlines.Add(new LineBreak());
                        p.Inlines.Add(new Run(string.Format("{0}:  {1}", base.TryFindResource("dialogtextRoundaboutsHCM6xEntryCirculatingFlowAdjustment") as string, base.TryFindResource("dialogtextRouDataEntryCircAdjustment_" + outputleg.Leg.LegRoundabout.Hcm6x_entry_circ_adj.ToString()) as string)));
                    }
                    else
                    {
                        p.Inlines.Add(new Run(string.Format("{0}:  {1}", base.TryFindResource("dialogtextRoundaboutsHCM2015EnvironmentFactor") as string, outputleg.Leg.LegRoundabout.Hcm2015_model_calib_factor.ToString("F2"))));
                        p.Inlines.Add(new LineBreak());
                        p.Inlines.Add(new Run(string.Format("{0}:  {1}", base.TryFindResource("dialogtextRoundaboutsHCM2015EntryCirculatingFlowAdjustment") as string, base.TryFindResource("dialogtextRouDataEntryCircAdjustment_" + outputleg.Leg.LegRoundabout.Hcm2015_entry_circ_adj.ToString()) as string)));
                    }
                }

                p.Padding = new Thickness(0, 2, 0, 2);
                // The column span equals the table's column count, so the leg heading spans the
                // full table width.
                tr.Cells.Add(new TableCell(p)
                { ColumnSpan = (FindName("tableRouCirExitStreamPara") as Table).Columns.Count, });
                tablerowgroupRouCirExitStreamPara.Rows.Add(tr);

                foreach (Output_lane lane in outputleg.SortedOutputApproachLanes)
                {
                    // Only lane ODs that were calculated are kept, and only where the lane has an
                    // existing movement whose destination lane lies on a leg with the OD's
                    // destination orientation.
                    foreach (var laneod in lane.Output_lane_ods.Where(m => m.Calc_exists && m.Output_lane.Lane.Lane_movements_as_SourceLane.Any(i => i.Exists &&
                                                                                                                                            i.DestinationLane.Leg.Orientation == m.Destination)))
                    {
                        var m2 = new TableRow();
                        m2.Cells.Add(createValueCell(string.Format(TryFindResource("enumLegOrientation_" + laneod.Destination.ToString()) as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // The movement name is taken from the leg's first existing vehicle OD with
                        // the same destination.
                        m2.Cells.Add(createValueCell(outputleg.Leg.SortedExistingMovVehODs.FirstOrDefault(od => od.Destination == laneod.Destination).ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // Lane numbers are zero-based in the data and are shown one-based, so
                        // Laneno 0 prints as "1".
                        m2.Cells.Add(createValueCell((laneod.Output_lane.Laneno + 1).ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        // Lane output type 5 gets superscript "8". The marker and its footnote
                        // entry are always added together.
                        m2.Cells.Add(createRightSuperscriptCell(laneod.Lane_output_type == 5 ? "8" : "", TryFindResource("reportRouAnalysisLaneOutputType_" + laneod.Lane_output_type.ToString()) as string, TextAlignment.Left));
                        if (laneod.Lane_output_type == 5)
                            addFootnote(footnoteDict, "8");

                        // Values are blanked for output type 3. They are also blanked for output
                        // type 1 on an approach with slip control type 4 when the matching
                        // movement from this leg is not a local right turn.
                        bool valuesNotApplicable = false;
                        if (laneod.Lane_output_type == 3)
                            valuesNotApplicable = true;
                        else if (laneod.Lane_output_type == 1 && lane.Lane.LaneApproach.Slip_control_type == 4)
                        {
                            var lane_od_odmovs = outputleg.Leg.SortedExistingMovVehODs.FirstOrDefault(od => od.Origin == outputleg.Orientation && od.Destination == laneod.Destination);
                            if (lane_od_odmovs.LocalDestination != enumSILocalTurns.Right)
                                valuesNotApplicable = true;
                        }

                        if (valuesNotApplicable)
                        {
                            // Eleven empty cells are written in place of the computed values.
                            m2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            m2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            m2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            m2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            m2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            m2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            m2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            m2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            m2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            m2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            m2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            // Opposing flow is shown in vehicles and in pcu, both rounded to whole
                            // numbers.
                            m2.Cells.Add(createValueCell(laneod.Opposing_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            m2.Cells.Add(createValueCell(laneod.Opposing_flow_pcu.ToString("F0"), enumSITableCellSuperscript.Superscript));

                            // A flag of 1 adds marker "11"; any other flag puts two spaces in the
                            // superscript position.
                            m2.Cells.Add(createRightSuperscriptCell(laneod.Intrabunch_headway_flag == 1 ? "11" : "  ", laneod.Intrabunch_headway.ToString("F2"), TextAlignment.Right));
                            if (laneod.Intrabunch_headway_flag == 1)
                                addFootnote(footnoteDict, "11");

                            // Any nonzero bunching flag adds the "#" marker. Unlike the numeric
                            // markers, it is not limited to flag value 1.
                            m2.Cells.Add(createRightSuperscriptCell(laneod.Proportion_bunched_flag != 0 ? "#" : "  ", laneod.Proportion_bunched.ToString("F3"), TextAlignment.Right));
                            if (laneod.Proportion_bunched_flag != 0)
                                addFootnote(footnoteDict, "#");

                            // A Cap_constraint_effect of 0 shows No; any other value shows Yes.
                            m2.Cells.Add(createValueCell(laneod.Cap_constraint_effect == 0 ? _valueFalseStr : _valueTrueStr, enumSITableCellSuperscript.Superscript));

                            // Priority sharing flag 0 shows No. Flag 1 shows Yes with marker "10".
                            // Any other value shows Yes with no marker.
                            m2.Cells.Add(createRightSuperscriptCell(laneod.Priority_sharing_flag == 1 ? "10" : "  ", laneod.Priority_sharing_flag == 0 ? _valueFalseStr : _valueTrueStr, TextAlignment.Right));
                            if (laneod.Priority_sharing_flag == 1)
                                addFootnote(footnoteDict, "10");

                            // An OD_factor_flag of 1 shows the dash instead of the factor.
                            m2.Cells.Add(createValueCell(laneod.OD_factor_flag != 1 ? laneod.OD_factor.ToString("F3") : _valueNAStr, enumSITableCellSuperscript.Superscript));
                            m2.Cells.Add(createValueCell(laneod.HVE_for_entry.ToString("F2"), enumSITableCellSuperscript.Superscript));

                            // The follow-up headway flag maps 1 to "12", 2 to "13" and 3 to "9".
                            // Each marker is registered below under the same key.
                            m2.Cells.Add(createRightSuperscriptCell(laneod.Foll_up_hdwy_flag == 1 ? "12" : laneod.Foll_up_hdwy_flag == 2 ? "13" : laneod.Foll_up_hdwy_flag == 3 ? "9" : "  ", laneod.Foll_up_hdwy.ToString("F2"), TextAlignment.Right));
                            if (laneod.Foll_up_hdwy_flag == 1)
                                addFootnote(footnoteDict, "12");
                            else if (laneod.Foll_up_hdwy_flag == 2)
                                addFootnote(footnoteDict, "13");
                            else if (laneod.Foll_up_hdwy_flag == 3)
                                addFootnote(footnoteDict, "9");

                            // The critical gap uses the same "12"/"13" markers as the follow-up
                            // headway. Because addFootnote ignores keys it already has, a repeated
                            // marker yields only one footnote.
                            m2.Cells.Add(createRightSuperscriptCell(laneod.Crit_gap_flag == 1 ? "12" : laneod.Crit_gap_flag == 2 ? "13" : "  ", laneod.Crit_gap.ToString("F2"), TextAlignment.Right));
                            if (laneod.Crit_gap_flag == 1)
                                addFootnote(footnoteDict, "12");
                            else if (laneod.Crit_gap_flag == 2)
                                addFootnote(footnoteDict, "13");

                            m2.Cells.Add(createValueCell(laneod.Critical_spacing.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            // The last column is follow-up headway divided by critical gap; for
                            // example, 2.20 / 4.00 shows "0.55".
                            m2.Cells.Add(createValueCell((laneod.Foll_up_hdwy / laneod.Crit_gap).ToString("F2"), enumSITableCellSuperscript.Superscript));
                        }

                        tablerowgroupRouCirExitStreamPara.Rows.Add(m2);
                    }
                }
            }

            // Left and right padding is applied once, after every row in the group exists.
            applyRowLeftRightPadding(tablerowgroupRouCirExitStreamPara);

            // Visibility is read again here, before the footnote table is filled. Markers are
            // collected even when footnotes are hidden.
            if (UserRepTemplateReportFragment != null)
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            else
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 117).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11702).FootnotesVisible;

            // The footnote rows are cleared before the visibility check, so hidden footnotes leave
            // an empty footnote table.
            tablerowgroupFootNote.Rows.Clear();
            if (!footnotesVisible)
                return;

            // The second OrderBy becomes the primary sort by key length. Because LINQ ordering is
            // stable, keys of equal length keep the order from the first sort. This sorts digit
            // keys numerically: "9" comes before "10", and "10" before "12".
            foreach (var kvp in footnoteDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
            {
                var row = new TableRow();
                row.Cells.Add(createFootNoteNumCell(kvp.Key));
                var p = new Paragraph(new Run(kvp.Value))
                { TextAlignment = TextAlignment.Left };
                row.Cells.Add(new TableCell(p));
                tablerowgroupFootNote.Rows.Add(row);
            }
        }

        /// <summary>
        /// Only the first call for a key adds text; later calls for the same key return at once.
        /// The footnote text is looked up as a string resource built from the key.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key))
                return;

            switch (key)
            {
                // Footnote "13" has a different text per model. Model 0 uses key
                // reportRoundaboutAnalysisFootnote_130, and every other model uses
                // reportRoundaboutAnalysisFootnote_131.
                case "13":
                    {
                        string modelSuffix = (NetworkSite.Site.ModelSetting.Rou_capacity_model != 0) ? "1" : "0";
                        fnDict.Add(key, base.TryFindResource(string.Format("reportRoundaboutAnalysisFootnote_{0}{1}", key, modelSuffix)) as string);
                        break;
                    }

                // Star keys of one to three characters use the
                // reportRoundaboutAnalysisReportFootnote_ resource prefix instead of the usual
                // one.
                case "*":
                case "* ":
                case "*  ":
                    fnDict.Add(key, base.TryFindResource(string.Format("reportRoundaboutAnalysisReportFootnote_{0}", key)) as string);
                    break;

                // Any other key is appended directly to the usual prefix; for example, "8" looks
                // up reportRoundaboutAnalysisFootnote_8.
                default:
                    fnDict.Add(key, base.TryFindResource(string.Format("reportRoundaboutAnalysisFootnote_{0}", key)) as string);
                    break;
            }
        }
    }
}
