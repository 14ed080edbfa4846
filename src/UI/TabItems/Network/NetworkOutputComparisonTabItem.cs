/*
 * Builds a report that sets two network analysis outputs side by side. PopulateReport first strips
 * the value cells that an earlier call appended. It then builds each table column by column:
 * units, Network 1, Network 2, a difference (network 2 minus network 1), and a percent difference
 * relative to network 1. Three local helpers turn value pairs into percentages and fall back to
 * strNA1 or strNA2 text when the base is zero or, for flows, below 0.1. The cycle-time rows and
 * the pedestrian and person sections are added to or removed from the document on each call,
 * depending on both outputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.TabItems.Network
{
    public partial class NetworkOutputComparisonTabItem : TwoNetworkOutputBasedTabItem
    {
        /// <summary>
        /// Rebuilds the whole comparison from Output and Output2 in a fixed order: clear old cells,
        /// resolve unit labels, fill the hourly vehicle table, the footnotes and the annual vehicle
        /// table, then the pedestrian and person sections. Each table is filled by appending one
        /// cell per row for each column in turn. The append order of the blocks below therefore
        /// decides the column order, and a new row must get a cell in every block or its values
        /// shift left under the wrong headers.
        /// </summary>
        protected override void PopulateReport()
        {
            // Collects the footnote markers used by the tables. The same map is handed to
            // PopulateFootnotes for the footnote group under the vehicle table and again for the
            // group under the person tables, so both groups list the same footnotes.
            SortedDictionary<string, string> superscriptToFootnoteNumberMap;
            // Holds "1" when either output's version prefix is "9.0" and an empty string
            // otherwise. It is passed to createRightSuperscriptCell together with "-" for every
            // worst-lane and worst-movement cell in the vehicle and person tables.
            string superscriptCharacter;
            // Unit labels are resolved once and shared by all tables. From their use below, the
            // names ending in H label the hourly rows and those ending in Y label the annual rows.
            // The speed, distance and fuel labels are picked from one of two sets by the first
            // network's Units.
            string vehHStr, vehHHStr, vehDistanceHStr, fuelEconomyStr, vehYStr, vehHYStr, vehDistanceYStr,
                pedHStr, pedHHStr, pedDistanceHStr, pedYStr, pedHYStr, pedDistanceYStr,
                persHStr, persHHStr, persDistanceHStr, persYStr, persHYStr, persDistanceYStr,
                secStr, percentageStr, dollarHStr, kgHStr, speedStr, fuelHStr, dollarYStr, kgYStr, fuelYStr;
            // The entry, inflow and outflow totals are computed by Output and Output2 rather than
            // read from the network record. Each is kept here because it is used three times: in
            // its own network column, in the difference column and in the percent column.
            float arrivalFlowEntryTotal, arrivalFlowInflowTotal, arrivalFlowOutflowTotal, arrivalFlowEntryTotal2, arrivalFlowInflowTotal2, arrivalFlowOutflowTotal2;
            // Only the first record of each output's vehicle collection is used, taken with
            // FirstOrDefault. The pedestrian and person records are single objects read later, and
            // only when their sections are shown.
            Output_network_vehicle networkVehData1, networkVehData2;
            Output_network_pedestrian networkPedData1, networkPedData2;
            Output_network_person networkPersData1, networkPersData2;
            // Hold the first three characters of each GeneratedByVersion. Only these prefixes feed
            // the hasVersion9 check; the cells show the full version strings.
            string version, version2;
            // Each network's own HoursPerYear. Every annual value multiplies a network's hourly
            // figure by that network's hours, so the two networks can be annualised over different
            // numbers of hours.
            float nT_hours, nT_hours2;
            string filePath;

            // Percentage change from value1 to value2, formatted with one decimal. For example, 40
            // to 42 gives (42 - 40) / 40 * 100 = 5, shown as "5.0". A negative base flips the
            // sign: -10 to -5 gives -50.0. When value1 is exactly zero no division is made: equal
            // values return strNA1 and any difference returns strNA2.
            string percentChange(float value1, float value2)
            {
                if (value1 != 0f) return ((value2 - value1) / value1 * 100f).ToString("F1");
                return value2 - value1 == 0f ? strNA1 : strNA2;
            }

            // Flow variant of percentChange. The base must reach 0.1 rather than merely be
            // non-zero, so tiny flows do not produce huge percentages. For example, 1200 to 1350
            // gives 150 / 1200 * 100 = "12.5". Below the threshold, (0, 0.08) returns strNA1
            // because the difference is under 0.1, while (0, 40) returns strNA2. Because the test
            // is negated, a NaN base takes the division branch.
            string percentChangeOfFlow(float value1, float value2)
            {
                if (!(value1 < 0.1)) return ((value2 - value1) / value1 * 100f).ToString("F1");
                return value2 - value1 < 0.1 ? strNA1 : strNA2;
            }

            // Annual variant that computes the change as a ratio minus one instead of difference
            // over base. For example, 8000 to 10000 gives (1.25 - 1) * 100 = "25.0". A zero base
            // falls back to strNA1 or strNA2 exactly as in percentChange. It is used for the
            // annual pedestrian and person tables; the annual vehicle table uses percentChange.
            string annualPercentChange(float annual1, float annual2)
            {
                if (annual1 != 0f) return ((annual2 / annual1 - 1f) * 100f).ToString("F1");
                return annual2 - annual1 == 0f ? strNA1 : strNA2;
            }

            // Keeps a row's first cell, which this method never adds, and drops every cell after
            // it. A row with six cells loses five, while rows with zero or one cell are untouched.
            // Without this step each call would append another set of columns to the cells from
            // the previous call.
            void removeValueCells(TableRow row)
            {
                if (row.Cells.Count > 1) { row.Cells.RemoveRange(1, row.Cells.Count - 1); }
            }

            // Returns before anything is cleared, so when either output is missing the report
            // keeps whatever cells it already had.
            if (Output == null || Output2 == null) return;

            updateLicenceCategoryTitle();
            // The clock is read once so the date and time in the footer come from the same
            // instant.
            var now = System.DateTime.Now;
            superscriptToFootnoteNumberMap = new SortedDictionary<string, string>();
            superscriptCharacter = "";

            // The creation footer is the reportFooterCreated resource used as a format string,
            // filled with the long date and long time joined by a space.
            runTimestamp.Text = string.Format(TryFindResource("reportFooterCreated") as string, now.ToLongDateString() + " " + now.ToLongTimeString());
            filePath = this.Network.Project.OriginalProjectFileFullPath;
            // The second project path is appended after "; " only when the two networks belong to
            // different project objects. Comparing the same project with itself shows a single
            // path.
            if (!ReferenceEquals(Network2.Project, this.Network.Project))
            {
                filePath = filePath + "; " + Network2.Project.OriginalProjectFileFullPath;
            }
            runProjectsFileName.Text = filePath;

            // Clear previously generated cells
            removeValueCells(rowTableHeader);
            // Only rows currently inside each row group are visited. The cycle-time row and its
            // separator are reached here only while they are attached to tablerowgroupHourly.
            foreach (TableRow row in tablerowgroupHourly.Rows) removeValueCells(row);
            removeValueCells(rowHourlyFooter);
            removeValueCells(rowAnnualTableHeader);
            foreach (TableRow row in tablerowgroupAnnual.Rows) removeValueCells(row);
            removeValueCells(rowAnnualFooter);
            removeValueCells(rowTableHeaderPed);
            foreach (TableRow row in tablerowgroupHourlyPed.Rows) removeValueCells(row);
            removeValueCells(rowAnnualPedTableHeader);
            foreach (TableRow row in tablerowgroupAnnualPed.Rows) removeValueCells(row);
            removeValueCells(rowTableHeaderPers);
            foreach (TableRow row in tablerowgroupHourlyPers.Rows) removeValueCells(row);
            removeValueCells(rowAnnualPersTableHeader);
            foreach (TableRow row in tablerowgroupAnnualPers.Rows) removeValueCells(row);

            // Unit strings
            vehHStr = (string)TryFindResource("unitstring_Veh_H");
            // A direct string cast returns null for a missing resource but throws if the resource
            // exists and is not a string. The lines using "as string" yield null in both cases.
            vehHHStr = (string)TryFindResource("unitstring_VehH_H");
            vehYStr = (string)TryFindResource("unitstring_Veh_Y");
            vehHYStr = (string)TryFindResource("unitstring_VehH_Y");
            pedHStr = TryFindResource("unitstring_Ped_H") as string;
            pedHHStr = TryFindResource("unitstring_PedH_H") as string;
            pedYStr = TryFindResource("unitstring_Ped_Y") as string;
            pedHYStr = TryFindResource("unitstring_PedH_Y") as string;
            persHStr = (string)TryFindResource("unitstring_Pers_H");
            persHHStr = (string)TryFindResource("unitstring_PersH_H");
            persYStr = (string)TryFindResource("unitstring_Pers_Y");
            persHYStr = (string)TryFindResource("unitstring_PersH_Y");
            secStr = (string)TryFindResource("unitstring_Sec");
            percentageStr = (string)TryFindResource("unitstring_Percentage");
            // The hourly and annual cost labels are format strings filled with the first network's
            // CostUnit. That single currency label is applied to both networks' columns.
            dollarHStr = string.Format(TryFindResource("unitstring_Dollar_H") as string, this.Network.CostUnit);
            kgHStr = (string)TryFindResource("unitstring_Kg_H");
            dollarYStr = string.Format(TryFindResource("unitstring_Dollar_Y") as string, this.Network.CostUnit);
            kgYStr = (string)TryFindResource("unitstring_Kg_Y");

            // A Units value of 1 selects the mile and gallon label set, and any other value
            // selects the kilometre and litre set. Only the first network's setting is consulted,
            // so both value columns share one set of labels.
            if (this.Network.Units == 1)
            {
                speedStr = (string)TryFindResource("unitstring_Mph");
                fuelHStr = (string)TryFindResource("unitstring_Gal_H");
                vehDistanceHStr = (string)TryFindResource("unitstring_VehMile_H");
                fuelEconomyStr = (string)TryFindResource("unitstring_FuelEconomy_us");
                pedDistanceHStr = TryFindResource("unitstring_PedMile_H") as string;
                persDistanceHStr = (string)TryFindResource("unitstring_PersMile_H");
                fuelYStr = (string)TryFindResource("unitstring_Gal_Y");
                vehDistanceYStr = (string)TryFindResource("unitstring_VehMile_Y");
                pedDistanceYStr = TryFindResource("unitstring_PedMile_Y") as string;
                persDistanceYStr = TryFindResource("unitstring_PersMile_Y") as string;
            }
            else
            {
                // The metric branch assigns the same ten labels as the branch above, so every unit
                // string is set whichever branch runs.
                speedStr = (string)TryFindResource("unitstring_Km_H");
                fuelHStr = (string)TryFindResource("unitstring_L_H");
                vehDistanceHStr = (string)TryFindResource("unitstring_VehKm_H");
                fuelEconomyStr = (string)TryFindResource("unitstring_FuelEconomy_metric");
                pedDistanceHStr = TryFindResource("unitstring_PedKm_H") as string;
                persDistanceHStr = TryFindResource("unitstring_PersKm_H") as string;
                fuelYStr = (string)TryFindResource("unitstring_L_Y");
                vehDistanceYStr = (string)TryFindResource("unitstring_VehKm_Y");
                pedDistanceYStr = TryFindResource("unitstring_PedKm_Y") as string;
                persDistanceYStr = TryFindResource("unitstring_PersKm_Y") as string;
            }

            // These totals are computed by the output objects instead of being read from the
            // vehicle record. They appear in the entry, midblock inflow and midblock outflow rows
            // of every column.
            arrivalFlowEntryTotal = Output.CalculateDemandFlowEntryTotal_Veh();
            arrivalFlowInflowTotal = Output.CalculateMidblockInflowTotal_Veh();
            arrivalFlowOutflowTotal = Output.CalculateMidblockOutflowTotal_Veh();
            arrivalFlowEntryTotal2 = Output2.CalculateDemandFlowEntryTotal_Veh();
            arrivalFlowInflowTotal2 = Output2.CalculateMidblockInflowTotal_Veh();
            arrivalFlowOutflowTotal2 = Output2.CalculateMidblockOutflowTotal_Veh();
            // The vehicle record's properties are read directly in every column below, so the
            // hourly and annual vehicle tables depend on these first records.
            networkVehData1 = Output.Output_network_vehicles.FirstOrDefault();
            networkVehData2 = Output2.Output_network_vehicles.FirstOrDefault();

            // The cycle time row is shown only if both networks have a network cycle time
            bool hasCycleTime1 = Output.Network.SortedSignalNetworkSitesForSignalOffsetOutput.Count() >= 1
                || (Output.Network.NetworkCCGs.Count == 1 && Output.Network.SortedSignalNetworkSites_NotInCCG.Count() == 0);
            // A network qualifies when at least one site is listed for signal offset output. It
            // also qualifies when it has exactly one entry in NetworkCCGs and no sorted signal
            // site falls outside it. For example, zero offset-output sites, one CCG and zero sites
            // outside it still qualify.
            bool hasCycleTime2 = Output2.Network.SortedSignalNetworkSitesForSignalOffsetOutput.Count() >= 1
                || (Output2.Network.NetworkCCGs.Count == 1 && Output2.Network.SortedSignalNetworkSites_NotInCCG.Count() == 0);
            // Both networks must qualify, otherwise the row and its cells are left out for all
            // columns, including the difference and percent columns.
            bool showCycleTime = hasCycleTime1 && hasCycleTime2;

            if (showCycleTime)
            {
                // When attached, the cycle-time row sits at index 2 of the hourly group, so the
                // name of the row at that index tells whether it is present. This check stops the
                // row and its separator from being inserted a second time on a repeat call.
                if (tablerowgroupHourly.Rows[2].Name != "rowCycleTime")
                {
                    // The rows are fetched with FindName because they may have been detached by an
                    // earlier call. The separator goes in at index 3 so it follows the cycle-time
                    // row directly.
                    tablerowgroupHourly.Rows.Insert(2, FindName("rowCycleTime") as TableRow);
                    tablerowgroupHourly.Rows.Insert(3, FindName("rowHourlySeparator") as TableRow);
                }
            }
            else if (tablerowgroupHourly.Rows[2].Name == "rowCycleTime")
            {
                // The first RemoveAt takes out the cycle-time row. The separator that followed it
                // then moves up to index 2, so the second RemoveAt removes the separator.
                tablerowgroupHourly.Rows.RemoveAt(2);
                tablerowgroupHourly.Rows.RemoveAt(2);
            }

            // Units column
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonUnits") as string, TextAlignment.Left));
            // Rows without a unit still get an empty unit cell, so every row has a cell in this
            // column and the later value cells line up under their headers.
            rowOutputVersion.Cells.Add(createUnitCell(""));
            rowHourlySeparatorVersion.Cells.Add(createUnitCell(""));
            // The cycle-time unit cell is added under the same condition that attached the row
            // above, so the row gets either a full set of cells or none.
            if (showCycleTime) rowCycleTime.Cells.Add(createUnitCell(secStr));

            rowNetworkLOS.Cells.Add(createUnitCell(""));
            rowTravelTimeIndex.Cells.Add(createUnitCell(""));
            rowSpeedEfficiency.Cells.Add(createUnitCell(""));
            rowCongestionCoefficient.Cells.Add(createUnitCell(""));
            rowHourlySeparator1.Cells.Add(createUnitCell(""));
            // Speed rows take the mph or km/h label chosen above. The distance, fuel and fuel
            // economy rows follow the same Units choice.
            rowTravelSpeed.Cells.Add(createUnitCell(speedStr));
            rowTravelDistanceTotal.Cells.Add(createUnitCell(vehDistanceHStr));
            rowTravelTimeTotal.Cells.Add(createUnitCell(vehHHStr));
            rowDesiredSpeed.Cells.Add(createUnitCell(speedStr));
            rowHourlySeparator2.Cells.Add(createUnitCell(""));
            // All flow rows, including entry, midblock inflow and midblock outflow, are labelled
            // with the hourly vehicle unit.
            rowDemandFlowsTotal.Cells.Add(createUnitCell(vehHStr));
            rowArrivalFlowsTotal.Cells.Add(createUnitCell(vehHStr));
            rowDemandFlowEntryTotal.Cells.Add(createUnitCell(vehHStr));
            rowMidblockInflowTotal.Cells.Add(createUnitCell(vehHStr));
            rowMidblockOutflowTotal.Cells.Add(createUnitCell(vehHStr));
            rowPercentHV.Cells.Add(createUnitCell(percentageStr));
            rowPercentHV_Arrival.Cells.Add(createUnitCell(percentageStr));
            rowDegSat.Cells.Add(createUnitCell(""));
            rowHourlySeparator3.Cells.Add(createUnitCell(""));
            rowControlDelayTotal.Cells.Add(createUnitCell(vehHHStr));
            // Each average and worst-case delay row is labelled in seconds, while the total delay
            // row above uses the vehicle-hours-per-hour label.
            rowControlDelayAverage.Cells.Add(createUnitCell(secStr));
            rowControlDelayWorstLane.Cells.Add(createUnitCell(secStr));
            rowControlDelayWorstMovement.Cells.Add(createUnitCell(secStr));
            rowGeometricDelayAverage.Cells.Add(createUnitCell(secStr));
            rowStoplineDelayAverage.Cells.Add(createUnitCell(secStr));
            rowHourlySeparator4.Cells.Add(createUnitCell(""));
            rowQueueStorageRatioMax.Cells.Add(createUnitCell(""));
            rowTotalEffectiveStops.Cells.Add(createUnitCell(vehHStr));
            rowEffectiveStopRate.Cells.Add(createUnitCell(""));
            rowProportionQueued.Cells.Add(createUnitCell(""));
            rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
            rowHourlySeparator5.Cells.Add(createUnitCell(""));
            // Cost and emission rows use the labels built from CostUnit and the kilogram resource.
            // The fuel rows follow the Units choice.
            rowOperatingCostTotal.Cells.Add(createUnitCell(dollarHStr));
            rowFuelConsumptionTotal.Cells.Add(createUnitCell(fuelHStr));
            rowFuelEconomy.Cells.Add(createUnitCell(fuelEconomyStr));
            rowCarbonDioxideTotal.Cells.Add(createUnitCell(kgHStr));
            rowHydrocarbonsTotal.Cells.Add(createUnitCell(kgHStr));
            rowCarbonMonoxideTotal.Cells.Add(createUnitCell(kgHStr));
            rowNOxTotal.Cells.Add(createUnitCell(kgHStr));
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            // The version string is cut to its first three characters when it is long enough. For
            // example, "9.0.1234" becomes "9.0", "10.0.5" becomes "10." and does not match, and a
            // two-character string is kept whole.
            version = Output.GeneratedByVersion.Length >= 3 ? Output.GeneratedByVersion.Substring(0, 3) : Output.GeneratedByVersion;
            version2 = Output2.GeneratedByVersion.Length >= 3 ? Output2.GeneratedByVersion.Substring(0, 3) : Output2.GeneratedByVersion;
            // A version 9.0 output on either side switches the worst-lane and worst-movement cells
            // of both networks and both comparison columns to the marked dash, so the comparison
            // stays consistent.
            bool hasVersion9 = version == "9.0" || version2 == "9.0";

            // Worst lane and worst movement delays are not available for version 9.0 outputs
            if (hasVersion9)
            {
                // The marker is handed to addFootnote along with the map that PopulateFootnotes
                // reads later. The footnote is therefore registered only when a marked cell will
                // actually appear.
                superscriptCharacter = "1";
                addFootnote(superscriptToFootnoteNumberMap, superscriptCharacter);
            }
            else
            {
                superscriptCharacter = "";
            }

            // Network 1 column
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonNetwork1") as string, TextAlignment.Right));
            // The full version string is shown here, not the three-character prefix used for the
            // check.
            rowOutputVersion.Cells.Add(createValueCell(Output.GeneratedByVersion.ToString()));
            rowHourlySeparatorVersion.Cells.Add(createValueCell(""));
            if (showCycleTime)
            {
                // The cycle time is shown with no decimals; for example, 90.4 is displayed as
                // "90".
                float cycleTime1 = Output.NetworkCycleTime;
                rowCycleTime.Cells.Add(createValueCell(cycleTime1.ToString("F0")));
            }

            // The level of service goes through LOStoStr_Network to become display text. The
            // difference and percent columns show _strNA for this row instead of comparing values.
            rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(networkVehData1.LevelOfService)));
            rowTravelTimeIndex.Cells.Add(createValueCell(networkVehData1.TravelTimeIndex.ToString("F2")));
            rowSpeedEfficiency.Cells.Add(createValueCell(networkVehData1.SpeedEfficiency.ToString("F2")));
            rowCongestionCoefficient.Cells.Add(createValueCell(networkVehData1.CongestionCoefficient.ToString("F2")));
            rowHourlySeparator1.Cells.Add(createValueCell(""));
            rowTravelSpeed.Cells.Add(createValueCell(networkVehData1.TravelSpeed.ToString("F1")));
            rowTravelDistanceTotal.Cells.Add(createValueCell(networkVehData1.TravelDistanceTotal.ToString("F1")));
            rowTravelTimeTotal.Cells.Add(createValueCell(networkVehData1.TravelTimeTotal.ToString("F1")));
            // A non-zero DesiredSpeedMethod shows the dialogtextProgram resource text instead of a
            // number. The comparison columns then also skip the numeric difference for this row.
            rowDesiredSpeed.Cells.Add(createValueCell(networkVehData1.DesiredSpeedMethod != 0 ? TryFindResource("dialogtextProgram") as string : networkVehData1.DesiredSpeed.ToString("F1")));
            rowHourlySeparator2.Cells.Add(createValueCell(""));
            rowDemandFlowsTotal.Cells.Add(createValueCell(networkVehData1.DemandFlowTotal.ToString("F0")));
            rowArrivalFlowsTotal.Cells.Add(createValueCell(networkVehData1.ArrivalFlowTotal.ToString("F0")));
            // The entry and midblock flows come from the totals computed earlier, not from the
            // vehicle record.
            rowDemandFlowEntryTotal.Cells.Add(createValueCell(arrivalFlowEntryTotal.ToString("F0")));
            rowMidblockInflowTotal.Cells.Add(createValueCell(arrivalFlowInflowTotal.ToString("F0")));
            rowMidblockOutflowTotal.Cells.Add(createValueCell(arrivalFlowOutflowTotal.ToString("F0")));
            rowPercentHV.Cells.Add(createValueCell(networkVehData1.DemandFlow_HV_pct.ToString("F1")));
            rowPercentHV_Arrival.Cells.Add(createValueCell(networkVehData1.ArrivalFlow_HV_pct.ToString("F1")));
            // Degree of saturation is shown to three decimals; for example, 0.8567 is displayed as
            // "0.857".
            rowDegSat.Cells.Add(createValueCell(networkVehData1.DegreeSaturation.ToString("F3")));
            rowHourlySeparator3.Cells.Add(createValueCell(""));
            rowControlDelayTotal.Cells.Add(createValueCell(networkVehData1.DelayControlTotal.ToString("F2")));
            rowControlDelayAverage.Cells.Add(createValueCell(networkVehData1.DelayControlAverage.ToString("F1")));
            // Both worst-delay rows get a dash with the footnote marker whenever hasVersion9 is
            // set, even if only the other network's output has that version.
            if (hasVersion9)
            {
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(superscriptCharacter, "-", TextAlignment.Right));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(superscriptCharacter, "-", TextAlignment.Right));
            }
            else
            {
                // Without a version 9.0 output on either side, the worst-lane and worst-movement
                // averages are shown to one decimal like the other delay rows.
                rowControlDelayWorstLane.Cells.Add(createValueCell(networkVehData1.DelayControlAverageWorstLane.ToString("F1")));
                rowControlDelayWorstMovement.Cells.Add(createValueCell(networkVehData1.DelayControlAverageWorstMovement.ToString("F1")));
            }
            rowGeometricDelayAverage.Cells.Add(createValueCell(networkVehData1.DelayGeometricAverage.ToString("F1")));
            rowStoplineDelayAverage.Cells.Add(createValueCell(networkVehData1.DelayStoplineAverage.ToString("F1")));
            rowHourlySeparator4.Cells.Add(createValueCell(""));
            rowQueueStorageRatioMax.Cells.Add(createValueCell(networkVehData1.QueueStorageRatioMaximum.ToString("F2")));
            rowTotalEffectiveStops.Cells.Add(createValueCell(networkVehData1.StopsTotal.ToString("F0")));
            rowEffectiveStopRate.Cells.Add(createValueCell(networkVehData1.StopRate.ToString("F2")));
            rowProportionQueued.Cells.Add(createValueCell(networkVehData1.ProportionQueued.ToString("F2")));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(networkVehData1.PerformanceIndex.ToString("F1")));
            rowHourlySeparator5.Cells.Add(createValueCell(""));
            // Operating cost uses two decimals. The emission rows differ: carbon dioxide uses one
            // decimal, while hydrocarbons, carbon monoxide and NOx use three.
            rowOperatingCostTotal.Cells.Add(createValueCell(networkVehData1.OperatingCostTotal.ToString("F2")));
            rowFuelConsumptionTotal.Cells.Add(createValueCell(networkVehData1.FuelConsumptionTotal.ToString("F1")));
            rowFuelEconomy.Cells.Add(createValueCell(networkVehData1.FuelEconomy.ToString("F1")));
            rowCarbonDioxideTotal.Cells.Add(createValueCell(networkVehData1.CarbonDioxideTotal.ToString("F1")));
            rowHydrocarbonsTotal.Cells.Add(createValueCell(networkVehData1.HydrocarbonsTotal.ToString("F3")));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(networkVehData1.CarbonMonoxideTotal.ToString("F3")));
            rowNOxTotal.Cells.Add(createValueCell(networkVehData1.NoxTotal.ToString("F3")));
            // The footer row gets an empty cell so it spans the same number of columns as the rows
            // above it.
            rowHourlyFooter.Cells.Add(createValueCell(""));

            // Network 2 column
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonNetwork2") as string, TextAlignment.Right));
            // Network 2 repeats the Network 1 block row for row in the same order. Any row added
            // to one block needs the matching cell here too.
            rowOutputVersion.Cells.Add(createValueCell(Output2.GeneratedByVersion.ToString()));
            rowHourlySeparatorVersion.Cells.Add(createValueCell(""));
            if (showCycleTime)
            {
                float cycleTime2 = Output2.NetworkCycleTime;
                rowCycleTime.Cells.Add(createValueCell(cycleTime2.ToString("F0")));
            }

            // All values in this column come from the second output's first vehicle record and its
            // computed flow totals.
            rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(networkVehData2.LevelOfService)));
            rowTravelTimeIndex.Cells.Add(createValueCell(networkVehData2.TravelTimeIndex.ToString("F2")));
            rowSpeedEfficiency.Cells.Add(createValueCell(networkVehData2.SpeedEfficiency.ToString("F2")));
            rowCongestionCoefficient.Cells.Add(createValueCell(networkVehData2.CongestionCoefficient.ToString("F2")));
            rowHourlySeparator1.Cells.Add(createValueCell(""));
            rowTravelSpeed.Cells.Add(createValueCell(networkVehData2.TravelSpeed.ToString("F1")));
            rowTravelDistanceTotal.Cells.Add(createValueCell(networkVehData2.TravelDistanceTotal.ToString("F1")));
            rowTravelTimeTotal.Cells.Add(createValueCell(networkVehData2.TravelTimeTotal.ToString("F1")));
            // The desired speed cell follows the same rule as in the Network 1 column, but it is
            // tested against Network 2's own method.
            rowDesiredSpeed.Cells.Add(createValueCell(networkVehData2.DesiredSpeedMethod != 0 ? TryFindResource("dialogtextProgram") as string : networkVehData2.DesiredSpeed.ToString("F1")));
            rowHourlySeparator2.Cells.Add(createValueCell(""));
            rowDemandFlowsTotal.Cells.Add(createValueCell(networkVehData2.DemandFlowTotal.ToString("F0")));
            rowArrivalFlowsTotal.Cells.Add(createValueCell(networkVehData2.ArrivalFlowTotal.ToString("F0")));
            rowDemandFlowEntryTotal.Cells.Add(createValueCell(arrivalFlowEntryTotal2.ToString("F0")));
            rowMidblockInflowTotal.Cells.Add(createValueCell(arrivalFlowInflowTotal2.ToString("F0")));
            rowMidblockOutflowTotal.Cells.Add(createValueCell(arrivalFlowOutflowTotal2.ToString("F0")));
            rowPercentHV.Cells.Add(createValueCell(networkVehData2.DemandFlow_HV_pct.ToString("F1")));
            rowPercentHV_Arrival.Cells.Add(createValueCell(networkVehData2.ArrivalFlow_HV_pct.ToString("F1")));
            rowDegSat.Cells.Add(createValueCell(networkVehData2.DegreeSaturation.ToString("F3")));
            rowHourlySeparator3.Cells.Add(createValueCell(""));
            rowControlDelayTotal.Cells.Add(createValueCell(networkVehData2.DelayControlTotal.ToString("F2")));
            rowControlDelayAverage.Cells.Add(createValueCell(networkVehData2.DelayControlAverage.ToString("F1")));
            if (hasVersion9)
            {
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(superscriptCharacter, "-", TextAlignment.Right));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(superscriptCharacter, "-", TextAlignment.Right));
            }
            else
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell(networkVehData2.DelayControlAverageWorstLane.ToString("F1")));
                rowControlDelayWorstMovement.Cells.Add(createValueCell(networkVehData2.DelayControlAverageWorstMovement.ToString("F1")));
            }
            rowGeometricDelayAverage.Cells.Add(createValueCell(networkVehData2.DelayGeometricAverage.ToString("F1")));
            rowStoplineDelayAverage.Cells.Add(createValueCell(networkVehData2.DelayStoplineAverage.ToString("F1")));
            rowHourlySeparator4.Cells.Add(createValueCell(""));
            rowQueueStorageRatioMax.Cells.Add(createValueCell(networkVehData2.QueueStorageRatioMaximum.ToString("F2")));
            rowTotalEffectiveStops.Cells.Add(createValueCell(networkVehData2.StopsTotal.ToString("F0")));
            rowEffectiveStopRate.Cells.Add(createValueCell(networkVehData2.StopRate.ToString("F2")));
            rowProportionQueued.Cells.Add(createValueCell(networkVehData2.ProportionQueued.ToString("F2")));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(networkVehData2.PerformanceIndex.ToString("F1")));
            rowHourlySeparator5.Cells.Add(createValueCell(""));
            rowOperatingCostTotal.Cells.Add(createValueCell(networkVehData2.OperatingCostTotal.ToString("F2")));
            rowFuelConsumptionTotal.Cells.Add(createValueCell(networkVehData2.FuelConsumptionTotal.ToString("F1")));
            rowFuelEconomy.Cells.Add(createValueCell(networkVehData2.FuelEconomy.ToString("F1")));
            rowCarbonDioxideTotal.Cells.Add(createValueCell(networkVehData2.CarbonDioxideTotal.ToString("F1")));
            rowHydrocarbonsTotal.Cells.Add(createValueCell(networkVehData2.HydrocarbonsTotal.ToString("F3")));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(networkVehData2.CarbonMonoxideTotal.ToString("F3")));
            rowNOxTotal.Cells.Add(createValueCell(networkVehData2.NoxTotal.ToString("F3")));
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            // Difference column
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonDifference") as string, TextAlignment.Right));
            rowOutputVersion.Cells.Add(createValueCell(""));
            rowHourlySeparatorVersion.Cells.Add(createValueCell(""));
            if (showCycleTime)
            {
                // The difference is network 2 minus network 1; for example, 90 and 100 seconds
                // give "10". The same order is used for every difference in this method.
                float cycleTimeDifference = Output2.NetworkCycleTime - Output.NetworkCycleTime;
                rowCycleTime.Cells.Add(createValueCell(cycleTimeDifference.ToString("F0")));
            }

            // No numeric difference is computed for level of service; the cell holds _strNA.
            rowNetworkLOS.Cells.Add(createValueCell(_strNA));
            // Each difference keeps the decimals of its row. For example, travel time indices of
            // 1.25 and 1.40 give "0.15".
            rowTravelTimeIndex.Cells.Add(createValueCell((networkVehData2.TravelTimeIndex - networkVehData1.TravelTimeIndex).ToString("F2")));
            rowSpeedEfficiency.Cells.Add(createValueCell((networkVehData2.SpeedEfficiency - networkVehData1.SpeedEfficiency).ToString("F2")));
            rowCongestionCoefficient.Cells.Add(createValueCell((networkVehData2.CongestionCoefficient - networkVehData1.CongestionCoefficient).ToString("F2")));
            rowHourlySeparator1.Cells.Add(createValueCell(""));
            rowTravelSpeed.Cells.Add(createValueCell((networkVehData2.TravelSpeed - networkVehData1.TravelSpeed).ToString("F1")));
            rowTravelDistanceTotal.Cells.Add(createValueCell((networkVehData2.TravelDistanceTotal - networkVehData1.TravelDistanceTotal).ToString("F1")));
            rowTravelTimeTotal.Cells.Add(createValueCell((networkVehData2.TravelTimeTotal - networkVehData1.TravelTimeTotal).ToString("F1")));
            // A numeric difference is meaningful only when both desired speeds are numbers, that
            // is when both DesiredSpeedMethod values are 0. Otherwise the cell holds _strNA.
            if (networkVehData1.DesiredSpeedMethod == 0 && networkVehData2.DesiredSpeedMethod == 0)
            {
                rowDesiredSpeed.Cells.Add(createValueCell((networkVehData2.DesiredSpeed - networkVehData1.DesiredSpeed).ToString("F1")));
            }
            else
            {
                rowDesiredSpeed.Cells.Add(createValueCell(_strNA));
            }
            rowHourlySeparator2.Cells.Add(createValueCell(""));
            // Flow differences use no decimals; for example, 1200 and 1350 give "150".
            rowDemandFlowsTotal.Cells.Add(createValueCell((networkVehData2.DemandFlowTotal - networkVehData1.DemandFlowTotal).ToString("F0")));
            rowArrivalFlowsTotal.Cells.Add(createValueCell((networkVehData2.ArrivalFlowTotal - networkVehData1.ArrivalFlowTotal).ToString("F0")));
            rowDemandFlowEntryTotal.Cells.Add(createValueCell((arrivalFlowEntryTotal2 - arrivalFlowEntryTotal).ToString("F0")));
            rowMidblockInflowTotal.Cells.Add(createValueCell((arrivalFlowInflowTotal2 - arrivalFlowInflowTotal).ToString("F0")));
            rowMidblockOutflowTotal.Cells.Add(createValueCell((arrivalFlowOutflowTotal2 - arrivalFlowOutflowTotal).ToString("F0")));
            rowPercentHV.Cells.Add(createValueCell((networkVehData2.DemandFlow_HV_pct - networkVehData1.DemandFlow_HV_pct).ToString("F1")));
            rowPercentHV_Arrival.Cells.Add(createValueCell((networkVehData2.ArrivalFlow_HV_pct - networkVehData1.ArrivalFlow_HV_pct).ToString("F1")));
            // The difference in degree of saturation keeps three decimals, matching the value
            // cells.
            rowDegSat.Cells.Add(createValueCell((networkVehData2.DegreeSaturation - networkVehData1.DegreeSaturation).ToString("F3")));
            rowHourlySeparator3.Cells.Add(createValueCell(""));
            rowControlDelayTotal.Cells.Add(createValueCell((networkVehData2.DelayControlTotal - networkVehData1.DelayControlTotal).ToString("F2")));
            rowControlDelayAverage.Cells.Add(createValueCell((networkVehData2.DelayControlAverage - networkVehData1.DelayControlAverage).ToString("F1")));
            // The dash with the footnote marker replaces the difference too, so no subtraction is
            // made with values from a version 9.0 output.
            if (hasVersion9)
            {
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(superscriptCharacter, "-", TextAlignment.Right));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(superscriptCharacter, "-", TextAlignment.Right));
            }
            else
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell((networkVehData2.DelayControlAverageWorstLane - networkVehData1.DelayControlAverageWorstLane).ToString("F1")));
                rowControlDelayWorstMovement.Cells.Add(createValueCell((networkVehData2.DelayControlAverageWorstMovement - networkVehData1.DelayControlAverageWorstMovement).ToString("F1")));
            }
            rowGeometricDelayAverage.Cells.Add(createValueCell((networkVehData2.DelayGeometricAverage - networkVehData1.DelayGeometricAverage).ToString("F1")));
            rowStoplineDelayAverage.Cells.Add(createValueCell((networkVehData2.DelayStoplineAverage - networkVehData1.DelayStoplineAverage).ToString("F1")));
            rowHourlySeparator4.Cells.Add(createValueCell(""));
            rowQueueStorageRatioMax.Cells.Add(createValueCell((networkVehData2.QueueStorageRatioMaximum - networkVehData1.QueueStorageRatioMaximum).ToString("F2")));
            // The stops difference is rounded to a whole number, while stop rate and proportion
            // queued keep two decimals.
            rowTotalEffectiveStops.Cells.Add(createValueCell((networkVehData2.StopsTotal - networkVehData1.StopsTotal).ToString("F0")));
            rowEffectiveStopRate.Cells.Add(createValueCell((networkVehData2.StopRate - networkVehData1.StopRate).ToString("F2")));
            rowProportionQueued.Cells.Add(createValueCell((networkVehData2.ProportionQueued - networkVehData1.ProportionQueued).ToString("F2")));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell((networkVehData2.PerformanceIndex - networkVehData1.PerformanceIndex).ToString("F1")));
            rowHourlySeparator5.Cells.Add(createValueCell(""));
            rowOperatingCostTotal.Cells.Add(createValueCell((networkVehData2.OperatingCostTotal - networkVehData1.OperatingCostTotal).ToString("F2")));
            rowFuelConsumptionTotal.Cells.Add(createValueCell((networkVehData2.FuelConsumptionTotal - networkVehData1.FuelConsumptionTotal).ToString("F1")));
            rowFuelEconomy.Cells.Add(createValueCell((networkVehData2.FuelEconomy - networkVehData1.FuelEconomy).ToString("F1")));
            rowCarbonDioxideTotal.Cells.Add(createValueCell((networkVehData2.CarbonDioxideTotal - networkVehData1.CarbonDioxideTotal).ToString("F1")));
            rowHydrocarbonsTotal.Cells.Add(createValueCell((networkVehData2.HydrocarbonsTotal - networkVehData1.HydrocarbonsTotal).ToString("F3")));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell((networkVehData2.CarbonMonoxideTotal - networkVehData1.CarbonMonoxideTotal).ToString("F3")));
            // Emission differences use the same decimal counts as their value rows.
            rowNOxTotal.Cells.Add(createValueCell((networkVehData2.NoxTotal - networkVehData1.NoxTotal).ToString("F3")));
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            // Percent difference column
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonPercentDifference") as string, TextAlignment.Right));
            rowOutputVersion.Cells.Add(createValueCell(""));
            rowHourlySeparatorVersion.Cells.Add(createValueCell(""));
            if (showCycleTime)
            {
                // The cycle-time percentage is computed inline with the percentChange formula
                // instead of through a helper; for example, 90 to 100 seconds gives "11.1".
                float cycleTimeRatio = (Output2.NetworkCycleTime - Output.NetworkCycleTime) / (float)Output.NetworkCycleTime * 100f;
                rowCycleTime.Cells.Add(createValueCell(cycleTimeRatio.ToString("F1")));
            }

            rowNetworkLOS.Cells.Add(createValueCell(_strNA));
            // Each percentage is relative to network 1's value through percentChange, which falls
            // back to strNA1 or strNA2 when that value is zero.
            rowTravelTimeIndex.Cells.Add(createValueCell(percentChange(networkVehData1.TravelTimeIndex, networkVehData2.TravelTimeIndex)));
            rowSpeedEfficiency.Cells.Add(createValueCell(percentChange(networkVehData1.SpeedEfficiency, networkVehData2.SpeedEfficiency)));
            rowCongestionCoefficient.Cells.Add(createValueCell(percentChange(networkVehData1.CongestionCoefficient, networkVehData2.CongestionCoefficient)));
            rowHourlySeparator1.Cells.Add(createValueCell(""));
            rowTravelSpeed.Cells.Add(createValueCell(percentChange(networkVehData1.TravelSpeed, networkVehData2.TravelSpeed)));
            rowTravelDistanceTotal.Cells.Add(createValueCell(percentChange(networkVehData1.TravelDistanceTotal, networkVehData2.TravelDistanceTotal)));
            rowTravelTimeTotal.Cells.Add(createValueCell(percentChange(networkVehData1.TravelTimeTotal, networkVehData2.TravelTimeTotal)));
            // The percentage is computed only when both desired speeds are numeric, matching the
            // rule in the difference column.
            if (networkVehData1.DesiredSpeedMethod == 0 && networkVehData2.DesiredSpeedMethod == 0)
            {
                rowDesiredSpeed.Cells.Add(createValueCell(percentChange(networkVehData1.DesiredSpeed, networkVehData2.DesiredSpeed)));
            }
            else
            {
                rowDesiredSpeed.Cells.Add(createValueCell(_strNA));
            }
            rowHourlySeparator2.Cells.Add(createValueCell(""));
            // The five flow rows use percentChangeOfFlow, so a network 1 flow below 0.1 gives
            // strNA1 or strNA2 instead of a percentage.
            rowDemandFlowsTotal.Cells.Add(createValueCell(percentChangeOfFlow(networkVehData1.DemandFlowTotal, networkVehData2.DemandFlowTotal)));
            rowArrivalFlowsTotal.Cells.Add(createValueCell(percentChangeOfFlow(networkVehData1.ArrivalFlowTotal, networkVehData2.ArrivalFlowTotal)));
            rowDemandFlowEntryTotal.Cells.Add(createValueCell(percentChangeOfFlow(arrivalFlowEntryTotal, arrivalFlowEntryTotal2)));
            rowMidblockInflowTotal.Cells.Add(createValueCell(percentChangeOfFlow(arrivalFlowInflowTotal, arrivalFlowInflowTotal2)));
            rowMidblockOutflowTotal.Cells.Add(createValueCell(percentChangeOfFlow(arrivalFlowOutflowTotal, arrivalFlowOutflowTotal2)));
            // The heavy vehicle percentages are compared as relative changes. For example, 5 % to
            // 6 % gives "20.0", not the one-point difference shown in the column before.
            rowPercentHV.Cells.Add(createValueCell(percentChange(networkVehData1.DemandFlow_HV_pct, networkVehData2.DemandFlow_HV_pct)));
            rowPercentHV_Arrival.Cells.Add(createValueCell(percentChange(networkVehData1.ArrivalFlow_HV_pct, networkVehData2.ArrivalFlow_HV_pct)));
            rowDegSat.Cells.Add(createValueCell(percentChange(networkVehData1.DegreeSaturation, networkVehData2.DegreeSaturation)));
            rowHourlySeparator3.Cells.Add(createValueCell(""));
            rowControlDelayTotal.Cells.Add(createValueCell(percentChange(networkVehData1.DelayControlTotal, networkVehData2.DelayControlTotal)));
            rowControlDelayAverage.Cells.Add(createValueCell(percentChange(networkVehData1.DelayControlAverage, networkVehData2.DelayControlAverage)));
            // The marked dash appears in all four worst-delay columns whenever a version 9.0
            // output is involved.
            if (hasVersion9)
            {
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(superscriptCharacter, "-", TextAlignment.Right));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(superscriptCharacter, "-", TextAlignment.Right));
            }
            else
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell(percentChange(networkVehData1.DelayControlAverageWorstLane, networkVehData2.DelayControlAverageWorstLane)));
                rowControlDelayWorstMovement.Cells.Add(createValueCell(percentChange(networkVehData1.DelayControlAverageWorstMovement, networkVehData2.DelayControlAverageWorstMovement)));
            }
            rowGeometricDelayAverage.Cells.Add(createValueCell(percentChange(networkVehData1.DelayGeometricAverage, networkVehData2.DelayGeometricAverage)));
            rowStoplineDelayAverage.Cells.Add(createValueCell(percentChange(networkVehData1.DelayStoplineAverage, networkVehData2.DelayStoplineAverage)));
            rowHourlySeparator4.Cells.Add(createValueCell(""));
            // The remaining delay, queue, stop, cost and emission rows all go through
            // percentChange, so a zero in network 1 yields strNA1 or strNA2.
            rowQueueStorageRatioMax.Cells.Add(createValueCell(percentChange(networkVehData1.QueueStorageRatioMaximum, networkVehData2.QueueStorageRatioMaximum)));
            rowTotalEffectiveStops.Cells.Add(createValueCell(percentChange(networkVehData1.StopsTotal, networkVehData2.StopsTotal)));
            rowEffectiveStopRate.Cells.Add(createValueCell(percentChange(networkVehData1.StopRate, networkVehData2.StopRate)));
            rowProportionQueued.Cells.Add(createValueCell(percentChange(networkVehData1.ProportionQueued, networkVehData2.ProportionQueued)));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(percentChange(networkVehData1.PerformanceIndex, networkVehData2.PerformanceIndex)));
            rowHourlySeparator5.Cells.Add(createValueCell(""));
            rowOperatingCostTotal.Cells.Add(createValueCell(percentChange(networkVehData1.OperatingCostTotal, networkVehData2.OperatingCostTotal)));
            rowFuelConsumptionTotal.Cells.Add(createValueCell(percentChange(networkVehData1.FuelConsumptionTotal, networkVehData2.FuelConsumptionTotal)));
            rowFuelEconomy.Cells.Add(createValueCell(percentChange(networkVehData1.FuelEconomy, networkVehData2.FuelEconomy)));
            rowCarbonDioxideTotal.Cells.Add(createValueCell(percentChange(networkVehData1.CarbonDioxideTotal, networkVehData2.CarbonDioxideTotal)));
            rowHydrocarbonsTotal.Cells.Add(createValueCell(percentChange(networkVehData1.HydrocarbonsTotal, networkVehData2.HydrocarbonsTotal)));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(percentChange(networkVehData1.CarbonMonoxideTotal, networkVehData2.CarbonMonoxideTotal)));
            rowNOxTotal.Cells.Add(createValueCell(percentChange(networkVehData1.NoxTotal, networkVehData2.NoxTotal)));
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            // The footnote rows are cleared before being repopulated, so repeat calls do not stack
            // duplicate footnotes. With an empty map the group simply stays empty.
            tablerowgroupNumberedFootnote.Rows.Clear();
            PopulateFootnotes(tablerowgroupNumberedFootnote, superscriptToFootnoteNumberMap);

            // Annual vehicle table
            nT_hours = this.Network.HoursPerYear;
            // Each network keeps its own hours per year, and both values are shown in the annual
            // headings so the reader can see how each side was annualised.
            nT_hours2 = Network2.HoursPerYear;

            // Hours are shown with default float formatting; for example, 2000 is displayed as
            // "2000".
            runHoursPerYear1.Text = nT_hours.ToString();
            runHoursPerYear2.Text = nT_hours2.ToString();

            // The annual vehicle table is built in the same column order as the hourly one: units,
            // Network 1, Network 2, difference and percent difference.
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonUnits") as string, TextAlignment.Left));
            rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(vehYStr));
            rowAnnualDelay.Cells.Add(createUnitCell(vehHYStr));
            rowAnnualEffectiveStops.Cells.Add(createUnitCell(vehYStr));
            rowAnnualTravelDistance.Cells.Add(createUnitCell(vehDistanceYStr));
            rowAnnualTravelTime.Cells.Add(createUnitCell(vehHYStr));
            rowAnnualSeparator1.Cells.Add(createUnitCell(""));
            rowAnnualOperatingCost.Cells.Add(createUnitCell(dollarYStr));
            rowAnnualFuelConsumption.Cells.Add(createUnitCell(fuelYStr));
            rowAnnualCarbonDioxide.Cells.Add(createUnitCell(kgYStr));
            rowAnnualHydrocarbons.Cells.Add(createUnitCell(kgYStr));
            rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(kgYStr));
            rowAnnualNOx.Cells.Add(createUnitCell(kgYStr));
            rowAnnualFooter.Cells.Add(createUnitCell(""));

            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonNetwork1") as string, TextAlignment.Right));
            // Each annual value is the hourly total times network 1's hours per year, shown with
            // N0, which adds the culture's group separators. For example, 1500 × 2000 = 3000000 is
            // shown as "3,000,000" under an English culture.
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((networkVehData1.DemandFlowTotal * nT_hours).ToString("N0")));
            rowAnnualDelay.Cells.Add(createValueCell((networkVehData1.DelayControlTotal * nT_hours).ToString("N0")));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((networkVehData1.StopsTotal * nT_hours).ToString("N0")));
            rowAnnualTravelDistance.Cells.Add(createValueCell((networkVehData1.TravelDistanceTotal * nT_hours).ToString("N0")));
            rowAnnualTravelTime.Cells.Add(createValueCell((networkVehData1.TravelTimeTotal * nT_hours).ToString("N0")));
            rowAnnualSeparator1.Cells.Add(createValueCell(""));
            rowAnnualOperatingCost.Cells.Add(createValueCell((networkVehData1.OperatingCostTotal * nT_hours).ToString("N0")));
            rowAnnualFuelConsumption.Cells.Add(createValueCell((networkVehData1.FuelConsumptionTotal * nT_hours).ToString("N0")));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell((networkVehData1.CarbonDioxideTotal * nT_hours).ToString("N0")));
            rowAnnualHydrocarbons.Cells.Add(createValueCell((networkVehData1.HydrocarbonsTotal * nT_hours).ToString("N0")));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((networkVehData1.CarbonMonoxideTotal * nT_hours).ToString("N0")));
            rowAnnualNOx.Cells.Add(createValueCell((networkVehData1.NoxTotal * nT_hours).ToString("N0")));
            rowAnnualFooter.Cells.Add(createValueCell(""));

            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonNetwork2") as string, TextAlignment.Right));
            // Network 2's annual values are scaled by its own hours, nT_hours2, not by network 1's
            // hours.
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((networkVehData2.DemandFlowTotal * nT_hours2).ToString("N0")));
            rowAnnualDelay.Cells.Add(createValueCell((networkVehData2.DelayControlTotal * nT_hours2).ToString("N0")));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((networkVehData2.StopsTotal * nT_hours2).ToString("N0")));
            rowAnnualTravelDistance.Cells.Add(createValueCell((networkVehData2.TravelDistanceTotal * nT_hours2).ToString("N0")));
            rowAnnualTravelTime.Cells.Add(createValueCell((networkVehData2.TravelTimeTotal * nT_hours2).ToString("N0")));
            rowAnnualSeparator1.Cells.Add(createValueCell(""));
            rowAnnualOperatingCost.Cells.Add(createValueCell((networkVehData2.OperatingCostTotal * nT_hours2).ToString("N0")));
            rowAnnualFuelConsumption.Cells.Add(createValueCell((networkVehData2.FuelConsumptionTotal * nT_hours2).ToString("N0")));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell((networkVehData2.CarbonDioxideTotal * nT_hours2).ToString("N0")));
            rowAnnualHydrocarbons.Cells.Add(createValueCell((networkVehData2.HydrocarbonsTotal * nT_hours2).ToString("N0")));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((networkVehData2.CarbonMonoxideTotal * nT_hours2).ToString("N0")));
            rowAnnualNOx.Cells.Add(createValueCell((networkVehData2.NoxTotal * nT_hours2).ToString("N0")));
            rowAnnualFooter.Cells.Add(createValueCell(""));

            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonDifference") as string, TextAlignment.Right));
            // The annual difference subtracts the two annualised values, so different hours per
            // year produce a difference even when the hourly figures match. For example, 1000 ×
            // 2500 − 1000 × 2000 gives "500,000" while the hourly difference is 0.
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((networkVehData2.DemandFlowTotal * nT_hours2 - networkVehData1.DemandFlowTotal * nT_hours).ToString("N0")));
            rowAnnualDelay.Cells.Add(createValueCell((networkVehData2.DelayControlTotal * nT_hours2 - networkVehData1.DelayControlTotal * nT_hours).ToString("N0")));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((networkVehData2.StopsTotal * nT_hours2 - networkVehData1.StopsTotal * nT_hours).ToString("N0")));
            rowAnnualTravelDistance.Cells.Add(createValueCell((networkVehData2.TravelDistanceTotal * nT_hours2 - networkVehData1.TravelDistanceTotal * nT_hours).ToString("N0")));
            rowAnnualTravelTime.Cells.Add(createValueCell((networkVehData2.TravelTimeTotal * nT_hours2 - networkVehData1.TravelTimeTotal * nT_hours).ToString("N0")));
            rowAnnualSeparator1.Cells.Add(createValueCell(""));
            rowAnnualOperatingCost.Cells.Add(createValueCell((networkVehData2.OperatingCostTotal * nT_hours2 - networkVehData1.OperatingCostTotal * nT_hours).ToString("N0")));
            rowAnnualFuelConsumption.Cells.Add(createValueCell((networkVehData2.FuelConsumptionTotal * nT_hours2 - networkVehData1.FuelConsumptionTotal * nT_hours).ToString("N0")));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell((networkVehData2.CarbonDioxideTotal * nT_hours2 - networkVehData1.CarbonDioxideTotal * nT_hours).ToString("N0")));
            rowAnnualHydrocarbons.Cells.Add(createValueCell((networkVehData2.HydrocarbonsTotal * nT_hours2 - networkVehData1.HydrocarbonsTotal * nT_hours).ToString("N0")));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((networkVehData2.CarbonMonoxideTotal * nT_hours2 - networkVehData1.CarbonMonoxideTotal * nT_hours).ToString("N0")));
            rowAnnualNOx.Cells.Add(createValueCell((networkVehData2.NoxTotal * nT_hours2 - networkVehData1.NoxTotal * nT_hours).ToString("N0")));
            rowAnnualFooter.Cells.Add(createValueCell(""));

            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonPercentDifference") as string, TextAlignment.Right));
            // The annual percentages apply percentChange to the annualised values. A zero annual
            // base gives strNA1 or strNA2, as in the hourly table.
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell(percentChange(networkVehData1.DemandFlowTotal * nT_hours, networkVehData2.DemandFlowTotal * nT_hours2)));
            rowAnnualDelay.Cells.Add(createValueCell(percentChange(networkVehData1.DelayControlTotal * nT_hours, networkVehData2.DelayControlTotal * nT_hours2)));
            rowAnnualEffectiveStops.Cells.Add(createValueCell(percentChange(networkVehData1.StopsTotal * nT_hours, networkVehData2.StopsTotal * nT_hours2)));
            rowAnnualTravelDistance.Cells.Add(createValueCell(percentChange(networkVehData1.TravelDistanceTotal * nT_hours, networkVehData2.TravelDistanceTotal * nT_hours2)));
            rowAnnualTravelTime.Cells.Add(createValueCell(percentChange(networkVehData1.TravelTimeTotal * nT_hours, networkVehData2.TravelTimeTotal * nT_hours2)));
            rowAnnualSeparator1.Cells.Add(createValueCell(""));
            rowAnnualOperatingCost.Cells.Add(createValueCell(percentChange(networkVehData1.OperatingCostTotal * nT_hours, networkVehData2.OperatingCostTotal * nT_hours2)));
            rowAnnualFuelConsumption.Cells.Add(createValueCell(percentChange(networkVehData1.FuelConsumptionTotal * nT_hours, networkVehData2.FuelConsumptionTotal * nT_hours2)));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell(percentChange(networkVehData1.CarbonDioxideTotal * nT_hours, networkVehData2.CarbonDioxideTotal * nT_hours2)));
            rowAnnualHydrocarbons.Cells.Add(createValueCell(percentChange(networkVehData1.HydrocarbonsTotal * nT_hours, networkVehData2.HydrocarbonsTotal * nT_hours2)));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell(percentChange(networkVehData1.CarbonMonoxideTotal * nT_hours, networkVehData2.CarbonMonoxideTotal * nT_hours2)));
            rowAnnualNOx.Cells.Add(createValueCell(percentChange(networkVehData1.NoxTotal * nT_hours, networkVehData2.NoxTotal * nT_hours2)));
            // The last cell keeps the annual footer aligned with the five columns above it.
            rowAnnualFooter.Cells.Add(createValueCell(""));

            // Pedestrian tables
            if (this.Network.HasRunningPedsOnSignalSite && Network2.HasRunningPedsOnSignalSite)
            {
                // The hourly and annual pedestrian sections are added and removed together by this
                // method, so the presence of the hourly section decides for the pair. When it is
                // missing, both are placed straight after the annual vehicle table.
                if (!document.Blocks.Contains(sectionHourlyPedTable))
                {
                    // Inserting the hourly section first gives the annual pedestrian section its
                    // anchor on the next line.
                    document.Blocks.InsertAfter(sectionAnnualTable, sectionHourlyPedTable);
                    if (!document.Blocks.Contains(sectionAnnualPedTable))
                    {
                        document.Blocks.InsertAfter(sectionHourlyPedTable, sectionAnnualPedTable);
                    }
                }

                // The pedestrian records are read only on this branch, because the sections are
                // shown only when both networks report HasRunningPedsOnSignalSite.
                networkPedData1 = Output.OutputNetworkPedestrian;
                networkPedData2 = Output2.OutputNetworkPedestrian;

                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonUnits") as string, TextAlignment.Left));
                // The pedestrian speed row reuses the vehicle speed label, and the distance labels
                // come from the same Units choice.
                rowPedTravelSpeed.Cells.Add(createUnitCell(speedStr));
                rowPedTravelDistanceTotal.Cells.Add(createUnitCell(pedDistanceHStr));
                rowPedTravelTimeTotal.Cells.Add(createUnitCell(pedHHStr));
                rowHourlyPedSeparator1.Cells.Add(createUnitCell(""));
                rowPedDemandFlowsTotal.Cells.Add(createUnitCell(pedHStr));
                rowPedArrivalFlowsTotal.Cells.Add(createUnitCell(pedHStr));
                rowHourlyPedSeparator2.Cells.Add(createUnitCell(""));
                rowPedControlDelayTotal.Cells.Add(createUnitCell(pedHHStr));
                rowPedControlDelayAverage.Cells.Add(createUnitCell(secStr));
                rowPedControlDelayWorstMovement.Cells.Add(createUnitCell(secStr));
                rowHourlyPedSeparator3.Cells.Add(createUnitCell(""));
                rowPedTotalEffectiveStops.Cells.Add(createUnitCell(pedHStr));
                rowPedEffectiveStopRate.Cells.Add(createUnitCell(""));
                rowPedProportionQueued.Cells.Add(createUnitCell(""));
                rowPedPerformanceIndex.Cells.Add(createUnitCell(""));
                rowHourlyPedSeparator4.Cells.Add(createUnitCell(""));
                rowPedOperatingCostTotal.Cells.Add(createUnitCell(dollarHStr));

                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonNetwork1") as string, TextAlignment.Right));
                // The pedestrian columns follow the vehicle layout, but the worst-movement delay
                // is always shown as a value here; hasVersion9 is not consulted in this table.
                rowPedTravelSpeed.Cells.Add(createValueCell(networkPedData1.TravelSpeed.ToString("F1")));
                rowPedTravelDistanceTotal.Cells.Add(createValueCell(networkPedData1.TravelDistanceTotal.ToString("F1")));
                rowPedTravelTimeTotal.Cells.Add(createValueCell(networkPedData1.TravelTimeTotal.ToString("F1")));
                rowHourlyPedSeparator1.Cells.Add(createValueCell(""));
                rowPedDemandFlowsTotal.Cells.Add(createValueCell(networkPedData1.DemandFlowTotal.ToString("F0")));
                rowPedArrivalFlowsTotal.Cells.Add(createValueCell(networkPedData1.ArrivalFlowTotal.ToString("F0")));
                rowHourlyPedSeparator2.Cells.Add(createValueCell(""));
                rowPedControlDelayTotal.Cells.Add(createValueCell(networkPedData1.DelayControlTotal.ToString("F2")));
                rowPedControlDelayAverage.Cells.Add(createValueCell(networkPedData1.DelayControlAverage.ToString("F1")));
                rowPedControlDelayWorstMovement.Cells.Add(createValueCell(networkPedData1.DelayControlAverageWorstMovement.ToString("F1")));
                rowHourlyPedSeparator3.Cells.Add(createValueCell(""));
                rowPedTotalEffectiveStops.Cells.Add(createValueCell(networkPedData1.StopsTotal.ToString("F0")));
                rowPedEffectiveStopRate.Cells.Add(createValueCell(networkPedData1.StopRate.ToString("F2")));
                rowPedProportionQueued.Cells.Add(createValueCell(networkPedData1.ProportionQueued.ToString("F2")));
                rowPedPerformanceIndex.Cells.Add(createValueCell(networkPedData1.PerformanceIndex.ToString("F1")));
                rowHourlyPedSeparator4.Cells.Add(createValueCell(""));
                rowPedOperatingCostTotal.Cells.Add(createValueCell(networkPedData1.OperatingCostTotal.ToString("F2")));

                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonNetwork2") as string, TextAlignment.Right));
                rowPedTravelSpeed.Cells.Add(createValueCell(networkPedData2.TravelSpeed.ToString("F1")));
                rowPedTravelDistanceTotal.Cells.Add(createValueCell(networkPedData2.TravelDistanceTotal.ToString("F1")));
                rowPedTravelTimeTotal.Cells.Add(createValueCell(networkPedData2.TravelTimeTotal.ToString("F1")));
                rowHourlyPedSeparator1.Cells.Add(createValueCell(""));
                rowPedDemandFlowsTotal.Cells.Add(createValueCell(networkPedData2.DemandFlowTotal.ToString("F0")));
                rowPedArrivalFlowsTotal.Cells.Add(createValueCell(networkPedData2.ArrivalFlowTotal.ToString("F0")));
                rowHourlyPedSeparator2.Cells.Add(createValueCell(""));
                rowPedControlDelayTotal.Cells.Add(createValueCell(networkPedData2.DelayControlTotal.ToString("F2")));
                rowPedControlDelayAverage.Cells.Add(createValueCell(networkPedData2.DelayControlAverage.ToString("F1")));
                rowPedControlDelayWorstMovement.Cells.Add(createValueCell(networkPedData2.DelayControlAverageWorstMovement.ToString("F1")));
                rowHourlyPedSeparator3.Cells.Add(createValueCell(""));
                rowPedTotalEffectiveStops.Cells.Add(createValueCell(networkPedData2.StopsTotal.ToString("F0")));
                rowPedEffectiveStopRate.Cells.Add(createValueCell(networkPedData2.StopRate.ToString("F2")));
                rowPedProportionQueued.Cells.Add(createValueCell(networkPedData2.ProportionQueued.ToString("F2")));
                rowPedPerformanceIndex.Cells.Add(createValueCell(networkPedData2.PerformanceIndex.ToString("F1")));
                rowHourlyPedSeparator4.Cells.Add(createValueCell(""));
                rowPedOperatingCostTotal.Cells.Add(createValueCell(networkPedData2.OperatingCostTotal.ToString("F2")));

                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonDifference") as string, TextAlignment.Right));
                // Pedestrian differences are network 2 minus network 1, with the same decimal
                // counts as the value cells.
                rowPedTravelSpeed.Cells.Add(createValueCell((networkPedData2.TravelSpeed - networkPedData1.TravelSpeed).ToString("F1")));
                rowPedTravelDistanceTotal.Cells.Add(createValueCell((networkPedData2.TravelDistanceTotal - networkPedData1.TravelDistanceTotal).ToString("F1")));
                rowPedTravelTimeTotal.Cells.Add(createValueCell((networkPedData2.TravelTimeTotal - networkPedData1.TravelTimeTotal).ToString("F1")));
                rowHourlyPedSeparator1.Cells.Add(createValueCell(""));
                rowPedDemandFlowsTotal.Cells.Add(createValueCell((networkPedData2.DemandFlowTotal - networkPedData1.DemandFlowTotal).ToString("F0")));
                rowPedArrivalFlowsTotal.Cells.Add(createValueCell((networkPedData2.ArrivalFlowTotal - networkPedData1.ArrivalFlowTotal).ToString("F0")));
                rowHourlyPedSeparator2.Cells.Add(createValueCell(""));
                rowPedControlDelayTotal.Cells.Add(createValueCell((networkPedData2.DelayControlTotal - networkPedData1.DelayControlTotal).ToString("F2")));
                rowPedControlDelayAverage.Cells.Add(createValueCell((networkPedData2.DelayControlAverage - networkPedData1.DelayControlAverage).ToString("F1")));
                rowPedControlDelayWorstMovement.Cells.Add(createValueCell((networkPedData2.DelayControlAverageWorstMovement - networkPedData1.DelayControlAverageWorstMovement).ToString("F1")));
                rowHourlyPedSeparator3.Cells.Add(createValueCell(""));
                rowPedTotalEffectiveStops.Cells.Add(createValueCell((networkPedData2.StopsTotal - networkPedData1.StopsTotal).ToString("F0")));
                rowPedEffectiveStopRate.Cells.Add(createValueCell((networkPedData2.StopRate - networkPedData1.StopRate).ToString("F2")));
                rowPedProportionQueued.Cells.Add(createValueCell((networkPedData2.ProportionQueued - networkPedData1.ProportionQueued).ToString("F2")));
                rowPedPerformanceIndex.Cells.Add(createValueCell((networkPedData2.PerformanceIndex - networkPedData1.PerformanceIndex).ToString("F1")));
                rowHourlyPedSeparator4.Cells.Add(createValueCell(""));
                rowPedOperatingCostTotal.Cells.Add(createValueCell((networkPedData2.OperatingCostTotal - networkPedData1.OperatingCostTotal).ToString("F2")));

                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonPercentDifference") as string, TextAlignment.Right));
                // The hourly pedestrian percentages, including the flow rows, go through
                // percentChange, so only an exactly zero network 1 value triggers strNA1 or
                // strNA2.
                rowPedTravelSpeed.Cells.Add(createValueCell(percentChange(networkPedData1.TravelSpeed, networkPedData2.TravelSpeed)));
                rowPedTravelDistanceTotal.Cells.Add(createValueCell(percentChange(networkPedData1.TravelDistanceTotal, networkPedData2.TravelDistanceTotal)));
                rowPedTravelTimeTotal.Cells.Add(createValueCell(percentChange(networkPedData1.TravelTimeTotal, networkPedData2.TravelTimeTotal)));
                rowHourlyPedSeparator1.Cells.Add(createValueCell(""));
                rowPedDemandFlowsTotal.Cells.Add(createValueCell(percentChange(networkPedData1.DemandFlowTotal, networkPedData2.DemandFlowTotal)));
                rowPedArrivalFlowsTotal.Cells.Add(createValueCell(percentChange(networkPedData1.ArrivalFlowTotal, networkPedData2.ArrivalFlowTotal)));
                rowHourlyPedSeparator2.Cells.Add(createValueCell(""));
                rowPedControlDelayTotal.Cells.Add(createValueCell(percentChange(networkPedData1.DelayControlTotal, networkPedData2.DelayControlTotal)));
                rowPedControlDelayAverage.Cells.Add(createValueCell(percentChange(networkPedData1.DelayControlAverage, networkPedData2.DelayControlAverage)));
                rowPedControlDelayWorstMovement.Cells.Add(createValueCell(percentChange(networkPedData1.DelayControlAverageWorstMovement, networkPedData2.DelayControlAverageWorstMovement)));
                rowHourlyPedSeparator3.Cells.Add(createValueCell(""));
                rowPedTotalEffectiveStops.Cells.Add(createValueCell(percentChange(networkPedData1.StopsTotal, networkPedData2.StopsTotal)));
                rowPedEffectiveStopRate.Cells.Add(createValueCell(percentChange(networkPedData1.StopRate, networkPedData2.StopRate)));
                rowPedProportionQueued.Cells.Add(createValueCell(percentChange(networkPedData1.ProportionQueued, networkPedData2.ProportionQueued)));
                rowPedPerformanceIndex.Cells.Add(createValueCell(percentChange(networkPedData1.PerformanceIndex, networkPedData2.PerformanceIndex)));
                rowHourlyPedSeparator4.Cells.Add(createValueCell(""));
                rowPedOperatingCostTotal.Cells.Add(createValueCell(percentChange(networkPedData1.OperatingCostTotal, networkPedData2.OperatingCostTotal)));

                // The annual pedestrian headings show each network's own hours, the same values
                // used for the annual vehicle table.
                runPedHoursPerYear1.Text = nT_hours.ToString();
                runPedHoursPerYear2.Text = nT_hours2.ToString();

                rowAnnualPedTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonUnits") as string, TextAlignment.Left));
                rowAnnualPedDemandFlowsTotal.Cells.Add(createUnitCell(pedYStr));
                rowAnnualPedDelay.Cells.Add(createUnitCell(pedHYStr));
                rowAnnualPedEffectiveStops.Cells.Add(createUnitCell(pedYStr));
                rowAnnualPedTravelDistance.Cells.Add(createUnitCell(pedDistanceYStr));
                rowAnnualPedTravelTime.Cells.Add(createUnitCell(pedHYStr));
                rowAnnualPedSeparator1.Cells.Add(createUnitCell(""));
                rowAnnualPedOperatingCost.Cells.Add(createUnitCell(dollarYStr));

                rowAnnualPedTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonNetwork1") as string, TextAlignment.Right));
                // The annual pedestrian values are hourly totals times hours per year, formatted
                // with F0, so they have no group separators, unlike the N0 vehicle table. For
                // example, 120 × 2000 is shown as "240000".
                rowAnnualPedDemandFlowsTotal.Cells.Add(createValueCell((networkPedData1.DemandFlowTotal * nT_hours).ToString("F0")));
                rowAnnualPedDelay.Cells.Add(createValueCell((networkPedData1.DelayControlTotal * nT_hours).ToString("F0")));
                rowAnnualPedEffectiveStops.Cells.Add(createValueCell((networkPedData1.StopsTotal * nT_hours).ToString("F0")));
                rowAnnualPedTravelDistance.Cells.Add(createValueCell((networkPedData1.TravelDistanceTotal * nT_hours).ToString("F0")));
                rowAnnualPedTravelTime.Cells.Add(createValueCell((networkPedData1.TravelTimeTotal * nT_hours).ToString("F0")));
                rowAnnualPedSeparator1.Cells.Add(createValueCell(""));
                rowAnnualPedOperatingCost.Cells.Add(createValueCell((networkPedData1.OperatingCostTotal * nT_hours).ToString("F0")));

                rowAnnualPedTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonNetwork2") as string, TextAlignment.Right));
                rowAnnualPedDemandFlowsTotal.Cells.Add(createValueCell((networkPedData2.DemandFlowTotal * nT_hours2).ToString("F0")));
                rowAnnualPedDelay.Cells.Add(createValueCell((networkPedData2.DelayControlTotal * nT_hours2).ToString("F0")));
                rowAnnualPedEffectiveStops.Cells.Add(createValueCell((networkPedData2.StopsTotal * nT_hours2).ToString("F0")));
                rowAnnualPedTravelDistance.Cells.Add(createValueCell((networkPedData2.TravelDistanceTotal * nT_hours2).ToString("F0")));
                rowAnnualPedTravelTime.Cells.Add(createValueCell((networkPedData2.TravelTimeTotal * nT_hours2).ToString("F0")));
                rowAnnualPedSeparator1.Cells.Add(createValueCell(""));
                rowAnnualPedOperatingCost.Cells.Add(createValueCell((networkPedData2.OperatingCostTotal * nT_hours2).ToString("F0")));

                rowAnnualPedTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonDifference") as string, TextAlignment.Right));
                // As in the vehicle table, each side is annualised with its own hours before
                // subtracting.
                rowAnnualPedDemandFlowsTotal.Cells.Add(createValueCell((networkPedData2.DemandFlowTotal * nT_hours2 - networkPedData1.DemandFlowTotal * nT_hours).ToString("F0")));
                rowAnnualPedDelay.Cells.Add(createValueCell((networkPedData2.DelayControlTotal * nT_hours2 - networkPedData1.DelayControlTotal * nT_hours).ToString("F0")));
                rowAnnualPedEffectiveStops.Cells.Add(createValueCell((networkPedData2.StopsTotal * nT_hours2 - networkPedData1.StopsTotal * nT_hours).ToString("F0")));
                rowAnnualPedTravelDistance.Cells.Add(createValueCell((networkPedData2.TravelDistanceTotal * nT_hours2 - networkPedData1.TravelDistanceTotal * nT_hours).ToString("F0")));
                rowAnnualPedTravelTime.Cells.Add(createValueCell((networkPedData2.TravelTimeTotal * nT_hours2 - networkPedData1.TravelTimeTotal * nT_hours).ToString("F0")));
                rowAnnualPedSeparator1.Cells.Add(createValueCell(""));
                rowAnnualPedOperatingCost.Cells.Add(createValueCell((networkPedData2.OperatingCostTotal * nT_hours2 - networkPedData1.OperatingCostTotal * nT_hours).ToString("F0")));

                rowAnnualPedTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonPercentDifference") as string, TextAlignment.Right));
                // The annual pedestrian percentages use annualPercentChange. For example, 240000
                // to 300000 gives "25.0", and a zero base gives strNA1 or strNA2.
                rowAnnualPedDemandFlowsTotal.Cells.Add(createValueCell(annualPercentChange(networkPedData1.DemandFlowTotal * nT_hours, networkPedData2.DemandFlowTotal * nT_hours2)));
                rowAnnualPedDelay.Cells.Add(createValueCell(annualPercentChange(networkPedData1.DelayControlTotal * nT_hours, networkPedData2.DelayControlTotal * nT_hours2)));
                rowAnnualPedEffectiveStops.Cells.Add(createValueCell(annualPercentChange(networkPedData1.StopsTotal * nT_hours, networkPedData2.StopsTotal * nT_hours2)));
                rowAnnualPedTravelDistance.Cells.Add(createValueCell(annualPercentChange(networkPedData1.TravelDistanceTotal * nT_hours, networkPedData2.TravelDistanceTotal * nT_hours2)));
                rowAnnualPedTravelTime.Cells.Add(createValueCell(annualPercentChange(networkPedData1.TravelTimeTotal * nT_hours, networkPedData2.TravelTimeTotal * nT_hours2)));
                rowAnnualPedSeparator1.Cells.Add(createValueCell(""));
                rowAnnualPedOperatingCost.Cells.Add(createValueCell(annualPercentChange(networkPedData1.OperatingCostTotal * nT_hours, networkPedData2.OperatingCostTotal * nT_hours2)));
            }
            else
            {
                // Without running pedestrians on both networks, both pedestrian sections are taken
                // out of the document. Their rows were already emptied of value cells by the
                // clearing step.
                document.Blocks.Remove(sectionHourlyPedTable);
                document.Blocks.Remove(sectionAnnualPedTable);
            }

            // Person tables
            if (Output.OutputNetworkPerson == null || Output2.OutputNetworkPerson == null)
            {
                // Without a person record on both sides, both person sections are taken out of the
                // document, and the method ends before the second footnote group and the annual
                // person table are touched.
                document.Blocks.Remove(sectionHourlyPersTable);
                document.Blocks.Remove(sectionAnnualPersTable);
                return;
            }

            // The hourly section's presence decides for the pair, as with the pedestrian sections,
            // because this method adds and removes the two person sections together.
            if (!document.Blocks.Contains(sectionHourlyPersTable))
            {
                // The anchor is the annual pedestrian section if it is in the document, otherwise
                // the annual vehicle table. This keeps the order vehicle, pedestrian, person, and
                // it relies on the pedestrian sections having been settled above.
                document.Blocks.InsertAfter(document.Blocks.Contains(sectionAnnualPedTable) ? sectionAnnualPedTable : sectionAnnualTable, sectionHourlyPersTable);
                if (!document.Blocks.Contains(sectionAnnualPersTable))
                {
                    document.Blocks.InsertAfter(sectionHourlyPersTable, sectionAnnualPersTable);
                }
            }

            // Both person records are known to be non-null here because of the early return above.
            networkPersData1 = Output.OutputNetworkPerson;
            networkPersData2 = Output2.OutputNetworkPerson;

            rowTableHeaderPers.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonUnits") as string, TextAlignment.Left));
            // The person table reuses the speed and cost labels and takes its own person-based
            // flow and distance labels.
            rowPersTravelSpeed.Cells.Add(createUnitCell(speedStr));
            rowPersTravelDistanceTotal.Cells.Add(createUnitCell(persDistanceHStr));
            rowPersTravelTimeTotal.Cells.Add(createUnitCell(persHHStr));
            rowHourlyPersSeparator1.Cells.Add(createUnitCell(""));
            rowPersDemandFlowsTotal.Cells.Add(createUnitCell(persHStr));
            rowPersArrivalFlowsTotal.Cells.Add(createUnitCell(persHStr));
            rowHourlyPersSeparator2.Cells.Add(createUnitCell(""));
            rowPersControlDelayTotal.Cells.Add(createUnitCell(persHHStr));
            rowPersControlDelayAverage.Cells.Add(createUnitCell(secStr));
            rowPersControlDelayWorstMovement.Cells.Add(createUnitCell(secStr));
            rowHourlyPersSeparator3.Cells.Add(createUnitCell(""));
            rowPersTotalEffectiveStops.Cells.Add(createUnitCell(persHStr));
            rowPersEffectiveStopRate.Cells.Add(createUnitCell(""));
            rowPersProportionQueued.Cells.Add(createUnitCell(""));
            rowPersPerformanceIndex.Cells.Add(createUnitCell(""));
            rowHourlyPersSeparator4.Cells.Add(createUnitCell(""));
            rowPersOperatingCostTotal.Cells.Add(createUnitCell(dollarHStr));

            rowTableHeaderPers.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonNetwork1") as string, TextAlignment.Right));
            // The person columns mirror the pedestrian layout, except that the worst-movement row
            // follows the version 9.0 rule used in the vehicle table.
            rowPersTravelSpeed.Cells.Add(createValueCell(networkPersData1.TravelSpeed.ToString("F1")));
            rowPersTravelDistanceTotal.Cells.Add(createValueCell(networkPersData1.TravelDistanceTotal.ToString("F1")));
            rowPersTravelTimeTotal.Cells.Add(createValueCell(networkPersData1.TravelTimeTotal.ToString("F1")));
            rowHourlyPersSeparator1.Cells.Add(createValueCell(""));
            rowPersDemandFlowsTotal.Cells.Add(createValueCell(networkPersData1.DemandFlowTotal.ToString("F0")));
            rowPersArrivalFlowsTotal.Cells.Add(createValueCell(networkPersData1.ArrivalFlowTotal.ToString("F0")));
            rowHourlyPersSeparator2.Cells.Add(createValueCell(""));
            rowPersControlDelayTotal.Cells.Add(createValueCell(networkPersData1.DelayControlTotal.ToString("F2")));
            rowPersControlDelayAverage.Cells.Add(createValueCell(networkPersData1.DelayControlAverage.ToString("F1")));
            // A version 9.0 output on either side replaces the person worst-movement value with
            // the marked dash, using the same marker as the vehicle table.
            if (hasVersion9)
            {
                rowPersControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(superscriptCharacter, "-", TextAlignment.Right));
            }
            else
            {
                rowPersControlDelayWorstMovement.Cells.Add(createValueCell(networkPersData1.DelayControlAverageWorstMovement.ToString("F1")));
            }
            rowHourlyPersSeparator3.Cells.Add(createValueCell(""));
            rowPersTotalEffectiveStops.Cells.Add(createValueCell(networkPersData1.StopsTotal.ToString("F0")));
            rowPersEffectiveStopRate.Cells.Add(createValueCell(networkPersData1.StopRate.ToString("F2")));
            rowPersProportionQueued.Cells.Add(createValueCell(networkPersData1.ProportionQueued.ToString("F2")));
            rowPersPerformanceIndex.Cells.Add(createValueCell(networkPersData1.PerformanceIndex.ToString("F1")));
            rowHourlyPersSeparator4.Cells.Add(createValueCell(""));
            rowPersOperatingCostTotal.Cells.Add(createValueCell(networkPersData1.OperatingCostTotal.ToString("F2")));

            rowTableHeaderPers.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonNetwork2") as string, TextAlignment.Right));
            // Network 2's person values are filled in the same row order as Network 1's.
            rowPersTravelSpeed.Cells.Add(createValueCell(networkPersData2.TravelSpeed.ToString("F1")));
            rowPersTravelDistanceTotal.Cells.Add(createValueCell(networkPersData2.TravelDistanceTotal.ToString("F1")));
            rowPersTravelTimeTotal.Cells.Add(createValueCell(networkPersData2.TravelTimeTotal.ToString("F1")));
            rowHourlyPersSeparator1.Cells.Add(createValueCell(""));
            rowPersDemandFlowsTotal.Cells.Add(createValueCell(networkPersData2.DemandFlowTotal.ToString("F0")));
            rowPersArrivalFlowsTotal.Cells.Add(createValueCell(networkPersData2.ArrivalFlowTotal.ToString("F0")));
            rowHourlyPersSeparator2.Cells.Add(createValueCell(""));
            rowPersControlDelayTotal.Cells.Add(createValueCell(networkPersData2.DelayControlTotal.ToString("F2")));
            rowPersControlDelayAverage.Cells.Add(createValueCell(networkPersData2.DelayControlAverage.ToString("F1")));
            if (hasVersion9)
            {
                rowPersControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(superscriptCharacter, "-", TextAlignment.Right));
            }
            else
            {
                rowPersControlDelayWorstMovement.Cells.Add(createValueCell(networkPersData2.DelayControlAverageWorstMovement.ToString("F1")));
            }
            rowHourlyPersSeparator3.Cells.Add(createValueCell(""));
            rowPersTotalEffectiveStops.Cells.Add(createValueCell(networkPersData2.StopsTotal.ToString("F0")));
            rowPersEffectiveStopRate.Cells.Add(createValueCell(networkPersData2.StopRate.ToString("F2")));
            rowPersProportionQueued.Cells.Add(createValueCell(networkPersData2.ProportionQueued.ToString("F2")));
            rowPersPerformanceIndex.Cells.Add(createValueCell(networkPersData2.PerformanceIndex.ToString("F1")));
            rowHourlyPersSeparator4.Cells.Add(createValueCell(""));
            rowPersOperatingCostTotal.Cells.Add(createValueCell(networkPersData2.OperatingCostTotal.ToString("F2")));

            rowTableHeaderPers.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonDifference") as string, TextAlignment.Right));
            // Person differences are network 2 minus network 1 and keep each row's decimals.
            rowPersTravelSpeed.Cells.Add(createValueCell((networkPersData2.TravelSpeed - networkPersData1.TravelSpeed).ToString("F1")));
            rowPersTravelDistanceTotal.Cells.Add(createValueCell((networkPersData2.TravelDistanceTotal - networkPersData1.TravelDistanceTotal).ToString("F1")));
            rowPersTravelTimeTotal.Cells.Add(createValueCell((networkPersData2.TravelTimeTotal - networkPersData1.TravelTimeTotal).ToString("F1")));
            rowHourlyPersSeparator1.Cells.Add(createValueCell(""));
            rowPersDemandFlowsTotal.Cells.Add(createValueCell((networkPersData2.DemandFlowTotal - networkPersData1.DemandFlowTotal).ToString("F0")));
            rowPersArrivalFlowsTotal.Cells.Add(createValueCell((networkPersData2.ArrivalFlowTotal - networkPersData1.ArrivalFlowTotal).ToString("F0")));
            rowHourlyPersSeparator2.Cells.Add(createValueCell(""));
            rowPersControlDelayTotal.Cells.Add(createValueCell((networkPersData2.DelayControlTotal - networkPersData1.DelayControlTotal).ToString("F2")));
            rowPersControlDelayAverage.Cells.Add(createValueCell((networkPersData2.DelayControlAverage - networkPersData1.DelayControlAverage).ToString("F1")));
            if (hasVersion9)
            {
                rowPersControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(superscriptCharacter, "-", TextAlignment.Right));
            }
            else
            {
                rowPersControlDelayWorstMovement.Cells.Add(createValueCell((networkPersData2.DelayControlAverageWorstMovement - networkPersData1.DelayControlAverageWorstMovement).ToString("F1")));
            }
            rowHourlyPersSeparator3.Cells.Add(createValueCell(""));
            rowPersTotalEffectiveStops.Cells.Add(createValueCell((networkPersData2.StopsTotal - networkPersData1.StopsTotal).ToString("F0")));
            rowPersEffectiveStopRate.Cells.Add(createValueCell((networkPersData2.StopRate - networkPersData1.StopRate).ToString("F2")));
            rowPersProportionQueued.Cells.Add(createValueCell((networkPersData2.ProportionQueued - networkPersData1.ProportionQueued).ToString("F2")));
            rowPersPerformanceIndex.Cells.Add(createValueCell((networkPersData2.PerformanceIndex - networkPersData1.PerformanceIndex).ToString("F1")));
            rowHourlyPersSeparator4.Cells.Add(createValueCell(""));
            rowPersOperatingCostTotal.Cells.Add(createValueCell((networkPersData2.OperatingCostTotal - networkPersData1.OperatingCostTotal).ToString("F2")));

            rowTableHeaderPers.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonPercentDifference") as string, TextAlignment.Right));
            // The hourly person percentages, flows included, go through percentChange rather than
            // percentChangeOfFlow.
            rowPersTravelSpeed.Cells.Add(createValueCell(percentChange(networkPersData1.TravelSpeed, networkPersData2.TravelSpeed)));
            rowPersTravelDistanceTotal.Cells.Add(createValueCell(percentChange(networkPersData1.TravelDistanceTotal, networkPersData2.TravelDistanceTotal)));
            rowPersTravelTimeTotal.Cells.Add(createValueCell(percentChange(networkPersData1.TravelTimeTotal, networkPersData2.TravelTimeTotal)));
            rowHourlyPersSeparator1.Cells.Add(createValueCell(""));
            rowPersDemandFlowsTotal.Cells.Add(createValueCell(percentChange(networkPersData1.DemandFlowTotal, networkPersData2.DemandFlowTotal)));
            rowPersArrivalFlowsTotal.Cells.Add(createValueCell(percentChange(networkPersData1.ArrivalFlowTotal, networkPersData2.ArrivalFlowTotal)));
            rowHourlyPersSeparator2.Cells.Add(createValueCell(""));
            rowPersControlDelayTotal.Cells.Add(createValueCell(percentChange(networkPersData1.DelayControlTotal, networkPersData2.DelayControlTotal)));
            rowPersControlDelayAverage.Cells.Add(createValueCell(percentChange(networkPersData1.DelayControlAverage, networkPersData2.DelayControlAverage)));
            // The percent column also shows the marked dash when hasVersion9 is set, so every
            // person worst-movement cell is marked consistently.
            if (hasVersion9)
            {
                rowPersControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(superscriptCharacter, "-", TextAlignment.Right));
            }
            else
            {
                rowPersControlDelayWorstMovement.Cells.Add(createValueCell(percentChange(networkPersData1.DelayControlAverageWorstMovement, networkPersData2.DelayControlAverageWorstMovement)));
            }
            rowHourlyPersSeparator3.Cells.Add(createValueCell(""));
            rowPersTotalEffectiveStops.Cells.Add(createValueCell(percentChange(networkPersData1.StopsTotal, networkPersData2.StopsTotal)));
            rowPersEffectiveStopRate.Cells.Add(createValueCell(percentChange(networkPersData1.StopRate, networkPersData2.StopRate)));
            rowPersProportionQueued.Cells.Add(createValueCell(percentChange(networkPersData1.ProportionQueued, networkPersData2.ProportionQueued)));
            rowPersPerformanceIndex.Cells.Add(createValueCell(percentChange(networkPersData1.PerformanceIndex, networkPersData2.PerformanceIndex)));
            rowHourlyPersSeparator4.Cells.Add(createValueCell(""));
            rowPersOperatingCostTotal.Cells.Add(createValueCell(percentChange(networkPersData1.OperatingCostTotal, networkPersData2.OperatingCostTotal)));

            // A second footnote group under the person tables is fetched by name and filled from
            // the same map, so a version 9.0 marker used in the person table has its footnote next
            // to it.
            TableRowGroup tablerowgroupNumberedFootnote2 = FindName("tablerowgroupNumberedFootnote2") as TableRowGroup;
            // It is cleared first for the same reason as the first footnote group, so repeated
            // calls do not stack footnotes.
            tablerowgroupNumberedFootnote2.Rows.Clear();
            PopulateFootnotes(tablerowgroupNumberedFootnote2, superscriptToFootnoteNumberMap);

            // The annual person headings show the same per-network hours as the vehicle and
            // pedestrian headings.
            runPersHoursPerYear1.Text = nT_hours.ToString();
            runPersHoursPerYear2.Text = nT_hours2.ToString();

            // The annual person units use the Y-suffixed person labels, the distance label chosen
            // by Units, and the annual cost label.
            rowAnnualPersTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonUnits") as string, TextAlignment.Left));
            rowAnnualPersDemandFlowsTotal.Cells.Add(createUnitCell(persYStr));
            rowAnnualPersDelay.Cells.Add(createUnitCell(persHYStr));
            rowAnnualPersEffectiveStops.Cells.Add(createUnitCell(persYStr));
            rowAnnualPersTravelDistance.Cells.Add(createUnitCell(persDistanceYStr));
            rowAnnualPersTravelTime.Cells.Add(createUnitCell(persHYStr));
            rowAnnualPersSeparator1.Cells.Add(createUnitCell(""));
            rowAnnualPersOperatingCost.Cells.Add(createUnitCell(dollarYStr));

            rowAnnualPersTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonNetwork1") as string, TextAlignment.Right));
            // Annual person values are hourly totals times network 1's hours, formatted with F0
            // like the pedestrian table.
            rowAnnualPersDemandFlowsTotal.Cells.Add(createValueCell((networkPersData1.DemandFlowTotal * nT_hours).ToString("F0")));
            rowAnnualPersDelay.Cells.Add(createValueCell((networkPersData1.DelayControlTotal * nT_hours).ToString("F0")));
            rowAnnualPersEffectiveStops.Cells.Add(createValueCell((networkPersData1.StopsTotal * nT_hours).ToString("F0")));
            rowAnnualPersTravelDistance.Cells.Add(createValueCell((networkPersData1.TravelDistanceTotal * nT_hours).ToString("F0")));
            rowAnnualPersTravelTime.Cells.Add(createValueCell((networkPersData1.TravelTimeTotal * nT_hours).ToString("F0")));
            rowAnnualPersSeparator1.Cells.Add(createValueCell(""));
            rowAnnualPersOperatingCost.Cells.Add(createValueCell((networkPersData1.OperatingCostTotal * nT_hours).ToString("F0")));

            rowAnnualPersTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonNetwork2") as string, TextAlignment.Right));
            // Network 2's annual person values are scaled by nT_hours2.
            rowAnnualPersDemandFlowsTotal.Cells.Add(createValueCell((networkPersData2.DemandFlowTotal * nT_hours2).ToString("F0")));
            rowAnnualPersDelay.Cells.Add(createValueCell((networkPersData2.DelayControlTotal * nT_hours2).ToString("F0")));
            rowAnnualPersEffectiveStops.Cells.Add(createValueCell((networkPersData2.StopsTotal * nT_hours2).ToString("F0")));
            rowAnnualPersTravelDistance.Cells.Add(createValueCell((networkPersData2.TravelDistanceTotal * nT_hours2).ToString("F0")));
            rowAnnualPersTravelTime.Cells.Add(createValueCell((networkPersData2.TravelTimeTotal * nT_hours2).ToString("F0")));
            rowAnnualPersSeparator1.Cells.Add(createValueCell(""));
            rowAnnualPersOperatingCost.Cells.Add(createValueCell((networkPersData2.OperatingCostTotal * nT_hours2).ToString("F0")));

            rowAnnualPersTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonDifference") as string, TextAlignment.Right));
            // As in the other annual tables, the difference is taken between the annualised
            // values, so unequal hours alone can make it non-zero.
            rowAnnualPersDemandFlowsTotal.Cells.Add(createValueCell((networkPersData2.DemandFlowTotal * nT_hours2 - networkPersData1.DemandFlowTotal * nT_hours).ToString("F0")));
            rowAnnualPersDelay.Cells.Add(createValueCell((networkPersData2.DelayControlTotal * nT_hours2 - networkPersData1.DelayControlTotal * nT_hours).ToString("F0")));
            rowAnnualPersEffectiveStops.Cells.Add(createValueCell((networkPersData2.StopsTotal * nT_hours2 - networkPersData1.StopsTotal * nT_hours).ToString("F0")));
            rowAnnualPersTravelDistance.Cells.Add(createValueCell((networkPersData2.TravelDistanceTotal * nT_hours2 - networkPersData1.TravelDistanceTotal * nT_hours).ToString("F0")));
            rowAnnualPersTravelTime.Cells.Add(createValueCell((networkPersData2.TravelTimeTotal * nT_hours2 - networkPersData1.TravelTimeTotal * nT_hours).ToString("F0")));
            rowAnnualPersSeparator1.Cells.Add(createValueCell(""));
            rowAnnualPersOperatingCost.Cells.Add(createValueCell((networkPersData2.OperatingCostTotal * nT_hours2 - networkPersData1.OperatingCostTotal * nT_hours).ToString("F0")));

            rowAnnualPersTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonPercentDifference") as string, TextAlignment.Right));
            // The annual person percentages use annualPercentChange on the annualised values, with
            // strNA1 or strNA2 when network 1's annual value is zero.
            rowAnnualPersDemandFlowsTotal.Cells.Add(createValueCell(annualPercentChange(networkPersData1.DemandFlowTotal * nT_hours, networkPersData2.DemandFlowTotal * nT_hours2)));
            rowAnnualPersDelay.Cells.Add(createValueCell(annualPercentChange(networkPersData1.DelayControlTotal * nT_hours, networkPersData2.DelayControlTotal * nT_hours2)));
            rowAnnualPersEffectiveStops.Cells.Add(createValueCell(annualPercentChange(networkPersData1.StopsTotal * nT_hours, networkPersData2.StopsTotal * nT_hours2)));
            rowAnnualPersTravelDistance.Cells.Add(createValueCell(annualPercentChange(networkPersData1.TravelDistanceTotal * nT_hours, networkPersData2.TravelDistanceTotal * nT_hours2)));
            rowAnnualPersTravelTime.Cells.Add(createValueCell(annualPercentChange(networkPersData1.TravelTimeTotal * nT_hours, networkPersData2.TravelTimeTotal * nT_hours2)));
            rowAnnualPersSeparator1.Cells.Add(createValueCell(""));
            // The operating cost percentage is the last cell appended. Nothing after it runs, so
            // this is where the person path ends.
            rowAnnualPersOperatingCost.Cells.Add(createValueCell(annualPercentChange(networkPersData1.OperatingCostTotal * nT_hours, networkPersData2.OperatingCostTotal * nT_hours2)));
        }
    }
}
