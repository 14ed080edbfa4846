/*
 * Builds a WPF flow-document report table of uninterrupted-flow statistics for each continuous
 * lane at a network site, grouped under a header row per leg. CreateDocumentContent clears and
 * refills the table rows on every call, so it can be rerun whenever the network, the report
 * template fragment or the leg-order setting changes. Unit labels are chosen from the site's unit
 * system before any rows are added. Footnotes are shown only when continuous lanes exist and
 * either the user template fragment or the standard report settings make them visible, and
 * PopulateFootnotes then adds one row.
 */
namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;
    using AlroVex.SI.UI.Classes;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.UI.UserSettings;

    public partial class NetworkSiteUninterruptedFlowStatsFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        string _NA = "This approach does not have any continuous lanes";

        public NetworkSiteUninterruptedFlowStatsFlowDoc()
        {
            InitializeComponent();
        }

        // Event handler for when the set of opened networks changes
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        #region [Event Handlers]

        // Handler for when the report template's report fragment property changes
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The document is rebuilt only once a network is present, because
            // CreateDocumentContent reads NetworkSite and its output set.
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Any change to leg order rebuilds the whole document, because the leg loop sorts legs
        /// from the current report ordering settings.
        /// </summary>
        void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e) => CreateDocumentContent();

        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) => CreateDocumentContent();

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Only the continuous-lane table row and paragraph are restyled here, using the brush
            // and style the base class gives for the current site output option. Cell contents are
            // not rebuilt.
            trContinuousLane.Background = GetSiteOutputOptionBrush();
            paraContinuousLane.Style = GetSiteOutputOptionParaStyle();
        }
        #endregion

        // Produce the flow document content
        protected override void CreateDocumentContent()
        {
            #region Units

            // Any unit system other than SIAustralian gets km/h, veh/km, pc/km and metres.
            // SIAustralian gets mph, veh/mi, pc/mi and feet, set on the unit runs in the table
            // headings.
            if (NetworkSite.Site.Units != (int)enumSIUnits.SIAustralian)
            {
                runUnintFlowStatsUnintSpeedUnit.Text = TryFindResource("unitstring_Km_H") as string;
                runVehicleDensityUnit.Text = TryFindResource("unitstring_veh_km") as string;
                runPassengerCarDensityUnit.Text = TryFindResource("unitstring_pc_km") as string;
                runUnintFlowStatsSpacingUnit.Text = TryFindResource("unitstring_M") as string;
                runUnintFlowStatsVehLengthUnit.Text = TryFindResource("unitstring_M") as string;
            }
            else
            {
                runUnintFlowStatsUnintSpeedUnit.Text = TryFindResource("unitstring_Mph") as string;
                runVehicleDensityUnit.Text = TryFindResource("unitstring_veh_mi") as string;
                runPassengerCarDensityUnit.Text = TryFindResource("unitstring_pc_mi") as string;
                runUnintFlowStatsSpacingUnit.Text = TryFindResource("unitstring_Ft") as string;
                runUnintFlowStatsVehLengthUnit.Text = TryFindResource("unitstring_Ft") as string;
            }
            #endregion

            #region Local variables

            // Clearing first keeps repeated calls from the change handlers from appending a second
            // copy of every row.
            tablerowgroupContinuousLanePerformance.Rows.Clear();

            bool hasContinuousLanes = false;

            #endregion

            #region Results

            // Legs come out in the order set by the user's leg order, starting leg and
            // pair-legs-together report options, so the table follows the same ordering as other
            // reports.
            foreach (var leg in NetworkSite.SiteOutputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // Counts continuous lanes seen so far in this leg and is reset for each leg. It is
                // compared with totalLaneCount to find the leg's last continuous lane.
                int laneCounter = 0;

                // A leg is skipped entirely, header included, unless at least one of its approach
                // lanes has the Continuous control type.
                if (leg.SortedOutputApproachLanes.Count() >= 1 && leg.SortedOutputApproachLanes.Any(l => l.Control_type == (int)AlroVex.SI.Resources.enumMinorLaneType.Continuous))
                {
                    hasContinuousLanes = true;

                    #region Start new row
                    TableRow trLN = new TableRow();
                    trLN.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    // The header text is the localized orientation resource plus the leg name, for
                    // example "<orientation>: Main St". The cell spans every table column.
                    TableCell tcLN = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation), leg.Leg.Name)))
                    {
                        Margin = new Thickness(5, 0, 0, 0)
                    })
                    {
                        Padding = new Thickness(0, 3, 0, 3),
                        ColumnSpan = tableContinuousLanePerformance.Columns.Count
                    };

                    trLN.Cells.Add(tcLN);
                    tablerowgroupContinuousLanePerformance.Rows.Add(trLN);
                    #endregion

                    // For example, lanes ordered Continuous, Normal, Continuous give a total of 2.
                    // The third lane is the second continuous one, so laneCounter reaches 2 there
                    // and it is treated as the last lane.
                    int totalLaneCount = leg.SortedOutputApproachLanes.Count(l => l.Control_type == (int)AlroVex.SI.Resources.enumMinorLaneType.Continuous);

                    foreach (Output_lane output_lane in leg.SortedOutputApproachLanes)
                    {
                        var rowGroup = new TableRow();

                        // Non-continuous lanes are skipped before laneCounter is incremented, so
                        // the count covers continuous lanes only and matches totalLaneCount.
                        if (output_lane.Control_type != (int)AlroVex.SI.Resources.enumMinorLaneType.Continuous) continue;

                        laneCounter++;

                        // Laneno is zero-based, so lane 0 is titled "Lane 1".
                        var laneNoTitle = string.Format("Lane {0}", output_lane.Laneno + 1);

                        Lane lane = output_lane.Lane;

                        // For aMrD lanes the title shows the Segment1 and Segment2 display ids as
                        // a range. With "A" and "B" it becomes "Lane 1 (A-B)". With only "A" it
                        // becomes "Lane 1 (A-..)". With only "B" it becomes "Lane 1(..-B)". With
                        // neither, nothing is added.
                        if (lane.Configuration == (int)enumSILanesConfiguration.aMrD)
                        {
                            if (!string.IsNullOrEmpty(lane.Segment1.Display_id) || !string.IsNullOrEmpty(lane.Segment2.Display_id))
                            {
                                if (!string.IsNullOrEmpty(lane.Segment1.Display_id) && string.IsNullOrEmpty(lane.Segment2.Display_id))
                                {
                                    laneNoTitle += " (" + lane.Segment1.Display_id + "-..)";
                                }
                                else if (string.IsNullOrEmpty(lane.Segment1.Display_id) && !string.IsNullOrEmpty(lane.Segment2.Display_id))
                                {
                                    laneNoTitle += "(..-" + lane.Segment2.Display_id + ")";
                                }
                                else
                                {
                                    laneNoTitle += " (" + lane.Segment1.Display_id + "-" + lane.Segment2.Display_id + ")";
                                }
                            }
                        }
                        else if (lane.Configuration == (int)enumSILanesConfiguration.aRd)
                        {
                            if (!string.IsNullOrEmpty(lane.Segment0.Display_id))
                            {
                                laneNoTitle += " (" + lane.Segment0.Display_id + ")";
                            }
                        }
                        else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                        {
                            laneNoTitle += " (" + lane.Segment1.Display_id + ")";
                        }

                        // The last continuous lane of a leg is built with
                        // createValueCellWithPadding. Earlier lanes use createValueCell with the
                        // Superscript option on the numeric cells. Both branches add the same
                        // fourteen columns in the same order, which must match the table's column
                        // definitions.
                        if (laneCounter == totalLaneCount)
                        {
                            rowGroup.Cells.Add(createValueCellWithPadding(laneNoTitle, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                            // Degree of saturation is shown to three decimals, so 0.8567 becomes
                            // "0.857". Headway, occupancy time and space time use two decimals,
                            // and the other measures use one.
                            rowGroup.Cells.Add(createValueCellWithPadding(output_lane.Deg_satn.ToString("F3")));
                            rowGroup.Cells.Add(createValueCellWithPadding(output_lane.Uninterrupted_speed.ToString("F1")));
                            rowGroup.Cells.Add(createValueCellWithPadding(output_lane.Uninterrupted_travel_delay.ToString("F1")));
                            rowGroup.Cells.Add(createValueCellWithPadding(output_lane.Headway.ToString("F2")));
                            rowGroup.Cells.Add(createValueCellWithPadding(output_lane.Spacing.ToString("F1")));
                            rowGroup.Cells.Add(createValueCellWithPadding(output_lane.Avg_veh_length.ToString("F1")));
                            rowGroup.Cells.Add(createValueCellWithPadding(output_lane.Occupancy_time.ToString("F2")));
                            rowGroup.Cells.Add(createValueCellWithPadding(output_lane.Space_time.ToString("F2")));
                            rowGroup.Cells.Add(createValueCellWithPadding(output_lane.Space_occupancy_ratio.ToString("F1")));
                            rowGroup.Cells.Add(createValueCellWithPadding(output_lane.Time_occupancy_ratio.ToString("F1")));
                            rowGroup.Cells.Add(createValueCellWithPadding(output_lane.Density.ToString("F1"), TextAlignment.Right, false, new Thickness(0)));
                            rowGroup.Cells.Add(createValueCellWithPadding(output_lane.Density_pcu.ToString("F1"), TextAlignment.Right, false, new Thickness(0)));
                            // The level-of-service text is looked up by resource key, so a
                            // LOS_density value of 2 reads "enumLOS_Density_2". TryFindResource
                            // gives null when no such key exists.
                            rowGroup.Cells.Add(createValueCellWithPadding(TryFindResource(string.Format("enumLOS_Density_{0}", output_lane.LOS_density)) as string, new Thickness(0, 0, 5, 0)));
                        }
                        else
                        {
                            rowGroup.Cells.Add(createValueCell(laneNoTitle, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                            rowGroup.Cells.Add(createValueCell(output_lane.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                            rowGroup.Cells.Add(createValueCell(output_lane.Uninterrupted_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            rowGroup.Cells.Add(createValueCell(output_lane.Uninterrupted_travel_delay.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            rowGroup.Cells.Add(createValueCell(output_lane.Headway.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            rowGroup.Cells.Add(createValueCell(output_lane.Spacing.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            rowGroup.Cells.Add(createValueCell(output_lane.Avg_veh_length.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            rowGroup.Cells.Add(createValueCell(output_lane.Occupancy_time.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            rowGroup.Cells.Add(createValueCell(output_lane.Space_time.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            rowGroup.Cells.Add(createValueCell(output_lane.Space_occupancy_ratio.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            rowGroup.Cells.Add(createValueCell(output_lane.Time_occupancy_ratio.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            rowGroup.Cells.Add(createValueCell(output_lane.Density.ToString("F1"), TextAlignment.Right, false, new Thickness(0)));
                            rowGroup.Cells.Add(createValueCell(output_lane.Density_pcu.ToString("F1"), TextAlignment.Right, false, new Thickness(0)));
                            rowGroup.Cells.Add(createValueCell(TryFindResource(string.Format("enumLOS_Density_{0}", output_lane.LOS_density)) as string, new Thickness(0, 0, 5, 0)));
                        }

                        tablerowgroupContinuousLanePerformance.Rows.Add(rowGroup);
                    }
                }
            }

            // Footnote rows are cleared before the no-lanes check, so an early return also leaves
            // the footnote area empty.
            tablerowgroupFootnote.Rows.Clear();
            #endregion

            // When no leg had a continuous lane, one dark-blue message row spanning all columns
            // replaces the table body. The method returns before footnotes are considered.
            if (!hasContinuousLanes)
            {
                TableRow trNoLanes = new TableRow();
                TableCell tcNoLanes = new TableCell(new Paragraph(new Run("There are no Continuous Lanes at this Site.")))
                {
                    Padding = new Thickness(5, 3, 0, 3),
                    ColumnSpan = tableContinuousLanePerformance.Columns.Count
                };
                trNoLanes.Foreground = Brushes.DarkBlue;
                trNoLanes.Cells.Add(tcNoLanes);
                tablerowgroupContinuousLanePerformance.Rows.Add(trNoLanes);
                return;
            }

            // Footnotes
            if (UserRepTemplateReportFragment != null)
            {
                if (UserRepTemplateReportFragment.FootnotesVisible.Value)
                {
                    tablerowgroupFootnote.Rows.Clear();
                    PopulateFootnotes(tablerowgroupFootnote);
                }
                else
                {
                    tablerowgroupFootnote.Rows.Clear();
                }
            }
            else if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == (int)enumSIStandardReport.UninterruptedFlowStats).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == (int)enumStandardReportFragments.UninterruptedFlowStatsDetails).FootnotesVisible)
            {
                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote);
            }
            else
            {
                tablerowgroupFootnote.Rows.Clear();
            }
        }



        // Select and populate footnote data
        protected void PopulateFootnotes(TableRowGroup rowgroup)
        {
            #region Approach minor stats

            TableRow tr = new TableRow();

            // The unit passed into the footnote format is feet for SIAustralian sites and metres
            // otherwise. The format string resource decides where the length and unit appear in
            // the text.
            Paragraph p1 = new Paragraph(
                new Run(string.Format(TryFindResource("reportQueueAnalysisFootnote_M1") as string, NetworkSite.Site.Site_modelsettings.FirstOrDefault().Midblock_eff_det_zone_len, NetworkSite.Site.Units == (int)enumSIUnits.SIAustralian ? TryFindResource("unitstring_Ft") as string : TryFindResource("unitstring_M") as string))) { TextAlignment = TextAlignment.Left };


            tr.Cells.Add(new TableCell(p1) { });

            rowgroup.Rows.Add(tr);

            #endregion
        }
    }
}
