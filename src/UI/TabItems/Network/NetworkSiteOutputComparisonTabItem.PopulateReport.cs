/*
 * Fills a WPF flow-document report that compares the output of two network sites side by side, in
 * vehicle, pedestrian and person tables, each with an hourly and an annual part. PopulateReport
 * stops early if either site or its output set is missing. Otherwise it strips the data cells left
 * by any previous run and picks unit strings by the first site's unit system. It then appends
 * cells row by row in a fixed column order: units, Site 1, Site 2, difference and percent
 * difference. Footnote markers gathered along the way go into one shared dictionary, which is
 * rendered under the vehicle and person tables.
 */
using AlroVex.SI.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.TabItems.Network
{
    /// <summary>
    /// Site output report code
    /// </summary>
    public partial class NetworkSiteOutputComparisonTabItem
    {
        #region Report population


        /// <summary>
        /// Fill the report with its contents.
        /// </summary>
        protected override void PopulateReport()
        {
            // Both sites are needed for every column, so a missing first site leaves the report
            // exactly as the last population left it, with no cells cleared or added.
            if (NetworkSite == null)
                return;
            // The same early exit applies to the second site; nothing below runs without both.
            if (NetworkSite2 == null)
                return;

            // Runs before the output sets are checked, so it still takes effect when a later guard
            // returns early.
            updateLicenceCategoryTitle();

            // Initialise footnotes hash table, footnote IDs and site names
            SortedDictionary<string, string> framFootnote = new();


            // Superscript marker placed on cells that cannot show a value for older output. It
            // stays empty unless one of the two output sets reports version "9.0". It is then set
            // to "1" and registered as a footnote key.
            string framSuperscript_FN1 = "";


            // Get site IDs
            Site framSite = NetworkSite.Site;
            // Site 2 values are taken from the second network site; the two sites may belong to
            // the same project or to different ones.
            Site framSite2 = NetworkSite2.Site;
            // The output sets can be null when a site has no stored output. They are read here but
            // tested only after the project file names are written.
            Outputset framOS = NetworkSite.SiteOutputset;
            Outputset framOS2 = NetworkSite2.SiteOutputset;
            string framProjectFileNames;
            // The project-file line starts with the first site's full path, and the second path is
            // appended only if the second site's Project object differs.
            framProjectFileNames = framSite.Project.OriginalProjectFileFullPath;
            // Example: both sites in one project give a single path. Sites from two projects give
            // "pathA; pathB", with a semicolon and a space between them.
            if (framSite2.Project != framSite.Project)
                framProjectFileNames = framProjectFileNames + "; " + framSite2.Project.OriginalProjectFileFullPath;
            // Written before the output-set checks, so the file name line updates even when the
            // method returns right after.
            runProjectsFileName.Text = framProjectFileNames;

            // If either output set is missing, the method returns with the new project file names
            // shown but all tables still holding their previous cells.
            if (framOS == null)
                return;
            if (framOS2 == null)
                return;

            // The text for "not applicable" comes from the same resource key as _NA. This copy is
            // used for level-of-service columns, because letter grades cannot be subtracted or
            // given a percentage.
            string _LOS_NA = TryFindResource("reportValueNAText") as string;
            // Shown as the percentage when the Site 1 base value is zero and the difference is
            // also zero. It matches how a true zero percent would look under the "F1" format, so
            // "no change" reads the same either way.
            string _zero1NA = "0.0";
            // Used as the percentage when the Site 1 base is zero but Site 2 differs, where
            // dividing by the base would be undefined.
            string _NA = TryFindResource("reportValueNAText") as string;

            // Local machine time, read once so the long date and the long time in the footer come
            // from the same instant.
            DateTime framNow = DateTime.Now;
            // The footer resource is a format string with one placeholder, filled with the date
            // and time joined by a single space.
            runTimestamp.Text = string.Format(TryFindResource("reportFooterCreated") as string, framNow.ToLongDateString() + " " + framNow.ToLongTimeString());
            // Shows or hides the unlicensed-text row inside the report title row group; it runs on
            // every population.
            CheckUnlicensedTextVisibility(rowUnlicensed, rowgroupReportTitle);

            // Remove columns from any previous population
            // ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
            void clearRow(TableRow row)
            {
                // Every row keeps its first cell, the row label from the document markup, and
                // loses all cells after it. Without this step each repopulation would append
                // another set of unit and value columns to the right of the old ones.
                if (row.Cells.Count > 1)
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
            }

            // Applies the same clearing to every row currently in the group, including the blank
            // separator rows, so each starts from just its label.
            void clearRowGroup(TableRowGroup group)
            {
                foreach (TableRow trow in group.Rows)
                    clearRow(trow);
            }

            // Each section's header row, body group and footer row are cleared before any cell is
            // added. All later code assumes each row holds only its label at this point, and
            // appends cells in column order from there.
            clearRow(rowTableHeader);
            clearRowGroup(tablerowgroupHourly);
            clearRow(rowHourlyFooter);
            clearRow(rowAnnualTableHeader);
            clearRowGroup(tablerowgroupAnnual);
            clearRow(rowAnnualFooter);
            clearRow(rowTableHeaderPed);
            clearRowGroup(tablerowgroupHourlyPed);
            clearRow(rowHourlyPedFooter);
            clearRow(rowAnnualTableHeaderPed);
            clearRowGroup(tablerowgroupAnnualPed);
            clearRow(rowAnnualPedFooter);
            clearRow(rowTableHeaderPerson);
            clearRowGroup(tablerowgroupHourlyPerson);
            clearRow(rowHourlyPersonFooter);
            clearRow(rowAnnualTableHeaderPerson);
            clearRowGroup(tablerowgroupAnnualPerson);
            clearRow(rowAnnualPersonFooter);

            // Vehicle results for each site. Every hourly and annual vehicle cell below reads from
            // these two objects.
            Output_site_vehicle framOSis;
            Output_site_vehicle framOSis2;
            // Read from the output sets tested above; no separate null test is made on the vehicle
            // output objects themselves.
            framOSis = framOS.OutputSiteVehicle;
            framOSis2 = framOS2.OutputSiteVehicle;

            // Cycle time row is only shown when both sites are signalised
            if ((framOS.Site.IsSignals == true) && (framOS2.Site.IsSignals == true))
            {
                // Rows[2] is read without a bounds check, so the hourly group is expected to hold
                // at least three rows. If slot 2 already holds rowCycleTime, the row pair is
                // already in place and is not inserted twice.
                if (tablerowgroupHourly.Rows[2].Name != "rowCycleTime")
                {
                    // FindName looks the rows up by their markup names. The cycle time row goes
                    // into slot 2 and its separator into slot 3, keeping both directly under the
                    // first two rows.
                    tablerowgroupHourly.Rows.Insert(2, (TableRow)FindName("rowCycleTime"));
                    tablerowgroupHourly.Rows.Insert(3, (TableRow)FindName("rowHourlySeparator"));
                }
            }
            else if (tablerowgroupHourly.Rows[2].Name == "rowCycleTime")
            {
                // Removing index 2 twice takes out the pair. After the cycle time row goes, the
                // separator that sat at index 3 moves into index 2 and is removed by the second
                // call.
                tablerowgroupHourly.Rows.RemoveAt(2);
                tablerowgroupHourly.Rows.RemoveAt(2);
            }

            // Unit strings
            // ~~~~~~~~~~~~
            string unitstring_Veh = TryFindResource("unitstring_Veh") as string;
            // TryFindResource returns null instead of throwing when a key is missing, so each unit
            // string may be null and the unit cell would then get null text.
            string unitstring_Veh_H = TryFindResource("unitstring_Veh_H") as string;
            string unitstring_VehH_H = TryFindResource("unitstring_VehH_H") as string;
            string unitstring_Veh_Y = TryFindResource("unitstring_Veh_Y") as string;
            string unitstring_VehH_Y = TryFindResource("unitstring_VehH_Y") as string;
            string unitstring_Ped_H = TryFindResource("unitstring_Ped_H") as string;
            string unitstring_PedH_H = TryFindResource("unitstring_PedH_H") as string;
            string unitstring_Ped_Y = TryFindResource("unitstring_Ped_Y") as string;
            string unitstring_PedH_Y = TryFindResource("unitstring_PedH_Y") as string;
            string unitstring_Pers_H = TryFindResource("unitstring_Pers_H") as string;
            string unitstring_PersH_H = TryFindResource("unitstring_PersH_H") as string;
            string unitstring_Pers_Y = TryFindResource("unitstring_Pers_Y") as string;
            string unitstring_PersH_Y = TryFindResource("unitstring_PersH_Y") as string;
            string unitstring_Sec = TryFindResource("unitstring_Sec") as string;
            string unitstring_Percentage = TryFindResource("unitstring_Percentage") as string;
            // The hourly and yearly cost units are format strings filled with the first site's
            // Costunit. Site 2's cost unit is not used, so both cost columns carry the first
            // site's currency label.
            string unitstring_Dollar_H = string.Format(TryFindResource("unitstring_Dollar_H") as string, framSite.Costunit);
            string unitstring_Kg_H = TryFindResource("unitstring_Kg_H") as string;
            string unitstring_Dollar_Y = string.Format(TryFindResource("unitstring_Dollar_Y") as string, framSite.Costunit);
            string unitstring_Kg_Y = TryFindResource("unitstring_Kg_Y") as string;

            // These unit strings depend on the unit system and are assigned in both branches
            // below, which satisfies definite assignment before use.
            string unitstring_Distance;
            string unitstring_Speed;
            string unitstring_Fuel_H;
            string unitstring_VehDistance_H;
            string unitstring_PedDistance_H;
            string unitstring_PersDistance_H;
            string unitstring_Fuel_Y;
            string unitstring_VehDistance_Y;
            string unitstring_PedDistance_Y;
            string unitstring_PersDistance_Y;

            // Units equal to 1 selects feet, miles per hour, gallons and mile-based distance
            // units. Any other value, not just one specific code, falls to the metric branch. Only
            // the first site's setting is read, so both sites' values are labelled with its units.
            if (framSite.Units == 1)
            {
                unitstring_Distance = TryFindResource("unitstring_Ft") as string;
                unitstring_Speed = TryFindResource("unitstring_Mph") as string;
                unitstring_Fuel_H = TryFindResource("unitstring_Gal_H") as string;
                unitstring_VehDistance_H = TryFindResource("unitstring_VehMile_H") as string;
                unitstring_PedDistance_H = TryFindResource("unitstring_PedMile_H") as string;
                unitstring_PersDistance_H = TryFindResource("unitstring_PersMile_H") as string;
                unitstring_Fuel_Y = TryFindResource("unitstring_Gal_Y") as string;
                unitstring_VehDistance_Y = TryFindResource("unitstring_VehMile_Y") as string;
                unitstring_PedDistance_Y = TryFindResource("unitstring_PedMile_Y") as string;
                unitstring_PersDistance_Y = TryFindResource("unitstring_PersMile_Y") as string;
            }
            else
            {
                // Metric labels: metres, kilometres per hour, litres and kilometre-based
                // distances, in hourly and yearly forms.
                unitstring_Distance = TryFindResource("unitstring_M") as string;
                unitstring_Speed = TryFindResource("unitstring_Km_H") as string;
                unitstring_Fuel_H = TryFindResource("unitstring_L_H") as string;
                unitstring_VehDistance_H = TryFindResource("unitstring_VehKm_H") as string;
                unitstring_PedDistance_H = TryFindResource("unitstring_PedKm_H") as string;
                unitstring_PersDistance_H = TryFindResource("unitstring_PersKm_H") as string;
                unitstring_Fuel_Y = TryFindResource("unitstring_L_Y") as string;
                unitstring_VehDistance_Y = TryFindResource("unitstring_VehKm_Y") as string;
                unitstring_PedDistance_Y = TryFindResource("unitstring_PedKm_Y") as string;
                unitstring_PersDistance_Y = TryFindResource("unitstring_PersKm_Y") as string;
            }

            // Replace variables
            // ~~~~~~~~~~~~~~~~~
            int percentileQueue1ForCalc = NetworkSite.Network.PercentileQueueForCalculation;
            // Each site's network carries its own back-of-queue percentile, so the two may differ
            // even when the sites are comparable.
            int percentileQueue2ForCalc = NetworkSite2.Network.PercentileQueueForCalculation;

            // Equal percentiles let the queue row labels state the actual percentage taken from
            // the first network.
            if (percentileQueue1ForCalc == percentileQueue2ForCalc)
            {
                // The percentile is already formatted as text by the network and is placed into
                // both the vehicles label and the distance label.
                string framPercentBackOfQueue = NetworkSite.Network.stringPercentBackOfQueue;
                runPercentileBackQueueVehicles.Text = string.Format(TryFindResource("reportIntersectionSummaryPercentileBackQueueVehicles") as string, framPercentBackOfQueue);
                runPercentileBackQueueDistance.Text = string.Format(TryFindResource("reportIntersectionSummaryPercentileBackQueueDistance") as string, framPercentBackOfQueue);
                // Cleared on this branch so a footnote from an earlier population with differing
                // percentiles does not linger.
                runBackOfQueueFootNote.Text = "";
            }
            else
            {
                // With differing percentiles the labels get a generic placeholder instead of a
                // number, and the footnote carries both real values.
                string framXXPercentBackOfQueue = TryFindResource("reportSiteOutputComparisonXXPercentBackOfQueue") as string;
                runPercentileBackQueueVehicles.Text = string.Format(TryFindResource("reportIntersectionSummaryPercentileBackQueueVehicles") as string, framXXPercentBackOfQueue);
                runPercentileBackQueueDistance.Text = string.Format(TryFindResource("reportIntersectionSummaryPercentileBackQueueDistance") as string, framXXPercentBackOfQueue);
                // The footnote format takes two arguments. With a first network at 95 and a second
                // at 90, 95 fills the first slot and 90 the second.
                runBackOfQueueFootNote.Text =
                    string.Format(TryFindResource("reportSiteOutputComparisonXXPercentBackOfQueueFootNote") as string, percentileQueue1ForCalc, percentileQueue2ForCalc);
            }

            // Table header row 
            // ~~~~~~~~~~~~~~~~
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonUnits") as string, TextAlignment.Left));

            // The version and version-separator rows take blank unit cells, so every row gains
            // exactly one cell for the units column.
            rowOutputVersion.Cells.Add(createUnitCell(""));
            rowHourlySeparatorVersion.Cells.Add(createUnitCell(""));

            // The same both-signalised test as the row insertion above. Cells go to rowCycleTime
            // only while that row is shown.
            if ((framOS.Site.IsSignals == true) && (framOS2.Site.IsSignals == true))
            {
                rowCycleTime.Cells.Add(createUnitCell(unitstring_Sec));
            }

            // The unit column's strings come from the branch chosen by the first site's unit
            // system.
            rowTravelSpeed.Cells.Add(createUnitCell(unitstring_Speed));
            rowTravelDistanceTotal.Cells.Add(createUnitCell(unitstring_VehDistance_H));
            rowTravelTimeTotal.Cells.Add(createUnitCell(unitstring_VehH_H));

            // Separator rows get an empty cell in each column, which keeps their cell count in
            // step with the data rows around them.
            rowHourlySeparator1.Cells.Add(createUnitCell(""));

            rowDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Veh_H));
            rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitstring_Veh_H));
            rowPercentHV.Cells.Add(createUnitCell(unitstring_Percentage));
            rowArrivalPercentHV.Cells.Add(createUnitCell(unitstring_Percentage));
            // Degree of saturation is a ratio and has no unit, so its unit cell is blank.
            rowDegSat.Cells.Add(createUnitCell(""));
            rowPracticalSpareCapacity.Cells.Add(createUnitCell(unitstring_Percentage));
            rowEffectiveIntersectionCapacity.Cells.Add(createUnitCell(unitstring_Veh_H));

            rowHourlySeparator2.Cells.Add(createUnitCell(""));

            rowControlDelayTotal.Cells.Add(createUnitCell(unitstring_VehH_H));
            rowControlDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
            rowControlDelayWorstLane.Cells.Add(createUnitCell(unitstring_Sec));
            rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitstring_Sec));
            rowGeometricDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
            rowStoplineDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
            rowIdlingTimeAverage.Cells.Add(createUnitCell(unitstring_Sec));
            // Level of service is a letter grade and has no unit.
            rowIntersectionLOS.Cells.Add(createUnitCell(""));

            rowHourlySeparator3.Cells.Add(createUnitCell(""));

            // The queue in vehicles uses the plain vehicle unit; queue distance uses the distance
            // unit from the unit-system branch.
            rowBackQueueVehicles.Cells.Add(createUnitCell(unitstring_Veh));
            rowBackQueueDistance.Cells.Add(createUnitCell(unitstring_Distance));
            rowQueueStorageRatioWorstLane.Cells.Add(createUnitCell(""));

            rowTotalEffectiveStops.Cells.Add(createUnitCell(unitstring_Veh_H));
            rowEffectiveStopRate.Cells.Add(createUnitCell(""));
            rowProportionQueued.Cells.Add(createUnitCell(""));
            rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));

            rowHourlySeparator4.Cells.Add(createUnitCell(""));

            // The cost unit here already has the first site's cost unit substituted in.
            rowOperatingCostTotal.Cells.Add(createUnitCell(unitstring_Dollar_H));
            rowFuelConsumptionTotal.Cells.Add(createUnitCell(unitstring_Fuel_H));
            rowCarbonDioxideTotal.Cells.Add(createUnitCell(unitstring_Kg_H));
            rowHydrocarbonsTotal.Cells.Add(createUnitCell(unitstring_Kg_H));
            rowCarbonMonoxideTotal.Cells.Add(createUnitCell(unitstring_Kg_H));
            rowNOxTotal.Cells.Add(createUnitCell(unitstring_Kg_H));

            // The footer row gets an empty unit cell so it also spans the units column.
            rowHourlyFooter.Cells.Add(createUnitCell(""));


            // Superscript footnote for version 9.0 output
            string vartovqp;
            // Counts characters through LINQ's Count on the string, the same as its length. A
            // version such as "9.0.1" is cut to its first three characters, "9.0". Versions
            // shorter than three characters, such as "9", are kept whole.
            if (framOS.GeneratedByVersion.Count() < 3)
                vartovqp = framOS.GeneratedByVersion;
            else
                vartovqp = framOS.GeneratedByVersion.Substring(0, 3);

            string tovqp;
            // The same prefix rule for the second site's output version.
            if (framOS2.GeneratedByVersion.Count() < 3)
                tovqp = framOS2.GeneratedByVersion;
            else
                tovqp = framOS2.GeneratedByVersion.Substring(0, 3);


            // If either output came from a "9.0" version, its worst-lane and worst-movement delays
            // are replaced by dashes in every column of both sites, not only in that site's
            // column.
            if ((vartovqp == "9.0") || (tovqp == "9.0"))
            {
                framSuperscript_FN1 = "1";
                // Registers the footnote key in the dictionary that is later passed to
                // PopulateFootnotes for both the vehicle and the person footnote groups.
                addFootnote(framFootnote, framSuperscript_FN1);
            }
            else
            {
                // Kept empty in the non-9.0 case; no superscript cell is created then, so the
                // value is not read on this path.
                framSuperscript_FN1 = "";
            }


            // Second column: Site 1 values. The header cell text comes from resources and is
            // centred, while the units header above is left aligned.
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite1") as string, TextAlignment.Center));

            // The version row shows the full version string, not just the three-character prefix
            // used for comparison.
            rowOutputVersion.Cells.Add(createValueCell(framOS.GeneratedByVersion.ToString()));
            rowHourlySeparatorVersion.Cells.Add(createValueCell(""));

            if ((framOS.Site.IsSignals == true) && (framOS2.Site.IsSignals == true))
            {
                // Cycle time is taken from the current output sequence, not from the vehicle
                // output, and is shown without decimals.
                rowCycleTime.Cells.Add(createValueCell((framOS.CurrentOutputSequence.Cycle_time).ToString("F0")));
            }

            // Vehicle-specific data
            rowTravelSpeed.Cells.Add(createValueCell((framOSis.Travel_speed).ToString("F1")));
            // Formats are chosen per row and reused for the Site 2 and difference columns: "F1"
            // means one decimal place, "F0" whole numbers, "F2" and "F3" two and three places.
            rowTravelDistanceTotal.Cells.Add(createValueCell((framOSis.Travel_distance_total).ToString("F1")));
            rowTravelTimeTotal.Cells.Add(createValueCell((framOSis.Travel_time_total).ToString("F1")));

            rowHourlySeparator1.Cells.Add(createValueCell(""));

            // Demand flow is shown as a whole number, for example 1234.6 becomes "1235" under "F0"
            // rounding.
            rowDemandFlowsTotal.Cells.Add(createValueCell((framOSis.Flow_total).ToString("F0")));
            rowArrivalFlowsTotal.Cells.Add(createValueCell((framOSis.Flow_total_capconstr).ToString("F0")));
            rowPercentHV.Cells.Add(createValueCell((framOSis.Flow_HV_pct).ToString("F1")));
            rowArrivalPercentHV.Cells.Add(createValueCell((framOSis.Flow_HV_pct_capconstr).ToString("F1")));
            // Degree of saturation gets three decimals, for example 0.8456 shows as "0.846".
            rowDegSat.Cells.Add(createValueCell((framOSis.Deg_satn).ToString("F3")));
            rowPracticalSpareCapacity.Cells.Add(createValueCell((framOSis.Practical_spare_capacity).ToString("F1")));
            rowEffectiveIntersectionCapacity.Cells.Add(createValueCell((framOSis.Capacity_effective).ToString("F0")));

            rowHourlySeparator2.Cells.Add(createValueCell(""));

            // Total control delay uses two decimals while the averages use one, so small hourly
            // totals still show digits.
            rowControlDelayTotal.Cells.Add(createValueCell((framOSis.Delay_control_total).ToString("F2")));
            rowControlDelayAverage.Cells.Add(createValueCell((framOSis.Delay_control_average).ToString("F1")));

            // Real worst-lane and worst-movement values are shown only when neither output is from
            // "9.0"; otherwise both cells become a dash carrying the footnote marker.
            if ((vartovqp != "9.0") && (tovqp != "9.0"))
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell((framOSis.Delay_control_average_worstlane).ToString("F1")));
                rowControlDelayWorstMovement.Cells.Add(createValueCell((framOSis.Delay_control_average_worstmov).ToString("F1")));
            }
            else
            {
                // Called with the footnote marker, a dash and centre alignment, so the dash lines
                // up in the middle of the column and points to footnote "1".
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(framSuperscript_FN1, "-", TextAlignment.Center));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(framSuperscript_FN1, "-", TextAlignment.Center));
            }

            rowGeometricDelayAverage.Cells.Add(createValueCell((framOSis.Delay_geometric_average).ToString("F1")));
            rowStoplineDelayAverage.Cells.Add(createValueCell((framOSis.Delay_stopline_average).ToString("F1")));
            rowIdlingTimeAverage.Cells.Add(createValueCell((framOSis.Idling_time_average).ToString("F1")));
            // The level of service code is turned into display text by LOStoStr_Site rather than
            // formatted as a number.
            rowIntersectionLOS.Cells.Add(createValueCell(LOStoStr_Site(framOSis.Level_of_service)));

            rowHourlySeparator3.Cells.Add(createValueCell(""));

            // Option 2 reports the mean back of queue; every other option value reports the
            // percentile back of queue. This follows the first site's own network setting.
            if (NetworkSite.Network.Percentile_queue_option == 2)
            {
                rowBackQueueVehicles.Cells.Add(createValueCell((framOSis.Queue_maxback_mean).ToString("F1")));
                rowBackQueueDistance.Cells.Add(createValueCell((framOSis.Queue_dist_maxback_mean).ToString("F1")));
            }
            else
            {
                rowBackQueueVehicles.Cells.Add(createValueCell((framOSis.Queue_maxback_percentile).ToString("F1")));
                rowBackQueueDistance.Cells.Add(createValueCell((framOSis.Queue_dist_maxback_percentile).ToString("F1")));
            }

            // Row labelled as the worst lane but filled from the average queue storage ratio
            // field, with two decimals.
            rowQueueStorageRatioWorstLane.Cells.Add(createValueCell((framOSis.Queue_storage_ratio_avg).ToString("F2")));

            rowTotalEffectiveStops.Cells.Add(createValueCell((framOSis.Stops_total).ToString("F0")));
            rowEffectiveStopRate.Cells.Add(createValueCell((framOSis.Stop_rate).ToString("F2")));
            rowProportionQueued.Cells.Add(createValueCell((framOSis.Proportion_queued).ToString("F2")));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell((framOSis.Performance_index).ToString("F1")));

            rowHourlySeparator4.Cells.Add(createValueCell(""));

            // Emission and cost totals use differing precision: cost two decimals, fuel and carbon
            // dioxide one, and the three smaller pollutants three.
            rowOperatingCostTotal.Cells.Add(createValueCell(framOSis.Operating_cost_total.ToString("F2")));
            rowFuelConsumptionTotal.Cells.Add(createValueCell(framOSis.Fuel_consumption_total.ToString("F1")));
            rowCarbonDioxideTotal.Cells.Add(createValueCell(framOSis.Carbon_dioxide_total.ToString("F1")));
            rowHydrocarbonsTotal.Cells.Add(createValueCell(framOSis.Hydrocarbons_total.ToString("F3")));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(framOSis.Carbon_monoxide_total.ToString("F3")));
            rowNOxTotal.Cells.Add(createValueCell(framOSis.Nox_total.ToString("F3")));

            // The footer gets a unit-style cell in this column, unlike the value cells, which
            // keeps the footer styling across the row.
            rowHourlyFooter.Cells.Add(createUnitCell(""));


            // Third column: Site 2 values, filled in the same row order as Site 1 so each row ends
            // up with matching cells per column.
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite2") as string, TextAlignment.Center));

            // Shows the second output's full version string.
            rowOutputVersion.Cells.Add(createValueCell(framOS2.GeneratedByVersion.ToString()));
            rowHourlySeparatorVersion.Cells.Add(createValueCell(""));

            if ((framOS.Site.IsSignals == true) && (framOS2.Site.IsSignals == true))
            {
                // Only added while the cycle-time row is present, matching the unit and Site 1
                // cells added under the same test.
                rowCycleTime.Cells.Add(createValueCell((framOS2.CurrentOutputSequence.Cycle_time).ToString("F0")));
            }


            // Every Site 2 value below reads from the second site's vehicle output and uses the
            // same format as the Site 1 cell in its row.
            rowTravelSpeed.Cells.Add(createValueCell((framOSis2.Travel_speed).ToString("F1")));
            rowTravelDistanceTotal.Cells.Add(createValueCell((framOSis2.Travel_distance_total).ToString("F1")));
            rowTravelTimeTotal.Cells.Add(createValueCell((framOSis2.Travel_time_total).ToString("F1")));

            rowHourlySeparator1.Cells.Add(createValueCell(""));

            rowDemandFlowsTotal.Cells.Add(createValueCell((framOSis2.Flow_total).ToString("F0")));
            rowArrivalFlowsTotal.Cells.Add(createValueCell((framOSis2.Flow_total_capconstr).ToString("F0")));
            rowPercentHV.Cells.Add(createValueCell((framOSis2.Flow_HV_pct).ToString("F1")));
            rowArrivalPercentHV.Cells.Add(createValueCell((framOSis2.Flow_HV_pct_capconstr).ToString("F1")));
            rowDegSat.Cells.Add(createValueCell((framOSis2.Deg_satn).ToString("F3")));
            rowPracticalSpareCapacity.Cells.Add(createValueCell((framOSis2.Practical_spare_capacity).ToString("F1")));
            rowEffectiveIntersectionCapacity.Cells.Add(createValueCell((framOSis2.Capacity_effective).ToString("F0")));

            rowHourlySeparator2.Cells.Add(createValueCell(""));

            // Delay totals and averages are formatted exactly as in the Site 1 column so the two
            // columns align digit for digit.
            rowControlDelayTotal.Cells.Add(createValueCell((framOSis2.Delay_control_total).ToString("F2")));
            rowControlDelayAverage.Cells.Add(createValueCell((framOSis2.Delay_control_average).ToString("F1")));

            // The same "9.0" test as for Site 1, so the dash marker appears in both site columns
            // together.
            if ((vartovqp != "9.0") && (tovqp != "9.0"))
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell((framOSis2.Delay_control_average_worstlane).ToString("F1")));
                rowControlDelayWorstMovement.Cells.Add(createValueCell((framOSis2.Delay_control_average_worstmov).ToString("F1")));
            }
            else
            {
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(framSuperscript_FN1, "-", TextAlignment.Center));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(framSuperscript_FN1, "-", TextAlignment.Center));
            }

            rowGeometricDelayAverage.Cells.Add(createValueCell((framOSis2.Delay_geometric_average).ToString("F1")));
            rowStoplineDelayAverage.Cells.Add(createValueCell((framOSis2.Delay_stopline_average).ToString("F1")));
            rowIdlingTimeAverage.Cells.Add(createValueCell((framOSis2.Idling_time_average).ToString("F1")));
            // Site 2's level of service is turned into text by the same conversion as Site 1.
            rowIntersectionLOS.Cells.Add(createValueCell(LOStoStr_Site(framOSis2.Level_of_service)));

            rowHourlySeparator3.Cells.Add(createValueCell(""));

            // The queue choice is made from the second network's own option, so Site 1 may show a
            // mean while Site 2 shows a percentile.
            if (NetworkSite2.Network.Percentile_queue_option == 2)
            {
                rowBackQueueVehicles.Cells.Add(createValueCell((framOSis2.Queue_maxback_mean).ToString("F1")));
                rowBackQueueDistance.Cells.Add(createValueCell((framOSis2.Queue_dist_maxback_mean).ToString("F1")));
            }
            else
            {
                rowBackQueueVehicles.Cells.Add(createValueCell((framOSis2.Queue_maxback_percentile).ToString("F1")));
                rowBackQueueDistance.Cells.Add(createValueCell((framOSis2.Queue_dist_maxback_percentile).ToString("F1")));
            }

            rowQueueStorageRatioWorstLane.Cells.Add(createValueCell((framOSis2.Queue_storage_ratio_avg).ToString("F2")));

            rowTotalEffectiveStops.Cells.Add(createValueCell((framOSis2.Stops_total).ToString("F0")));
            rowEffectiveStopRate.Cells.Add(createValueCell((framOSis2.Stop_rate).ToString("F2")));
            rowProportionQueued.Cells.Add(createValueCell((framOSis2.Proportion_queued).ToString("F2")));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell((framOSis2.Performance_index).ToString("F1")));

            rowHourlySeparator4.Cells.Add(createValueCell(""));

            rowOperatingCostTotal.Cells.Add(createValueCell(framOSis2.Operating_cost_total.ToString("F2")));
            rowFuelConsumptionTotal.Cells.Add(createValueCell(framOSis2.Fuel_consumption_total.ToString("F1")));
            rowCarbonDioxideTotal.Cells.Add(createValueCell(framOSis2.Carbon_dioxide_total.ToString("F1")));
            rowHydrocarbonsTotal.Cells.Add(createValueCell(framOSis2.Hydrocarbons_total.ToString("F3")));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(framOSis2.Carbon_monoxide_total.ToString("F3")));
            rowNOxTotal.Cells.Add(createValueCell(framOSis2.Nox_total.ToString("F3")));

            rowHourlyFooter.Cells.Add(createUnitCell(""));


            // Fourth column: difference, always taken as Site 2 minus Site 1.
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonDifference") as string, TextAlignment.Center));

            // No difference is shown for output versions, so the cell is blank.
            rowOutputVersion.Cells.Add(createValueCell(""));
            rowHourlySeparatorVersion.Cells.Add(createValueCell(""));

            if ((framOS.Site.IsSignals == true) && (framOS2.Site.IsSignals == true))
            {
                // Example: Site 1 cycle 90 and Site 2 cycle 100 show "10"; a shorter Site 2 cycle
                // gives a negative value.
                rowCycleTime.Cells.Add(createValueCell((framOS2.CurrentOutputSequence.Cycle_time - framOS.CurrentOutputSequence.Cycle_time).ToString("F0")));
            }

            // Sign rule for every difference cell: Site 2 minus Site 1. With speeds of 40.0 and
            // 36.5 the cell shows "-3.5", so a negative number means Site 2 is lower.
            rowTravelSpeed.Cells.Add(createValueCell((framOSis2.Travel_speed - framOSis.Travel_speed).ToString("F1")));
            rowTravelDistanceTotal.Cells.Add(createValueCell((framOSis2.Travel_distance_total - framOSis.Travel_distance_total).ToString("F1")));
            rowTravelTimeTotal.Cells.Add(createValueCell((framOSis2.Travel_time_total - framOSis.Travel_time_total).ToString("F1")));

            rowHourlySeparator1.Cells.Add(createValueCell(""));

            rowDemandFlowsTotal.Cells.Add(createValueCell((framOSis2.Flow_total - framOSis.Flow_total).ToString("F0")));
            rowArrivalFlowsTotal.Cells.Add(createValueCell((framOSis2.Flow_total_capconstr - framOSis.Flow_total_capconstr).ToString("F0")));
            rowPercentHV.Cells.Add(createValueCell((framOSis2.Flow_HV_pct - framOSis.Flow_HV_pct).ToString("F1")));
            rowArrivalPercentHV.Cells.Add(createValueCell((framOSis2.Flow_HV_pct_capconstr - framOSis.Flow_HV_pct_capconstr).ToString("F1")));
            // Degree of saturation difference keeps three decimals, for example 0.912 - 0.850
            // shows "0.062".
            rowDegSat.Cells.Add(createValueCell((framOSis2.Deg_satn - framOSis.Deg_satn).ToString("F3")));
            rowPracticalSpareCapacity.Cells.Add(createValueCell((framOSis2.Practical_spare_capacity - framOSis.Practical_spare_capacity).ToString("F1")));
            rowEffectiveIntersectionCapacity.Cells.Add(createValueCell((framOSis2.Capacity_effective - framOSis.Capacity_effective).ToString("F0")));

            rowHourlySeparator2.Cells.Add(createValueCell(""));

            rowControlDelayTotal.Cells.Add(createValueCell((framOSis2.Delay_control_total - framOSis.Delay_control_total).ToString("F2")));
            rowControlDelayAverage.Cells.Add(createValueCell((framOSis2.Delay_control_average - framOSis.Delay_control_average).ToString("F1")));

            // Under the "9.0" case no subtraction is done, because the worst-lane and
            // worst-movement values are not shown for either site.
            if ((vartovqp != "9.0") && (tovqp != "9.0"))
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell((framOSis2.Delay_control_average_worstlane - framOSis.Delay_control_average_worstlane).ToString("F1")));
                rowControlDelayWorstMovement.Cells.Add(createValueCell((framOSis2.Delay_control_average_worstmov - framOSis.Delay_control_average_worstmov).ToString("F1")));
            }
            else
            {
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(framSuperscript_FN1, "-", TextAlignment.Center));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(framSuperscript_FN1, "-", TextAlignment.Center));
            }

            rowGeometricDelayAverage.Cells.Add(createValueCell((framOSis2.Delay_geometric_average - framOSis.Delay_geometric_average).ToString("F1")));
            rowStoplineDelayAverage.Cells.Add(createValueCell((framOSis2.Delay_stopline_average - framOSis.Delay_stopline_average).ToString("F1")));
            rowIdlingTimeAverage.Cells.Add(createValueCell((framOSis2.Idling_time_average - framOSis.Idling_time_average).ToString("F1")));
            // Letter grades cannot be subtracted, so the difference cell shows the not-applicable
            // text.
            rowIntersectionLOS.Cells.Add(createValueCell(_LOS_NA));

            rowHourlySeparator3.Cells.Add(createValueCell(""));

            // The four branches mirror the per-site choice above: each operand is the mean or the
            // percentile, whichever that site's column displayed. Both mean: mean minus mean. Both
            // percentile: percentile minus percentile.
            if ((NetworkSite.Network.Percentile_queue_option == 2) && (NetworkSite2.Network.Percentile_queue_option == 2))
            {
                rowBackQueueVehicles.Cells.Add(createValueCell((framOSis2.Queue_maxback_mean - framOSis.Queue_maxback_mean).ToString("F1")));
                rowBackQueueDistance.Cells.Add(createValueCell((framOSis2.Queue_dist_maxback_mean - framOSis.Queue_dist_maxback_mean).ToString("F1")));
            }
            else if ((NetworkSite.Network.Percentile_queue_option == 1) && (NetworkSite2.Network.Percentile_queue_option == 1))
            {
                rowBackQueueVehicles.Cells.Add(createValueCell((framOSis2.Queue_maxback_percentile - framOSis.Queue_maxback_percentile).ToString("F1")));
                rowBackQueueDistance.Cells.Add(createValueCell((framOSis2.Queue_dist_maxback_percentile - framOSis.Queue_dist_maxback_percentile).ToString("F1")));
            }
            else if ((NetworkSite.Network.Percentile_queue_option == 1) && (NetworkSite2.Network.Percentile_queue_option == 2))
            {
                // Site 1 percentile with Site 2 mean: the difference subtracts the Site 1
                // percentile from the Site 2 mean, matching what the two site columns show.
                rowBackQueueVehicles.Cells.Add(createValueCell((framOSis2.Queue_maxback_mean - framOSis.Queue_maxback_percentile).ToString("F1")));
                rowBackQueueDistance.Cells.Add(createValueCell((framOSis2.Queue_dist_maxback_mean - framOSis.Queue_dist_maxback_percentile).ToString("F1")));
            }
            else
            {
                // Reached by every other combination of options, including Site 1 mean with Site 2
                // percentile. It subtracts the Site 1 mean from the Site 2 percentile.
                rowBackQueueVehicles.Cells.Add(createValueCell((framOSis2.Queue_maxback_percentile - framOSis.Queue_maxback_mean).ToString("F1")));
                rowBackQueueDistance.Cells.Add(createValueCell((framOSis2.Queue_dist_maxback_percentile - framOSis.Queue_dist_maxback_mean).ToString("F1")));
            }

            rowQueueStorageRatioWorstLane.Cells.Add(createValueCell((framOSis2.Queue_storage_ratio_avg - framOSis.Queue_storage_ratio_avg).ToString("F2")));

            // Stops are whole numbers, so their difference is formatted with "F0".
            rowTotalEffectiveStops.Cells.Add(createValueCell((framOSis2.Stops_total - framOSis.Stops_total).ToString("F0")));
            rowEffectiveStopRate.Cells.Add(createValueCell((framOSis2.Stop_rate - framOSis.Stop_rate).ToString("F2")));
            rowProportionQueued.Cells.Add(createValueCell((framOSis2.Proportion_queued - framOSis.Proportion_queued).ToString("F2")));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell((framOSis2.Performance_index - framOSis.Performance_index).ToString("F1")));

            rowHourlySeparator4.Cells.Add(createValueCell(""));

            // Cost and emission differences keep the precision used in the site columns for the
            // same rows.
            rowOperatingCostTotal.Cells.Add(createValueCell((framOSis2.Operating_cost_total - framOSis.Operating_cost_total).ToString("F2")));
            rowFuelConsumptionTotal.Cells.Add(createValueCell((framOSis2.Fuel_consumption_total - framOSis.Fuel_consumption_total).ToString("F1")));
            rowCarbonDioxideTotal.Cells.Add(createValueCell((framOSis2.Carbon_dioxide_total - framOSis.Carbon_dioxide_total).ToString("F1")));
            rowHydrocarbonsTotal.Cells.Add(createValueCell((framOSis2.Hydrocarbons_total - framOSis.Hydrocarbons_total).ToString("F3")));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell((framOSis2.Carbon_monoxide_total - framOSis.Carbon_monoxide_total).ToString("F3")));
            rowNOxTotal.Cells.Add(createValueCell((framOSis2.Nox_total - framOSis.Nox_total).ToString("F3")));

            rowHourlyFooter.Cells.Add(createUnitCell(""));


            // Fifth column: percent difference, meaning Site 2 minus Site 1, divided by Site 1,
            // times 100.
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonPercentDifference") as string, TextAlignment.Center));

            rowOutputVersion.Cells.Add(createValueCell(""));
            rowHourlySeparatorVersion.Cells.Add(createValueCell(""));

            if ((framOS.Site.IsSignals == true) && (framOS2.Site.IsSignals == true))
            {
                // The difference is cast to float before dividing, so the result keeps its
                // fraction. Example: cycles of 90 and 100 give 10f / 90 * 100 = 11.1 under "F1".
                // No zero-base branch is used for this row.
                rowCycleTime.Cells.Add(createValueCell(((float)(framOS2.CurrentOutputSequence.Cycle_time - framOS.CurrentOutputSequence.Cycle_time) / framOS.CurrentOutputSequence.Cycle_time * 100f).ToString("F1")));
            }

            // Pattern repeated for every percentage below. A non-zero Site 1 base gives (S2 - S1)
            // / S1 * 100; speeds 40 and 50 give 25.0. A zero base with zero difference shows
            // "0.0"; a zero base with a non-zero difference shows the not-applicable text.
            if (framOSis.Travel_speed != 0)
                rowTravelSpeed.Cells.Add(createValueCell(((framOSis2.Travel_speed - framOSis.Travel_speed) / framOSis.Travel_speed * 100f).ToString("F1")));
            else if (framOSis2.Travel_speed - framOSis.Travel_speed == 0)
                rowTravelSpeed.Cells.Add(createValueCell(_zero1NA));
            else
                rowTravelSpeed.Cells.Add(createValueCell(_NA));

            // Travel distance follows the same three-way rule, with Site 1's total as the base.
            if (framOSis.Travel_distance_total != 0)
                rowTravelDistanceTotal.Cells.Add(createValueCell(((framOSis2.Travel_distance_total - framOSis.Travel_distance_total) / framOSis.Travel_distance_total * 100f).ToString("F1")));
            else if (framOSis2.Travel_distance_total - framOSis.Travel_distance_total == 0)
                rowTravelDistanceTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowTravelDistanceTotal.Cells.Add(createValueCell(_NA));

            if (framOSis.Travel_time_total != 0)
                rowTravelTimeTotal.Cells.Add(createValueCell(((framOSis2.Travel_time_total - framOSis.Travel_time_total) / framOSis.Travel_time_total * 100f).ToString("F1")));
            else if (framOSis2.Travel_time_total - framOSis.Travel_time_total == 0)
                rowTravelTimeTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowTravelTimeTotal.Cells.Add(createValueCell(_NA));

            rowHourlySeparator1.Cells.Add(createValueCell(""));

            // Flow percentages use Site 1's demand flow as base. Flows of 1000 and 1100 give 10.0.
            if (framOSis.Flow_total != 0)
                rowDemandFlowsTotal.Cells.Add(createValueCell(((framOSis2.Flow_total - framOSis.Flow_total) / framOSis.Flow_total * 100f).ToString("F1")));
            else if (framOSis2.Flow_total - framOSis.Flow_total == 0)
                rowDemandFlowsTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowDemandFlowsTotal.Cells.Add(createValueCell(_NA));

            if (framOSis.Flow_total_capconstr != 0)
                rowArrivalFlowsTotal.Cells.Add(createValueCell(((framOSis2.Flow_total_capconstr - framOSis.Flow_total_capconstr) / framOSis.Flow_total_capconstr * 100f).ToString("F1")));
            else if (framOSis2.Flow_total_capconstr - framOSis.Flow_total_capconstr == 0)
                rowArrivalFlowsTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowArrivalFlowsTotal.Cells.Add(createValueCell(_NA));

            if (framOSis.Flow_HV_pct != 0)
                rowPercentHV.Cells.Add(createValueCell(((framOSis2.Flow_HV_pct - framOSis.Flow_HV_pct) / framOSis.Flow_HV_pct * 100f).ToString("F1")));
            else if (framOSis2.Flow_HV_pct - framOSis.Flow_HV_pct == 0)
                rowPercentHV.Cells.Add(createValueCell(_zero1NA));
            else
                rowPercentHV.Cells.Add(createValueCell(_NA));

            if (framOSis.Flow_HV_pct_capconstr != 0)
                rowArrivalPercentHV.Cells.Add(createValueCell(((framOSis2.Flow_HV_pct_capconstr - framOSis.Flow_HV_pct_capconstr) / framOSis.Flow_HV_pct_capconstr * 100f).ToString("F1")));
            else if (framOSis2.Flow_HV_pct_capconstr - framOSis.Flow_HV_pct_capconstr == 0)
                rowArrivalPercentHV.Cells.Add(createValueCell(_zero1NA));
            else
                rowArrivalPercentHV.Cells.Add(createValueCell(_NA));

            // Degree of saturation: 0.80 and 0.88 give (0.08 / 0.80) * 100 = 10.0.
            if (framOSis.Deg_satn != 0)
                rowDegSat.Cells.Add(createValueCell(((framOSis2.Deg_satn - framOSis.Deg_satn) / framOSis.Deg_satn * 100f).ToString("F1")));
            else if (framOSis2.Deg_satn - framOSis.Deg_satn == 0)
                rowDegSat.Cells.Add(createValueCell(_zero1NA));
            else
                rowDegSat.Cells.Add(createValueCell(_NA));

            // Spare capacity can be negative, in which case a rise at Site 2 yields a negative
            // percentage, because the base's sign carries through the division.
            if (framOSis.Practical_spare_capacity != 0)
                rowPracticalSpareCapacity.Cells.Add(createValueCell(((framOSis2.Practical_spare_capacity - framOSis.Practical_spare_capacity) / framOSis.Practical_spare_capacity * 100f).ToString("F1")));
            else if (framOSis2.Practical_spare_capacity - framOSis.Practical_spare_capacity == 0)
                rowPracticalSpareCapacity.Cells.Add(createValueCell(_zero1NA));
            else
                rowPracticalSpareCapacity.Cells.Add(createValueCell(_NA));

            if (framOSis.Capacity_effective != 0)
                rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(((framOSis2.Capacity_effective - framOSis.Capacity_effective) / framOSis.Capacity_effective * 100f).ToString("F1")));
            else if (framOSis2.Capacity_effective - framOSis.Capacity_effective == 0)
                rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(_zero1NA));
            else
                rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(_NA));

            rowHourlySeparator2.Cells.Add(createValueCell(""));

            if (framOSis.Delay_control_total != 0)
                rowControlDelayTotal.Cells.Add(createValueCell(((framOSis2.Delay_control_total - framOSis.Delay_control_total) / framOSis.Delay_control_total * 100f).ToString("F1")));
            else if (framOSis2.Delay_control_total - framOSis.Delay_control_total == 0)
                rowControlDelayTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowControlDelayTotal.Cells.Add(createValueCell(_NA));

            if (framOSis.Delay_control_average != 0)
                rowControlDelayAverage.Cells.Add(createValueCell(((framOSis2.Delay_control_average - framOSis.Delay_control_average) / framOSis.Delay_control_average * 100f).ToString("F1")));
            else if (framOSis2.Delay_control_average - framOSis.Delay_control_average == 0)
                rowControlDelayAverage.Cells.Add(createValueCell(_zero1NA));
            else
                rowControlDelayAverage.Cells.Add(createValueCell(_NA));

            // Worst-lane and worst-movement percentages are worked out only outside the "9.0"
            // case, with the same zero-base rule as the other rows.
            if ((vartovqp != "9.0") && (tovqp != "9.0"))
            {
                if (framOSis.Delay_control_average_worstlane != 0)
                    rowControlDelayWorstLane.Cells.Add(createValueCell(((framOSis2.Delay_control_average_worstlane - framOSis.Delay_control_average_worstlane) / framOSis.Delay_control_average_worstlane * 100f).ToString("F1")));
                else if (framOSis2.Delay_control_average_worstlane - framOSis.Delay_control_average_worstlane == 0)
                    rowControlDelayWorstLane.Cells.Add(createValueCell(_zero1NA));
                else
                    rowControlDelayWorstLane.Cells.Add(createValueCell(_NA));

                if (framOSis.Delay_control_average_worstmov != 0)
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(((framOSis2.Delay_control_average_worstmov - framOSis.Delay_control_average_worstmov) / framOSis.Delay_control_average_worstmov * 100f).ToString("F1")));
                else if (framOSis2.Delay_control_average_worstmov - framOSis.Delay_control_average_worstmov == 0)
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(_zero1NA));
                else
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(_NA));
            }
            else
            {
                // Under the "9.0" case the percent column also shows the footnoted dash, keeping
                // all columns of these rows consistent.
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(framSuperscript_FN1, "-", TextAlignment.Center));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(framSuperscript_FN1, "-", TextAlignment.Center));
            }

            if (framOSis.Delay_geometric_average != 0)
                rowGeometricDelayAverage.Cells.Add(createValueCell(((framOSis2.Delay_geometric_average - framOSis.Delay_geometric_average) / framOSis.Delay_geometric_average * 100f).ToString("F1")));
            else if (framOSis2.Delay_geometric_average - framOSis.Delay_geometric_average == 0)
                rowGeometricDelayAverage.Cells.Add(createValueCell(_zero1NA));
            else
                rowGeometricDelayAverage.Cells.Add(createValueCell(_NA));

            if (framOSis.Delay_stopline_average != 0)
                rowStoplineDelayAverage.Cells.Add(createValueCell(((framOSis2.Delay_stopline_average - framOSis.Delay_stopline_average) / framOSis.Delay_stopline_average * 100f).ToString("F1")));
            else if (framOSis2.Delay_stopline_average - framOSis.Delay_stopline_average == 0)
                rowStoplineDelayAverage.Cells.Add(createValueCell(_zero1NA));
            else
                rowStoplineDelayAverage.Cells.Add(createValueCell(_NA));

            if (framOSis.Idling_time_average != 0)
                rowIdlingTimeAverage.Cells.Add(createValueCell(((framOSis2.Idling_time_average - framOSis.Idling_time_average) / framOSis.Idling_time_average * 100f).ToString("F1")));
            else if (framOSis2.Idling_time_average - framOSis.Idling_time_average == 0)
                rowIdlingTimeAverage.Cells.Add(createValueCell(_zero1NA));
            else
                rowIdlingTimeAverage.Cells.Add(createValueCell(_NA));

            // Level of service has no percentage either; the not-applicable text fills the cell.
            rowIntersectionLOS.Cells.Add(createValueCell(_LOS_NA));

            rowHourlySeparator3.Cells.Add(createValueCell(""));

            // Percent queue differences pick operands in the same four-way manner as the absolute
            // differences. The base is whichever Site 1 value was displayed.
            if ((NetworkSite.Network.Percentile_queue_option == 2) && (NetworkSite2.Network.Percentile_queue_option == 2))
            {
                if (framOSis.Queue_maxback_mean != 0)
                    rowBackQueueVehicles.Cells.Add(createValueCell(((framOSis2.Queue_maxback_mean - framOSis.Queue_maxback_mean) / framOSis.Queue_maxback_mean * 100f).ToString("F1")));
                else if (framOSis2.Queue_maxback_mean - framOSis.Queue_maxback_mean == 0)
                    rowBackQueueVehicles.Cells.Add(createValueCell(_zero1NA));
                else
                    rowBackQueueVehicles.Cells.Add(createValueCell(_NA));

                if (framOSis.Queue_dist_maxback_mean != 0)
                    rowBackQueueDistance.Cells.Add(createValueCell(((framOSis2.Queue_dist_maxback_mean - framOSis.Queue_dist_maxback_mean) / framOSis.Queue_dist_maxback_mean * 100f).ToString("F1")));
                else if (framOSis2.Queue_dist_maxback_mean - framOSis.Queue_dist_maxback_mean == 0)
                    rowBackQueueDistance.Cells.Add(createValueCell(_zero1NA));
                else
                    rowBackQueueDistance.Cells.Add(createValueCell(_NA));
            }
            else if ((NetworkSite.Network.Percentile_queue_option == 1) && (NetworkSite2.Network.Percentile_queue_option == 1))
            {
                if (framOSis.Queue_maxback_percentile != 0)
                    rowBackQueueVehicles.Cells.Add(createValueCell(((framOSis2.Queue_maxback_percentile - framOSis.Queue_maxback_percentile) / framOSis.Queue_maxback_percentile * 100f).ToString("F1")));
                else if (framOSis2.Queue_maxback_percentile - framOSis.Queue_maxback_percentile == 0)
                    rowBackQueueVehicles.Cells.Add(createValueCell(_zero1NA));
                else
                    rowBackQueueVehicles.Cells.Add(createValueCell(_NA));

                if (framOSis.Queue_dist_maxback_percentile != 0)
                    rowBackQueueDistance.Cells.Add(createValueCell(((framOSis2.Queue_dist_maxback_percentile - framOSis.Queue_dist_maxback_percentile) / framOSis.Queue_dist_maxback_percentile * 100f).ToString("F1")));
                else if (framOSis2.Queue_dist_maxback_percentile - framOSis.Queue_dist_maxback_percentile == 0)
                    rowBackQueueDistance.Cells.Add(createValueCell(_zero1NA));
                else
                    rowBackQueueDistance.Cells.Add(createValueCell(_NA));
            }
            else if ((NetworkSite.Network.Percentile_queue_option == 1) && (NetworkSite2.Network.Percentile_queue_option == 2))
            {
                // Mixed case: the base is Site 1's percentile, and the numerator is the Site 2
                // mean minus that percentile. Example: percentile 10 and mean 8 give -20.0.
                if (framOSis.Queue_maxback_percentile != 0)
                    rowBackQueueVehicles.Cells.Add(createValueCell(((framOSis2.Queue_maxback_mean - framOSis.Queue_maxback_percentile) / framOSis.Queue_maxback_percentile * 100f).ToString("F1")));
                else if (framOSis2.Queue_maxback_mean - framOSis.Queue_maxback_percentile == 0)
                    rowBackQueueVehicles.Cells.Add(createValueCell(_zero1NA));
                else
                    rowBackQueueVehicles.Cells.Add(createValueCell(_NA));

                if (framOSis.Queue_dist_maxback_percentile != 0)
                    rowBackQueueDistance.Cells.Add(createValueCell(((framOSis2.Queue_dist_maxback_mean - framOSis.Queue_dist_maxback_percentile) / framOSis.Queue_dist_maxback_percentile * 100f).ToString("F1")));
                else if (framOSis2.Queue_dist_maxback_mean - framOSis.Queue_dist_maxback_percentile == 0)
                    rowBackQueueDistance.Cells.Add(createValueCell(_zero1NA));
                else
                    rowBackQueueDistance.Cells.Add(createValueCell(_NA));
            }
            else
            {
                // The final branch uses Site 1's mean as base against Site 2's percentile, and is
                // reached by every option pair not matched above.
                if (framOSis.Queue_maxback_mean != 0)
                    rowBackQueueVehicles.Cells.Add(createValueCell(((framOSis2.Queue_maxback_percentile - framOSis.Queue_maxback_mean) / framOSis.Queue_maxback_mean * 100f).ToString("F1")));
                else if (framOSis2.Queue_maxback_percentile - framOSis.Queue_maxback_mean == 0)
                    rowBackQueueVehicles.Cells.Add(createValueCell(_zero1NA));
                else
                    rowBackQueueVehicles.Cells.Add(createValueCell(_NA));

                if (framOSis.Queue_dist_maxback_mean != 0)
                    rowBackQueueDistance.Cells.Add(createValueCell(((framOSis2.Queue_dist_maxback_percentile - framOSis.Queue_dist_maxback_mean) / framOSis.Queue_dist_maxback_mean * 100f).ToString("F1")));
                else if (framOSis2.Queue_dist_maxback_percentile - framOSis.Queue_dist_maxback_mean == 0)
                    rowBackQueueDistance.Cells.Add(createValueCell(_zero1NA));
                else
                    rowBackQueueDistance.Cells.Add(createValueCell(_NA));
            }

            // Storage ratio percent uses the average ratio of Site 1 as base, like its absolute
            // difference row.
            if (framOSis.Queue_storage_ratio_avg != 0)
                rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(((framOSis2.Queue_storage_ratio_avg - framOSis.Queue_storage_ratio_avg) / framOSis.Queue_storage_ratio_avg * 100f).ToString("F1")));
            else if (framOSis2.Queue_storage_ratio_avg - framOSis.Queue_storage_ratio_avg == 0)
                rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(_zero1NA));
            else
                rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(_NA));

            if (framOSis.Stops_total != 0)
                rowTotalEffectiveStops.Cells.Add(createValueCell(((framOSis2.Stops_total - framOSis.Stops_total) / framOSis.Stops_total * 100f).ToString("F1")));
            else if (framOSis2.Stops_total - framOSis.Stops_total == 0)
                rowTotalEffectiveStops.Cells.Add(createValueCell(_zero1NA));
            else
                rowTotalEffectiveStops.Cells.Add(createValueCell(_NA));

            if (framOSis.Stop_rate != 0)
                rowEffectiveStopRate.Cells.Add(createValueCell(((framOSis2.Stop_rate - framOSis.Stop_rate) / framOSis.Stop_rate * 100f).ToString("F1")));
            else if (framOSis2.Stop_rate - framOSis.Stop_rate == 0)
                rowEffectiveStopRate.Cells.Add(createValueCell(_zero1NA));
            else
                rowEffectiveStopRate.Cells.Add(createValueCell(_NA));

            if (framOSis.Proportion_queued != 0)
                rowProportionQueued.Cells.Add(createValueCell(((framOSis2.Proportion_queued - framOSis.Proportion_queued) / framOSis.Proportion_queued * 100f).ToString("F1")));
            else if (framOSis2.Proportion_queued - framOSis.Proportion_queued == 0)
                rowProportionQueued.Cells.Add(createValueCell(_zero1NA));
            else
                rowProportionQueued.Cells.Add(createValueCell(_NA));

            if (framOSis.Performance_index != 0)
                rowSummaryPerformanceIndex.Cells.Add(createValueCell(((framOSis2.Performance_index - framOSis.Performance_index) / framOSis.Performance_index * 100f).ToString("F1")));
            else if (framOSis2.Performance_index - framOSis.Performance_index == 0)
                rowSummaryPerformanceIndex.Cells.Add(createValueCell(_zero1NA));
            else
                rowSummaryPerformanceIndex.Cells.Add(createValueCell(_NA));

            rowHourlySeparator4.Cells.Add(createValueCell(""));

            // Cost percentages compare hourly totals; the yearly scaling comes later in the annual
            // table.
            if (framOSis.Operating_cost_total != 0)
                rowOperatingCostTotal.Cells.Add(createValueCell(((framOSis2.Operating_cost_total - framOSis.Operating_cost_total) / framOSis.Operating_cost_total * 100f).ToString("F1")));
            else if (framOSis2.Operating_cost_total - framOSis.Operating_cost_total == 0)
                rowOperatingCostTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowOperatingCostTotal.Cells.Add(createValueCell(_NA));

            if (framOSis.Fuel_consumption_total != 0)
                rowFuelConsumptionTotal.Cells.Add(createValueCell(((framOSis2.Fuel_consumption_total - framOSis.Fuel_consumption_total) / framOSis.Fuel_consumption_total * 100f).ToString("F1")));
            else if (framOSis2.Fuel_consumption_total - framOSis.Fuel_consumption_total == 0)
                rowFuelConsumptionTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowFuelConsumptionTotal.Cells.Add(createValueCell(_NA));

            if (framOSis.Carbon_dioxide_total != 0)
                rowCarbonDioxideTotal.Cells.Add(createValueCell(((framOSis2.Carbon_dioxide_total - framOSis.Carbon_dioxide_total) / framOSis.Carbon_dioxide_total * 100f).ToString("F1")));
            else if (framOSis2.Carbon_dioxide_total - framOSis.Carbon_dioxide_total == 0)
                rowCarbonDioxideTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowCarbonDioxideTotal.Cells.Add(createValueCell(_NA));

            if (framOSis.Hydrocarbons_total != 0)
                rowHydrocarbonsTotal.Cells.Add(createValueCell(((framOSis2.Hydrocarbons_total - framOSis.Hydrocarbons_total) / framOSis.Hydrocarbons_total * 100f).ToString("F1")));
            else if (framOSis2.Hydrocarbons_total - framOSis.Hydrocarbons_total == 0)
                rowHydrocarbonsTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowHydrocarbonsTotal.Cells.Add(createValueCell(_NA));

            if (framOSis.Carbon_monoxide_total != 0)
                rowCarbonMonoxideTotal.Cells.Add(createValueCell(((framOSis2.Carbon_monoxide_total - framOSis.Carbon_monoxide_total) / framOSis.Carbon_monoxide_total * 100f).ToString("F1")));
            else if (framOSis2.Carbon_monoxide_total - framOSis.Carbon_monoxide_total == 0)
                rowCarbonMonoxideTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowCarbonMonoxideTotal.Cells.Add(createValueCell(_NA));

            // The last vehicle hourly percentage; after it every hourly vehicle row holds its
            // label plus five cells.
            if (framOSis.Nox_total != 0)
                rowNOxTotal.Cells.Add(createValueCell(((framOSis2.Nox_total - framOSis.Nox_total) / framOSis.Nox_total * 100f).ToString("F1")));
            else if (framOSis2.Nox_total - framOSis.Nox_total == 0)
                rowNOxTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowNOxTotal.Cells.Add(createValueCell(_NA));

            // Footer closes the percent column with a unit-style empty cell like the other
            // footers.
            rowHourlyFooter.Cells.Add(createUnitCell(""));
            // Report footnotes
            // ~~~~~~~~~~~~~~~~
            tablerowgroupNumberedFootnote.Rows.Clear();
            // The numbered footnote group is emptied and refilled from the dictionary on each
            // population. This happens after all hourly vehicle cells are added, so the "9.0"
            // footnote key is already present if needed.
            PopulateFootnotes(tablerowgroupNumberedFootnote, framFootnote);

            // Annual table unit default values
            // ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~

            int framHours1 = (int)NetworkSite.Network.HoursPerYear;
            // Hours per year are cast to int, which drops any fraction toward zero; 8760.9 becomes
            // 8760. Each site scales by its own network's figure.
            int framHours2 = (int)NetworkSite2.Network.HoursPerYear;

            // The hours used for each site are printed in the annual table heading so the yearly
            // numbers can be traced back.
            runHoursPerYear1.Text = framHours1.ToString();
            runHoursPerYear2.Text = framHours2.ToString();

            // Annual Vehicle output - unit string task
            // ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonUnits") as string, TextAlignment.Left));

            // Annual unit strings are the yearly forms chosen earlier, including the first site's
            // unit system and cost unit.
            rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Veh_Y));
            rowAnnualArrivalFlowsTotal.Cells.Add(createUnitCell(unitstring_Veh_Y));
            rowAnnualDelay.Cells.Add(createUnitCell(unitstring_VehH_Y));
            rowAnnualEffectiveStops.Cells.Add(createUnitCell(unitstring_Veh_Y));
            rowAnnualTravelDistance.Cells.Add(createUnitCell(unitstring_VehDistance_Y));
            rowAnnualTravelTime.Cells.Add(createUnitCell(unitstring_VehH_Y));

            rowAnnualSeparator1.Cells.Add(createUnitCell(""));

            rowAnnualOperatingCost.Cells.Add(createUnitCell(unitstring_Dollar_Y));
            rowAnnualFuelConsumption.Cells.Add(createUnitCell(unitstring_Fuel_Y));
            rowAnnualCarbonDioxide.Cells.Add(createUnitCell(unitstring_Kg_Y));
            rowAnnualHydrocarbons.Cells.Add(createUnitCell(unitstring_Kg_Y));
            rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(unitstring_Kg_Y));
            rowAnnualNOx.Cells.Add(createUnitCell(unitstring_Kg_Y));

            rowAnnualFooter.Cells.Add(createUnitCell(""));

            // Annual Site 1 column: each hourly total times Site 1's hours per year.
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite1") as string, TextAlignment.Center));


            // "N0" rounds to a whole number with group separators for the current culture. An
            // hourly flow of 1200 and 8760 hours gives 10,512,000 in an English culture.
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((framOSis.Flow_total * framHours1).ToString("N0")));
            rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell((framOSis.Flow_total_capconstr * framHours1).ToString("N0")));
            rowAnnualDelay.Cells.Add(createValueCell((framOSis.Delay_control_total * framHours1).ToString("N0")));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((framOSis.Stops_total * framHours1).ToString("N0")));
            rowAnnualTravelDistance.Cells.Add(createValueCell((framOSis.Travel_distance_total * framHours1).ToString("N0")));
            rowAnnualTravelTime.Cells.Add(createValueCell((framOSis.Travel_time_total * framHours1).ToString("N0")));
            rowAnnualSeparator1.Cells.Add(createValueCell(""));
            rowAnnualOperatingCost.Cells.Add(createValueCell((framOSis.Operating_cost_total * framHours1).ToString("N0")));
            rowAnnualFuelConsumption.Cells.Add(createValueCell((framOSis.Fuel_consumption_total * framHours1).ToString("N0")));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell((framOSis.Carbon_dioxide_total * framHours1).ToString("N0")));
            rowAnnualHydrocarbons.Cells.Add(createValueCell((framOSis.Hydrocarbons_total * framHours1).ToString("N0")));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((framOSis.Carbon_monoxide_total * framHours1).ToString("N0")));
            rowAnnualNOx.Cells.Add(createValueCell((framOSis.Nox_total * framHours1).ToString("N0")));

            rowAnnualFooter.Cells.Add(createValueCell(""));

            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite2") as string, TextAlignment.Center));


            // Site 2's annual values use Site 2's own hours per year, so the two columns can scale
            // by different amounts.
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((framOSis2.Flow_total * framHours2).ToString("N0")));
            rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell((framOSis2.Flow_total_capconstr * framHours2).ToString("N0")));
            rowAnnualDelay.Cells.Add(createValueCell((framOSis2.Delay_control_total * framHours2).ToString("N0")));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((framOSis2.Stops_total * framHours2).ToString("N0")));
            rowAnnualTravelDistance.Cells.Add(createValueCell((framOSis2.Travel_distance_total * framHours2).ToString("N0")));
            rowAnnualTravelTime.Cells.Add(createValueCell((framOSis2.Travel_time_total * framHours2).ToString("N0")));
            rowAnnualSeparator1.Cells.Add(createValueCell(""));
            rowAnnualOperatingCost.Cells.Add(createValueCell((framOSis2.Operating_cost_total * framHours2).ToString("N0")));
            rowAnnualFuelConsumption.Cells.Add(createValueCell((framOSis2.Fuel_consumption_total * framHours2).ToString("N0")));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell((framOSis2.Carbon_dioxide_total * framHours2).ToString("N0")));
            rowAnnualHydrocarbons.Cells.Add(createValueCell((framOSis2.Hydrocarbons_total * framHours2).ToString("N0")));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((framOSis2.Carbon_monoxide_total * framHours2).ToString("N0")));
            rowAnnualNOx.Cells.Add(createValueCell((framOSis2.Nox_total * framHours2).ToString("N0")));

            rowAnnualFooter.Cells.Add(createValueCell(""));

            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonDifference") as string, TextAlignment.Center));


            // The annual difference subtracts the two scaled totals. Site 1 at 1000 with 8760
            // hours and Site 2 at 1100 with 8000 hours give 8,800,000 - 8,760,000 = 40,000.
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((framOSis2.Flow_total * framHours2 - framOSis.Flow_total * framHours1).ToString("N0")));
            rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell((framOSis2.Flow_total_capconstr * framHours2 - framOSis.Flow_total_capconstr * framHours1).ToString("N0")));
            rowAnnualDelay.Cells.Add(createValueCell((framOSis2.Delay_control_total * framHours2 - framOSis.Delay_control_total * framHours1).ToString("N0")));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((framOSis2.Stops_total * framHours2 - framOSis.Stops_total * framHours1).ToString("N0")));
            rowAnnualTravelDistance.Cells.Add(createValueCell((framOSis2.Travel_distance_total * framHours2 - framOSis.Travel_distance_total * framHours1).ToString("N0")));
            rowAnnualTravelTime.Cells.Add(createValueCell((framOSis2.Travel_time_total * framHours2 - framOSis.Travel_time_total * framHours1).ToString("N0")));
            rowAnnualSeparator1.Cells.Add(createValueCell(""));
            // Cost and emission differences follow the same scaled subtraction, written with extra
            // parentheses around each product.
            rowAnnualOperatingCost.Cells.Add(createValueCell(((framOSis2.Operating_cost_total * framHours2) - (framOSis.Operating_cost_total * framHours1)).ToString("N0")));
            rowAnnualFuelConsumption.Cells.Add(createValueCell(((framOSis2.Fuel_consumption_total * framHours2) - (framOSis.Fuel_consumption_total * framHours1)).ToString("N0")));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell(((framOSis2.Carbon_dioxide_total * framHours2) - (framOSis.Carbon_dioxide_total * framHours1)).ToString("N0")));
            rowAnnualHydrocarbons.Cells.Add(createValueCell(((framOSis2.Hydrocarbons_total * framHours2) - (framOSis.Hydrocarbons_total * framHours1)).ToString("N0")));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell(((framOSis2.Carbon_monoxide_total * framHours2) - (framOSis.Carbon_monoxide_total * framHours1)).ToString("N0")));
            rowAnnualNOx.Cells.Add(createValueCell(((framOSis2.Nox_total * framHours2) - (framOSis.Nox_total * framHours1)).ToString("N0")));

            rowAnnualFooter.Cells.Add(createValueCell(""));

            // Annual percent difference uses Site 1's annual total as base, so differing hours per
            // year also change the percentage.
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonPercentDifference") as string, TextAlignment.Center));


            // The zero test is on the scaled Site 1 value, which is zero when the hourly value or
            // the hours are zero. Using the example above, 40,000 / 8,760,000 * 100 = 0.457, shown
            // as "0.5".
            if (framOSis.Flow_total * framHours1 != 0)
                rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((((framOSis2.Flow_total * framHours2) - (framOSis.Flow_total * framHours1)) / (framOSis.Flow_total * framHours1) * 100f).ToString("F1")));
            else if ((framOSis2.Flow_total * framHours2) - (framOSis.Flow_total * framHours1) == 0)
                rowAnnualDemandFlowsTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowAnnualDemandFlowsTotal.Cells.Add(createValueCell(_NA));

            if (framOSis.Flow_total_capconstr * framHours1 != 0)
                rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell((((framOSis2.Flow_total_capconstr * framHours2) - (framOSis.Flow_total_capconstr * framHours1)) / (framOSis.Flow_total_capconstr * framHours1) * 100f).ToString("F1")));
            else if ((framOSis2.Flow_total_capconstr * framHours2) - (framOSis.Flow_total_capconstr * framHours1) == 0)
                rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell(_NA));

            if (framOSis.Delay_control_total * framHours1 != 0)
                rowAnnualDelay.Cells.Add(createValueCell((((framOSis2.Delay_control_total * framHours2) - (framOSis.Delay_control_total * framHours1)) / (framOSis.Delay_control_total * framHours1) * 100f).ToString("F1")));
            else if ((framOSis2.Delay_control_total * framHours2) - (framOSis.Delay_control_total * framHours1) == 0)
                rowAnnualDelay.Cells.Add(createValueCell(_zero1NA));
            else
                rowAnnualDelay.Cells.Add(createValueCell(_NA));

            if (framOSis.Stops_total * framHours1 != 0)
                rowAnnualEffectiveStops.Cells.Add(createValueCell((((framOSis2.Stops_total * framHours2) - (framOSis.Stops_total * framHours1)) / (framOSis.Stops_total * framHours1) * 100f).ToString("F1")));
            else if ((framOSis2.Stops_total * framHours2) - (framOSis.Stops_total * framHours1) == 0)
                rowAnnualEffectiveStops.Cells.Add(createValueCell(_zero1NA));
            else
                rowAnnualEffectiveStops.Cells.Add(createValueCell(_NA));

            if (framOSis.Travel_distance_total * framHours1 != 0)
                rowAnnualTravelDistance.Cells.Add(createValueCell((((framOSis2.Travel_distance_total * framHours2) - (framOSis.Travel_distance_total * framHours1)) / (framOSis.Travel_distance_total * framHours1) * 100f).ToString("F1")));
            else if ((framOSis2.Travel_distance_total * framHours2) - (framOSis.Travel_distance_total * framHours1) == 0)
                rowAnnualTravelDistance.Cells.Add(createValueCell(_zero1NA));
            else
                rowAnnualTravelDistance.Cells.Add(createValueCell(_NA));

            if (framOSis.Travel_time_total * framHours1 != 0)
                rowAnnualTravelTime.Cells.Add(createValueCell((((framOSis2.Travel_time_total * framHours2) - (framOSis.Travel_time_total * framHours1)) / (framOSis.Travel_time_total * framHours1) * 100f).ToString("F1")));
            else if ((framOSis2.Travel_time_total * framHours2) - (framOSis.Travel_time_total * framHours1) == 0)
                rowAnnualTravelTime.Cells.Add(createValueCell(_zero1NA));
            else
                rowAnnualTravelTime.Cells.Add(createValueCell(_NA));

            rowAnnualSeparator1.Cells.Add(createValueCell(""));

            // The same three-way rule as the hourly rows: a real percentage, "0.0" for zero
            // against zero, or not-applicable text.
            if (framOSis.Operating_cost_total * framHours1 != 0)
                rowAnnualOperatingCost.Cells.Add(createValueCell((((framOSis2.Operating_cost_total * framHours2) - (framOSis.Operating_cost_total * framHours1)) / (framOSis.Operating_cost_total * framHours1) * 100f).ToString("F1")));
            else if (((framOSis2.Operating_cost_total * framHours2) - (framOSis.Operating_cost_total * framHours1)) == 0)
                rowAnnualOperatingCost.Cells.Add(createValueCell(_zero1NA));
            else
                rowAnnualOperatingCost.Cells.Add(createValueCell(_NA));

            if (framOSis.Fuel_consumption_total * framHours1 != 0)
                rowAnnualFuelConsumption.Cells.Add(createValueCell((((framOSis2.Fuel_consumption_total * framHours2) - (framOSis.Fuel_consumption_total * framHours1)) / (framOSis.Fuel_consumption_total * framHours1) * 100f).ToString("F1")));
            else if (((framOSis2.Fuel_consumption_total * framHours2) - (framOSis.Fuel_consumption_total * framHours1)) == 0)
                rowAnnualFuelConsumption.Cells.Add(createValueCell(_zero1NA));
            else
                rowAnnualFuelConsumption.Cells.Add(createValueCell(_NA));

            if (framOSis.Carbon_dioxide_total * framHours1 != 0)
                rowAnnualCarbonDioxide.Cells.Add(createValueCell((((framOSis2.Carbon_dioxide_total * framHours2) - (framOSis.Carbon_dioxide_total * framHours1)) / (framOSis.Carbon_dioxide_total * framHours1) * 100f).ToString("F1")));
            else if (((framOSis2.Carbon_dioxide_total * framHours2) - (framOSis.Carbon_dioxide_total * framHours1)) == 0)
                rowAnnualCarbonDioxide.Cells.Add(createValueCell(_zero1NA));
            else
                rowAnnualCarbonDioxide.Cells.Add(createValueCell(_NA));

            if (framOSis.Hydrocarbons_total * framHours1 != 0)
                rowAnnualHydrocarbons.Cells.Add(createValueCell((((framOSis2.Hydrocarbons_total * framHours2) - (framOSis.Hydrocarbons_total * framHours1)) / (framOSis.Hydrocarbons_total * framHours1) * 100f).ToString("F1")));
            else if (((framOSis2.Hydrocarbons_total * framHours2) - (framOSis.Hydrocarbons_total * framHours1)) == 0)
                rowAnnualHydrocarbons.Cells.Add(createValueCell(_zero1NA));
            else
                rowAnnualHydrocarbons.Cells.Add(createValueCell(_NA));

            if (framOSis.Carbon_monoxide_total * framHours1 != 0)
                rowAnnualCarbonMonoxide.Cells.Add(createValueCell((((framOSis2.Carbon_monoxide_total * framHours2) - (framOSis.Carbon_monoxide_total * framHours1)) / (framOSis.Carbon_monoxide_total * framHours1) * 100f).ToString("F1")));
            else if (((framOSis2.Carbon_monoxide_total * framHours2) - (framOSis.Carbon_monoxide_total * framHours1)) == 0)
                rowAnnualCarbonMonoxide.Cells.Add(createValueCell(_zero1NA));
            else
                rowAnnualCarbonMonoxide.Cells.Add(createValueCell(_NA));

            if (framOSis.Nox_total * framHours1 != 0)
                rowAnnualNOx.Cells.Add(createValueCell((((framOSis2.Nox_total * framHours2) - (framOSis.Nox_total * framHours1)) / (framOSis.Nox_total * framHours1) * 100f).ToString("F1")));
            else if (((framOSis2.Nox_total * framHours2) - (framOSis.Nox_total * framHours1)) == 0)
                rowAnnualNOx.Cells.Add(createValueCell(_zero1NA));
            else
                rowAnnualNOx.Cells.Add(createValueCell(_NA));


            // Ends the annual vehicle percent column with an empty footer cell.
            rowAnnualFooter.Cells.Add(createValueCell(""));

            // Pedestrian sections not required for zero pedestrian movements in output
            if ((framSite.IsSignals == true) && (framSite2.IsSignals == true) && (framSite.HasRunningMovementPeds == true) && (framSite2.HasRunningMovementPeds == true))
            {

                // Sections stay in the document between populations, so they are inserted only
                // when absent. The hourly table goes directly after the annual vehicle table.
                if (document.Blocks.Contains(sectionHourlyPedTable) == false)
                {
                    document.Blocks.InsertAfter(sectionAnnualTable, sectionHourlyPedTable);
                    // The annual pedestrian table is checked and inserted only inside this branch,
                    // that is, only when the hourly pedestrian table was found missing. It is
                    // placed right after the hourly pedestrian table.
                    if (document.Blocks.Contains(sectionAnnualPedTable) == false)
                        document.Blocks.InsertAfter(sectionHourlyPedTable, sectionAnnualPedTable);
                }

                // Pedestrian-specific data
                Output_site_pedestrian framOSped;
                Output_site_pedestrian framOSped2;
                // Pedestrian output is read only inside this branch, so it is not touched when the
                // pedestrian sections are removed.
                framOSped = framOS.OutputSitePed;
                framOSped2 = framOS2.OutputSitePed;

                // The pedestrian tables have fewer rows than the vehicle one: no arrival flow,
                // heavy vehicle, capacity, queue, fuel or emission rows.
                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonUnits") as string, TextAlignment.Left));
                rowPedTravelSpeed.Cells.Add(createUnitCell(unitstring_Speed));
                rowPedTravelDistanceTotal.Cells.Add(createUnitCell(unitstring_PedDistance_H));
                rowPedTravelTimeTotal.Cells.Add(createUnitCell(unitstring_PedH_H));

                rowHourlyPedSeparator1.Cells.Add(createUnitCell(""));

                rowPedDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Ped_H));
                // Pedestrian degree of saturation is unitless, like the vehicle one.
                rowPedDegSat.Cells.Add(createUnitCell(""));

                rowHourlyPedSeparator2.Cells.Add(createUnitCell(""));

                rowPedControlDelayTotal.Cells.Add(createUnitCell(unitstring_PedH_H));
                rowPedControlDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
                rowPedControlDelayWorstMovement.Cells.Add(createUnitCell(unitstring_Sec));
                rowPedIntersectionLOS.Cells.Add(createUnitCell(""));

                rowHourlyPedSeparator3.Cells.Add(createUnitCell(""));

                rowPedTotalEffectiveStops.Cells.Add(createUnitCell(unitstring_Ped_H));
                rowPedEffectiveStopRate.Cells.Add(createUnitCell(""));
                rowPedProportionQueued.Cells.Add(createUnitCell(""));
                rowPedSummaryPerformanceIndex.Cells.Add(createUnitCell(""));

                rowHourlyPedSeparator4.Cells.Add(createUnitCell(""));

                rowPedOperatingCostTotal.Cells.Add(createUnitCell(unitstring_Dollar_H));
                rowHourlyPedFooter.Cells.Add(createUnitCell(""));


                // Pedestrian Site 1 values use the same formats as the matching vehicle rows, for
                // example "F3" for degree of saturation.
                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite1") as string, TextAlignment.Center));

                rowPedTravelSpeed.Cells.Add(createValueCell((framOSped.Travel_speed).ToString("F1")));
                rowPedTravelDistanceTotal.Cells.Add(createValueCell((framOSped.Travel_distance_total).ToString("F1")));
                rowPedTravelTimeTotal.Cells.Add(createValueCell((framOSped.Travel_time_total).ToString("F1")));

                rowHourlyPedSeparator1.Cells.Add(createValueCell(""));

                rowPedDemandFlowsTotal.Cells.Add(createValueCell((framOSped.Demand_flow_total).ToString("F0")));
                rowPedDegSat.Cells.Add(createValueCell((framOSped.Deg_satn).ToString("F3")));

                rowHourlyPedSeparator2.Cells.Add(createValueCell(""));

                rowPedControlDelayTotal.Cells.Add(createValueCell((framOSped.Delay_control_total).ToString("F2")));
                rowPedControlDelayAverage.Cells.Add(createValueCell((framOSped.Delay_control_average).ToString("F1")));
                rowPedControlDelayWorstMovement.Cells.Add(createValueCell((framOSped.Delay_control_average_worstmov).ToString("F1")));
                // The pedestrian worst-movement delay is shown whatever the output version; the
                // "9.0" dash is applied only to the vehicle and person tables.
                rowPedIntersectionLOS.Cells.Add(createValueCell(LOStoStr_Site(framOSped.Level_of_service)));

                rowHourlyPedSeparator3.Cells.Add(createValueCell(""));

                rowPedTotalEffectiveStops.Cells.Add(createValueCell((framOSped.Stops_total).ToString("F0")));
                rowPedEffectiveStopRate.Cells.Add(createValueCell((framOSped.Stop_rate).ToString("F2")));
                rowPedProportionQueued.Cells.Add(createValueCell((framOSped.Proportion_queued).ToString("F2")));
                rowPedSummaryPerformanceIndex.Cells.Add(createValueCell((framOSped.Performance_index).ToString("F1")));

                rowHourlyPedSeparator4.Cells.Add(createValueCell(""));

                rowPedOperatingCostTotal.Cells.Add(createValueCell((framOSped.Operating_cost_total).ToString("F2")));

                rowHourlyPedFooter.Cells.Add(createUnitCell(""));


                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite2") as string, TextAlignment.Center));

                rowPedTravelSpeed.Cells.Add(createValueCell((framOSped2.Travel_speed).ToString("F1")));
                rowPedTravelDistanceTotal.Cells.Add(createValueCell((framOSped2.Travel_distance_total).ToString("F1")));
                rowPedTravelTimeTotal.Cells.Add(createValueCell((framOSped2.Travel_time_total).ToString("F1")));

                rowHourlyPedSeparator1.Cells.Add(createValueCell(""));

                rowPedDemandFlowsTotal.Cells.Add(createValueCell((framOSped2.Demand_flow_total).ToString("F0")));
                rowPedDegSat.Cells.Add(createValueCell((framOSped2.Deg_satn).ToString("F3")));

                rowHourlyPedSeparator2.Cells.Add(createValueCell(""));

                rowPedControlDelayTotal.Cells.Add(createValueCell((framOSped2.Delay_control_total).ToString("F2")));
                rowPedControlDelayAverage.Cells.Add(createValueCell((framOSped2.Delay_control_average).ToString("F1")));
                rowPedControlDelayWorstMovement.Cells.Add(createValueCell((framOSped2.Delay_control_average_worstmov).ToString("F1")));
                rowPedIntersectionLOS.Cells.Add(createValueCell(LOStoStr_Site(framOSped2.Level_of_service)));

                rowHourlyPedSeparator3.Cells.Add(createValueCell(""));

                rowPedTotalEffectiveStops.Cells.Add(createValueCell((framOSped2.Stops_total).ToString("F0")));
                rowPedEffectiveStopRate.Cells.Add(createValueCell((framOSped2.Stop_rate).ToString("F2")));
                rowPedProportionQueued.Cells.Add(createValueCell((framOSped2.Proportion_queued).ToString("F2")));
                rowPedSummaryPerformanceIndex.Cells.Add(createValueCell((framOSped2.Performance_index).ToString("F1")));

                rowHourlyPedSeparator4.Cells.Add(createValueCell(""));

                rowPedOperatingCostTotal.Cells.Add(createValueCell((framOSped2.Operating_cost_total).ToString("F2")));

                rowHourlyPedFooter.Cells.Add(createUnitCell(""));


                // Pedestrian differences are Site 2 minus Site 1, as in the vehicle table.
                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonDifference") as string, TextAlignment.Center));

                rowPedTravelSpeed.Cells.Add(createValueCell((framOSped2.Travel_speed - framOSped.Travel_speed).ToString("F1")));
                rowPedTravelDistanceTotal.Cells.Add(createValueCell((framOSped2.Travel_distance_total - framOSped.Travel_distance_total).ToString("F1")));
                rowPedTravelTimeTotal.Cells.Add(createValueCell((framOSped2.Travel_time_total - framOSped.Travel_time_total).ToString("F1")));

                rowHourlyPedSeparator1.Cells.Add(createValueCell(""));

                rowPedDemandFlowsTotal.Cells.Add(createValueCell((framOSped2.Demand_flow_total - framOSped.Demand_flow_total).ToString("F0")));
                rowPedDegSat.Cells.Add(createValueCell((framOSped2.Deg_satn - framOSped.Deg_satn).ToString("F3")));

                rowHourlyPedSeparator2.Cells.Add(createValueCell(""));

                rowPedControlDelayTotal.Cells.Add(createValueCell((framOSped2.Delay_control_total - framOSped.Delay_control_total).ToString("F2")));
                rowPedControlDelayAverage.Cells.Add(createValueCell((framOSped2.Delay_control_average - framOSped.Delay_control_average).ToString("F1")));
                rowPedControlDelayWorstMovement.Cells.Add(createValueCell((framOSped2.Delay_control_average_worstmov - framOSped.Delay_control_average_worstmov).ToString("F1")));
                // Level of service again shows the not-applicable text instead of a difference.
                rowPedIntersectionLOS.Cells.Add(createValueCell(_LOS_NA));

                rowHourlyPedSeparator3.Cells.Add(createValueCell(""));

                rowPedTotalEffectiveStops.Cells.Add(createValueCell((framOSped2.Stops_total - framOSped.Stops_total).ToString("F0")));
                rowPedEffectiveStopRate.Cells.Add(createValueCell((framOSped2.Stop_rate - framOSped.Stop_rate).ToString("F2")));
                rowPedProportionQueued.Cells.Add(createValueCell((framOSped2.Proportion_queued - framOSped.Proportion_queued).ToString("F2")));
                rowPedSummaryPerformanceIndex.Cells.Add(createValueCell((framOSped2.Performance_index - framOSped.Performance_index).ToString("F1")));

                rowHourlyPedSeparator4.Cells.Add(createValueCell(""));

                rowPedOperatingCostTotal.Cells.Add(createValueCell((framOSped2.Operating_cost_total - framOSped.Operating_cost_total).ToString("F2")));

                rowHourlyPedFooter.Cells.Add(createUnitCell(""));


                // Pedestrian percent differences follow the same zero-base rule as the vehicle
                // percentages.
                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonPercentDifference") as string, TextAlignment.Center));

                // Example: pedestrian speeds of 4.0 and 4.4 give 10.0. A zero Site 1 speed with a
                // non-zero Site 2 speed gives the not-applicable text.
                if (framOSped.Travel_speed != 0)
                    rowPedTravelSpeed.Cells.Add(createValueCell(((framOSped2.Travel_speed - framOSped.Travel_speed) / framOSped.Travel_speed * 100f).ToString("F1")));
                else if (framOSped2.Travel_speed - framOSped.Travel_speed == 0)
                    rowPedTravelSpeed.Cells.Add(createValueCell(_zero1NA));
                else
                    rowPedTravelSpeed.Cells.Add(createValueCell(_NA));

                if (framOSped.Travel_distance_total != 0)
                    rowPedTravelDistanceTotal.Cells.Add(createValueCell(((framOSped2.Travel_distance_total - framOSped.Travel_distance_total) / framOSped.Travel_distance_total * 100f).ToString("F1")));
                else if (framOSped2.Travel_distance_total - framOSped.Travel_distance_total == 0)
                    rowPedTravelDistanceTotal.Cells.Add(createValueCell(_zero1NA));
                else
                    rowPedTravelDistanceTotal.Cells.Add(createValueCell(_NA));

                if (framOSped.Travel_time_total != 0)
                    rowPedTravelTimeTotal.Cells.Add(createValueCell(((framOSped2.Travel_time_total - framOSped.Travel_time_total) / framOSped.Travel_time_total * 100f).ToString("F1")));
                else if (framOSped2.Travel_time_total - framOSped.Travel_time_total == 0)
                    rowPedTravelTimeTotal.Cells.Add(createValueCell(_zero1NA));
                else
                    rowPedTravelTimeTotal.Cells.Add(createValueCell(_NA));

                rowHourlyPedSeparator1.Cells.Add(createValueCell(""));

                if (framOSped.Demand_flow_total != 0)
                    rowPedDemandFlowsTotal.Cells.Add(createValueCell(((framOSped2.Demand_flow_total - framOSped.Demand_flow_total) / framOSped.Demand_flow_total * 100f).ToString("F1")));
                else if (framOSped2.Demand_flow_total - framOSped.Demand_flow_total == 0)
                    rowPedDemandFlowsTotal.Cells.Add(createValueCell(_zero1NA));
                else
                    rowPedDemandFlowsTotal.Cells.Add(createValueCell(_NA));

                if (framOSped.Deg_satn != 0)
                    rowPedDegSat.Cells.Add(createValueCell(((framOSped2.Deg_satn - framOSped.Deg_satn) / framOSped.Deg_satn * 100f).ToString("F1")));
                else if (framOSped2.Deg_satn - framOSped.Deg_satn == 0)
                    rowPedDegSat.Cells.Add(createValueCell(_zero1NA));
                else
                    rowPedDegSat.Cells.Add(createValueCell(_NA));

                rowHourlyPedSeparator2.Cells.Add(createValueCell(""));

                if (framOSped.Delay_control_total != 0)
                    rowPedControlDelayTotal.Cells.Add(createValueCell(((framOSped2.Delay_control_total - framOSped.Delay_control_total) / framOSped.Delay_control_total * 100f).ToString("F1")));
                else if (framOSped2.Delay_control_total - framOSped.Delay_control_total == 0)
                    rowPedControlDelayTotal.Cells.Add(createValueCell(_zero1NA));
                else
                    rowPedControlDelayTotal.Cells.Add(createValueCell(_NA));

                if (framOSped.Delay_control_average != 0)
                    rowPedControlDelayAverage.Cells.Add(createValueCell(((framOSped2.Delay_control_average - framOSped.Delay_control_average) / framOSped.Delay_control_average * 100f).ToString("F1")));
                else if (framOSped2.Delay_control_average - framOSped.Delay_control_average == 0)
                    rowPedControlDelayAverage.Cells.Add(createValueCell(_zero1NA));
                else
                    rowPedControlDelayAverage.Cells.Add(createValueCell(_NA));

                if (framOSped.Delay_control_average_worstmov != 0)
                    rowPedControlDelayWorstMovement.Cells.Add(createValueCell(((framOSped2.Delay_control_average_worstmov - framOSped.Delay_control_average_worstmov) / framOSped.Delay_control_average_worstmov * 100f).ToString("F1")));
                else if (framOSped2.Delay_control_average_worstmov - framOSped.Delay_control_average_worstmov == 0)
                    rowPedControlDelayWorstMovement.Cells.Add(createValueCell(_zero1NA));
                else
                    rowPedControlDelayWorstMovement.Cells.Add(createValueCell(_NA));

                // No percentage for level of service.
                rowPedIntersectionLOS.Cells.Add(createValueCell(_LOS_NA));

                rowHourlyPedSeparator3.Cells.Add(createValueCell(""));

                if (framOSped.Stops_total != 0)
                    rowPedTotalEffectiveStops.Cells.Add(createValueCell(((framOSped2.Stops_total - framOSped.Stops_total) / framOSped.Stops_total * 100f).ToString("F1")));
                else if (framOSped2.Stops_total - framOSped.Stops_total == 0)
                    rowPedTotalEffectiveStops.Cells.Add(createValueCell(_zero1NA));
                else
                    rowPedTotalEffectiveStops.Cells.Add(createValueCell(_NA));

                if (framOSped.Stop_rate != 0)
                    rowPedEffectiveStopRate.Cells.Add(createValueCell(((framOSped2.Stop_rate - framOSped.Stop_rate) / framOSped.Stop_rate * 100f).ToString("F1")));
                else if (framOSped2.Stop_rate - framOSped.Stop_rate == 0)
                    rowPedEffectiveStopRate.Cells.Add(createValueCell(_zero1NA));
                else
                    rowPedEffectiveStopRate.Cells.Add(createValueCell(_NA));

                if (framOSped.Proportion_queued != 0)
                    rowPedProportionQueued.Cells.Add(createValueCell(((framOSped2.Proportion_queued - framOSped.Proportion_queued) / framOSped.Proportion_queued * 100f).ToString("F1")));
                else if (framOSped2.Proportion_queued - framOSped.Proportion_queued == 0)
                    rowPedProportionQueued.Cells.Add(createValueCell(_zero1NA));
                else
                    rowPedProportionQueued.Cells.Add(createValueCell(_NA));

                if (framOSped.Performance_index != 0)
                    rowPedSummaryPerformanceIndex.Cells.Add(createValueCell(((framOSped2.Performance_index - framOSped.Performance_index) / framOSped.Performance_index * 100f).ToString("F1")));
                else if (framOSped2.Performance_index - framOSped.Performance_index == 0)
                    rowPedSummaryPerformanceIndex.Cells.Add(createValueCell(_zero1NA));
                else
                    rowPedSummaryPerformanceIndex.Cells.Add(createValueCell(_NA));

                rowHourlyPedSeparator4.Cells.Add(createValueCell(""));

                if (framOSped.Operating_cost_total != 0)
                    rowPedOperatingCostTotal.Cells.Add(createValueCell(((framOSped2.Operating_cost_total - framOSped.Operating_cost_total) / framOSped.Operating_cost_total * 100f).ToString("F1")));
                else if (framOSped2.Operating_cost_total - framOSped.Operating_cost_total == 0)
                    rowPedOperatingCostTotal.Cells.Add(createValueCell(_zero1NA));
                else
                    rowPedOperatingCostTotal.Cells.Add(createValueCell(_NA));

                rowHourlyPedFooter.Cells.Add(createUnitCell(""));


                // The same integer hours per year as the vehicle annual table, shown again in the
                // pedestrian heading.
                runPedHoursPerYear1.Text = framHours1.ToString();
                runPedHoursPerYear2.Text = framHours2.ToString();

                // Annual Pedestrian output - unit string task
                // ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
                rowAnnualTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonUnits") as string, TextAlignment.Left));

                // Annual pedestrian units use the yearly pedestrian strings and the first site's
                // yearly cost unit.
                rowAnnualPedDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Ped_Y));
                rowAnnualPedDelay.Cells.Add(createUnitCell(unitstring_PedH_Y));
                rowAnnualPedEffectiveStops.Cells.Add(createUnitCell(unitstring_Ped_Y));
                rowAnnualPedTravelDistance.Cells.Add(createUnitCell(unitstring_PedDistance_Y));
                rowAnnualPedTravelTime.Cells.Add(createUnitCell(unitstring_PedH_Y));

                rowAnnualPedSeparator1.Cells.Add(createUnitCell(""));

                rowAnnualPedOperatingCost.Cells.Add(createUnitCell(unitstring_Dollar_Y));

                rowAnnualPedFooter.Cells.Add(createUnitCell(""));


                rowAnnualTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite1") as string, TextAlignment.Center));

                // Site 1 pedestrian annual figures: each hourly total times Site 1's integer
                // hours, formatted "N0".
                rowAnnualPedDemandFlowsTotal.Cells.Add(createValueCell((framOSped.Demand_flow_total * framHours1).ToString("N0")));
                rowAnnualPedDelay.Cells.Add(createValueCell((framOSped.Delay_control_total * framHours1).ToString("N0")));
                rowAnnualPedEffectiveStops.Cells.Add(createValueCell((framOSped.Stops_total * framHours1).ToString("N0")));
                rowAnnualPedTravelDistance.Cells.Add(createValueCell((framOSped.Travel_distance_total * framHours1).ToString("N0")));
                rowAnnualPedTravelTime.Cells.Add(createValueCell((framOSped.Travel_time_total * framHours1).ToString("N0")));

                rowAnnualPedSeparator1.Cells.Add(createValueCell(""));

                rowAnnualPedOperatingCost.Cells.Add(createValueCell((framOSped.Operating_cost_total * framHours1).ToString("N0")));

                rowAnnualPedFooter.Cells.Add(createValueCell(""));


                rowAnnualTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite2") as string, TextAlignment.Center));

                rowAnnualPedDemandFlowsTotal.Cells.Add(createValueCell((framOSped2.Demand_flow_total * framHours2).ToString("N0")));
                rowAnnualPedDelay.Cells.Add(createValueCell((framOSped2.Delay_control_total * framHours2).ToString("N0")));
                rowAnnualPedEffectiveStops.Cells.Add(createValueCell((framOSped2.Stops_total * framHours2).ToString("N0")));
                rowAnnualPedTravelDistance.Cells.Add(createValueCell((framOSped2.Travel_distance_total * framHours2).ToString("N0")));
                rowAnnualPedTravelTime.Cells.Add(createValueCell((framOSped2.Travel_time_total * framHours2).ToString("N0")));

                rowAnnualPedSeparator1.Cells.Add(createValueCell(""));

                rowAnnualPedOperatingCost.Cells.Add(createValueCell((framOSped2.Operating_cost_total * framHours2).ToString("N0")));

                rowAnnualPedFooter.Cells.Add(createValueCell(""));


                rowAnnualTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonDifference") as string, TextAlignment.Center));

                // Annual pedestrian difference: each site's total is scaled by its own hours, then
                // Site 1 is subtracted from Site 2.
                rowAnnualPedDemandFlowsTotal.Cells.Add(createValueCell((framOSped2.Demand_flow_total * framHours2 - framOSped.Demand_flow_total * framHours1).ToString("N0")));
                rowAnnualPedDelay.Cells.Add(createValueCell((framOSped2.Delay_control_total * framHours2 - framOSped.Delay_control_total * framHours1).ToString("N0")));
                rowAnnualPedEffectiveStops.Cells.Add(createValueCell((framOSped2.Stops_total * framHours2 - framOSped.Stops_total * framHours1).ToString("N0")));
                rowAnnualPedTravelDistance.Cells.Add(createValueCell((framOSped2.Travel_distance_total * framHours2 - framOSped.Travel_distance_total * framHours1).ToString("N0")));
                rowAnnualPedTravelTime.Cells.Add(createValueCell((framOSped2.Travel_time_total * framHours2 - framOSped.Travel_time_total * framHours1).ToString("N0")));

                rowAnnualPedSeparator1.Cells.Add(createValueCell(""));

                rowAnnualPedOperatingCost.Cells.Add(createValueCell(((framOSped2.Operating_cost_total * framHours2) - (framOSped.Operating_cost_total * framHours1)).ToString("N0")));

                rowAnnualPedFooter.Cells.Add(createValueCell(""));

                rowAnnualTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonPercentDifference") as string, TextAlignment.Center));

                // Percent base is Site 1's scaled annual value, with the same zero and
                // not-applicable handling as the vehicle annual rows.
                if (framOSped.Demand_flow_total * framHours1 != 0)
                    rowAnnualPedDemandFlowsTotal.Cells.Add(createValueCell((((framOSped2.Demand_flow_total * framHours2) - (framOSped.Demand_flow_total * framHours1)) / (framOSped.Demand_flow_total * framHours1) * 100f).ToString("F1")));
                else if ((framOSped2.Demand_flow_total * framHours2) - (framOSped.Demand_flow_total * framHours1) == 0)
                    rowAnnualPedDemandFlowsTotal.Cells.Add(createValueCell(_zero1NA));
                else
                    rowAnnualPedDemandFlowsTotal.Cells.Add(createValueCell(_NA));

                if (framOSped.Delay_control_total * framHours1 != 0)
                    rowAnnualPedDelay.Cells.Add(createValueCell((((framOSped2.Delay_control_total * framHours2) - (framOSped.Delay_control_total * framHours1)) / (framOSped.Delay_control_total * framHours1) * 100f).ToString("F1")));
                else if ((framOSped2.Delay_control_total * framHours2) - (framOSped.Delay_control_total * framHours1) == 0)
                    rowAnnualPedDelay.Cells.Add(createValueCell(_zero1NA));
                else
                    rowAnnualPedDelay.Cells.Add(createValueCell(_NA));

                if (framOSped.Stops_total * framHours1 != 0)
                    rowAnnualPedEffectiveStops.Cells.Add(createValueCell((((framOSped2.Stops_total * framHours2) - (framOSped.Stops_total * framHours1)) / (framOSped.Stops_total * framHours1) * 100f).ToString("F1")));
                else if ((framOSped2.Stops_total * framHours2) - (framOSped.Stops_total * framHours1) == 0)
                    rowAnnualPedEffectiveStops.Cells.Add(createValueCell(_zero1NA));
                else
                    rowAnnualPedEffectiveStops.Cells.Add(createValueCell(_NA));

                if (framOSped.Travel_distance_total * framHours1 != 0)
                    rowAnnualPedTravelDistance.Cells.Add(createValueCell((((framOSped2.Travel_distance_total * framHours2) - (framOSped.Travel_distance_total * framHours1)) / (framOSped.Travel_distance_total * framHours1) * 100f).ToString("F1")));
                else if ((framOSped2.Travel_distance_total * framHours2) - (framOSped.Travel_distance_total * framHours1) == 0)
                    rowAnnualPedTravelDistance.Cells.Add(createValueCell(_zero1NA));
                else
                    rowAnnualPedTravelDistance.Cells.Add(createValueCell(_NA));

                if (framOSped.Travel_time_total * framHours1 != 0)
                    rowAnnualPedTravelTime.Cells.Add(createValueCell((((framOSped2.Travel_time_total * framHours2) - (framOSped.Travel_time_total * framHours1)) / (framOSped.Travel_time_total * framHours1) * 100f).ToString("F1")));
                else if ((framOSped2.Travel_time_total * framHours2) - (framOSped.Travel_time_total * framHours1) == 0)
                    rowAnnualPedTravelTime.Cells.Add(createValueCell(_zero1NA));
                else
                    rowAnnualPedTravelTime.Cells.Add(createValueCell(_NA));

                rowAnnualPedSeparator1.Cells.Add(createValueCell(""));

                if (framOSped.Operating_cost_total * framHours1 != 0)
                    rowAnnualPedOperatingCost.Cells.Add(createValueCell((((framOSped2.Operating_cost_total * framHours2) - (framOSped.Operating_cost_total * framHours1)) / (framOSped.Operating_cost_total * framHours1) * 100f).ToString("F1")));
                else if (((framOSped2.Operating_cost_total * framHours2) - (framOSped.Operating_cost_total * framHours1)) == 0)
                    rowAnnualPedOperatingCost.Cells.Add(createValueCell(_zero1NA));
                else
                    rowAnnualPedOperatingCost.Cells.Add(createValueCell(_NA));

                rowAnnualPedFooter.Cells.Add(createValueCell(""));
            }
            else
            {
                // Without pedestrian output for both sites, both pedestrian sections are removed
                // from the document. The branch above puts them back on a later population if the
                // conditions then hold.
                document.Blocks.Remove(sectionHourlyPedTable);
                document.Blocks.Remove(sectionAnnualPedTable); 
            }

            // Person-specific data
            Output_site_person framOSperson;
            Output_site_person framOSperson2;
            // Person output is shown for every pair of sites that passed the guards, with no
            // signal or pedestrian test.
            framOSperson = framOS.OutputSitePerson;
            framOSperson2 = framOS2.OutputSitePerson;

            // Person tables reuse the speed unit and person-based flow, time and distance units
            // chosen earlier.
            rowTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonUnits") as string, TextAlignment.Left));
            rowPersonTravelSpeed.Cells.Add(createUnitCell(unitstring_Speed));
            rowPersonTravelDistanceTotal.Cells.Add(createUnitCell(unitstring_PersDistance_H));
            rowPersonTravelTimeTotal.Cells.Add(createUnitCell(unitstring_PersH_H));

            rowHourlyPersonSeparator1.Cells.Add(createUnitCell(""));

            // Unlike the vehicle table, no separator is placed between demand flow and control
            // delay; the next separator used is rowHourlyPersonSeparator4.
            rowPersonDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Pers_H));

            rowPersonControlDelayTotal.Cells.Add(createUnitCell(unitstring_PersH_H));
            rowPersonControlDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
            rowPersonControlDelayWorstMovement.Cells.Add(createUnitCell(unitstring_Sec));

            rowPersonTotalEffectiveStops.Cells.Add(createUnitCell(unitstring_Pers_H));
            rowPersonEffectiveStopRate.Cells.Add(createUnitCell(""));
            rowPersonProportionQueued.Cells.Add(createUnitCell(""));
            rowPersonSummaryPerformanceIndex.Cells.Add(createUnitCell(""));

            rowHourlyPersonSeparator4.Cells.Add(createUnitCell(""));

            rowPersonOperatingCostTotal.Cells.Add(createUnitCell(unitstring_Dollar_H));

            rowHourlyPersonFooter.Cells.Add(createUnitCell(""));


            // Person Site 1 values use the same formats as the matching vehicle rows.
            rowTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite1") as string, TextAlignment.Center));

            rowPersonTravelSpeed.Cells.Add(createValueCell((framOSperson.Travel_speed).ToString("F1")));
            rowPersonTravelDistanceTotal.Cells.Add(createValueCell((framOSperson.Travel_distance_total).ToString("F1")));
            rowPersonTravelTimeTotal.Cells.Add(createValueCell((framOSperson.Travel_time_total).ToString("F1")));

            rowHourlyPersonSeparator1.Cells.Add(createValueCell(""));

            rowPersonDemandFlowsTotal.Cells.Add(createValueCell((framOSperson.Demand_flow_total).ToString("F0")));
            rowPersonControlDelayTotal.Cells.Add(createValueCell((framOSperson.Delay_control_total).ToString("F2")));
            rowPersonControlDelayAverage.Cells.Add(createValueCell((framOSperson.Delay_control_average).ToString("F1")));
            // The person worst-movement delay follows the vehicle "9.0" rule: a footnoted dash
            // when either output is from "9.0".
            if ((vartovqp != "9.0") && (tovqp != "9.0"))
                rowPersonControlDelayWorstMovement.Cells.Add(createValueCell((framOSperson.Delay_control_average_worstmov).ToString("F1")));
            else
                rowPersonControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(framSuperscript_FN1, "-", TextAlignment.Center));
            rowPersonTotalEffectiveStops.Cells.Add(createValueCell((framOSperson.Stops_total).ToString("F0")));
            rowPersonEffectiveStopRate.Cells.Add(createValueCell((framOSperson.Stop_rate).ToString("F2")));
            rowPersonProportionQueued.Cells.Add(createValueCell((framOSperson.Proportion_queued).ToString("F2")));
            rowPersonSummaryPerformanceIndex.Cells.Add(createValueCell((framOSperson.Performance_index).ToString("F1")));

            rowHourlyPersonSeparator4.Cells.Add(createValueCell(""));

            rowPersonOperatingCostTotal.Cells.Add(createValueCell((framOSperson.Operating_cost_total).ToString("F2")));

            rowHourlyPersonFooter.Cells.Add(createUnitCell(""));



            // Site 2 person values fill the third column in the same row order as Site 1.
            rowTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite2") as string, TextAlignment.Center));

            rowPersonTravelSpeed.Cells.Add(createValueCell((framOSperson2.Travel_speed).ToString("F1")));
            rowPersonTravelDistanceTotal.Cells.Add(createValueCell((framOSperson2.Travel_distance_total).ToString("F1")));
            rowPersonTravelTimeTotal.Cells.Add(createValueCell((framOSperson2.Travel_time_total).ToString("F1")));

            rowHourlyPersonSeparator1.Cells.Add(createValueCell(""));

            rowPersonDemandFlowsTotal.Cells.Add(createValueCell((framOSperson2.Demand_flow_total).ToString("F0")));
            rowPersonControlDelayTotal.Cells.Add(createValueCell((framOSperson2.Delay_control_total).ToString("F2")));
            rowPersonControlDelayAverage.Cells.Add(createValueCell((framOSperson2.Delay_control_average).ToString("F1")));
            if ((vartovqp != "9.0") && (tovqp != "9.0"))
                rowPersonControlDelayWorstMovement.Cells.Add(createValueCell((framOSperson2.Delay_control_average_worstmov).ToString("F1")));
            else
                rowPersonControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(framSuperscript_FN1, "-", TextAlignment.Center));
            rowPersonTotalEffectiveStops.Cells.Add(createValueCell((framOSperson2.Stops_total).ToString("F0")));
            rowPersonEffectiveStopRate.Cells.Add(createValueCell((framOSperson2.Stop_rate).ToString("F2")));
            rowPersonProportionQueued.Cells.Add(createValueCell((framOSperson2.Proportion_queued).ToString("F2")));
            rowPersonSummaryPerformanceIndex.Cells.Add(createValueCell((framOSperson2.Performance_index).ToString("F1")));

            rowHourlyPersonSeparator4.Cells.Add(createValueCell(""));

            rowPersonOperatingCostTotal.Cells.Add(createValueCell((framOSperson2.Operating_cost_total).ToString("F2")));

            rowHourlyPersonFooter.Cells.Add(createUnitCell(""));


            // Person differences are Site 2 minus Site 1.
            rowTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonDifference") as string, TextAlignment.Center));

            rowPersonTravelSpeed.Cells.Add(createValueCell((framOSperson2.Travel_speed - framOSperson.Travel_speed).ToString("F1")));
            rowPersonTravelDistanceTotal.Cells.Add(createValueCell((framOSperson2.Travel_distance_total - framOSperson.Travel_distance_total).ToString("F1")));
            rowPersonTravelTimeTotal.Cells.Add(createValueCell((framOSperson2.Travel_time_total - framOSperson.Travel_time_total).ToString("F1")));

            rowHourlyPersonSeparator1.Cells.Add(createValueCell(""));

            rowPersonDemandFlowsTotal.Cells.Add(createValueCell((framOSperson2.Demand_flow_total - framOSperson.Demand_flow_total).ToString("F0")));
            rowPersonControlDelayTotal.Cells.Add(createValueCell((framOSperson2.Delay_control_total - framOSperson.Delay_control_total).ToString("F2")));
            rowPersonControlDelayAverage.Cells.Add(createValueCell((framOSperson2.Delay_control_average - framOSperson.Delay_control_average).ToString("F1")));
            // Under "9.0" no subtraction is made, and the same footnoted dash is added.
            if ((vartovqp != "9.0") && (tovqp != "9.0"))
                rowPersonControlDelayWorstMovement.Cells.Add(createValueCell((framOSperson2.Delay_control_average_worstmov - framOSperson.Delay_control_average_worstmov).ToString("F1")));
            else
                rowPersonControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(framSuperscript_FN1, "-", TextAlignment.Center));
            rowPersonTotalEffectiveStops.Cells.Add(createValueCell((framOSperson2.Stops_total - framOSperson.Stops_total).ToString("F0")));
            rowPersonEffectiveStopRate.Cells.Add(createValueCell((framOSperson2.Stop_rate - framOSperson.Stop_rate).ToString("F2")));
            rowPersonProportionQueued.Cells.Add(createValueCell((framOSperson2.Proportion_queued - framOSperson.Proportion_queued).ToString("F2")));
            rowPersonSummaryPerformanceIndex.Cells.Add(createValueCell((framOSperson2.Performance_index - framOSperson.Performance_index).ToString("F1")));

            rowHourlyPersonSeparator4.Cells.Add(createValueCell(""));

            rowPersonOperatingCostTotal.Cells.Add(createValueCell((framOSperson2.Operating_cost_total - framOSperson.Operating_cost_total).ToString("F2")));

            rowHourlyPersonFooter.Cells.Add(createUnitCell(""));


            // Person percentages follow the same three-way rule on Site 1's hourly value.
            rowTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonPercentDifference") as string, TextAlignment.Center));

            // Example: person speeds of 30.0 and 27.0 give -10.0.
            if (framOSperson.Travel_speed != 0)
                rowPersonTravelSpeed.Cells.Add(createValueCell(((framOSperson2.Travel_speed - framOSperson.Travel_speed) / framOSperson.Travel_speed * 100f).ToString("F1")));
            else if (framOSperson2.Travel_speed - framOSperson.Travel_speed == 0)
                rowPersonTravelSpeed.Cells.Add(createValueCell(_zero1NA));
            else
                rowPersonTravelSpeed.Cells.Add(createValueCell(_NA));

            if (framOSperson.Travel_distance_total != 0)
                rowPersonTravelDistanceTotal.Cells.Add(createValueCell(((framOSperson2.Travel_distance_total - framOSperson.Travel_distance_total) / framOSperson.Travel_distance_total * 100f).ToString("F1")));
            else if (framOSperson2.Travel_distance_total - framOSperson.Travel_distance_total == 0)
                rowPersonTravelDistanceTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowPersonTravelDistanceTotal.Cells.Add(createValueCell(_NA));

            if (framOSperson.Travel_time_total != 0)
                rowPersonTravelTimeTotal.Cells.Add(createValueCell(((framOSperson2.Travel_time_total - framOSperson.Travel_time_total) / framOSperson.Travel_time_total * 100f).ToString("F1")));
            else if (framOSperson2.Travel_time_total - framOSperson.Travel_time_total == 0)
                rowPersonTravelTimeTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowPersonTravelTimeTotal.Cells.Add(createValueCell(_NA));

            rowHourlyPersonSeparator1.Cells.Add(createValueCell(""));

            if (framOSperson.Demand_flow_total != 0)
                rowPersonDemandFlowsTotal.Cells.Add(createValueCell(((framOSperson2.Demand_flow_total - framOSperson.Demand_flow_total) / framOSperson.Demand_flow_total * 100f).ToString("F1")));
            else if (framOSperson2.Demand_flow_total - framOSperson.Demand_flow_total == 0)
                rowPersonDemandFlowsTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowPersonDemandFlowsTotal.Cells.Add(createValueCell(_NA));

            if (framOSperson.Delay_control_total != 0)
                rowPersonControlDelayTotal.Cells.Add(createValueCell(((framOSperson2.Delay_control_total - framOSperson.Delay_control_total) / framOSperson.Delay_control_total * 100f).ToString("F1")));
            else if (framOSperson2.Delay_control_total - framOSperson.Delay_control_total == 0)
                rowPersonControlDelayTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowPersonControlDelayTotal.Cells.Add(createValueCell(_NA));

            if (framOSperson.Delay_control_average != 0)
                rowPersonControlDelayAverage.Cells.Add(createValueCell(((framOSperson2.Delay_control_average - framOSperson.Delay_control_average) / framOSperson.Delay_control_average * 100f).ToString("F1")));
            else if (framOSperson2.Delay_control_average - framOSperson.Delay_control_average == 0)
                rowPersonControlDelayAverage.Cells.Add(createValueCell(_zero1NA));
            else
                rowPersonControlDelayAverage.Cells.Add(createValueCell(_NA));

            // The worst-movement percentage is worked out only outside the "9.0" case; inside it
            // the footnoted dash is used instead.
            if ((vartovqp != "9.0") && (tovqp != "9.0"))
            {
                if (framOSperson.Delay_control_average_worstmov != 0)
                    rowPersonControlDelayWorstMovement.Cells.Add(createValueCell(((framOSperson2.Delay_control_average_worstmov - framOSperson.Delay_control_average_worstmov) / framOSperson.Delay_control_average_worstmov * 100f).ToString("F1")));
                else if (framOSperson2.Delay_control_average_worstmov - framOSperson.Delay_control_average_worstmov == 0)
                    rowPersonControlDelayWorstMovement.Cells.Add(createValueCell(_zero1NA));
                else
                    rowPersonControlDelayWorstMovement.Cells.Add(createValueCell(_NA));
            }
            else
            {
                rowPersonControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(framSuperscript_FN1, "-", TextAlignment.Center));
            }

            if (framOSperson.Stops_total != 0)
                rowPersonTotalEffectiveStops.Cells.Add(createValueCell(((framOSperson2.Stops_total - framOSperson.Stops_total) / framOSperson.Stops_total * 100f).ToString("F1")));
            else if (framOSperson2.Stops_total - framOSperson.Stops_total == 0)
                rowPersonTotalEffectiveStops.Cells.Add(createValueCell(_zero1NA));
            else
                rowPersonTotalEffectiveStops.Cells.Add(createValueCell(_NA));

            if (framOSperson.Stop_rate != 0)
                rowPersonEffectiveStopRate.Cells.Add(createValueCell(((framOSperson2.Stop_rate - framOSperson.Stop_rate) / framOSperson.Stop_rate * 100f).ToString("F1")));
            else if (framOSperson2.Stop_rate - framOSperson.Stop_rate == 0)
                rowPersonEffectiveStopRate.Cells.Add(createValueCell(_zero1NA));
            else
                rowPersonEffectiveStopRate.Cells.Add(createValueCell(_NA));

            if (framOSperson.Proportion_queued != 0)
                rowPersonProportionQueued.Cells.Add(createValueCell(((framOSperson2.Proportion_queued - framOSperson.Proportion_queued) / framOSperson.Proportion_queued * 100f).ToString("F1")));
            else if (framOSperson2.Proportion_queued - framOSperson.Proportion_queued == 0)
                rowPersonProportionQueued.Cells.Add(createValueCell(_zero1NA));
            else
                rowPersonProportionQueued.Cells.Add(createValueCell(_NA));

            if (framOSperson.Performance_index != 0)
                rowPersonSummaryPerformanceIndex.Cells.Add(createValueCell(((framOSperson2.Performance_index - framOSperson.Performance_index) / framOSperson.Performance_index * 100f).ToString("F1")));
            else if (framOSperson2.Performance_index - framOSperson.Performance_index == 0)
                rowPersonSummaryPerformanceIndex.Cells.Add(createValueCell(_zero1NA));
            else
                rowPersonSummaryPerformanceIndex.Cells.Add(createValueCell(_NA));

            rowHourlyPersonSeparator4.Cells.Add(createValueCell(""));

            if (framOSperson.Operating_cost_total != 0)
                rowPersonOperatingCostTotal.Cells.Add(createValueCell(((framOSperson2.Operating_cost_total - framOSperson.Operating_cost_total) / framOSperson.Operating_cost_total * 100f).ToString("F1")));
            else if (framOSperson2.Operating_cost_total - framOSperson.Operating_cost_total == 0)
                rowPersonOperatingCostTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowPersonOperatingCostTotal.Cells.Add(createValueCell(_NA));

            // Closes the hourly person table with its footer cell.
            rowHourlyPersonFooter.Cells.Add(createUnitCell(""));

            // Person report footnotes
            // ~~~~~~~~~~~~~~~~~~~~~~~
            TableRowGroup framNumberedFootnote2 = FindName("tablerowgroupNumberedFootnote2") as TableRowGroup;
            // The second footnote group is looked up by name and cast with 'as', then cleared and
            // refilled from the same dictionary used for the vehicle footnotes, so both lists show
            // the same entries.
            framNumberedFootnote2.Rows.Clear();
            PopulateFootnotes(framNumberedFootnote2, framFootnote);

            // Hours per year are shown again in the person annual heading.
            runPersonHoursPerYear1.Text = framHours1.ToString();
            runPersonHoursPerYear2.Text = framHours2.ToString();

            // Annual Person output - unit string task
            // ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~
            rowAnnualTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonUnits") as string, TextAlignment.Left));

            // Yearly person unit strings, with cost in the first site's yearly cost unit.
            rowAnnualPersonDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Pers_Y));
            rowAnnualPersonDelay.Cells.Add(createUnitCell(unitstring_PersH_Y));
            rowAnnualPersonEffectiveStops.Cells.Add(createUnitCell(unitstring_Pers_Y));
            rowAnnualPersonTravelDistance.Cells.Add(createUnitCell(unitstring_PersDistance_Y));
            rowAnnualPersonTravelTime.Cells.Add(createUnitCell(unitstring_PersH_Y));

            rowAnnualPersonSeparator1.Cells.Add(createUnitCell(""));

            rowAnnualPersonOperatingCost.Cells.Add(createUnitCell(unitstring_Dollar_Y));

            rowAnnualPersonFooter.Cells.Add(createUnitCell(""));


            rowAnnualTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite1") as string, TextAlignment.Center));

            // Each site's person annual value is its hourly total times that site's integer hours
            // per year.
            rowAnnualPersonDemandFlowsTotal.Cells.Add(createValueCell((framOSperson.Demand_flow_total * framHours1).ToString("N0")));
            rowAnnualPersonDelay.Cells.Add(createValueCell((framOSperson.Delay_control_total * framHours1).ToString("N0")));
            rowAnnualPersonEffectiveStops.Cells.Add(createValueCell((framOSperson.Stops_total * framHours1).ToString("N0")));
            rowAnnualPersonTravelDistance.Cells.Add(createValueCell((framOSperson.Travel_distance_total * framHours1).ToString("N0")));
            rowAnnualPersonTravelTime.Cells.Add(createValueCell((framOSperson.Travel_time_total * framHours1).ToString("N0")));

            rowAnnualPersonSeparator1.Cells.Add(createValueCell(""));

            rowAnnualPersonOperatingCost.Cells.Add(createValueCell((framOSperson.Operating_cost_total * framHours1).ToString("N0")));

            rowAnnualPersonFooter.Cells.Add(createValueCell(""));


            rowAnnualTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite2") as string, TextAlignment.Center));

            rowAnnualPersonDemandFlowsTotal.Cells.Add(createValueCell((framOSperson2.Demand_flow_total * framHours2).ToString("N0")));
            rowAnnualPersonDelay.Cells.Add(createValueCell((framOSperson2.Delay_control_total * framHours2).ToString("N0")));
            rowAnnualPersonEffectiveStops.Cells.Add(createValueCell((framOSperson2.Stops_total * framHours2).ToString("N0")));
            rowAnnualPersonTravelDistance.Cells.Add(createValueCell((framOSperson2.Travel_distance_total * framHours2).ToString("N0")));
            rowAnnualPersonTravelTime.Cells.Add(createValueCell((framOSperson2.Travel_time_total * framHours2).ToString("N0")));

            rowAnnualPersonSeparator1.Cells.Add(createValueCell(""));

            rowAnnualPersonOperatingCost.Cells.Add(createValueCell((framOSperson2.Operating_cost_total * framHours2).ToString("N0")));

            rowAnnualPersonFooter.Cells.Add(createValueCell(""));


            rowAnnualTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonDifference") as string, TextAlignment.Center));

            // The annual person difference subtracts the scaled Site 1 total from the scaled Site
            // 2 total.
            rowAnnualPersonDemandFlowsTotal.Cells.Add(createValueCell((framOSperson2.Demand_flow_total * framHours2 - framOSperson.Demand_flow_total * framHours1).ToString("N0")));
            rowAnnualPersonDelay.Cells.Add(createValueCell((framOSperson2.Delay_control_total * framHours2 - framOSperson.Delay_control_total * framHours1).ToString("N0")));
            rowAnnualPersonEffectiveStops.Cells.Add(createValueCell((framOSperson2.Stops_total * framHours2 - framOSperson.Stops_total * framHours1).ToString("N0")));
            rowAnnualPersonTravelDistance.Cells.Add(createValueCell((framOSperson2.Travel_distance_total * framHours2 - framOSperson.Travel_distance_total * framHours1).ToString("N0")));
            rowAnnualPersonTravelTime.Cells.Add(createValueCell((framOSperson2.Travel_time_total * framHours2 - framOSperson.Travel_time_total * framHours1).ToString("N0")));

            rowAnnualPersonSeparator1.Cells.Add(createValueCell(""));

            rowAnnualPersonOperatingCost.Cells.Add(createValueCell(((framOSperson2.Operating_cost_total * framHours2) - (framOSperson.Operating_cost_total * framHours1)).ToString("N0")));

            rowAnnualPersonFooter.Cells.Add(createValueCell(""));


            rowAnnualTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonPercentDifference") as string, TextAlignment.Center));

            // Annual person percentage uses Site 1's scaled value as base, giving "0.0" or the
            // not-applicable text when that base is zero.
            if (framOSperson.Demand_flow_total * framHours1 != 0)
                rowAnnualPersonDemandFlowsTotal.Cells.Add(createValueCell((((framOSperson2.Demand_flow_total * framHours2) - (framOSperson.Demand_flow_total * framHours1)) / (framOSperson.Demand_flow_total * framHours1) * 100f).ToString("F1")));
            else if ((framOSperson2.Demand_flow_total * framHours2) - (framOSperson.Demand_flow_total * framHours1) == 0)
                rowAnnualPersonDemandFlowsTotal.Cells.Add(createValueCell(_zero1NA));
            else
                rowAnnualPersonDemandFlowsTotal.Cells.Add(createValueCell(_NA));

            if (framOSperson.Delay_control_total * framHours1 != 0)
                rowAnnualPersonDelay.Cells.Add(createValueCell((((framOSperson2.Delay_control_total * framHours2) - (framOSperson.Delay_control_total * framHours1)) / (framOSperson.Delay_control_total * framHours1) * 100f).ToString("F1")));
            else if ((framOSperson2.Delay_control_total * framHours2) - (framOSperson.Delay_control_total * framHours1) == 0)
                rowAnnualPersonDelay.Cells.Add(createValueCell(_zero1NA));
            else
                rowAnnualPersonDelay.Cells.Add(createValueCell(_NA));

            if (framOSperson.Stops_total * framHours1 != 0)
                rowAnnualPersonEffectiveStops.Cells.Add(createValueCell((((framOSperson2.Stops_total * framHours2) - (framOSperson.Stops_total * framHours1)) / (framOSperson.Stops_total * framHours1) * 100f).ToString("F1")));
            else if ((framOSperson2.Stops_total * framHours2) - (framOSperson.Stops_total * framHours1) == 0)
                rowAnnualPersonEffectiveStops.Cells.Add(createValueCell(_zero1NA));
            else
                rowAnnualPersonEffectiveStops.Cells.Add(createValueCell(_NA));

            if (framOSperson.Travel_distance_total * framHours1 != 0)
                rowAnnualPersonTravelDistance.Cells.Add(createValueCell((((framOSperson2.Travel_distance_total * framHours2) - (framOSperson.Travel_distance_total * framHours1)) / (framOSperson.Travel_distance_total * framHours1) * 100f).ToString("F1")));
            else if ((framOSperson2.Travel_distance_total * framHours2) - (framOSperson.Travel_distance_total * framHours1) == 0)
                rowAnnualPersonTravelDistance.Cells.Add(createValueCell(_zero1NA));
            else
                rowAnnualPersonTravelDistance.Cells.Add(createValueCell(_NA));

            if (framOSperson.Travel_time_total * framHours1 != 0)
                rowAnnualPersonTravelTime.Cells.Add(createValueCell((((framOSperson2.Travel_time_total * framHours2) - (framOSperson.Travel_time_total * framHours1)) / (framOSperson.Travel_time_total * framHours1) * 100f).ToString("F1")));
            else if ((framOSperson2.Travel_time_total * framHours2) - (framOSperson.Travel_time_total * framHours1) == 0)
                rowAnnualPersonTravelTime.Cells.Add(createValueCell(_zero1NA));
            else
                rowAnnualPersonTravelTime.Cells.Add(createValueCell(_NA));

            rowAnnualPersonSeparator1.Cells.Add(createValueCell(""));

            // The last percentage in the report, for annual person operating cost, under the same
            // zero-base rule.
            if (framOSperson.Operating_cost_total * framHours1 != 0)
                rowAnnualPersonOperatingCost.Cells.Add(createValueCell((((framOSperson2.Operating_cost_total * framHours2) - (framOSperson.Operating_cost_total * framHours1)) / (framOSperson.Operating_cost_total * framHours1) * 100f).ToString("F1")));
            else if (((framOSperson2.Operating_cost_total * framHours2) - (framOSperson.Operating_cost_total * framHours1)) == 0)
                rowAnnualPersonOperatingCost.Cells.Add(createValueCell(_zero1NA));
            else
                rowAnnualPersonOperatingCost.Cells.Add(createValueCell(_NA));

            // Final footer cell; every annual person row now holds its label plus five cells.
            rowAnnualPersonFooter.Cells.Add(createValueCell(""));
        }

        #endregion
    }
}
