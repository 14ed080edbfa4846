/*
 * Builds a WPF flow-document table of signal coordination data per lane, grouped under a heading
 * row for each approach leg, in the leg order chosen in the user options. A change of site, a
 * change of report template fragment and a change of the leg order option all lead to
 * CreateDocumentContent. That method clears the table rows and rebuilds them in full, so repeated
 * calls never stack up rows. Each lane adds one row per green period, and only its first row
 * carries the lane-level values. At the end a footnote text is chosen from the footnote visibility
 * setting and from whether any lane was listed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Resources;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// SiteSignalCoordinationLaneFlowDoc.xaml - Lane flow
    /// </summary>

    public partial class SiteSignalCoordinationLaneFlowDoc
    {

        public SiteSignalCoordinationLaneFlowDoc() => InitializeComponent();

        #region DocumentContentHandlingAndInitialisation

        /// <summary>
        /// The old site's subscription is removed before the new one is added, so swapping sites
        /// leaves exactly one subscription and one rebuild per option change. Setting the site to
        /// null only unsubscribes.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {

            base.SitePropertyChanged(args);

            // event handlers can't handle themselves being registered/unregistered multiple times
            if (args.OldValue != null) UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            if (args.NewValue != null) UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;

        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {

            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The table reads the site's output, so nothing is rebuilt while no site is set and
            // the existing rows stay as they were.
            if (Site != null) CreateDocumentContent();  // Create content for screen display

        }

        /// <summary>
        /// Rebuilds the table when the leg order option changes, so the legs are sorted again with
        /// the new setting.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e) => CreateDocumentContent();

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) => CreateDocumentContent();

        #endregion

        #region Document generation

        /// <summary>
        /// Rebuilds the lane table. For each sorted leg that has approach lanes, a spanning heading
        /// row is added, then one row per green period of each lane, each row holding 13 cells:
        /// nine lane-value columns, the green period number, two N/A columns and the green ratio. A
        /// lane with zero green periods gets no rows. The footnote text is set last.
        /// </summary>
        protected override void CreateDocumentContent()
        {

            // The same text fills the queue discharge start and queue clearance columns on every
            // row.
            string nA = TryFindResource("reportValueNAText") as string;
            string lane;

            // Stays false unless at least one lane is visited. It then picks which footnote text
            // is shown.
            bool ytakenAsGreenControl = false;

            // Clearing first is what keeps repeated rebuilds from adding rows after the old ones.
            tablerowgroupCoordLanes.Rows.Clear();

            foreach (var leg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {

                // legs without approach lanes are left out
                if (leg.SortedOutputApproachLanes.Count() < 1) continue;

                // Heading rows take the alternate-row background brush from resources so they
                // stand out from the lane rows.
                var trLeg = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };

                // The orientation label is looked up under the key "enumLegOrientation_" plus the
                // leg's orientation. If no such resource exists, the lookup yields null and the
                // text before the colon is empty.
                var tcLeg = new TableCell(new Paragraph(new Run($"{TryFindResource("enumLegOrientation_" + leg.Orientation)}: {leg.Leg.Name}")))       // Paragraph containing name
                {
                    Padding = new Thickness(0, 3, 0, 3),                             // because it will not break down onto a line
                    ColumnSpan = (FindName("tableCoordLanes") as Table).Columns.Count,   // full width of table
                };

                trLeg.Cells.Add(tcLeg);
                tablerowgroupCoordLanes.Rows.Add(trLeg);

                // Comparing the processed count with this total shows when the current lane is the
                // last one in the leg. For example, in a leg of 3 lanes the third lane gives 3 ==
                // 3.
                int lanesInLeg = leg.SortedOutputApproachLanes.Count();
                int lanesInLegProcessed = 0;   // reset for this leg

                foreach (var lanes in leg.SortedOutputApproachLanes)
                {

                    lanesInLegProcessed++;
                    // Set on every lane, so after the loops it is true whenever the table lists
                    // any lane.
                    ytakenAsGreenControl = true;

                    int greensProcessed;

                    // Laneno is shown plus one, so Laneno 0 is printed as lane 1 in the resource
                    // format string.
                    lane = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, (lanes.Laneno + 1));

                    // show one "row" per green period

                    for (greensProcessed = 0; greensProcessed < lanes.Green_periods; greensProcessed++)
                    {

                        // Divider cells mark the last row of each lane except the leg's last lane.
                        // For example, a non-final lane with 3 green periods gives two value rows
                        // and then one divider row. A non-final lane with 1 green period has a
                        // single row that is both its data row and its divider row.
                        var row = new TableRow();

                        // last green period of a lane that is not the last lane of the leg: divider cells
                        if (greensProcessed + 1 == lanes.Green_periods && lanesInLegProcessed != lanesInLeg)
                        {

                            // Only the lane's first green-period row carries flow, capacity,
                            // degree of saturation and the other lane-wide figures. Later rows
                            // repeat nothing.
                            if (greensProcessed == 0)     // 1st row: include lane flow, capacity and deg satn data
                            {
                                row.Cells.Add(createDividerCell(lane, TextAlignment.Left));
                                row.Cells.Add(createDividerCell(lanes.Flow_total_capconstr.ToString("F0"), TextAlignment.Right));
                                row.Cells.Add(createDividerCell(lanes.Capacity.ToString("F0"), TextAlignment.Right));
                                row.Cells.Add(createDividerCell(lanes.Deg_satn.ToString("F3"), TextAlignment.Right));

                                // show equivalent actuated time
                                if (lanes.Control_type == 4)
                                    row.Cells.Add(createDividerCell("-", TextAlignment.Right));
                                else
                                    row.Cells.Add(createDividerCell(lanes.Equivalent_AT.ToString("F0"), TextAlignment.Right));

                                // % arriving during green
                                row.Cells.Add(createDividerCell(lanes.Perc_arriving_during_green.ToString("F1"), TextAlignment.Right));
                                // platoon ratios
                                row.Cells.Add(createDividerCell(lanes.Platoon_ratio.ToString("F3"), TextAlignment.Right));
                                // delay progression factor
                                row.Cells.Add(createDividerCell(lanes.Progression_factor_delay.ToString("F3"), TextAlignment.Center));
                                // queue progression factor
                                row.Cells.Add(createDividerCell(lanes.Progression_factor_queue.ToString("F3"), TextAlignment.Center));
                            }
                            else
                            {
                                // Nine empty cells stand in for the lane-value columns, so the
                                // green period columns stay lined up under their headings.
                                row.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                            }

                            // green period
                            row.Cells.Add(createDividerCell($"{greensProcessed + 1}", TextAlignment.Right));

                            // queue discharge start and queue clearance
                            row.Cells.Add(createDividerCell(nA, TextAlignment.Right));
                            // After this, the green ratio is taken from the lane's green-period
                            // record whose Greenperiod equals the loop index plus one. For
                            // example, loop index 0 matches Greenperiod 1.
                            row.Cells.Add(createDividerCell(nA, TextAlignment.Right));

                            // grn ratio
                            row.Cells.Add(createDividerCell(lanes.Output_lane_greenperiods.Where(g => g.Greenperiod == greensProcessed + 1).FirstOrDefault().Green_ratio.ToString("F3"), TextAlignment.Right));

                        }
                        else
                        {

                            // Value cells are used for every row that is not a divider row. That
                            // includes all rows of the leg's last lane, since no divider follows
                            // it.
                            if (greensProcessed == 0)     // 1st row: include lane flow, capacity and deg satn data
                            {
                                row.Cells.Add(createValueCell(lane, TextAlignment.Left));
                                row.Cells.Add(createValueCell(lanes.Flow_total_capconstr.ToString("F0"), TextAlignment.Right));
                                row.Cells.Add(createValueCell(lanes.Capacity.ToString("F0"), TextAlignment.Right));
                                row.Cells.Add(createValueCell(lanes.Deg_satn.ToString("F3"), TextAlignment.Right));

                                // show equivalent actuated time
                                if (lanes.Control_type == 4)
                                    row.Cells.Add(createValueCell("-", TextAlignment.Right));
                                else
                                    row.Cells.Add(createValueCell(lanes.Equivalent_AT.ToString("F0"), TextAlignment.Right));

                                // % arriving during green
                                row.Cells.Add(createValueCell(lanes.Perc_arriving_during_green.ToString("F1"), TextAlignment.Right));
                                // platoon ratios
                                row.Cells.Add(createValueCell(lanes.Platoon_ratio.ToString("F3"), TextAlignment.Right));
                                // delay progression factor
                                row.Cells.Add(createValueCell(lanes.Progression_factor_delay.ToString("F3"), TextAlignment.Center));
                                // queue progression factor
                                row.Cells.Add(createValueCell(lanes.Progression_factor_queue.ToString("F3"), TextAlignment.Center));
                            }
                            else
                            {
                                // These nine blanks mirror the divider branch, so continuation
                                // rows have the same 13-cell layout as first rows.
                                row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            }

                            // green period
                            row.Cells.Add(createValueCell($"{greensProcessed + 1}", TextAlignment.Right));

                            // queue discharge start and queue clearance
                            row.Cells.Add(createValueCell(nA, TextAlignment.Right));
                            row.Cells.Add(createValueCell(nA, TextAlignment.Right));

                            // grn ratio
                            row.Cells.Add(createValueCell(lanes.Output_lane_greenperiods.Where(g => g.Greenperiod == greensProcessed + 1).FirstOrDefault().Green_ratio.ToString("F3"), TextAlignment.Right));

                        }

                        // Each row is added only after all 13 cells are in place, so every row
                        // matches the table's column count.
                        tablerowgroupCoordLanes.Rows.Add(row);

                    }
                }
            }

            // Padding is applied once, after all heading and lane rows have been added, so it
            // reaches every row in the group.
            applyRowLeftRightPadding(tablerowgroupCoordLanes);

            // A template fragment's own setting takes priority. Without one, the value comes from
            // the standard report settings entry for report 115, fragment 11502.
            bool showFootnote = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.FootnotesVisible.Value
                : UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 115).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11502).FootnotesVisible;

            if (showFootnote)
            {
                // Chooses between the two queue clearance footnote texts. The N/A text is used
                // whenever at least one lane was listed.
                if (ytakenAsGreenControl)
                    runNAFootnote2.Text = TryFindResource("reportSignalCoordinationLaneFootnoteQueClearNA") as string;
                else
                    runNAFootnote2.Text = TryFindResource("reportSignalCoordinationLaneFootnoteQueClear") as string;
            }
            else
                runNAFootnote2.Text = "";

        }
        #endregion

    }
}
