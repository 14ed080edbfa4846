using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// The hourly table of the variable runs of a site, built as the network site page builds its
    /// own: one row per run (cycle time, parameter scale, year or flow scale), one column per
    /// variable the user shows.
    /// </summary>
    public partial class SiteVariableRunHourlyFlowDoc : BaseSiteOutputFlowDocument
    {
        /// <summary>
        ///     Creates the report and its contents.
        /// </summary>
        public void CreateReport()
        {
            if (Site == null)
                return;

            var outputset = Site.Outputset_Mostrecent;
            if (outputset == null)
                return;

            TryFindResource("reportValueNAText");

            Site site = Site;

            var titleString = "";

            // Looks up the user's display setting for a column by its variable-run id. It assumes
            // every id queried below has an entry in Options_VariableRuns; a missing id makes
            // FirstOrDefault return null, and reading Visible then throws.
            bool isVisible(int variableRunId) =>
                UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == variableRunId).Visible;

            // The title cell spans every visible result column plus one for the leading variable
            // column. Cycle time (id 17) only counts when the same condition that adds its header
            // and value cells holds. If this condition changes, the header block for 17 and the
            // row block for 17 must change with it, or the title will span the wrong number of
            // columns.
            if ((site.IsSignals || site.IsRoundaboutMetered) && outputset.Analysis_method != 0)
                cellHourlyTableTitle.ColumnSpan = UserSettingsManager.Options_VariableRuns.Count(i => i.Visible) + 1;
            else
                cellHourlyTableTitle.ColumnSpan = UserSettingsManager.Options_VariableRuns.Count(i => i.Visible && i.VariableRun_id != 17) + 1;

            // This runs after the column span is set but before any header, unit, sort or body
            // cells are added. The rows would otherwise keep the cells from an earlier call and
            // grow on every refresh.
            ClearReport();

            // seq can be null. Each condition that reads it below checks for null first, and the
            // footer builder also receives it.
            var seq = outputset.CurrentOutputSequence;

            var scenario = Site.ResultTarget_DemandSensitivity;

            // The title prefix depends on the analysis method. 0 is a cycle time run, 1 is
            // sensitivity, 2 is design life and 3 is flow scale. Any other value leaves the title
            // empty.
            switch (outputset.Analysis_method)
            {
                case 0:
                    // A cycle time run names the cycle time option of the site's sequence, as the
                    // annual table does: 1 the optimum, 4 the practical cycle time.
                    if (seq != null && seq.Sequence != null && seq.Sequence.Cycle_time_option == 1)
                        titleString = TryFindResource("reportVariableRunTitleExtension0a") as string;
                    else if (seq != null && seq.Sequence != null && seq.Sequence.Cycle_time_option == 4)
                        titleString = TryFindResource("reportVariableRunTitleExtension0b") as string;
                    break;

                case 1:
                    titleString = TryFindResource("reportVariableRunTitleSensitivity") as string;
                    break;

                case 2:
                    titleString = TryFindResource("reportVariableRunTitleDesignLife") as string;
                    break;

                case 3:
                    titleString = TryFindResource("reportVariableRunTitleFlowScale") as string;
                    break;
            }

            // These are the footnote settings for the standard report, report 122, fragment 12201.
            // The chain assumes both entries exist, because a missing one makes FirstOrDefault
            // return null and the next member access throws.
            bool standardFootnotesVisible = UserSettingsManager.StandardReportSettings
                .FirstOrDefault(s => s.ReportID == 122)
                .StandardReportFragmentSettings
                .FirstOrDefault(s => s.ReportFragmentID == 12201)
                .FootnotesVisible;

            // When a user report template fragment is present, its setting wins over the standard
            // one. FootnotesVisible.Value then requires the nullable to hold a value.
            bool templateFootnotesVisible = UserRepTemplateReportFragment != null ? UserRepTemplateReportFragment.FootnotesVisible.Value : false;

            bool footnotesVisible = UserRepTemplateReportFragment != null ? templateFootnotesVisible : standardFootnotesVisible;

            // scenarioOption selects the quantity the run was made for. 1 means vehicles, 2 means
            // pedestrians and 3 means persons. The header units, the titles and the dash cells
            // below all key off this value.
            int scenarioOption = scenario.Option;

            // A cycle time run (method 0) gets no vehicles, persons or pedestrians suffix. Its
            // values are always reported per person, as the unit choices below show.
            if (outputset.Analysis_method != 0)
            {
                if (scenarioOption == 1)
                    titleString += TryFindResource("reportVariableRunTitleVehicles") as string;
                else if (scenarioOption == 3)
                    titleString += TryFindResource("reportVariableRunTitlePersons") as string;
                else if (scenarioOption == 2)
                    titleString += TryFindResource("reportVariableRunTitlePedestrians") as string;
            }

            (FindName("runHourlyTableTitle") as Run).Text = string.Format(TryFindResource("reportVariableRunSiteHourlyVariableTableTitle") as string, titleString);

            var unitVeh = TryFindResource("unitstring_Veh") as string;
            TryFindResource("unitstring_Per_Veh");
            var unitVehPerHour = TryFindResource("unitstring_Veh_H") as string;
            var unitVehHoursPerHour = TryFindResource("unitstring_VehH_H") as string;
            string unitVehDistancePerHour;
            TryFindResource("unitstring_Veh_Y");
            TryFindResource("unitstring_VehH_Y");
            TryFindResource("unitstring_Per_Ped");
            var unitPedPerHour = TryFindResource("unitstring_Ped_H") as string;
            var unitPedHoursPerHour = TryFindResource("unitstring_PedH_H") as string;
            string unitPedDistancePerHour;
            TryFindResource("unitstring_Ped_Y");
            TryFindResource("unitstring_PedH_Y");
            TryFindResource("unitstring_Per_Pers");
            var unitPersPerHour = TryFindResource("unitstring_Pers_H") as string;
            var unitPersHoursPerHour = TryFindResource("unitstring_PersH_H") as string;
            string unitPersDistancePerHour;
            TryFindResource("unitstring_Pers_Y");
            TryFindResource("unitstring_PersH_Y");
            var unitSecond = TryFindResource("unitstring_Sec") as string;
            var unitPercentage = TryFindResource("unitstring_Percentage") as string;
            string unitLength;
            // The cost unit string is a format with a placeholder for the site's currency unit.
            // For example, a unit of "$" gives a per-hour cost heading in that currency.
            var unitCostPerHour = string.Format(TryFindResource("unitstring_Dollar_H") as string, site.Costunit);
            var unitKgPerHour = TryFindResource("unitstring_Kg_H") as string;
            string unitSpeed;
            string unitFuelPerHour;
            string.Format(TryFindResource("unitstring_Dollar_Y") as string, site.Costunit);
            TryFindResource("unitstring_Kg_Y");

            // Units 1 selects US customary units (feet, mph, gallons, miles). Any other value
            // selects metric units. Queue distance, speed, fuel and the distance totals all take
            // their heading unit from this choice.
            if (site.Units == 1)
            {
                unitLength = TryFindResource("unitstring_Ft") as string;
                unitSpeed = TryFindResource("unitstring_Mph") as string;
                unitFuelPerHour = TryFindResource("unitstring_Gal_H") as string;
                unitVehDistancePerHour = TryFindResource("unitstring_VehMile_H") as string;
                unitPedDistancePerHour = TryFindResource("unitstring_PedMile_H") as string;
                unitPersDistancePerHour = TryFindResource("unitstring_PersMile_H") as string;
                TryFindResource("unitstring_Mi_Y");
                TryFindResource("unitstring_Gal_Y");
                TryFindResource("unitstring_VehMile_Y");
                TryFindResource("unitstring_PedMile_Y");
                TryFindResource("unitstring_PersMile_Y");
            }
            else
            {
                unitLength = TryFindResource("unitstring_M") as string;
                unitSpeed = TryFindResource("unitstring_Km_H") as string;
                unitFuelPerHour = TryFindResource("unitstring_L_H") as string;
                unitVehDistancePerHour = TryFindResource("unitstring_VehKm_H") as string;
                unitPedDistancePerHour = TryFindResource("unitstring_PedKm_H") as string;
                unitPersDistancePerHour = TryFindResource("unitstring_PersKm_H") as string;
                TryFindResource("unitstring_Km_Y");
                TryFindResource("unitstring_L_Y");
                TryFindResource("unitstring_VehKm_Y");
                TryFindResource("unitstring_PedKm_Y");
                TryFindResource("unitstring_PersKm_Y");
            }

            // First column - the variable being changed
            switch (outputset.Analysis_method)
            {
                case 1:
                    // Each column adds three cells together, one each in the header row, the unit
                    // row and the sort arrow row, all with the same variable id. The three header
                    // rows and every body row must list the columns in the same order and under
                    // the same conditions, or cells will sit under the wrong heading.
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderParamScale") as string, TextAlignment.Left, 0, false));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPercentage, TextAlignment.Left, 0, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                    break;

                case 2:
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderYear") as string, TextAlignment.Left, 0, false));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Left, 0, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                    break;

                case 3:
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderFlowScale") as string, TextAlignment.Left, 0, false));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPercentage, TextAlignment.Left, 0, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                    break;

                default:
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCycleTime") as string, TextAlignment.Left, 0, false));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitSecond, TextAlignment.Left, 0, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                    break;
            }

            // Cycle time
            if ((site.IsSignals || site.IsRoundaboutMetered) && outputset.Analysis_method != 0 && isVisible(17))
            {
                // The cycle time column only appears for signalised or metered roundabout sites in
                // a non cycle time run. A cycle time run already shows the cycle time in its
                // leading column.
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCycleTime") as string, TextAlignment.Right, 17, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitSecond, TextAlignment.Right, 17, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(17, HorizontalAlignment.Right));
            }

            // Demand flow
            if (isVisible(10))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDemandFlow") as string, TextAlignment.Right, 10, false));
                // The flow unit follows the run type. A cycle time run always uses persons per
                // hour. Otherwise the unit depends on scenarioOption (2 for pedestrians, 3 for
                // persons), and vehicles is the fallback for any other value. The same pattern
                // repeats for arrival flow, total delay, stops, distance and travel time.
                if (outputset.Analysis_method == 0)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersPerHour, TextAlignment.Right, 10, true));
                else if (scenarioOption == 2)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPedPerHour, TextAlignment.Right, 10, true));
                else if (scenarioOption == 3)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersPerHour, TextAlignment.Right, 10, true));
                else
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitVehPerHour, TextAlignment.Right, 10, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(10, HorizontalAlignment.Right));
            }

            // Arrival flow
            if (isVisible(19))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderArrivalFlow") as string, TextAlignment.Right, 19, false));
                if (outputset.Analysis_method == 0)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersPerHour, TextAlignment.Right, 19, true));
                else if (scenarioOption == 2)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPedPerHour, TextAlignment.Right, 19, true));
                else if (scenarioOption == 3)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersPerHour, TextAlignment.Right, 19, true));
                else
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitVehPerHour, TextAlignment.Right, 19, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(19, HorizontalAlignment.Right));
            }

            // Capacity
            if (isVisible(9))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCapacityTotalEffective") as string, TextAlignment.Right, 9, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitVehPerHour, TextAlignment.Right, 9, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(9, HorizontalAlignment.Right));
            }

            // Degree of saturation
            if (isVisible(7))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDegreeOfSatn") as string, TextAlignment.Right, 7, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 7, true));
                // A visible degree of saturation column always contributes the first footnote
                // line, so nothing needs to separate it from earlier text.
                paragHourlyTableFootNote.Inlines.Add(new Run(TryFindResource("reportSiteVariableRunHeaderDegreeOfSatnNote") as string));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(7, HorizontalAlignment.Right));
            }

            // Practical spare capacity
            if (isVisible(8))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderPracSpareCapVeh") as string, TextAlignment.Right, 8, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPercentage, TextAlignment.Right, 8, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(8, HorizontalAlignment.Right));
            }

            // Worst movement delay
            if (isVisible(1))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDelayWorstMov") as string, TextAlignment.Right, 1, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitSecond, TextAlignment.Right, 1, true));
                // A line break is added only when a footnote is already present. This keeps the
                // paragraph from starting with a blank line.
                if (paragHourlyTableFootNote.Inlines.Count > 0)
                    paragHourlyTableFootNote.Inlines.Add(new LineBreak());
                paragHourlyTableFootNote.Inlines.Add(new Run(TryFindResource("reportSiteVariableRunHeaderDelayWorstMovNote") as string));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(1, HorizontalAlignment.Right));
            }

            // Average delay
            if (isVisible(2))
            {
                // The average delay heading states whether geometric delay is included, matching
                // the site setting. The value cell below is the same field either way.
                if (site.SiteModelParameter.Is_geometric_delay_excluded)
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDelayAvgStopline") as string, TextAlignment.Right, 2, false));
                else
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDelayAvgControl") as string, TextAlignment.Right, 2, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitSecond, TextAlignment.Right, 2, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(2, HorizontalAlignment.Right));
            }

            // Level of service
            if (isVisible(21))
            {
                // Pedestrian runs get a pedestrian level of service heading. The body cells use
                // the pedestrian LOS field for these runs.
                if (outputset.Analysis_method != 0 && scenarioOption == 2)
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderLevelOfServicePed") as string, TextAlignment.Right, 21, false));
                else
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderLevelOfService") as string, TextAlignment.Right, 21, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 21, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(21, HorizontalAlignment.Right));
            }

            // Back of queue
            if (isVisible(3))
            {
                // The heading is a format string filled in with the site's queue percentile.
                // Percentile_queue_option 2 selects the average wording instead.
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(string.Format(site.ModelSetting.Percentile_queue_option == 2 ? TryFindResource("reportSiteVariableRunHeaderBackOfQueueVeh_Avg") as string : TryFindResource("reportSiteVariableRunHeaderBackOfQueueVeh") as string, site.ModelSetting.Percentile_queue), TextAlignment.Right, 3, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitVeh, TextAlignment.Right, 3, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(3, HorizontalAlignment.Right));
            }

            // Back of queue distance
            if (isVisible(18))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(string.Format(site.ModelSetting.Percentile_queue_option == 2 ? TryFindResource("reportSiteVariableRunHeaderBackOfQueueMFt_Avg") as string : TryFindResource("reportSiteVariableRunHeaderBackOfQueueMFt") as string, site.ModelSetting.Percentile_queue), TextAlignment.Right, 18, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitLength, TextAlignment.Right, 18, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(18, HorizontalAlignment.Right));
            }

            // Stop rate
            if (isVisible(4))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderStopRatePersons") as string, TextAlignment.Right, 4, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 4, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(4, HorizontalAlignment.Right));
            }

            // Performance index
            if (isVisible(5))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderPerformanceIndexPersons") as string, TextAlignment.Right, 5, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 5, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(5, HorizontalAlignment.Right));
            }

            // Travel speed
            if (isVisible(6))
            {
                if (outputset.Analysis_method == 0)
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelSpeedPers") as string, TextAlignment.Right, 6, false));
                else if (scenarioOption == 2)
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelSpeedPeds") as string, TextAlignment.Right, 6, false));
                else if (scenarioOption == 3)
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelSpeedPers") as string, TextAlignment.Right, 6, false));
                else
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelSpeedVeh") as string, TextAlignment.Right, 6, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitSpeed, TextAlignment.Right, 6, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(6, HorizontalAlignment.Right));
            }

            // Speed efficiency
            if (isVisible(20))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderSpeedEfficiency") as string, TextAlignment.Right, 20, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 20, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(20, HorizontalAlignment.Right));
            }

            // Total delay
            if (isVisible(22))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDelayTotal") as string, TextAlignment.Right, 22, false));
                if (outputset.Analysis_method == 0)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersHoursPerHour, TextAlignment.Right, 22, true));
                else if (scenarioOption == 2)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPedHoursPerHour, TextAlignment.Right, 22, true));
                else if (scenarioOption == 3)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersHoursPerHour, TextAlignment.Right, 22, true));
                else
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitVehHoursPerHour, TextAlignment.Right, 22, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(22, HorizontalAlignment.Right));
            }

            // Effective stops
            if (isVisible(23))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderEffectiveStops") as string, TextAlignment.Right, 23, false));
                if (outputset.Analysis_method == 0)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersPerHour, TextAlignment.Right, 23, true));
                else if (scenarioOption == 2)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPedPerHour, TextAlignment.Right, 23, true));
                else if (scenarioOption == 3)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersPerHour, TextAlignment.Right, 23, true));
                else
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitVehPerHour, TextAlignment.Right, 23, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(23, HorizontalAlignment.Right));
            }

            // Travel distance
            if (isVisible(24))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelDistance") as string, TextAlignment.Right, 24, false));
                if (outputset.Analysis_method == 0)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersDistancePerHour, TextAlignment.Right, 24, true));
                else if (scenarioOption == 2)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPedDistancePerHour, TextAlignment.Right, 24, true));
                else if (scenarioOption == 3)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersDistancePerHour, TextAlignment.Right, 24, true));
                else
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitVehDistancePerHour, TextAlignment.Right, 24, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(24, HorizontalAlignment.Right));
            }

            // Travel time
            if (isVisible(25))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelTime") as string, TextAlignment.Right, 25, false));
                if (outputset.Analysis_method == 0)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersHoursPerHour, TextAlignment.Right, 25, true));
                else if (scenarioOption == 2)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPedHoursPerHour, TextAlignment.Right, 25, true));
                else if (scenarioOption == 3)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersHoursPerHour, TextAlignment.Right, 25, true));
                else
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitVehHoursPerHour, TextAlignment.Right, 25, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(25, HorizontalAlignment.Right));
            }

            // Cost
            if (isVisible(11))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCostTotalPersons") as string, TextAlignment.Right, 11, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitCostPerHour, TextAlignment.Right, 11, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(11, HorizontalAlignment.Right));
            }

            // Fuel
            if (isVisible(12))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderFuelTotalVehicles") as string, TextAlignment.Right, 12, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitFuelPerHour, TextAlignment.Right, 12, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(12, HorizontalAlignment.Right));
            }

            // CO2
            if (isVisible(13))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCO2TotalVehicles") as string, TextAlignment.Right, 13, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitKgPerHour, TextAlignment.Right, 13, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(13, HorizontalAlignment.Right));
            }

            // CO
            if (isVisible(14))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCOTotalVehicles") as string, TextAlignment.Right, 14, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitKgPerHour, TextAlignment.Right, 14, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(14, HorizontalAlignment.Right));
            }

            // HC
            if (isVisible(15))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderHCTotalVehicles") as string, TextAlignment.Right, 15, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitKgPerHour, TextAlignment.Right, 15, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(15, HorizontalAlignment.Right));
            }

            // NOx
            if (isVisible(16))
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderNOxTotalVehicles") as string, TextAlignment.Right, 16, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitKgPerHour, TextAlignment.Right, 16, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(16, HorizontalAlignment.Right));
            }

            // The keys are boxed to object so one lambda can sort by fields of different types.
            // Comparer<object>.Default then needs all keys for a given SortField to be of one
            // comparable type, and null keys sort first in ascending order. A SortAscending of
            // null counts as false, so that ordering is descending.
            IOrderedEnumerable<Output_graph_tuple> sortedTuples;
            if (SortAscending.GetValueOrDefault())
                sortedTuples = outputset.Output_graph_tuples.OrderBy(g => g.GetFieldByVariableIDForSite(SortField));
            else
                sortedTuples = outputset.Output_graph_tuples.OrderByDescending(g => g.GetFieldByVariableIDForSite(SortField));

            // Vehicle based values are not given for pedestrian or person runs
            bool noVehicleValues = outputset.Analysis_method != 0 && (scenarioOption == 2 || scenarioOption == 3);

            foreach (var tuple in sortedTuples)
            {
                var row = new TableRow();

                // Scale and flow scale percentages are shown with one decimal place. Years and
                // cycle times are shown as whole numbers, so 12.5 prints as "12.5" or "13"
                // respectively.
                if (outputset.Analysis_method == 1 || outputset.Analysis_method == 3)
                    row.Cells.Add(createValueCell(tuple.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                else
                    row.Cells.Add(createValueCell(tuple.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                // This must match the header condition for id 17 exactly, or every later cell in
                // the row shifts one column.
                if ((site.IsSignals || site.IsRoundaboutMetered) && outputset.Analysis_method != 0 && isVisible(17))
                    row.Cells.Add(createValueCell(tuple.Cycle_time.ToString("F0"), enumSITableCellSuperscript.Superscript));

                if (isVisible(10))
                    row.Cells.Add(createValueCell(tuple.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));

                if (isVisible(19))
                    row.Cells.Add(createValueCell(tuple.Arrival_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));

                if (isVisible(9))
                {
                    if (noVehicleValues)
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        row.Cells.Add(createValueCell(tuple.Capacity_effective.ToString("F0"), enumSITableCellSuperscript.Superscript));
                }

                if (isVisible(7))
                {
                    // Degree of saturation is blanked only for person runs. Pedestrian runs still
                    // show their value.
                    if (outputset.Analysis_method != 0 && scenarioOption == 3)
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        row.Cells.Add(createValueCell(tuple.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                }

                if (isVisible(8))
                {
                    if (noVehicleValues)
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        row.Cells.Add(createValueCell(tuple.Practical_spare_capacity.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                if (isVisible(1))
                    row.Cells.Add(createValueCell(tuple.Delay_control_average_worstmov.ToString("F1"), enumSITableCellSuperscript.Superscript));

                if (isVisible(2))
                    row.Cells.Add(createValueCell(tuple.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));

                if (isVisible(21))
                {
                    // This follows the header choice. Person runs show "-", pedestrian runs show
                    // pedestrian LOS, and all other runs show vehicle LOS.
                    if (outputset.Analysis_method != 0 && scenarioOption == 3)
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else if (outputset.Analysis_method != 0 && scenarioOption == 2)
                        row.Cells.Add(createValueCell(LOStoStr(tuple.Level_of_service_ped), enumSITableCellSuperscript.Superscript));
                    else
                        row.Cells.Add(createValueCell(LOStoStr(tuple.Level_of_service_veh), enumSITableCellSuperscript.Superscript));
                }

                if (isVisible(3))
                {
                    if (noVehicleValues)
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        row.Cells.Add(createValueCell(tuple.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                if (isVisible(18))
                {
                    if (noVehicleValues)
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        row.Cells.Add(createValueCell(tuple.Queue_dist_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                if (isVisible(4))
                    row.Cells.Add(createValueCell(tuple.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));

                if (isVisible(5))
                    row.Cells.Add(createValueCell(tuple.Performance_index.ToString("F1"), enumSITableCellSuperscript.Superscript));

                if (isVisible(6))
                    row.Cells.Add(createValueCell(tuple.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));

                if (isVisible(20))
                {
                    if (noVehicleValues)
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        row.Cells.Add(createValueCell(tuple.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
                }

                if (isVisible(22))
                {
                    // A cycle time run always reports the person total. For other runs the total
                    // follows scenarioOption, and any option outside 1 to 3 shows "-" so the
                    // column stays filled. The same rule holds for stops, distance and travel
                    // time.
                    if (outputset.Analysis_method == 0)
                        row.Cells.Add(createValueCell(tuple.Delay_control_total_person.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else if (scenarioOption == 1)
                        row.Cells.Add(createValueCell(tuple.Delay_control_total_veh.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else if (scenarioOption == 3)
                        row.Cells.Add(createValueCell(tuple.Delay_control_total_person.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else if (scenarioOption == 2)
                        row.Cells.Add(createValueCell(tuple.Delay_control_total_ped.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (isVisible(23))
                {
                    if (outputset.Analysis_method == 0)
                        row.Cells.Add(createValueCell(tuple.Total_stops_person.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (scenarioOption == 1)
                        row.Cells.Add(createValueCell(tuple.Total_stops_veh.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (scenarioOption == 3)
                        row.Cells.Add(createValueCell(tuple.Total_stops_person.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (scenarioOption == 2)
                        row.Cells.Add(createValueCell(tuple.Total_stops_ped.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (isVisible(24))
                {
                    if (outputset.Analysis_method == 0)
                        row.Cells.Add(createValueCell(tuple.Travel_dist_total_person.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (scenarioOption == 1)
                        row.Cells.Add(createValueCell(tuple.Travel_dist_total_veh.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (scenarioOption == 3)
                        row.Cells.Add(createValueCell(tuple.Travel_dist_total_person.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (scenarioOption == 2)
                        row.Cells.Add(createValueCell(tuple.Travel_dist_total_ped.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (isVisible(25))
                {
                    if (outputset.Analysis_method == 0)
                        row.Cells.Add(createValueCell(tuple.Travel_time_total_person.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (scenarioOption == 1)
                        row.Cells.Add(createValueCell(tuple.Travel_time_total_veh.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (scenarioOption == 3)
                        row.Cells.Add(createValueCell(tuple.Travel_time_total_person.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (scenarioOption == 2)
                        row.Cells.Add(createValueCell(tuple.Travel_time_total_ped.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (isVisible(11))
                    row.Cells.Add(createValueCell(tuple.Operating_cost_total.ToString("F2"), enumSITableCellSuperscript.Superscript));

                if (isVisible(12))
                {
                    if (noVehicleValues)
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        row.Cells.Add(createValueCell(tuple.Fuel_consumption_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                if (isVisible(13))
                {
                    if (noVehicleValues)
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        row.Cells.Add(createValueCell(tuple.Carbon_dioxide_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                if (isVisible(14))
                {
                    if (noVehicleValues)
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        row.Cells.Add(createValueCell(tuple.Carbon_monoxide_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                }

                if (isVisible(15))
                {
                    if (noVehicleValues)
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        row.Cells.Add(createValueCell(tuple.Hydrocarbons_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
                }

                if (isVisible(16))
                {
                    if (noVehicleValues)
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        row.Cells.Add(createValueCell(tuple.Nox_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
                }

                // A row is added even when only the leading cell is visible, so the table always
                // shows one line per run step.
                tablerowgroupHourly.Rows.Add(row);
            }

            // The persons note applies only to cycle time runs of the optimum (1) or practical (4)
            // cycle time option of the site's sequence.
            if (outputset.Analysis_method == 0 && seq != null && seq.Sequence != null &&
                (seq.Sequence.Cycle_time_option == 1 || seq.Sequence.Cycle_time_option == 4))
            {
                // Two breaks leave a blank line between this note and any earlier footnotes.
                if (paragHourlyTableFootNote.Inlines.Count > 0)
                {
                    paragHourlyTableFootNote.Inlines.Add(new LineBreak());
                    paragHourlyTableFootNote.Inlines.Add(new LineBreak());
                }
                paragHourlyTableFootNote.Inlines.Add(new Run(TryFindResource("reportSiteVariableRunHeaderPersons") as string));
            }

            rowHourlyFooter.Cells.Add(createValueCellHourlyFooter());

            // Without footnotes, the LOS method description and the no-options message are also
            // cleared, then the method stops.
            if (!footnotesVisible)
            {
                rowgroupLOSMethodDescrip.Rows.Clear();
                paraNoOptions.Inlines.Clear();
                return;
            }

            generateReportDescription(outputset.OutputSiteVehicle);
            // The message is always cleared first, so a refresh never keeps a message left by an
            // earlier call.
            paraNoOptions.Inlines.Clear();

            // More than one header cell means at least one result column was chosen besides the
            // leading variable column. Only in that case is the message left empty.
            if (rowTableHeader.Cells.Count > 1)
                return;

            paraNoOptions.Inlines.Add(TryFindResource("outputVariableRunNoOptionsSelected") as string);
        }

        /// <summary>
        /// Maps a level of service code to its letter. Codes 1 to 5 give A to E and 0 gives "-".
        /// Any other value, including 6 or a negative number, shows as "F".
        /// </summary>
        private string LOStoStr(int LOS)
        {
            switch (LOS)
            {
                default:
                    return "F";
                case 5:
                    return "E";
                case 4:
                    return "D";
                case 3:
                    return "C";
                case 2:
                    return "B";
                case 1:
                    return "A";
                case 0:
                    return "-";
            }
        }
    }
}
