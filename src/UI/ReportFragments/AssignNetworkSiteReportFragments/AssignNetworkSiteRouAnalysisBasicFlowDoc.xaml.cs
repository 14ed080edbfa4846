/*
 * Builds the roundabout basic-parameters section of a WPF flow-document report, with one table row
 * per approach leg and a footnote table below it. CreateDocumentContent reads the site, its site
 * output and the network output, then fills the unit labels and the capacity-model and sensitivity
 * notes. It then walks the legs in the user's report order and collects footnote keys in a
 * dictionary shared with addFootnote; the footnotes are written out after all rows are built. The
 * content is rebuilt when the user report template fragment changes and when UserSettingsManager
 * raises Options_LegOrder_Changed; that subscription follows AssignScheme being set or cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.UI.Controls;

using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.ReportFragments;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteRouAnalysisBasicFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Placeholder text for upstream-signal cells whose proportion is not reported (flags 1 and
        /// 2).
        /// </summary>
        private string _valueNAString;

        public AssignNetworkSiteRouAnalysisBasicFlowDoc() : base()
        {
            _valueNAString = "NA";

            InitializeComponent();
        }

        /// <summary>
        /// When the scheme is replaced by another non-null scheme, the handler is removed and then
        /// added again, so there is one subscription. Setting the scheme to null only removes it.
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
                UserSettingsManager.Options_LegOrder_Changed += new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }
        }

        /// <summary>
        /// Footnote visibility is read from this fragment, so any change to it requires a full
        /// rebuild.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        /// <summary>
        /// If the scheme or either output is missing, the method returns before anything is
        /// cleared, so earlier rows stay on screen. Otherwise the leg rows and footnotes are
        /// rebuilt from scratch on each call.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            Site site;
            Outputset site_output;
            NetworkOutput network_output;
            SortedDictionary<string, string> fnDict;
            bool footnotesVisible;

            if (AssignScheme == null)
                return;

            site = NetworkSite.Site;
            site_output = SiteOutput;
            network_output = AssignScheme.NetworkOutput;

            if (site_output == null || network_output == null)
                return;

            fnDict = new SortedDictionary<string, string>();

            // Clearing first keeps repeated rebuilds from adding duplicate rows.
            tablerowgroupRouBasicPara.Rows.Clear();

            // Units

            runCentralIslandDiamUnit.Text = site.GetNumericDataItemsUnitsString("numericdataitem_island_diameter");
            runCircWidthUnit.Text = site.GetNumericDataItemsUnitsString("numericdataitem_circulating_width");
            runInscDiamUnit.Text = site.GetNumericDataItemsUnitsString("numericdataitem_inscribed_diameter");
            runEntryRadiusUnit.Text = site.GetNumericDataItemsUnitsString("numericdataitem_entry_radius");
            runAvEntryLaneWidthUnit.Text = site.GetNumericDataItemsUnitsString("numericdataitem_lane_width");
            runApprDistUnit.Text = site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh");

            if (UserRepTemplateReportFragment != null)
            {
                // Only an explicit true shows footnotes.
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible == true;
            }
            else
            {
                // With no user template, visibility comes from the standard report settings with
                // ID 117 and its fragment 11701.
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 117)
                                                                             .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11701)
                                                                             .FootnotesVisible;
            }

            if (footnotesVisible)
            {
                runCapacityModel.Text = TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;
                runRouCapacityModel0.Text = site.ModelSetting.stringRouCapacityModel;

                // Model 0 adds a gap-acceptance line. Its text is picked by the
                // Gap_acceptance_capacity value; for example, 2 selects
                // "dialogtextAMSComboGapAcceptCapacity_2". The leading "\r\n" puts it on its own
                // line.
                if (site.ModelSetting.Rou_capacity_model == 0)
                {
                    runGapAccCapacityModel.Text = String.Format("\r\n" + TryFindResource("reportGapAcceptanceCapacity")?.ToString(),
                                                                TryFindResource("dialogtextAMSComboGapAcceptCapacity_" + site.ModelSetting.Gap_acceptance_capacity.ToString()) as string);
                }
                else
                {
                    runGapAccCapacityModel.Text = string.Empty;
                }

                #region Roundabout sensitivity parameter output
                string sensitivityMessage = string.Empty;

                // The adjusted-geometry message appears only when Analysis_method is 1 and the
                // selected sensitivity parameter is 3, 7, 8 or 9. The scale is shown with one
                // decimal, so 1.04 prints as "1.0".
                if (network_output.Analysis_method == 1)
                {
                    var sensitivityParameter = network_output.Network.AnalysisData.SelectedSensitivityParameter;

                    if (sensitivityParameter == 3 || sensitivityParameter == 7 || sensitivityParameter == 8 || sensitivityParameter == 9)
                    {
                        sensitivityMessage = String.Format(TryFindResource("reportRouAnalysisRouSensitivityAnalysisAdjustedGeometryMessage") as string, network_output.Selected_parameter_scale.ToString("F1"));
                    }
                }

                runRouSensitivityAnalysisMessage.Text = sensitivityMessage;
                #endregion
            }
            else
            {
                // No footnotes

                runCapacityModel.Text = string.Empty;
                runRouCapacityModel0.Text = string.Empty;
                runGapAccCapacityModel.Text = string.Empty;
                runRouSensitivityAnalysisMessage.Text = string.Empty;
            }

            // Basic Parameters

            foreach (Output_leg legoutput in site_output.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                                                                                         UserSettingsManager.Options_Interface.StartingLegInReports,
                                                                                         UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(l => !l.Leg.IsOneWayExit))
            {
                // Create row

                TableRow tr = new TableRow();

                // Approach name

                tr.Cells.Add(createValueCell(TryFindResource("enumLegOrientation_" + legoutput.Leg.Orientation.ToString()) as string,
                                             TextAlignment.Left,
                                             enumSITableCellSuperscript.Superscript));

                // Legs follow the user's leg-order, starting-leg and pairing settings, and one-way
                // exit legs are left out. Each row begins with the orientation label and the leg
                // name.
                tr.Cells.Add(createValueCell(legoutput.Leg.Name,
                                             TextAlignment.Left,
                                             enumSITableCellSuperscript.Superscript));

                // Legs without roundabout data skip the Rows.Add at the end, so their partly built
                // row is dropped.
                Leg_roundabout roleg = legoutput.Leg.LegRoundabout;

                if (roleg == null)
                    continue;

                // Turbo island

                if (roleg.Is_turbo_island)
                {
                    tr.Cells.Add(createValueCell("Yes", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    tr.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }

                // Model 0 formats geometry through the numeric data-item formatter. Other models
                // print raw values with fixed decimals and a "*" superscript. Lane counts use the
                // formatter in both cases.
                if (site.ModelSetting.Rou_capacity_model == 0)
                {
                    tr.Cells.Add(createNumericValueCell(roleg.Island_diameter, "numericdataitem_island_diameter"));
                    tr.Cells.Add(createNumericValueCell(roleg.Circulating_width, "numericdataitem_circulating_width"));

                    // Superscript "7" marks a user-entered inscribed diameter. The displayed value
                    // comes from the leg output, not from the leg input.
                    tr.Cells.Add(createRightSuperscriptCell(roleg.Inscribed_diameter_user ? "7" : "  ", legoutput.Inscribed_diameter.ToString("F1"), TextAlignment.Right));

                    if (roleg.Inscribed_diameter_user)
                        addFootnote(fnDict, "7");

                    tr.Cells.Add(createNumericValueCell(roleg.Entry_radius, "numericdataitem_entry_radius"));
                    tr.Cells.Add(createNumericValueCell(roleg.Entry_angle, "numericdataitem_entry_angle"));
                    tr.Cells.Add(createNumericValueCell(roleg.Num_circulating_lanes, "numericdataitem_circulating_lanes"));
                }
                else
                {
                    tr.Cells.Add(createRightSuperscriptCell("*", roleg.Island_diameter.ToString("F2"), TextAlignment.Right));
                    tr.Cells.Add(createRightSuperscriptCell("*", roleg.Circulating_width.ToString("F2"), TextAlignment.Right));

                    tr.Cells.Add(createRightSuperscriptCell(roleg.Inscribed_diameter_user ? "*7" : "* ", legoutput.Inscribed_diameter.ToString("F1"), TextAlignment.Right));

                    if (roleg.Inscribed_diameter_user)
                        addFootnote(fnDict, "7");

                    tr.Cells.Add(createRightSuperscriptCell("*", roleg.Entry_radius.ToString("F1"), TextAlignment.Right));
                    tr.Cells.Add(createRightSuperscriptCell("*", roleg.Entry_angle.ToString("F1"), TextAlignment.Right));
                    tr.Cells.Add(createNumericValueCell(roleg.Num_circulating_lanes, "numericdataitem_circulating_lanes"));
                }

                // Entry lanes

                if (legoutput.Leg.ApproachLanes.Any(l => l.LaneApproach.IsExclusiveSlipLane))
                {
                    // When the leg has an exclusive slip lane, footnote 18 is used if any slip
                    // lane counts as an entry lane, and 19 otherwise. Legs with no slip lane get a
                    // plain cell.
                    if (legoutput.Leg.ApproachLanes.FirstOrDefault(l => l.LaneApproach.IsExclusiveSlipLane && l.LaneApproach.Is_sliplane_included_in_entry_lane_count) != null)
                    {
                        tr.Cells.Add(createRightSuperscriptCell("18", legoutput.Num_entry_lanes.ToString(), TextAlignment.Right));
                        addFootnote(fnDict, "18");
                    }
                    else
                    {
                        tr.Cells.Add(createRightSuperscriptCell("19", legoutput.Num_entry_lanes.ToString(), TextAlignment.Right));
                        addFootnote(fnDict, "19");
                    }
                }
                else
                {
                    tr.Cells.Add(createValueCell(legoutput.Num_entry_lanes.ToString(), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }

                // Average entry lane width

                if (site.ModelSetting.Rou_capacity_model == 0)
                {
                    tr.Cells.Add(createValueCell(legoutput.Average_entry_lane_width.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    tr.Cells.Add(createRightSuperscriptCell("*", legoutput.Average_entry_lane_width.ToString("F2"), TextAlignment.Right));

                    // Each model uses its own footnote key for the "*" mark. Model 1 adds "*" and
                    // model 2 adds "*  " or "* " depending on the HCM6 extended flag. Keys
                    // differing only in trailing spaces select different resource strings. Models
                    // above 2 show the mark with no footnote.
                    if (site.ModelSetting.Rou_capacity_model == 1)
                    {
                        addFootnote(fnDict, "*");
                    }
                    else if (site.ModelSetting.Rou_capacity_model == 2)
                    {
                        if (site.ModelSetting.Is_hcm6_extended_applied)
                            addFootnote(fnDict, "*  ");
                        else
                            addFootnote(fnDict, "* ");
                    }
                }

                tr.Cells.Add(createNumericValueCell(roleg.Leg.Approach_distance, "numericdataitem_approach_travel_distance_veh"));

                // Flag 0 shows the proportion to three decimals, so 0.4567 shows as "0.457". Flags
                // 1 and 2 show the NA text with footnote 5 or 6. Any other flag adds no cell for
                // this column.
                if (legoutput.Prop_queued_upstr_signal_flag == 0)
                {
                    tr.Cells.Add(createRightSuperscriptCell("  ", legoutput.Prop_queued_upstr_signal.ToString("F3"), TextAlignment.Right));
                }
                else if (legoutput.Prop_queued_upstr_signal_flag == 1)
                {
                    tr.Cells.Add(createRightSuperscriptCell("5", _valueNAString, TextAlignment.Right));
                    addFootnote(fnDict, "5");
                }
                else if (legoutput.Prop_queued_upstr_signal_flag == 2)
                {
                    tr.Cells.Add(createRightSuperscriptCell("6", _valueNAString, TextAlignment.Right));
                    addFootnote(fnDict, "6");
                }

                // The bunching flag is both the superscript and the footnote key. For example,
                // flag 3 shows superscript "3" and adds footnote "3", while 0 leaves two spaces
                // and adds nothing.
                tr.Cells.Add(createRightSuperscriptCell(legoutput.Extra_bunching_flag > 0 ? legoutput.Extra_bunching_flag.ToString() : "  ", legoutput.Extra_bunching.ToString("F1"), TextAlignment.Right));

                if (legoutput.Extra_bunching_flag > 0)
                {
                    addFootnote(fnDict, legoutput.Extra_bunching_flag.ToString());
                }

                tablerowgroupRouBasicPara.Rows.Add(tr);
            }

            applyRowLeftRightPadding(tablerowgroupRouBasicPara);

            // Footnote rows are written only when footnotes are visible and at least one key was
            // collected. Otherwise the footnote table is emptied.
            if (footnotesVisible && fnDict.Count > 0)
            {
                tablerowgroupFootNote0.Rows.Clear();

                // The second OrderBy is stable, so keys sort by length and keep the first sort's
                // order within each length. For example, "18", "5", "7" come out as "5", "7",
                // "18".
                foreach (var fn in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
                {
                    TableRow tr = new TableRow();

                    tr.Cells.Add(createFootNoteNumCell(fn.Key));

                    var p = new Paragraph(new Run(fn.Value));
                    p.TextAlignment = TextAlignment.Left;

                    tr.Cells.Add(new TableCell(p));

                    tablerowgroupFootNote0.Rows.Add(tr);
                }
            }
            else
            {
                tablerowgroupFootNote0.Rows.Clear();
            }
        }

        /// <summary>
        /// Adds the text for a key once; a key that is already present keeps its first text. Key
        /// "13" appends the capacity model number to its resource name. The three star keys use the
        /// report-footnote resource prefix, spaces included. Any other key maps to the plain
        /// prefix, so "5" reads "reportRoundaboutAnalysisFootnote_5". A missing resource stores
        /// null.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key))
                return;

            switch (key)
            {
                case "13":
                    fnDict.Add(key, TryFindResource(String.Format("reportRoundaboutAnalysisFootnote_{0}{1}", key, NetworkSite.Site.ModelSetting.Rou_capacity_model)) as string);
                    break;

                case "*":
                case "* ":
                case "*  ":
                    fnDict.Add(key, TryFindResource(String.Format("reportRoundaboutAnalysisReportFootnote_{0}", key)) as string);
                    break;

                default:
                    fnDict.Add(key, TryFindResource(String.Format("reportRoundaboutAnalysisFootnote_{0}", key)) as string);
                    break;
            }
        }

        /// <summary>
        /// Right-aligned cell whose text is formatted by numericDataToString for the given data
        /// item.
        /// </summary>
        private TableCell createNumericValueCell(object data, string dataItemName)
        {
            return createValueCell(numericDataToString(data, dataItemName), TextAlignment.Right, enumSITableCellSuperscript.Superscript);
        }

        private string numericDataToString(object data, string dataItemName)
        {
            Site site = NetworkSite.Site;

            // The result depends on the site's base model id and control type, in input formatting
            // mode.
            return SIResourceManager.GetFormattedNumericDataItemString(data, dataItemName, site.Model.Base_model_id, site.Sitecontroltype, enumSIDataItemFormattingModes.input);
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Subscribed to the leg-order change event in AssignSchemePropertyChanged, so reordering
        /// legs rebuilds the rows.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Only the header row and paragraph take the output-option brush and style; the leg
            // rows are not restyled.
            trRou.Background = GetSiteOutputOptionBrush();
            paraRou.Style = GetSiteOutputOptionParaStyle();
        }
    }
}
