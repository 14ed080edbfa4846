/*
 * Builds a flow-document table of performance figures for approach lanes whose control type is 4.
 * It writes one heading row for each leg that has such lanes and one data row for each such lane,
 * followed by either a footnote or a single message row when no leg qualifies.
 * CreateDocumentContent does all the work: it sets the unit labels from Site.Units, clears and
 * refills the lane row group, then fills the footnote row group according to the report template
 * fragment or, failing that, the standard report settings. A rebuild is triggered by a template
 * fragment change once a site is set, and by the two settings handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Linq;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteUninterruptedFlowStatsFlowDoc.xaml
    /// </summary>
    public partial class SiteUninterruptedFlowStatsFlowDoc : BaseSiteOutputFlowDocument
    {
        private string _NA = "This approach does not have any continuous lanes";

        public SiteUninterruptedFlowStatsFlowDoc()
        {
            InitializeComponent();
        }

        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            var oldValue = args.OldValue;
            var newValue = args.NewValue;

            base.SitePropertyChanged(args);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Rebuild only once a site exists, because CreateDocumentContent reads Site.Units and
            // Outputset without checking for null.
            if (Site != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Regenerates the whole table rather than patching it, so every settings-driven part is
        /// recomputed together: leg order, unit labels and footnote visibility.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Same full rebuild as the road-name handler; the leg ordering options and the footnote
        /// flag are both read inside CreateDocumentContent.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // Set when any leg yields rows; it later chooses between the "no continuous lanes"
            // message and the footnote logic.
            bool datarowed = false;

            // Only the US value gets imperial labels; any other Units value falls through to the
            // metric labels.
            if (Site.Units == (int)enumUnits.US)
            {
                runUnintFlowStatsUnintSpeedUnit.Text = TryFindResource("unitstring_Mph") as string;
                runVehicleDensityUnit.Text = TryFindResource("unitstring_veh_mi") as string;
                runPassengerCarDensityUnit.Text = TryFindResource("unitstring_pc_mi") as string;
                runUnintFlowStatsSpacingUnit.Text = TryFindResource("unitstring_Ft") as string;
                runUnintFlowStatsVehLengthUnit.Text = TryFindResource("unitstring_Ft") as string;
            }
            else
            {
                runUnintFlowStatsUnintSpeedUnit.Text = TryFindResource("unitstring_Km_H") as string;
                runVehicleDensityUnit.Text = TryFindResource("unitstring_veh_km") as string;
                runPassengerCarDensityUnit.Text = TryFindResource("unitstring_pc_km") as string;
                runUnintFlowStatsSpacingUnit.Text = TryFindResource("unitstring_M") as string;
                runUnintFlowStatsVehLengthUnit.Text = TryFindResource("unitstring_M") as string;
            }

            // Cleared first because this method runs again on every change, and without this the
            // rows would pile up.
            tablerowgroupContinuousLanePerformance.Rows.Clear();

            // Leg order comes from the user options: the ordering rule, the starting leg and
            // whether legs are paired.
            foreach (var leg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // Counts only the control-type-4 lanes written so far in this leg, so the loop can
                // tell when it reaches the last one.
                int lane_count = 0;

                // A leg with no control-type-4 approach lane gets no heading and no rows at all.
                if (leg.SortedOutputApproachLanes.Count() >= 1 && leg.SortedOutputApproachLanes.Any(l => l.Control_type == 4))
                {
                    datarowed = true;

                    TableRow headingrow = new TableRow();
                    headingrow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    // The heading reads "orientation: leg name", where the orientation text is a
                    // resource looked up by the key "enumLegOrientation_" plus the orientation
                    // name. The cell spans every column of the table.
                    TableCell headingcell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()), leg.Leg.Name))) { Margin = new Thickness(5, 0, 0, 0) });
                    headingcell.Padding = new Thickness(0, 3, 0, 3);
                    headingcell.ColumnSpan = tableContinuousLanePerformance.Columns.Count;

                    headingrow.Cells.Add(headingcell);
                    tablerowgroupContinuousLanePerformance.Rows.Add(headingrow);

                    // The total of qualifying lanes in this leg, compared against lane_count below
                    // to single out the final row.
                    int uninterrupted_lane_count = leg.SortedOutputApproachLanes.Count(l => l.Control_type == 4);

                    foreach (var outputlane in leg.SortedOutputApproachLanes)
                    {
                        if (outputlane.Control_type != 4) continue;

                        TableRow datarow = new TableRow();

                        lane_count++;
                        // The label shows Laneno plus one, so a Laneno of 0 prints as "Lane 1".
                        string rows = string.Format("Lane {0}", outputlane.Laneno + 1);
                        var laneItem = outputlane.Lane;

                        // Configuration 4 appends both segment display ids. For example, Laneno 2
                        // with ids "3" and "5" gives "Lane 3 (3-5)". With only the first id it
                        // gives "Lane 3 (3-..)", and with only the second it gives "Lane 3(..-5)".
                        // When neither id is set, nothing is appended.
                        if (laneItem.Configuration == 4)
                        {
                            if (!string.IsNullOrEmpty(laneItem.Segment1.Display_id) && !string.IsNullOrEmpty(laneItem.Segment2.Display_id))
                            {
                                rows += " (" + laneItem.Segment1.Display_id + "-" + laneItem.Segment2.Display_id + ")";
                            }
                            else if (!string.IsNullOrEmpty(laneItem.Segment1.Display_id))
                            {
                                rows += " (" + laneItem.Segment1.Display_id + "-..)";
                            }
                            else if (!string.IsNullOrEmpty(laneItem.Segment2.Display_id))
                            {
                                rows += "(..-" + laneItem.Segment2.Display_id + ")";
                            }
                        }
                        else if (laneItem.Configuration == 1)
                        {
                            if (!string.IsNullOrEmpty(laneItem.Segment0.Display_id))
                            {
                                rows += " (" + laneItem.Segment0.Display_id + ")";
                            }
                        }
                        else if (!string.IsNullOrEmpty(laneItem.Segment1.Display_id))
                        {
                            rows += " (" + laneItem.Segment1.Display_id + ")";
                        }

                        // All lanes except the last in the leg use createValueCell with
                        // superscript cells; the last uses createValueCellWithPadding. For
                        // example, with three qualifying lanes, lanes one and two take this branch
                        // and the third takes the else branch.
                        if (lane_count != uninterrupted_lane_count)
                        {
                            datarow.Cells.Add(createValueCell(rows, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                            // Degree of saturation is shown to three decimals. Headway, occupancy
                            // time and space time use two decimals, and the other figures use one.
                            datarow.Cells.Add(createValueCell(outputlane.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                            datarow.Cells.Add(createValueCell(outputlane.Uninterrupted_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            datarow.Cells.Add(createValueCell(outputlane.Uninterrupted_travel_delay.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            datarow.Cells.Add(createValueCell(outputlane.Headway.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            datarow.Cells.Add(createValueCell(outputlane.Spacing.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            datarow.Cells.Add(createValueCell(outputlane.Avg_veh_length.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            datarow.Cells.Add(createValueCell(outputlane.Occupancy_time.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            datarow.Cells.Add(createValueCell(outputlane.Space_time.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            datarow.Cells.Add(createValueCell(outputlane.Space_occupancy_ratio.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            datarow.Cells.Add(createValueCell(outputlane.Time_occupancy_ratio.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            datarow.Cells.Add(createValueCell(outputlane.Density.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                            datarow.Cells.Add(createValueCell(outputlane.Density_pcu.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                            // The level-of-service text is a resource keyed by "enumLOS_Density_"
                            // followed by the LOS_density value.
                            datarow.Cells.Add(createValueCell(TryFindResource(string.Format("enumLOS_Density_{0}", outputlane.LOS_density.ToString())) as string, new Thickness(0, 0, 5, 0)));
                        }
                        else
                        {
                            // Carries the same columns in the same order as the branch above, so
                            // both kinds of row line up under one header.
                            datarow.Cells.Add(createValueCellWithPadding(rows, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                            datarow.Cells.Add(createValueCellWithPadding(outputlane.Deg_satn.ToString("F3")));
                            datarow.Cells.Add(createValueCellWithPadding(outputlane.Uninterrupted_speed.ToString("F1")));
                            datarow.Cells.Add(createValueCellWithPadding(outputlane.Uninterrupted_travel_delay.ToString("F1")));
                            datarow.Cells.Add(createValueCellWithPadding(outputlane.Headway.ToString("F2")));
                            datarow.Cells.Add(createValueCellWithPadding(outputlane.Spacing.ToString("F1")));
                            datarow.Cells.Add(createValueCellWithPadding(outputlane.Avg_veh_length.ToString("F1")));
                            datarow.Cells.Add(createValueCellWithPadding(outputlane.Occupancy_time.ToString("F2")));
                            datarow.Cells.Add(createValueCellWithPadding(outputlane.Space_time.ToString("F2")));
                            datarow.Cells.Add(createValueCellWithPadding(outputlane.Space_occupancy_ratio.ToString("F1")));
                            datarow.Cells.Add(createValueCellWithPadding(outputlane.Time_occupancy_ratio.ToString("F1")));
                            datarow.Cells.Add(createValueCellWithPadding(outputlane.Density.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                            datarow.Cells.Add(createValueCellWithPadding(outputlane.Density_pcu.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));
                            datarow.Cells.Add(createValueCellWithPadding(TryFindResource(string.Format("enumLOS_Density_{0}", outputlane.LOS_density.ToString())) as string, new Thickness(0, 0, 5, 0)));
                        }

                        // Rows are added to the shared lane row group, directly beneath this leg's
                        // heading row.
                        tablerowgroupContinuousLanePerformance.Rows.Add(datarow);
                    }
                }
            }

            // Cleared before branching, so the footnote row group stays empty when the empty-site
            // message is shown.
            tablerowgroupFootnote.Rows.Clear();

            // No leg had a qualifying lane. A single dark blue message row spanning every column
            // goes into the lane table in its place.
            if (!datarowed)
            {
                TableRow datarow = new TableRow();
                datarow.Foreground = Brushes.DarkBlue;

                TableCell datacell = new TableCell(new Paragraph(new Run("There are no Continuous Lanes at this Site.")));
                datacell.Padding = new Thickness(5, 3, 0, 3);
                datacell.ColumnSpan = tableContinuousLanePerformance.Columns.Count;

                datarow.Cells.Add(datacell);
                tablerowgroupContinuousLanePerformance.Rows.Add(datarow);
            }
            else
            {
                // Generate Footnotes if necessary
                if (UserRepTemplateReportFragment != null)
                {
                    if (
                            UserRepTemplateReportFragment.FootnotesVisible.Value
                        )
                    {
                        tablerowgroupFootnote.Rows.Clear();
                        PopulateFootnotes(tablerowgroupFootnote);
                    }
                    else
                    {
                        tablerowgroupFootnote.Rows.Clear();
                    }
                }
                else
                {
                    // The standard setting is read from report 127, fragment 12703. Both
                    // FirstOrDefault results are dereferenced directly, so a
                    // NullReferenceException is thrown unless both entries exist.
                    if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 127).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12703).FootnotesVisible)
                    {
                        tablerowgroupFootnote.Rows.Clear();
                        PopulateFootnotes(tablerowgroupFootnote);
                    }
                    else
                    {
                        tablerowgroupFootnote.Rows.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Appends one left-aligned row to the given group without clearing it, so callers clear
        /// the group first to avoid a repeated footnote.
        /// </summary>
        protected void PopulateFootnotes(TableRowGroup rowgroup)
        {

            TableRow headingrow = new TableRow();

            // The "reportQueueAnalysisFootnote_M1" resource is used as a format string. It is
            // filled with the first model setting's Midblock_eff_det_zone_len and a feet or metres
            // unit chosen by Site.Units. The first model setting is dereferenced directly, so at
            // least one must exist.
            headingrow.Cells.Add(new TableCell(new Paragraph(new Run(string.Format(TryFindResource("reportQueueAnalysisFootnote_M1") as string, Outputset.Site.Site_modelsettings.FirstOrDefault().Midblock_eff_det_zone_len, Site.Units == (int)enumUnits.US ? TryFindResource("unitstring_Ft") as string : TryFindResource("unitstring_M") as string))) { TextAlignment = TextAlignment.Left }));
            rowgroup.Rows.Add(headingrow);

        }
    }
}
