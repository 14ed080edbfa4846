/*
 * Fills two tables of the input report from the site's data: a gap-acceptance settings table with
 * one row per applicable entry, and a merge analysis table with four rows per included movement
 * class. Each table's row group is cleared before rows are added, so calling the method again
 * rebuilds the tables instead of appending to them. Entries that do not apply to the site's
 * control type are skipped. If no gap-acceptance row survives, that table's header and title
 * groups are emptied too. Left and right padding is applied to both rebuilt groups last.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// Interaction logic for InputReport.xaml
    /// </summary>
    public partial class InputReport : BaseSiteFlowDocument
    {
        /// <summary>
        /// Each named element must exist with the expected type, because every FindName result is
        /// cast with "as" and used directly.
        /// </summary>
        private void populateGapAccpSettingsTable()
        {
            (FindName("runGapAccpCriticalGapUnitSettings") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_critical_gap");
            (FindName("runGapAccpFollowupHeadwayUnitSettings") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_followup_headway");
            (FindName("runGapAccpExitingFlowEffectUnitSettings") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_exiting_flow_effect");
            (FindName("runGapAccpPercentOppByNearestLaneOnlyUnitSettings") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_percent_opposed_by_nearest_lane_only");

            var rowGroupGapAccp = FindName("rowGroupGapAcceptanceSettings") as TableRowGroup;
            // Clearing first drops the rows from any earlier call, so each call leaves only the
            // rows built here.
            rowGroupGapAccp.Rows.Clear();
            int colCount = (FindName("tableGapAcceptanceSettings") as Table).Columns.Count;

            foreach (var gapAccpApp in Site.SortedGapacceptance_specific_apps)
            {
                // Type 1 entries appear only on signalised sites; on any other site a Type 1 entry
                // produces no row.
                if (!Site.IsSignals && gapAccpApp.Type == 1)
                {
                    continue;
                }

                // A dead-zone site skips every entry, and Type 4 entries are skipped on all sites.
                // On a dead-zone site the group therefore stays empty, and the headers are cleared
                // below.
                if (Site.Sitecontroltype == enumSISiteControlTypes.DeadZone || gapAccpApp.Type == 4)
                {
                    continue;
                }

                TableRow row = new TableRow();
                // The label comes from a resource key built from the type number: Type 2 looks up
                // "enumGapAccSpecAppsType_2", and TryFindResource yields null when the key is
                // absent.
                row.Cells.Add(createValueCell(TryFindResource("enumGapAccSpecAppsType_" + gapAccpApp.Type) as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createNumericValueCell(gapAccpApp.Critical_gap, "numericdataitem_critical_gap_adj"));
                row.Cells.Add(createNumericValueCell(gapAccpApp.Followup_headway, "numericdataitem_followup_headway_adj"));

                // The departures column depends on the site. Signalised sites show end departures
                // only for Type 1 and N/A for other types. Other sites show minimum departures,
                // and since Type 1 entries were already skipped there, the first branch is always
                // taken.
                if (Site.IsSignals)
                {
                    row.Cells.Add(createValueCell(gapAccpApp.Type == 1
                                                    ? gapAccpApp.End_departures.ToString()
                                                    : _valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    row.Cells.Add(createValueCell(gapAccpApp.Type != 1
                                                    ? gapAccpApp.Minimum_departures.ToString()
                                                    : _valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }

                // Exit flow effect is shown as N/A for Types 2 and 3 and as a value for every
                // other type.
                row.Cells.Add(createValueCell(gapAccpApp.Type != 2 && gapAccpApp.Type != 3
                                                ? gapAccpApp.Exit_flow_effect.ToString()
                                                : _valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                row.Cells.Add(createNumericValueCell(gapAccpApp.Percent_opposed_by_nearest, "numericdataitem_percent_opposed_by_nearest_lane_only"));

                rowGroupGapAccp.Rows.Add(row);
            }

            // An empty group means no entry applied. Clearing the header and title groups as well
            // keeps the report from showing a table with headings but no rows.
            if (rowGroupGapAccp.Rows.Count <= 0)
            {
                TableRowGroup rowGroupGapAccp1 = FindName("rowGroupGapAcceptanceSettingsHeaders") as TableRowGroup;
                rowGroupGapAccp1.Rows.Clear();

                TableRowGroup rowGroupGapAccp2 = FindName("rowGroupGapAcceptanceSettingsTitle") as TableRowGroup;
                rowGroupGapAccp2.Rows.Clear();
            }

            // Capacity Model
            if (Site.IsRoundabout && (Site.ModelSetting.Rou_capacity_model == 1 || Site.ModelSetting.Rou_capacity_model == 2))
            {
                (FindName("runGapAcceptanceCapacity") as Run).Text = _valueNAStr;
            }
            else
            {
                (FindName("runGapAcceptanceCapacity") as Run).Text = TryFindResource("dialogtextAMSComboGapAcceptCapacity_" + Site.ModelSetting.Gap_acceptance_capacity) as string;
            }

            // Minimum/End Departures Unit
            if (Site.IsSignals)
            {
                (FindName("runGapAccpDepartures") as Run).Text = TryFindResource("reportInputEndDepartures") as string;
                (FindName("runGapAccpDepartureUnitSettings") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_end_departures");
            }
            else
            {
                (FindName("runGapAccpDepartures") as Run).Text = TryFindResource("reportInputMinDepartures") as string;
                (FindName("runGapAccpDepartureUnitSettings") as Run).Text = string.IsNullOrEmpty(Site.GetNumericDataItemsUnitsString("numericdataitem_minimum_departures"))
                                                                            ? "veh/min" : Site.GetNumericDataItemsUnitsString("numericdataitem_minimum_departures");
            }

            // The merge table is rebuilt from scratch in the same way as the gap-acceptance table.
            TableRowGroup rowGroupMerge = FindName("rowGroupMergeAnalysisParameters") as TableRowGroup;
            rowGroupMerge.Rows.Clear();
            int colMergeCount = (FindName("tableMergeAnalysisParameters") as Table).Columns.Count;

            // Each movement class adds a heading row and then three parameter rows. Every
            // parameter row holds a label plus four value cells: slip-lane zebra, midblock zebra,
            // short lane and merge lane.
            foreach (var movClass in Site.IncludedMovementClasses)
            {
                TableRow row = new TableRow();
                row.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // Spanning colMergeCount columns lets the class name fill the whole width of the
                // table.
                row.Cells.Add(new TableCell(new Paragraph(new Run(movClass.Name_ForDisplay)))
                {
                    ColumnSpan = colMergeCount,
                    Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                });
                rowGroupMerge.Rows.Add(row);

                TableRow row1 = new TableRow();
                row1.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("dialogVehMovDataTabItemGapAcceptance_GapAcceptanceFactor") as string))));
                row1.Cells.Add(createNumericValueCell(movClass.Gap_acceptance_factor_sliplane_zebra, "numericdataitem_gap_acceptance_factor"));
                row1.Cells.Add(createNumericValueCell(movClass.Gap_acceptance_factor_midblock_zebra, "numericdataitem_gap_acceptance_factor"));

                // Short-lane and merge-lane values are centred, while the two zebra values keep
                // the default alignment of createNumericValueCell.
                row1.Cells.Add(createNumericValueCell(movClass.MCMergeParam.Gap_acceptance_factor_shortlane, "numericdataitem_gap_acceptance_factor", TextAlignment.Center));

                row1.Cells.Add(createNumericValueCell(movClass.MCMergeParam.Gap_acceptance_factor_mergelane, "numericdataitem_gap_acceptance_factor", TextAlignment.Center));
                rowGroupMerge.Rows.Add(row1);

                TableRow row2 = new TableRow();
                row2.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("dialogVehMovDataTabItemGapAcceptance_OpposingVehicleFactor") as string))));
                // The opposing vehicle factor has no zebra values, so the first two value cells
                // are N/A.
                row2.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                row2.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                row2.Cells.Add(createNumericValueCell(movClass.MCMergeParam.Opposing_veh_factor_shortlane, "numericdataitem_opposing_veh_factor", TextAlignment.Center));
                row2.Cells.Add(createNumericValueCell(movClass.MCMergeParam.Opposing_veh_factor_mergelane, "numericdataitem_opposing_veh_factor", TextAlignment.Center));
                rowGroupMerge.Rows.Add(row2);

                TableRow row3 = new TableRow();
                row3.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("dialogVehMovDataTabItemGapAcceptance_ContinuousLaneCapacity") as string))));
                row3.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                row3.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                // Continuous lane capacity has a value only for the merge lane; the short-lane
                // cell is a centred N/A to match the alignment of its column.
                row3.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                row3.Cells.Add(createNumericValueCell(movClass.MCMergeParam.Contlane_cap_mergelane, "numericdataitem_continuous_lane_capacity", TextAlignment.Center));
                rowGroupMerge.Rows.Add(row3);
            }

            // Padding is applied only after all rows are added, so that every new row receives it;
            // the header and title groups are not passed here.
            applyRowLeftRightPadding(rowGroupGapAccp);
            applyRowLeftRightPadding(rowGroupMerge);
        }
    }
}
