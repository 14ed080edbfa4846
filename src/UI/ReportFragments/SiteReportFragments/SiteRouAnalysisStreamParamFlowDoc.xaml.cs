/*
 * Builds a report section that shows, for each roundabout leg, its capacity-model factors and then
 * one row of stream parameters for each lane and destination, followed by the footnotes those rows
 * refer to. CreateDocumentContent rebuilds everything from scratch: it clears the table, fills the
 * model description lines, walks the legs in the user's chosen order, and collects footnote
 * markers into fnDict through addFootnote as cells are flagged. Once the table is built, the
 * footnote table is refilled from fnDict, or emptied when footnotes are hidden. A rebuild is
 * triggered when the report template fragment changes while a site is set, and when
 * Options_LegOrder_Changed fires, which is subscribed only while a site is attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Documents;

using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;


namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteRouAnalysisStreamParamFlowDoc.xaml
    /// </summary>
    public partial class SiteRouAnalysisStreamParamFlowDoc : BaseSiteOutputFlowDocument
    {

        /// <summary>
        /// Placeholder and Yes/No texts used in the parameter cells: the dash replaces the OD
        /// factor when its flag is 1, and Yes/No render the capacity constraint and priority
        /// sharing columns.
        /// </summary>
        private string _valueNAStr = "–";
        private string _valueTrueStr = "Yes";
        private string _valueFalseStr = "No";

        /// <summary>
        /// Maps a footnote marker to its resource text. It is recreated on every rebuild, and
        /// addFootnote keeps its keys unique, so each marker gets one footnote row however many
        /// cells use it.
        /// </summary>
        SortedDictionary<string, string> fnDict;


        public SiteRouAnalysisStreamParamFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unsubscribing from the old site before subscribing for the new one keeps a single
        /// handler attached, so switching sites does not make each leg-order change rebuild the
        /// document more than once.
        /// </summary>
        protected override void SitePropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            if(args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }

            if(args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // CreateDocumentContent dereferences Site straight away, so a rebuild is only
            // attempted once a site exists.
            if (Site != null)
            {
                CreateDocumentContent();
            }
        }

        void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // A fresh dictionary keeps markers from a previous build out of this build's
            // footnotes.
            fnDict = new SortedDictionary<string, string>();

            // Rows are cleared first because every rebuild appends all rows again.
            tablerowgroupRouCirExitStreamPara.Rows.Clear();


            runCriticalGapDistUnit.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh");

            // Comes from the template fragment when one is set, otherwise from the standard
            // settings for this report and fragment ID.
            bool footnotesVisible;
            if (UserRepTemplateReportFragment != null)
            {
                // FootnotesVisible is read with .Value, so the template fragment must carry a
                // value here.
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                // Both FirstOrDefault results are dereferenced, so the standard settings must
                // contain entries for this report and this fragment.
                footnotesVisible = UserSettingsManager.StandardReportSettings.
                    FirstOrDefault(s => s.ReportID == (int)enumSIOutputPrintReport.SiteRoundaboutCirculatingAndExitingFlowSummaryReport).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == (int)enumSIReportFragment.SiteRoundaboutCirculatingAndExitingFlowSummaryReport02).FootnotesVisible;
            }

            // Without an output set, the parameter table stays empty and fnDict stays empty, so
            // the footnote table below also ends up with no rows.
            if (Outputset != null)
            {
                // The capacity-model description and sensitivity message appear only with
                // footnotes; otherwise all four runs are blanked below.
                if (footnotesVisible)
                {
                    runCapacityModel.Text = TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;
                    runRouCapacityModel.Text = Site.ModelSetting.stringRouCapacityModel;

                    // The gap-acceptance capacity line appears only for capacity model 0. Under
                    // other models it is cleared.
                    if (Site.ModelSetting.Rou_capacity_model == 0)
                    {
                        // The leading line break is joined to the resource format string, whose
                        // {0} receives the option text looked up by value. For example,
                        // Gap_acceptance_capacity 1 reads key
                        // "dialogtextAMSComboGapAcceptCapacity_1". If the format resource is
                        // missing, the text is just the line break.
                        runGapAccCapacityModel.Text = string.Format("\r\n" + TryFindResource("reportGapAcceptanceCapacity")?.ToString(), TryFindResource("dialogtextAMSComboGapAcceptCapacity_" + Site.ModelSetting.Gap_acceptance_capacity) as string);
                    }
                    else
                    {
                        runGapAccCapacityModel.Text = "";
                    }

                    // The message appears only for a sensitivity analysis on the demand flow scale
                    // parameter. The selected scale is shown with one decimal, e.g. 1.04 becomes
                    // "1.0".
                    if (Outputset.Analysis_method == (int)enumSIAnalysisMethod.SensitivityAnalysis
                        && Outputset.Site.AnalysisData.SelectedSensitivityParameter == (int)enumTreeCollectionDataItem.Sensitivity_Demand_flow_scale)
                    {
                        runSensitivityAnalysisMessage.Text = string.Format(TryFindResource("reportRouAnalysisRouSensitivityAnalysisMessage") as string, Outputset.OutputAnalysisSensitivity.Selected_parameter_scale.ToString("F1"));
                    }
                    else
                    {
                        runSensitivityAnalysisMessage.Text = "";
                    }
                }
                else
                {
                    runCapacityModel.Text = "";
                    runRouCapacityModel.Text = "";
                    runGapAccCapacityModel.Text = "";
                    runSensitivityAnalysisMessage.Text = "";
                }

                // Legs come back ordered by the user's leg order, starting leg and leg pairing
                // options from the interface settings.
                foreach (var outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                    UserSettingsManager.Options_Interface.StartingLegInReports,
                    UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // Legs with no approach lanes are skipped entirely, so they get neither a
                    // header row nor parameter rows.
                    if (outputleg.SortedOutputApproachLanes.Count() < 1)
                    {
                        continue;
                    }

                    #region 레그별 로터리 유입부 정보 출력
                    {
                        // Header row for the leg: a single full-width cell on the alternate
                        // background that holds the bold leg title and the model-specific factor
                        // lines.
                        TableRow tr = new TableRow();
                        tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                        Paragraph p = null;

                        {
                            var strLegName = string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputleg.Orientation), outputleg.Leg.Name);

                            Run r2 = new Run(strLegName);
                            r2.FontWeight = System.Windows.FontWeights.Bold;

                            p = new Paragraph(r2);

                            p.Inlines.Add(new LineBreak());
                        }

                        // The factor lines depend on the capacity model. Model 0 shows the
                        // environment factor, model 1 the HCM 2010 values, and model 2 the HCM6x
                        // or HCM 2015 values depending on Is_hcm6_extended_applied. Any other
                        // model value leaves only the title. Each adjustment label is resolved by
                        // appending the stored adjustment value to the same resource prefix.
                        if (Site.ModelSetting.Rou_capacity_model == 0)
                        {
                            p.Inlines.Add(new Run(string.Format("{0}:  {1}", TryFindResource("numericdataitem_environment_factor") as string, outputleg.Leg.LegRoundabout.Environment_factor.ToString("F2"))));

                            p.Inlines.Add(new LineBreak());

                            p.Inlines.Add(new Run(string.Format("{0}:  {1}", TryFindResource("dialogtextRouDataEntryCircAdjustment") as string, TryFindResource("dialogtextRouDataEntryCircAdjustment_" + outputleg.Leg.LegRoundabout.Entry_circ_adj) as string)));
                        }
                        else if (Site.ModelSetting.Rou_capacity_model == 1)
                        {
                            p.Inlines.Add(new Run(string.Format("{0}:  {1}", TryFindResource("dialogtextRoundaboutsHCM2010EnvironmentFactor") as string, outputleg.Leg.LegRoundabout.Hcm2010_model_calib_factor.ToString("F2"))));

                            p.Inlines.Add(new LineBreak());

                            p.Inlines.Add(new Run(string.Format("{0}:  {1}", TryFindResource("dialogtextRoundaboutsHCM2010EntryCirculatingFlowAdjustment") as string, TryFindResource("dialogtextRouDataEntryCircAdjustment_" + outputleg.Leg.LegRoundabout.Hcm2010_entry_circ_adj) as string)));
                        }
                        else if (Site.ModelSetting.Rou_capacity_model == 2)
                        {
                            if (Site.ModelSetting.Is_hcm6_extended_applied)
                            {
                                p.Inlines.Add(new Run(string.Format("{0}:  {1}", TryFindResource("dialogtextRoundaboutsHCM6xEnvironmentFactor") as string, outputleg.Leg.LegRoundabout.Hcm6x_model_calib_factor.ToString("F2"))));

                                p.Inlines.Add(new LineBreak());

                                p.Inlines.Add(new Run(string.Format("{0}:  {1}", TryFindResource("dialogtextRoundaboutsHCM6xEntryCirculatingFlowAdjustment") as string, TryFindResource("dialogtextRouDataEntryCircAdjustment_" + outputleg.Leg.LegRoundabout.Hcm6x_entry_circ_adj) as string)));
                            }
                            else
                            {
                                p.Inlines.Add(new Run(string.Format("{0}:  {1}", TryFindResource("dialogtextRoundaboutsHCM2015EnvironmentFactor") as string, outputleg.Leg.LegRoundabout.Hcm2015_model_calib_factor.ToString("F2"))));

                                p.Inlines.Add(new LineBreak());

                                p.Inlines.Add(new Run(string.Format("{0}:  {1}", TryFindResource("dialogtextRoundaboutsHCM2015EntryCirculatingFlowAdjustment") as string, TryFindResource("dialogtextRouDataEntryCircAdjustment_" + outputleg.Leg.LegRoundabout.Hcm2015_entry_circ_adj) as string)));
                            }
                        }

                        p.Padding = new System.Windows.Thickness(0, 2, 0, 2);

                        System.Windows.Documents.TableCell tableCell = new System.Windows.Documents.TableCell(p);
                        // Spanning every column lets the header cell run across the whole table,
                        // whatever the column count.
                        tableCell.ColumnSpan = tableRouCirExitStreamPara.Columns.Count;
                        tr.Cells.Add(tableCell);

                        tablerowgroupRouCirExitStreamPara.Rows.Add(tr);

                    }
                    #endregion

                    foreach (Output_lane lane in outputleg.SortedOutputApproachLanes)
                    {
                        #region OD별 변수 출력하기

                        #region 각 OD별 변수 펼치기
                        // Only OD outputs with calculated results qualify, and only where this
                        // lane has an existing movement into a lane on the leg whose orientation
                        // equals the OD destination. Each qualifying OD becomes one row.
                        foreach (var lane_od in lane.Output_lane_ods.Where(m => m.Calc_exists && m.Output_lane.Lane.Lane_movements_as_SourceLane.Any(i => i.Exists && i.DestinationLane.Leg.Orientation == m.Destination)))
                        {
                            TableRow tr = new TableRow();

                            // The destination is cast to int to build the orientation resource
                            // key, e.g. "enumLegOrientation_2".
                            tr.Cells.Add(createValueCell(string.Format(TryFindResource("enumLegOrientation_" + (int)lane_od.Destination) as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            // Movement name comes from the first existing vehicle OD of the leg
                            // with the same destination. The result is dereferenced, so such an OD
                            // must exist.
                            tr.Cells.Add(createValueCell(outputleg.Leg.SortedExistingMovVehODs.FirstOrDefault(i => i.Destination == lane_od.Destination).ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            // Lane numbers are zero-based in the data and shown from one, e.g.
                            // Laneno 0 prints "1".
                            tr.Cells.Add(createValueCell((lane_od.Output_lane.Laneno + 1).ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            // Lane output type text, with marker "8" only for a one-extended-lane
                            // output.
                            tr.Cells.Add(createRightSuperscriptCell(lane_od.Lane_output_type == (int)enumSILaneOutputTypes.OneExtendedLane ? "8" : "", TryFindResource("reportRouAnalysisLaneOutputType_" + lane_od.Lane_output_type) as string, TextAlignment.Left));

                            if (lane_od.Lane_output_type == (int)enumSILaneOutputTypes.OneExtendedLane)
                                addFootnote(fnDict, "8");

                            // The parameter columns are left blank for unclassifiable lanes. They
                            // are also blank for single lanes under priority-merge slip control
                            // whose movement is not a local left turn. That movement lookup also
                            // dereferences FirstOrDefault, so it needs an existing OD from this
                            // leg to the destination.
                            if (lane_od.Lane_output_type == (int)enumSILaneOutputTypes.Unclassifiable
                                || (lane_od.Lane_output_type == (int)enumSILaneOutputTypes.OneLane
                                    && lane.Lane.LaneApproach.Slip_control_type == (int)enumSASlipControlType.PriorityMerge
                                    && outputleg.Leg.SortedExistingMovVehODs.FirstOrDefault(i => i.Origin == outputleg.Orientation && i.Destination == lane_od.Destination).LocalDestination != enumSILocalTurns.Left))
                            {
                                tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                // Opposing flows are shown in vehicles and in pcu, rounded to
                                // whole numbers.
                                tr.Cells.Add(createValueCell(lane_od.Opposing_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell(lane_od.Opposing_flow_pcu.ToString("F0"), enumSITableCellSuperscript.Superscript));

                                // Each flagged value gets its marker as a superscript and
                                // registers the matching footnote. Unflagged values get two spaces
                                // instead.
                                tr.Cells.Add(createRightSuperscriptCell(lane_od.Intrabunch_headway_flag == 1 ? "11" : "  ", lane_od.Intrabunch_headway.ToString("F2"), TextAlignment.Right));
                                if (lane_od.Intrabunch_headway_flag == 1)
                                    addFootnote(fnDict, "11");

                                // Any non-zero bunching flag gives the "#" marker, not only 1.
                                tr.Cells.Add(createRightSuperscriptCell(lane_od.Proportion_bunched_flag != 0 ? "#" : "  ", lane_od.Proportion_bunched.ToString("F3"), TextAlignment.Right));
                                if (lane_od.Proportion_bunched_flag != 0)
                                    addFootnote(fnDict, "#");

                                tr.Cells.Add(createValueCell(lane_od.Cap_constraint_effect == 0 ? _valueFalseStr : _valueTrueStr, enumSITableCellSuperscript.Superscript));

                                tr.Cells.Add(createRightSuperscriptCell(lane_od.Priority_sharing_flag == 1 ? "10" : "  ", lane_od.Priority_sharing_flag == 0 ? _valueFalseStr : _valueTrueStr, TextAlignment.Right));
                                if (lane_od.Priority_sharing_flag == 1)
                                    addFootnote(fnDict, "10");

                                // When the OD factor flag is 1, the dash replaces the factor.
                                tr.Cells.Add(createValueCell(lane_od.OD_factor_flag == 1 ? _valueNAStr : lane_od.OD_factor.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell(lane_od.HVE_for_entry.ToString("F2"), enumSITableCellSuperscript.Superscript));

                                // Follow-up headway flag 1 maps to marker "12", 2 to "13" and 3 to
                                // "9", and anything else to no marker. The footnote registrations
                                // below mirror this mapping.
                                tr.Cells.Add(createRightSuperscriptCell(lane_od.Foll_up_hdwy_flag == 1 ? "12" : lane_od.Foll_up_hdwy_flag == 2 ? "13" : lane_od.Foll_up_hdwy_flag == 3 ? "9" : "  ", lane_od.Foll_up_hdwy.ToString("F2"), TextAlignment.Right));
                                if (lane_od.Foll_up_hdwy_flag == 1)
                                    addFootnote(fnDict, "12");
                                else if (lane_od.Foll_up_hdwy_flag == 2)
                                    addFootnote(fnDict, "13");
                                else if (lane_od.Foll_up_hdwy_flag == 3)
                                    addFootnote(fnDict, "9");

                                // Critical gap flags use the same "12" and "13" markers as
                                // follow-up headway. addFootnote ignores repeats, so a marker used
                                // by both still yields one footnote.
                                tr.Cells.Add(createRightSuperscriptCell(lane_od.Crit_gap_flag == 1 ? "12" : lane_od.Crit_gap_flag == 2 ? "13" : "  ", lane_od.Crit_gap.ToString("F2"), TextAlignment.Right));
                                if (lane_od.Crit_gap_flag == 1)
                                    addFootnote(fnDict, "12");
                                else if (lane_od.Crit_gap_flag == 2)
                                    addFootnote(fnDict, "13");

                                tr.Cells.Add(createValueCell(lane_od.Critical_spacing.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                // Ratio of follow-up headway to critical gap, e.g. 2.60 / 4.00
                                // prints "0.65".
                                tr.Cells.Add(createValueCell((lane_od.Foll_up_hdwy / lane_od.Crit_gap).ToString("F2"), enumSITableCellSuperscript.Superscript));
                            }
                            tablerowgroupRouCirExitStreamPara.Rows.Add(tr);
                        }

                        #endregion
                        #endregion
                    }
                }

                // Padding is applied once every row, headers included, is in the row group.
                applyRowLeftRightPadding(tablerowgroupRouCirExitStreamPara);
            }

            if (footnotesVisible)
            {
                // Clearing before refilling keeps an earlier build's footnotes from piling up.
                tablerowgroupFootNote.Rows.Clear();

                // OrderBy is stable, so the second sort makes key length the primary order, with
                // the string order kept among keys of equal length. Keys "10", "8", "12", "9" thus
                // print as 8, 9, 10, 12 rather than the plain string order 10, 12, 8, 9.
                foreach (var fnInfo in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
                {
                    TableRow trSheet = new TableRow();

                    // First cell holds the marker itself; the second holds the footnote text
                    // stored for it.
                    trSheet.Cells.Add(createFootNoteNumCell(fnInfo.Key));

                    Paragraph p = new Paragraph(new Run(fnInfo.Value));
                    p.TextAlignment = TextAlignment.Left;

                    trSheet.Cells.Add(new TableCell(p));

                    tablerowgroupFootNote.Rows.Add(trSheet);
                }
            }
            else
            {
                // With footnotes hidden, the footnote table is emptied even though markers may
                // still have been collected.
                tablerowgroupFootNote.Rows.Clear();
            }
        }

        /// <summary>
        /// Adds a marker's resource text the first time the marker is seen and ignores later calls.
        /// Marker "13" gets a suffix from the capacity model: "0" for model 0 and "1" otherwise, so
        /// model 2 reads "reportRoundaboutAnalysisFootnote_131". Star markers use the
        /// "reportRoundaboutAnalysisReportFootnote_" prefix, and every other marker is appended to
        /// "reportRoundaboutAnalysisFootnote_".
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key))
                return;

            if (key.Equals("13"))
            {
                string numberExtension = Site.ModelSetting.Rou_capacity_model != 0 ? "1" : "0";

                fnDict.Add(key ,TryFindResource(string.Format("reportRoundaboutAnalysisFootnote_{0}{1}", key, numberExtension)) as string);
            }
            else if (key.Equals("*") || key.Equals("* ") || key.Equals("*  "))
                fnDict.Add(key ,TryFindResource(string.Format("reportRoundaboutAnalysisReportFootnote_{0}", key)) as string);
            else
                fnDict.Add(key ,TryFindResource(string.Format("reportRoundaboutAnalysisFootnote_{0}", key)) as string);
        }
    }
}
