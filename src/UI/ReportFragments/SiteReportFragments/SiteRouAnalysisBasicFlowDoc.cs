/*
 * Builds a roundabout basic-parameters report as a WPF flow document. For the current site it
 * fills one table row per approach leg with geometry and lane data, then one spanning row per leg
 * with the capacity-model calibration settings. Whenever a cell carries a superscript marker, the
 * matching note is collected in a sorted dictionary, and those notes become the footnote table at
 * the end. CreateDocumentContent rebuilds everything from scratch each time it runs: when a report
 * template fragment is assigned while a site is set, and whenever the leg-order setting fires
 * after a site has been attached.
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
namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SiteRouAnalysisBasicFlowDoc : BaseSiteOutputFlowDocument
    {
        /// <summary>
        /// Text shown in the queued-proportion cell when that value is flagged as unavailable, next
        /// to footnote marker 5 or 6.
        /// </summary>
        private string _valueNAString;
        /// <summary>
        /// Maps a footnote marker to its resource text. It is recreated at the start of every
        /// rebuild, so footnotes from an earlier build never leak into the next one.
        /// </summary>
        private SortedDictionary<string, string> fnDict0;
        public SiteRouAnalysisBasicFlowDoc() : base()
        {
            _valueNAString = "NA";
            InitializeComponent();
        }
        /// <summary>
        /// Keeps the leg-order handler tied to the site's lifetime. Removing it for the old site
        /// before adding it for the new one leaves one subscription when a site is replaced.
        /// Clearing the site stops later leg-order changes from rebuilding a document that has no
        /// site.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);
            // The remove step runs first, so replacing one site with another leaves one handler
            // attached, not two.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= new System.EventHandler(this.UserSettingsManager_Show_Road_Names_Changed);
            }
            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += new System.EventHandler(this.UserSettingsManager_Show_Road_Names_Changed);
            }
        }
        /// <summary>
        /// Builds the content as soon as a template fragment is assigned, because the template
        /// decides whether footnotes are visible.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // CreateDocumentContent dereferences Site without a check, so it must not run before a
            // site is set.
            if (Site != null)
            {
                CreateDocumentContent();
            }
        }
        /// <summary>
        /// Runs on the leg-order change event. Reordering legs changes the row order, so the whole
        /// document is rebuilt.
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
        /// Rebuilds the whole document. It sets the unit labels, works out footnote visibility,
        /// writes the capacity-model header, adds the per-leg geometry rows and then the per-leg
        /// calibration rows, and finally writes the footnotes gathered while the cells were built.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Clearing the footnote dictionary and the rows first makes repeated rebuilds
            // idempotent.
            fnDict0 = new SortedDictionary<string, string>();
            tablerowgroupRouBasicPara.Rows.Clear();
            // Unit labels come from the site's unit settings, so the column headers follow the
            // site's unit system.
            runCentralIslandDiamUnit.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_island_diameter");
            runCircWidthUnit.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_circulating_width");
            runInscDiamUnit.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_inscribed_diameter");
            runEntryRadiusUnit.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_entry_radius");
            runAvEntryLaneWidthUnit.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_lane_width");
            runApprDistUnit.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh");
            StandardReportFragmentSetting srpt;
            bool footnotesVisible;
            // A user report template's own footnote setting takes priority. Without a template,
            // the standard settings entry for report 117, fragment 11701, decides.
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                srpt = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 117).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11701);
                footnotesVisible = srpt.FootnotesVisible;
            }
            // With no output set, no data rows are produced and the header runs keep their
            // previous text. The footnote table is still cleared below and stays empty, because
            // nothing was added to the dictionary.
            if (Outputset != null)
            {
                if (footnotesVisible)
                {
                    runCapacityModel.Text = this.TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;
                    runRouCapacityModel0.Text = Site.ModelSetting.stringRouCapacityModel;
                    runGapAccCapacityModel.Text = "";
                    // The gap-acceptance line appears only for the AAMU model. The resource is a
                    // format string that gets a leading line break, and {0} is filled with the
                    // text chosen by the Gap_acceptance_capacity setting.
                    if (Site.ModelSetting.Rou_capacity_model == (int)enumCapacityModel.AAMU)
                    {
                        runGapAccCapacityModel.Text = string.Format("\r\n" + (this.TryFindResource("reportGapAcceptanceCapacity"))?.ToString(), this.TryFindResource($"dialogtextAMSComboGapAcceptCapacity_{Site.ModelSetting.Gap_acceptance_capacity}") as string);
                    }
                    string sensitivityMessage = "";
                    // A scale message is shown only for a sensitivity analysis whose selected
                    // parameter is 3, 7, 8 or 9. The scale is formatted to one decimal, so 1.25
                    // prints as "1.3".
                    if (Outputset.Analysis_method == (int)enumSIAnalysisMethod.SensitivityAnalysis)
                    {
                        int selectedParameter = Outputset.Site.AnalysisData.SelectedSensitivityParameter;
                        if (selectedParameter == 3 || selectedParameter == 7 || selectedParameter == 8 || selectedParameter == 9)
                        {
                            sensitivityMessage = string.Format(((string)this.TryFindResource("reportRouAnalysisRouSensitivityAnalysisAdjustedGeometryMessage"))
                                , Outputset.OutputAnalysisSensitivity.Selected_parameter_scale.ToString("F1"));
                        }
                    }
                    runRouSensitivityAnalysisMessage.Text = sensitivityMessage;
                }
                else
                {
                    runCapacityModel.Text = "";
                    runRouCapacityModel0.Text = "";
                    runGapAccCapacityModel.Text = "";
                    runRouSensitivityAnalysisMessage.Text = "";
                }
                Output_leg approachLeg;
                Leg_roundabout legRou;
                TableRow row0;
                // Legs follow the user's report ordering, starting leg and pairing options.
                // One-way exit legs are dropped from this geometry table.
                foreach (Output_leg curr in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(l => !l.Leg.IsOneWayExit))
                {
                    approachLeg = curr;
                    row0 = new TableRow();
                    row0.Cells.Add(createValueCell(this.TryFindResource(string.Format("enumLegOrientation_{0}", approachLeg.Leg.Orientation.ToString())) as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    row0.Cells.Add(createValueCell(approachLeg.Leg.Name, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    legRou = approachLeg.Leg.LegRoundabout;
                    // A leg with no roundabout data is skipped. The orientation and name cells
                    // already created are discarded, because the row is never added.
                    if (legRou == null)
                    {
                        continue;
                    }
                    if (legRou.Is_turbo_island)
                    {
                        row0.Cells.Add(createValueCell("Yes", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row0.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                    // The AAMU branch shows the geometry values as plain numeric cells. The other
                    // branch marks each geometry value with "*" and adds the footnote for the
                    // active HCM model.
                    if (Site.ModelSetting.Rou_capacity_model == (int)enumCapacityModel.AAMU)
                    {
                        row0.Cells.Add(createNumericValueCell(legRou.Island_diameter, "numericdataitem_island_diameter"));
                        row0.Cells.Add(createNumericValueCell(legRou.Circulating_width, "numericdataitem_circulating_width"));
                        // A user-entered inscribed diameter gets superscript 7 and registers
                        // footnote 7. Otherwise the superscript is blank padding.
                        row0.Cells.Add(createRightSuperscriptCell(legRou.Inscribed_diameter_user ? "7" : "  ", approachLeg.Inscribed_diameter.ToString("F1"), TextAlignment.Right));
                        if (legRou.Inscribed_diameter_user)
                        {
                            addFootnote(fnDict0, "7");
                        }
                        row0.Cells.Add(createNumericValueCell(legRou.Entry_radius, "numericdataitem_entry_radius"));
                        row0.Cells.Add(createNumericValueCell(legRou.Entry_angle, "numericdataitem_entry_angle"));
                        row0.Cells.Add(createNumericValueCell(legRou.Num_circulating_lanes, "numericdataitem_circulating_lanes"));
                        // Legs that include an exclusive slip lane get a footnoted entry-lane
                        // count. Marker 18 is used when at least one such slip lane is counted
                        // among the entry lanes, and 19 when none is.
                        if (approachLeg.Leg.ApproachLanes.Any(l => l.LaneApproach.IsExclusiveSlipLane))
                        {
                            if (approachLeg.Leg.ApproachLanes.FirstOrDefault(l => l.LaneApproach.IsExclusiveSlipLane && l.LaneApproach.Is_sliplane_included_in_entry_lane_count) != null)
                            {
                                row0.Cells.Add(createRightSuperscriptCell("18", approachLeg.Num_entry_lanes.ToString(), TextAlignment.Right));
                                addFootnote(fnDict0, "18");
                            }
                            else
                            {
                                row0.Cells.Add(createRightSuperscriptCell("19", approachLeg.Num_entry_lanes.ToString(), TextAlignment.Right));
                                addFootnote(fnDict0, "19");
                            }
                        }
                        else
                        {
                            row0.Cells.Add(createValueCell(approachLeg.Num_entry_lanes.ToString(), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }
                        // The average entry lane width is rounded to two decimals, so 3.456 prints
                        // as "3.46".
                        row0.Cells.Add(createValueCell(approachLeg.Average_entry_lane_width.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        // Island diameter and circulating width use two decimals, while inscribed
                        // diameter, entry radius and entry angle below use one.
                        row0.Cells.Add(createRightSuperscriptCell("*", legRou.Island_diameter.ToString("F2"), TextAlignment.Right));
                        row0.Cells.Add(createRightSuperscriptCell("*", legRou.Circulating_width.ToString("F2"), TextAlignment.Right));
                        // "*7" combines the model marker with the user-entered-diameter marker in
                        // a single superscript.
                        row0.Cells.Add(createRightSuperscriptCell(legRou.Inscribed_diameter_user ? "*7" : "* ", approachLeg.Inscribed_diameter.ToString("F1"), TextAlignment.Right));
                        if (legRou.Inscribed_diameter_user)
                        {
                            addFootnote(fnDict0, "7");
                        }
                        row0.Cells.Add(createRightSuperscriptCell("*", legRou.Entry_radius.ToString("F1"), TextAlignment.Right));
                        row0.Cells.Add(createRightSuperscriptCell("*", legRou.Entry_angle.ToString("F1"), TextAlignment.Right));
                        row0.Cells.Add(createNumericValueCell(legRou.Num_circulating_lanes, "numericdataitem_circulating_lanes"));
                        if (approachLeg.Leg.ApproachLanes.Any(l => l.LaneApproach.IsExclusiveSlipLane))
                        {
                            // The ternary is the same test as the && in the AAMU branch: only
                            // exclusive slip lanes counted in the entry-lane total match.
                            if (approachLeg.Leg.ApproachLanes.FirstOrDefault(l => (l.LaneApproach.IsExclusiveSlipLane) ? (l.LaneApproach.Is_sliplane_included_in_entry_lane_count) : false) != null)
                            {
                                row0.Cells.Add(createRightSuperscriptCell("18", approachLeg.Num_entry_lanes.ToString(), TextAlignment.Right));
                                addFootnote(fnDict0, "18");
                            }
                            else
                            {
                                row0.Cells.Add(createRightSuperscriptCell("19", approachLeg.Num_entry_lanes.ToString(), TextAlignment.Right));
                                addFootnote(fnDict0, "19");
                            }
                        }
                        else
                        {
                            row0.Cells.Add(createValueCell(approachLeg.Num_entry_lanes.ToString(), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }
                        row0.Cells.Add(createRightSuperscriptCell("*", approachLeg.Average_entry_lane_width.ToString("F2"), TextAlignment.Right));
                        // Each HCM variant registers its own star key ("*", "* " or "*  "), so
                        // every variant gets its own resource text. Any other non-AAMU model shows
                        // "*" markers but adds no star footnote.
                        if (Site.ModelSetting.Rou_capacity_model == (int)enumCapacityModel.Hcm2010)
                        {
                            addFootnote(fnDict0, "*");
                        }
                        else if (Site.ModelSetting.Rou_capacity_model == (int)enumCapacityModel.Hcm2015)
                        {
                            if (Site.ModelSetting.Is_hcm6_extended_applied)
                            {
                                addFootnote(fnDict0, "*  ");
                            }
                            else
                            {
                                addFootnote(fnDict0, "* ");
                            }
                        }
                    }
                    row0.Cells.Add(createNumericValueCell(legRou.Leg.Approach_distance, "numericdataitem_approach_travel_distance_veh"));
                    // Flag 0 shows the proportion to three decimals (0.1234 becomes "0.123").
                    // Flags 1 and 2 show the NA text with footnote 5 or 6. Any other flag value
                    // adds no cell, leaving that row one cell short.
                    if (approachLeg.Prop_queued_upstr_signal_flag == 0)
                    {
                        row0.Cells.Add(createRightSuperscriptCell("  ", approachLeg.Prop_queued_upstr_signal.ToString("F3"), TextAlignment.Right));
                    }
                    else if (approachLeg.Prop_queued_upstr_signal_flag == 1)
                    {
                        row0.Cells.Add(createRightSuperscriptCell("5", _valueNAString, TextAlignment.Right));
                        addFootnote(fnDict0, "5");
                    }
                    else if (approachLeg.Prop_queued_upstr_signal_flag == 2)
                    {
                        row0.Cells.Add(createRightSuperscriptCell("6", _valueNAString, TextAlignment.Right));
                        addFootnote(fnDict0, "6");
                    }
                    row0.Cells.Add(createValueCell(approachLeg.Extra_bunching.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    // In the normal case a row has 14 cells, which matches the ColumnSpan used for
                    // the calibration rows below.
                    tablerowgroupRouBasicPara.Rows.Add(row0);
                }
                Paragraph para0;
                // This loop keeps one-way exit legs. Legs with no approach lanes are filtered out
                // by the count check that follows instead.
                foreach (Output_leg curr in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    if (curr.SortedOutputApproachLanes.Count() < 1)
                    {
                        continue;
                    }
                    row0 = new TableRow();
                    // The calibration rows use the alternate background brush, so they stand apart
                    // from the geometry rows above them.
                    row0.Background = (this.TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush);
                    para0 = new Paragraph(new Run(string.Format("{0}: {1}", this.TryFindResource($"enumLegOrientation_{curr.Orientation.ToString()}"), curr.Leg.Name)) { FontWeight = FontWeights.Bold });
                    para0.Inlines.Add(new LineBreak());
                    // The calibration and entry/circulating adjustment lines depend on the
                    // capacity model. For any model not listed, the paragraph holds only the bold
                    // leg heading.
                    switch ((enumCapacityModel)Site.ModelSetting.Rou_capacity_model)
                    {
                        case enumCapacityModel.AAMU:
                            {
                                para0.Inlines.Add(new Run(string.Format("{0}:  {1}", this.TryFindResource("numericdataitem_environment_factor") as string, curr.Leg.LegRoundabout.Environment_factor.ToString("F2"))));
                                para0.Inlines.Add(new LineBreak());
                                para0.Inlines.Add(new Run(string.Format("{0}:  {1}", this.TryFindResource("dialogtextRouDataEntryCircAdjustment") as string, this.TryFindResource($"dialogtextRouDataEntryCircAdjustment_{curr.Leg.LegRoundabout.Entry_circ_adj}") as string)));
                                break;
                            }
                        case enumCapacityModel.Hcm2010:
                            {
                                para0.Inlines.Add(new Run(string.Format("{0}:  {1}", this.TryFindResource("dialogtextRoundaboutsHCM2010EnvironmentFactor") as string, curr.Leg.LegRoundabout.Hcm2010_model_calib_factor.ToString("F2"))));
                                para0.Inlines.Add(new LineBreak());
                                para0.Inlines.Add(new Run(string.Format("{0}:  {1}", this.TryFindResource("dialogtextRoundaboutsHCM2010EntryCirculatingFlowAdjustment") as string, this.TryFindResource($"dialogtextRouDataEntryCircAdjustment_{curr.Leg.LegRoundabout.Hcm2010_entry_circ_adj}") as string)));
                                break;
                            }
                        case enumCapacityModel.Hcm2015:
                            {
                                para0.Inlines.Add(new Run(string.Format("{0}:  {1}", this.TryFindResource("dialogtextRoundaboutsHCM2015EnvironmentFactor") as string, curr.Leg.LegRoundabout.Hcm2015_model_calib_factor.ToString("F2"))));
                                para0.Inlines.Add(new LineBreak());
                                para0.Inlines.Add(new Run(string.Format("{0}:  {1}", this.TryFindResource("dialogtextRoundaboutsHCM2015EntryCirculatingFlowAdjustment") as string, this.TryFindResource($"dialogtextRouDataEntryCircAdjustment_{curr.Leg.LegRoundabout.Hcm2015_entry_circ_adj}") as string)));
                                break;
                            }
                    }
                    // Spanning 14 columns makes the paragraph cover the full width of the geometry
                    // table.
                    row0.Cells.Add(new TableCell(para0) { ColumnSpan = 14 });
                    tablerowgroupRouBasicPara.Rows.Add(row0);
                }
                // Padding is applied only after both kinds of row are in the group, so it reaches
                // all of them.
                applyRowLeftRightPadding(tablerowgroupRouBasicPara);
            }
            tablerowgroupFootNote0.Rows.Clear();
            if (footnotesVisible)
            {
                // The second OrderBy is a stable sort, so keys are ordered by length and ties keep
                // the first ordering by key. For example, "18" comes before "19", both come after
                // all single-character keys, and "*  " comes last.
                foreach (KeyValuePair<string, string> curr0 in fnDict0.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
                {
                    TableRow row3;
                    row3 = new TableRow();
                    row3.Cells.Add(createFootNoteNumCell(curr0.Key));
                    Paragraph para3;
                    para3 = new Paragraph(new Run(curr0.Value));
                    para3.TextAlignment = TextAlignment.Left;
                    row3.Cells.Add(new TableCell(para3));
                    tablerowgroupFootNote0.Rows.Add(row3);
                }
            }
        }
        /// <summary>
        /// Adds a footnote's text once per key and ignores repeated keys. The star keys use a
        /// separate resource prefix. Key "13" gets the capacity-model number appended to its
        /// resource name. If a resource is missing, the stored value is null.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key))
            {
                return;
            }
            else if (key.Equals("* ") || key.Equals("*") || key.Equals("*  "))
            {
                fnDict.Add(key, this.TryFindResource($"reportRoundaboutAnalysisReportFootnote_{key}") as string);
                return;
            }
            else if (key.Equals("13"))
            {
                fnDict.Add(key, this.TryFindResource($"reportRoundaboutAnalysisFootnote_{key}{Site.ModelSetting.Rou_capacity_model}") as string);
                return;
            }
            else
            {
                fnDict.Add(key, this.TryFindResource($"reportRoundaboutAnalysisFootnote_{key}") as string);
                return;
            }
        }
    }
}
