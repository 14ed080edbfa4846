/*
 * Produces the sort keys for the network and site rows of the output summary report, and handles
 * clicks and hovers on the report's table header cells. The two sort-key methods turn a numeric
 * variable-run id into the value a row is ordered by, and they multiply totals by hours per year
 * when annual values are requested. A header click updates the matching entry in the shared
 * sortingSettings dictionary and then rebuilds the whole document through CreateReport. The
 * sort-key methods also write to sortingSettings: when the chosen variable run is hidden, they
 * force ascending order and fall back to the row's Position.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.GUIResources;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    ///  Project Summary Tab that represents Outputs
    /// </summary>
    public partial class ProjectSummaryTabItem : ProjectBasedTabItem
    {
        /// <summary>
        /// Returns null for a network without output, so such rows carry no key. For a positive id
        /// whose variable-run option is not Visible, it sets the "Network" or "NetworkAnnual"
        /// setting to ascending and returns Position. Otherwise the switch picks the field.
        /// Example: id 10 with useAnnualValues, HoursPerYear 2000 and DemandFlowTotal 300 gives
        /// 600000.
        /// </summary>
        private object getSortFieldByNetwork(SI.Data.Network sortingNetwork, int variableRunValue, Boolean useAnnualValues = false)
        {
            if (!sortingNetwork.HasNetworkOutput)
                return null;
            Output_network_vehicle outputVehicle = sortingNetwork.NetworkOutput.OutputNetworkVehicle;
            float flowFactor = 1;
            if (useAnnualValues == true)
                flowFactor = sortingNetwork.HoursPerYear;
            // Only positive ids are checked against the user's variable-run options. Zero and
            // negative ids are structural columns and are never hidden.
            if (variableRunValue > 0)
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(o => o.VariableRun_id == variableRunValue).Visible == false)
                {
                    // This writes to the shared sorting state as a side effect, so a hidden column
                    // always ends up sorted ascending by Position.
                    if (useAnnualValues == false)
                        sortingSettings["Network"].isAscending = true;
                    else
                        sortingSettings["NetworkAnnual"].isAscending = true;
                    return sortingNetwork.Position;
                }
            switch (variableRunValue)
            {
                // Returns the scaling factor itself, so rows sort by hours per year only in annual
                // mode; otherwise every row gets 1.
                case -4: return flowFactor;
                case -3: return sortingNetwork.NetworkID;
                case -2: return sortingNetwork.Name;
                // Averages, rates and ratios are returned unscaled. Only the totals below are
                // multiplied by flowFactor.
                case 1: return outputVehicle.DelayControlAverageWorstMovement;
                case 2: return outputVehicle.DelayControlAverage;
                case 4: return outputVehicle.StopRate;
                case 5: return outputVehicle.PerformanceIndex;
                case 6: return outputVehicle.TravelSpeed;
                case 7: return outputVehicle.DegreeSaturation;
                case 8: return outputVehicle.Practical_spare_capacity;
                case 9: return outputVehicle.Capacity_effective;
                case 10: return outputVehicle.DemandFlowTotal * flowFactor;
                case 11: return outputVehicle.OperatingCostTotal * flowFactor;
                case 12: return outputVehicle.FuelConsumptionTotal * flowFactor;
                case 13: return outputVehicle.CarbonDioxideTotal * flowFactor;
                case 14: return outputVehicle.CarbonMonoxideTotal * flowFactor;
                case 15: return outputVehicle.HydrocarbonsTotal * flowFactor;
                case 16: return outputVehicle.NoxTotal * flowFactor;
                case 19: return outputVehicle.ArrivalFlowTotal * flowFactor;
                case 20: return outputVehicle.SpeedEfficiency;
                case 22: return outputVehicle.DelayControlTotal * flowFactor;
                case 23: return outputVehicle.StopsTotal * flowFactor;
                case 24: return outputVehicle.TravelDistanceTotal * flowFactor;
                case 25: return outputVehicle.TravelTimeTotal * flowFactor;
                // These ids have no network-level field here, so they fall back to Position, the
                // same as any unlisted id.
                case -1: case 0: case 3: case 17: case 18: case 21:
                default:
                    return sortingNetwork.Position;
            }
        }

        /// <summary>
        /// Site counterpart of the network method, with the same hidden-column and null rules
        /// applied to the "Site" or "SiteAnnual" setting. It differs in using integer hours per
        /// year and in covering queue, cycle time and level-of-service ids.
        /// </summary>
        private object getSortFieldBySite(Site sortingSite, int variableRunValue, Boolean useAnnualValues = false)
        {
            if (!sortingSite.HasOutputset)
                return null;
            Output_site_vehicle outputVehicle = sortingSite.Outputset_Mostrecent.OutputSiteVehicle;
            int flowFactor = 1;
            if (useAnnualValues == true)
            {
                // The hours-per-year factor comes from the site's own model setting when local
                // volumes are selected, and otherwise from the selected scenario's volume bin.
                if (sortingSite.AreLocalVolumesSelected)
                    flowFactor = sortingSite.ModelSetting.Hours_per_year;
                else
                    flowFactor = sortingSite.SelectedSiteScenario.SelectedVolumeBin.HoursPerYear;
            }
            if (variableRunValue > 0)
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(o => o.VariableRun_id == variableRunValue).Visible == false)
                {
                    if (useAnnualValues == false)
                        sortingSettings["Site"].isAscending = true;
                    else
                        sortingSettings["SiteAnnual"].isAscending = true;
                    return sortingSite.Position;
                }
            switch (variableRunValue)
            {
                case -1: return sortingSite.Intersectionid;
                case -2: return sortingSite.Name;
                case 1: return outputVehicle.Delay_control_average_worstmov;
                case 2: return outputVehicle.Delay_control_average;
                // Percentile_queue_option 2 selects the mean back-of-queue value; any other option
                // value selects the percentile value.
                case 3:
                    {
                        if (sortingSite.ModelSetting.Percentile_queue_option == 2)
                            return outputVehicle.Queue_maxback_mean;
                        else
                            return outputVehicle.Queue_maxback_percentile;
                    }
                case 4: return outputVehicle.Stop_rate;
                case 5: return outputVehicle.Performance_index;
                case 6: return outputVehicle.Travel_speed;
                case 7: return outputVehicle.Deg_satn;
                case 8: return outputVehicle.Practical_spare_capacity;
                case 9: return outputVehicle.Capacity_effective;
                case 10: return outputVehicle.Flow_total * flowFactor;
                case 11: return outputVehicle.Operating_cost_total * flowFactor;
                case 12: return outputVehicle.Fuel_consumption_total * flowFactor;
                case 13: return outputVehicle.Carbon_dioxide_total * flowFactor;
                case 14: return outputVehicle.Carbon_monoxide_total * flowFactor;
                case 15: return outputVehicle.Hydrocarbons_total * flowFactor;
                case 16: return outputVehicle.Nox_total * flowFactor;
                // Cycle time applies only to signalised or metered-roundabout sites. All other
                // sites return 0 and so sort together.
                case 17:
                    {
                        if (sortingSite.IsSignals || sortingSite.IsRoundaboutMetered)
                            return sortingSite.Outputset_Mostrecent.CurrentOutputSequence.Cycle_time;
                        else
                            return 0;
                    }
                // Queue distance follows the same option rule as case 3.
                case 18:
                    {
                        if (sortingSite.ModelSetting.Percentile_queue_option == 2)
                            return outputVehicle.Queue_dist_maxback_mean;
                        else
                            return outputVehicle.Queue_dist_maxback_percentile;
                    }
                case 19: return outputVehicle.Flow_total_capconstr * flowFactor;
                case 20: return outputVehicle.SpeedEfficiency;
                // Level of service is sorted by its string form from LOStoStr, so the ordering is
                // textual.
                case 21: return LOStoStr(outputVehicle.Level_of_service);
                case 22: return outputVehicle.Delay_control_total * flowFactor;
                case 23: return outputVehicle.Stops_total * flowFactor;
                case 24: return outputVehicle.Travel_distance_total * flowFactor;
                case 25: return outputVehicle.Travel_time_total * flowFactor;
                // Zero and any unlisted id sort by Position.
                case 0:
                default:
                    return sortingSite.Position;
            }
        }

        /// <summary>
        /// Sets a left padding of 5 on the first block of each row's first cell and a right padding
        /// of 5 on the last block of its last cell. Rows without cells are skipped. In a one-cell
        /// row, that cell receives both paddings.
        /// </summary>
        private void applyRowLeftRightPadding(TableRowGroup rowgroup)
        {
            foreach (TableRow currentRow in rowgroup.Rows)
            {
                if (currentRow.Cells.Count > 0)
                {
                    TableCell firstCell = currentRow.Cells[0];
                    TableCell lastCell = currentRow.Cells[currentRow.Cells.Count - 1];
                    if (firstCell.Blocks != null)
                        if (firstCell.Blocks.FirstBlock != null)
                        {
                            Block block = firstCell.Blocks.FirstBlock;
                            // Thickness is a value type, so it is copied, changed and assigned
                            // back. Changing the copy alone would not update the block.
                            Thickness t = block.Padding;
                            t.Left = 5;
                            block.Padding = t;
                        }
                    if (lastCell.Blocks != null)
                        if (lastCell.Blocks.LastBlock != null)
                        {
                            Block block = lastCell.Blocks.LastBlock;
                            Thickness t = block.Padding;
                            t.Right = 5;
                            block.Padding = t;
                        }
                }
            }

        }

        /// <summary>
        /// The clicked cell's Tag must hold a CellSortInfo naming the sort setting and the field
        /// id. Clicking the active field again flips the direction, while a new field starts
        /// ascending. An unknown name leaves the settings unchanged, but the report is still
        /// rebuilt.
        /// </summary>
        private void SortTableMouseDown(object sender, MouseButtonEventArgs e)
        {
            TableCell clickedCell = sender as TableCell;
            String sortingName = ((CellSortInfo)clickedCell.Tag).sortingName;
            int sortingField = ((CellSortInfo)clickedCell.Tag).sortingField;
            if (sortingSettings.ContainsKey(sortingName))
            {
                if (sortingSettings[sortingName].sortingField == sortingField)
                    sortingSettings[sortingName].isAscending = !sortingSettings[sortingName].isAscending;
                else
                {
                    sortingSettings[sortingName].sortingField = sortingField;
                    sortingSettings[sortingName].isAscending = true;
                }
            }
            // The document is regenerated, so the new sort order only appears after this call.
            CreateReport();
            // After the rebuild, any non-empty selection is collapsed to its start.
            if (documentViewer.Selection.Start != documentViewer.Selection.End)
                documentViewer.Selection.Select(documentViewer.Selection.Start, documentViewer.Selection.Start);
        }

        /// <summary>
        /// On hover, finds the header cells in rows 0 to 2 of the hovered cell's row group that
        /// belong to the same column and gives them a yellow border. The row group is assumed to
        /// have at least three rows.
        /// </summary>
        private void TableCell_HighlightHeaderCells(object sender, MouseEventArgs e)
        {
            TableCell sourceCell = sender as TableCell;
            TableRow sourceRow = sourceCell.Parent as TableRow;
            if (sourceRow != null)
            {
                TableRowGroup sourceRowGroup = sourceRow.Parent as TableRowGroup;
                if (sourceRowGroup != null)
                {
                    // A cell matches when it spans one column and the text of its first run equals
                    // the hovered cell's text. This takes the first match in each row, and
                    // spanning group headings are excluded.
                    TableCell[] cellsInColumn = { sourceRowGroup.Rows[0].Cells.FirstOrDefault(c => (c.Blocks != null && c.ColumnSpan == 1 && ((Run)((Paragraph)c.Blocks.FirstBlock).Inlines.FirstInline).Text == ((Run)((Paragraph)sourceCell.Blocks.FirstBlock).Inlines.FirstInline).Text)),
                        sourceRowGroup.Rows[1].Cells.FirstOrDefault(c => (c.Blocks != null && c.ColumnSpan == 1 && ((Run)((Paragraph)c.Blocks.FirstBlock).Inlines.FirstInline).Text == ((Run)((Paragraph)sourceCell.Blocks.FirstBlock).Inlines.FirstInline).Text)),
                        sourceRowGroup.Rows[2].Cells.FirstOrDefault(c => (c.Blocks != null && c.ColumnSpan == 1 && ((Run)((Paragraph)c.Blocks.FirstBlock).Inlines.FirstInline).Text == ((Run)((Paragraph)sourceCell.Blocks.FirstBlock).Inlines.FirstInline).Text))};
                    for (int i = 0; i < cellsInColumn.Length; i++)
                    {
                        TableCell currentCell = cellsInColumn[i];
                        // A row with no matching cell yields null, which is skipped.
                        if (currentCell != null)
                            currentCell.BorderBrush = Brushes.Yellow;
                    }
                }
            }
        }

        /// <summary>
        /// Reverses the hover highlight by setting the same three matched cells back to the header
        /// background brush resource.
        /// </summary>
        private void TableCell_UnHighlightHeaderCells(object sender, MouseEventArgs e)
        {
            TableCell sourceCell = sender as TableCell;
            TableRow sourceRow = sourceCell.Parent as TableRow;
            if (sourceRow != null)
            {
                TableRowGroup sourceRowGroup = sourceRow.Parent as TableRowGroup;
                if (sourceRowGroup != null)
                {
                    TableCell[] cellsInColumn = { sourceRowGroup.Rows[0].Cells.FirstOrDefault(c => (c.Blocks != null && c.ColumnSpan == 1 && ((Run)((Paragraph)c.Blocks.FirstBlock).Inlines.FirstInline).Text == ((Run)((Paragraph)sourceCell.Blocks.FirstBlock).Inlines.FirstInline).Text)),
                        sourceRowGroup.Rows[1].Cells.FirstOrDefault(c => (c.Blocks != null && c.ColumnSpan == 1 && ((Run)((Paragraph)c.Blocks.FirstBlock).Inlines.FirstInline).Text == ((Run)((Paragraph)sourceCell.Blocks.FirstBlock).Inlines.FirstInline).Text)),
                        sourceRowGroup.Rows[2].Cells.FirstOrDefault(c => (c.Blocks != null && c.ColumnSpan == 1 && ((Run)((Paragraph)c.Blocks.FirstBlock).Inlines.FirstInline).Text == ((Run)((Paragraph)sourceCell.Blocks.FirstBlock).Inlines.FirstInline).Text))};
                    for (int i = 0; i < cellsInColumn.Length; i++)
                    {
                        TableCell currentCell = cellsInColumn[i];
                        if (currentCell != null)
                            currentCell.BorderBrush = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    }
                }
            }
        }
    }
}
