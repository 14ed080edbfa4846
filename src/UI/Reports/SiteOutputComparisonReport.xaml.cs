/*
 * Fills a WPF flow document that sets the results of two sites side by side, with hourly and
 * annual tables for vehicles, pedestrians and persons. CreateDocumentContent first strips the
 * value cells left by an earlier build and stops if either output set is missing. It then appends
 * units, site 1, site 2, difference and percent-difference cells to every named row in that order,
 * so each cell lines up under its header. Site 1 values come from Outputset and site 2 values from
 * Outputset2; every difference is site 2 minus site 1. Version footnotes gathered by addFootnote
 * are written into two footnote row groups.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.Reports
{

    /// <summary>
    /// Report whose rows, runs and sections are reached by their XAML names through FindName rather
    /// than through generated fields. It reads Site, Site2, Outputset and Outputset2 and builds
    /// cells with createUnitCell, createValueCell, createTableHeaderCell and
    /// createRightSuperscriptCell. CreateDocumentContent can run again on the same instance because
    /// it first trims every row back to its label cell and re-inserts or detaches the optional rows
    /// and sections to match the current pair of sites.
    /// </summary>
    public class SiteOutputComparisonReport : BaseSite2OutputFlowDocument
    {

        /// <summary>
        /// Finds the TextBlock named txtBlockLicenseCategory and passes it to
        /// AddLicenceCategoryTitle. The cast is explicit, so an element with that name that is not
        /// a TextBlock throws InvalidCastException. If no element has that name, FindName yields
        /// null and null is what gets passed on. CreateDocumentContent calls this on every build,
        /// before any table work and before its null checks.
        /// </summary>
        public override void updateLicenceCategoryTitle()
        {
            AddLicenceCategoryTitle((System.Windows.Controls.TextBlock)FindName("txtBlockLicenseCategory"));
        }



        /// <summary>
        /// Builds the whole comparison in one pass, and the order of steps matters. The footer
        /// timestamp, licence title and project names are set first. Every table row is then
        /// trimmed to its label cell, and the method returns if either output set is null. After
        /// that each table gets its columns strictly left to right, units, site 1, site 2,
        /// difference and percent, because cells are appended with Cells.Add and a cell's position
        /// is its column. Vehicle tables come first, then the optional pedestrian sections, then
        /// the person tables.
        /// </summary>
        protected override void CreateDocumentContent()
        {

            // notAvailableString fills the level-of-service difference and percent cells.
            // nullString fills percent cells whose site 1 base is zero while site 2 differs; both
            // are read from the reportValueNAText resource. emptyString is shown when the base is
            // zero and both values are equal, so 0 against 0 reads 0.0 rather than not available.
            // TryFindResource returns null for a missing key, and the as string cast also yields
            // null for a resource that is not a string.
            string notAvailableString, emptyString, nullString; 
            notAvailableString = TryFindResource("reportValueNAText") as string;
            emptyString = "0.0";
            nullString = TryFindResource("reportValueNAText") as string;

            // Footnote texts keyed by footnote marker, kept sorted by key so PopulateFootnotes
            // receives them in key order. The same dictionary is handed to both footnote groups,
            // the one under the hourly vehicle table and the one under the hourly person table.
            // versionFootnoteKey is the marker given to createRightSuperscriptCell on the dash
            // cells; it stays empty unless a version test further down sets it to 1.
            SortedDictionary<string, string> fnList = new SortedDictionary<string, string>();
            string versionFootnoteKey = "";

            // DateTime.Now is read once so the date and the time parts describe the same instant.
            // The reportFooterCreated resource is a format string whose first placeholder receives
            // the long date and the long time joined by a space. The run is fetched with an as
            // cast, so the Text assignment depends on an element named runTimestamp being a Run.
            DateTime now = DateTime.Now;
            (FindName("runTimestamp") as Run).Text = string.Format(TryFindResource("reportFooterCreated") as string, now.ToLongDateString() + " " + now.ToLongTimeString());
            // Called on every build and before the site and output checks, so the licence title is
            // refreshed even when the method returns early with empty tables.
            updateLicenceCategoryTitle();

            // Only the project-name line is protected by this test; everything after the
            // output-set check further down reads Site and Site2 directly.
            if (Site != null && Site2 != null)
            {
                Run runProjectFileName = FindName("runProjectFileName") as Run;
                // A report template without the runProjectFileName run simply skips this step
                // instead of failing.
                if (runProjectFileName != null)
                {
                    string projectFileNames = Site.Project.OriginalProjectFileFullPath;
                    // ReferenceEquals compares object identity, not paths. Two sites in the same
                    // loaded project show one path; two distinct Project objects list both paths
                    // separated by a semicolon and a space, even if they were loaded from the same
                    // file.
                    if (!ReferenceEquals(Site2.Project, Site.Project))
                    {
                        projectFileNames = projectFileNames + "; " + Site2.Project.OriginalProjectFileFullPath;
                    }
                    runProjectFileName.Text = projectFileNames;
                }
            }

            // remove the value columns of a previous run
            TableRow rowTableHeader = FindName("rowTableHeader") as TableRow;
            // Each row keeps only cell 0, its label from the XAML, and loses the units and value
            // cells appended by an earlier call. A fully built row holds six cells, label, units,
            // site 1, site 2, difference and percent, so RemoveRange(1, 5) leaves one. The Count >
            // 1 test skips rows that were never filled.
            if (rowTableHeader.Cells.Count > 1)
            {
                rowTableHeader.Cells.RemoveRange(1, rowTableHeader.Cells.Count - 1);
            }
            // The hourly group is kept in a local because the cycle-time row and its separator are
            // inserted into or removed from it further down. The loop visits only rows currently
            // in the group, so a row detached on an earlier build is not trimmed here.
            TableRowGroup tablerowgroupHourly = FindName("tablerowgroupHourly") as TableRowGroup;
            foreach (TableRow row in tablerowgroupHourly.Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }
            // Footer rows also receive a cell under every column, so they are trimmed by the same
            // rule as body rows to keep the column count right on the next build.
            TableRow rowHourlyFooter = FindName("rowHourlyFooter") as TableRow;
            if (rowHourlyFooter.Cells.Count > 1)
            {
                rowHourlyFooter.Cells.RemoveRange(1, rowHourlyFooter.Cells.Count - 1);
            }

            // The annual vehicle table is reset in three parts, header, body rows and footer,
            // exactly as the hourly table above; all three must be trimmed because all three
            // receive cells later.
            TableRow rowAnnualTableHeader = FindName("rowAnnualTableHeader") as TableRow;
            if (rowAnnualTableHeader.Cells.Count > 1)
            {
                rowAnnualTableHeader.Cells.RemoveRange(1, rowAnnualTableHeader.Cells.Count - 1);
            }
            // The row group is looked up inline because, unlike the hourly group, it is not used
            // again after trimming.
            foreach (TableRow row in (FindName("tablerowgroupAnnual") as TableRowGroup).Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }
            TableRow rowAnnualFooter = FindName("rowAnnualFooter") as TableRow;
            if (rowAnnualFooter.Cells.Count > 1)
            {
                rowAnnualFooter.Cells.RemoveRange(1, rowAnnualFooter.Cells.Count - 1);
            }

            // Pedestrian tables are reset even though their sections may be detached later in this
            // build, so a detached section keeps only its label cells until a later build
            // re-inserts and refills it.
            TableRow rowTableHeaderPed = FindName("rowTableHeaderPed") as TableRow;
            if (rowTableHeaderPed.Cells.Count > 1)
            {
                rowTableHeaderPed.Cells.RemoveRange(1, rowTableHeaderPed.Cells.Count - 1);
            }
            foreach (TableRow row in (FindName("tablerowgroupHourlyPed") as TableRowGroup).Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }
            TableRow rowHourlyPedFooter = FindName("rowHourlyPedFooter") as TableRow;
            if (rowHourlyPedFooter.Cells.Count > 1)
            {
                rowHourlyPedFooter.Cells.RemoveRange(1, rowHourlyPedFooter.Cells.Count - 1);
            }

            TableRow rowAnnualTableHeaderPed = FindName("rowAnnualTableHeaderPed") as TableRow;
            if (rowAnnualTableHeaderPed.Cells.Count > 1)
            {
                rowAnnualTableHeaderPed.Cells.RemoveRange(1, rowAnnualTableHeaderPed.Cells.Count - 1);
            }
            foreach (TableRow row in (FindName("tablerowgroupAnnualPed") as TableRowGroup).Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }
            TableRow rowAnnualPedFooter = FindName("rowAnnualPedFooter") as TableRow;
            if (rowAnnualPedFooter.Cells.Count > 1)
            {
                rowAnnualPedFooter.Cells.RemoveRange(1, rowAnnualPedFooter.Cells.Count - 1);
            }

            // Person tables get the same reset; unlike the pedestrian tables they are filled on
            // every build that passes the output-set check, so they are never left trimmed.
            TableRow rowTableHeaderPerson = FindName("rowTableHeaderPerson") as TableRow;
            if (rowTableHeaderPerson.Cells.Count > 1)
            {
                rowTableHeaderPerson.Cells.RemoveRange(1, rowTableHeaderPerson.Cells.Count - 1);
            }
            foreach (TableRow row in (FindName("tablerowgroupHourlyPerson") as TableRowGroup).Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }
            TableRow rowHourlyPersonFooter = FindName("rowHourlyPersonFooter") as TableRow;
            if (rowHourlyPersonFooter.Cells.Count > 1)
            {
                rowHourlyPersonFooter.Cells.RemoveRange(1, rowHourlyPersonFooter.Cells.Count - 1);
            }

            TableRow rowAnnualTableHeaderPerson = FindName("rowAnnualTableHeaderPerson") as TableRow;
            if (rowAnnualTableHeaderPerson.Cells.Count > 1)
            {
                rowAnnualTableHeaderPerson.Cells.RemoveRange(1, rowAnnualTableHeaderPerson.Cells.Count - 1);
            }
            foreach (TableRow row in (FindName("tablerowgroupAnnualPerson") as TableRowGroup).Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }
            TableRow rowAnnualPersonFooter = FindName("rowAnnualPersonFooter") as TableRow;
            if (rowAnnualPersonFooter.Cells.Count > 1)
            {
                rowAnnualPersonFooter.Cells.RemoveRange(1, rowAnnualPersonFooter.Cells.Count - 1);
            }

            // After the reset a missing output set for either site ends the build. The tables then
            // hold label cells only and no units or value columns, and the footnote groups keep
            // whatever rows they had.
            if (Outputset == null || Outputset2 == null)
            {
                return;
            }

            // preSiteVehicle is site 1 and curSiteVehicle is site 2 throughout. Every difference
            // below is cur minus pre and every hourly percentage divides by the pre value, so a
            // rise from site 1 to site 2 shows as a positive number.
            Output_site_vehicle preSiteVehicle, curSiteVehicle;
            preSiteVehicle = Outputset.OutputSiteVehicle;
            curSiteVehicle = Outputset2.OutputSiteVehicle;

            // cycle time rows are only shown when both sites are signalised
            if (Outputset.Site.IsSignals && Outputset2.Site.IsSignals)
            {
                // Rows[2] is where rowCycleTime sits when it is present. If both sites are
                // signalised and it is not there, the cycle-time row and its separator go in at
                // positions 2 and 3. The name test keeps a second build from inserting them twice.
                // This indexing needs at least three rows in the hourly group.
                if (tablerowgroupHourly.Rows[2].Name != "rowCycleTime")
                {
                    tablerowgroupHourly.Rows.Insert(2, FindName("rowCycleTime") as TableRow);
                    tablerowgroupHourly.Rows.Insert(3, FindName("rowHourlySeparator") as TableRow);
                }
            }
            else if (tablerowgroupHourly.Rows[2].Name == "rowCycleTime")
            {
                // Removing index 2 twice drops the cycle-time row and then the separator, which
                // has moved down into index 2 after the first removal. The rows stay reachable
                // through FindName for a later insert.
                tablerowgroupHourly.Rows.RemoveAt(2);
                tablerowgroupHourly.Rows.RemoveAt(2);
            }

            // Unit labels shown in the units columns. Time, count, percent, cost and emission
            // units are fixed; distance, speed, fuel and distance-per-period units depend on the
            // unit system chosen below.
            string unitVeh, unitVehPerHour, unitVehHoursPerHour, unitVehDistPerHour, unitVehPerYear, unitVehHoursPerYear, unitVehDistPerYear;
            string unitPedPerHour, unitPedHoursPerHour, unitPedDistPerHour, unitPedPerYear, unitPedHoursPerYear, unitPedDistPerYear;
            string unitPersPerHour, unitPersHoursPerHour, unitPersDistPerHour, unitPersPerYear, unitPersHoursPerYear, unitPersDistPerYear;
            string unitSecond, unitPercent, unitDistance, unitDollarPerHour, unitKgPerHour, unitSpeed, unitFuelPerHour;
            string unitDollarPerYear, unitKgPerYear, unitFuelPerYear;

            unitVeh = TryFindResource("unitstring_Veh") as string;
            unitVehPerHour = TryFindResource("unitstring_Veh_H") as string;
            unitVehHoursPerHour = TryFindResource("unitstring_VehH_H") as string;
            unitVehPerYear = TryFindResource("unitstring_Veh_Y") as string;
            unitVehHoursPerYear = TryFindResource("unitstring_VehH_Y") as string;
            unitPedPerHour = TryFindResource("unitstring_Ped_H") as string;
            unitPedHoursPerHour = TryFindResource("unitstring_PedH_H") as string;
            unitPedPerYear = TryFindResource("unitstring_Ped_Y") as string;
            unitPedHoursPerYear = TryFindResource("unitstring_PedH_Y") as string;
            unitPersPerHour = TryFindResource("unitstring_Pers_H") as string;
            unitPersHoursPerHour = TryFindResource("unitstring_PersH_H") as string;
            unitPersPerYear = TryFindResource("unitstring_Pers_Y") as string;
            unitPersHoursPerYear = TryFindResource("unitstring_PersH_Y") as string;
            unitSecond = TryFindResource("unitstring_Sec") as string;
            unitPercent = TryFindResource("unitstring_Percentage") as string;
            // The dollar resources are format strings; Site.Costunit fills their placeholder. Only
            // site 1's cost unit is read, and it labels both sites' cost rows in every table that
            // shows cost.
            unitDollarPerHour = string.Format(TryFindResource("unitstring_Dollar_H") as string, Site.Costunit);
            unitKgPerHour = TryFindResource("unitstring_Kg_H") as string;
            unitDollarPerYear = string.Format(TryFindResource("unitstring_Dollar_Y") as string, Site.Costunit);
            unitKgPerYear = TryFindResource("unitstring_Kg_Y") as string;

            // Site.Units equal to 1 selects the feet, mph, gallon and mile labels; any other value
            // selects the metre, km/h, litre and kilometre labels. Only site 1's setting is read,
            // so both site columns carry the same unit labels whatever Site2 uses.
            if (Site.Units == 1)
            {
                unitDistance = TryFindResource("unitstring_Ft") as string;
                unitSpeed = TryFindResource("unitstring_Mph") as string;
                unitFuelPerHour = TryFindResource("unitstring_Gal_H") as string;
                unitVehDistPerHour = TryFindResource("unitstring_VehMile_H") as string;
                unitPedDistPerHour = TryFindResource("unitstring_PedMile_H") as string;
                unitPersDistPerHour = TryFindResource("unitstring_PersMile_H") as string;
                unitFuelPerYear = TryFindResource("unitstring_Gal_Y") as string;
                unitVehDistPerYear = TryFindResource("unitstring_VehMile_Y") as string;
                unitPedDistPerYear = TryFindResource("unitstring_PedMile_Y") as string;
                unitPersDistPerYear = TryFindResource("unitstring_PersMile_Y") as string;
            }
            else
            {
                unitDistance = TryFindResource("unitstring_M") as string;
                unitSpeed = TryFindResource("unitstring_Km_H") as string;
                unitFuelPerHour = TryFindResource("unitstring_L_H") as string;
                unitVehDistPerHour = TryFindResource("unitstring_VehKm_H") as string;
                unitPedDistPerHour = TryFindResource("unitstring_PedKm_H") as string;
                unitPersDistPerHour = TryFindResource("unitstring_PersKm_H") as string;
                unitFuelPerYear = TryFindResource("unitstring_L_Y") as string;
                unitVehDistPerYear = TryFindResource("unitstring_VehKm_Y") as string;
                unitPedDistPerYear = TryFindResource("unitstring_PedKm_Y") as string;
                unitPersDistPerYear = TryFindResource("unitstring_PersKm_Y") as string;
            }

            // siteValue1 and siteValue2 are scratch strings. siteValue1 is reused for the cycle
            // time, its difference and percent, and the annual vehicle values, so each value is
            // read right after it is set.
            string siteValue1, siteValue2;

            // One group of four strings per metric: site 1 text, site 2 text, difference text and
            // percent text. Each row keeps one precision for its value and difference cells, while
            // its percent cell always uses one decimal.
            string travelSpeedValue1, travelSpeedValue2, travelSpeedValueDif, travelSpeedValueDifPer;
            string travelDistanceTotalValue1, travelDistanceTotalValue2, travelDistanceTotalValueDif, travelDistanceTotalValueDifPer;
            string travelTimeTotalValue1, travelTimeTotalValue2, travelTimeTotalValueDif, travelTimeTotalValueDifPer;
            string demandFlowValue1, demandFlowValue2, demandFlowValueDif, demandFlowValueDifPer;
            string arrivalFlowValue1, arrivalFlowValue2, arrivalFlowValueDif, arrivalFlowValueDifPer;
            string percentHVValue1, percentHVValue2, percentHVValueDif, percentHVValueDifPer;
            string arrivalPercentHVValue1, arrivalPercentHVValue2, arrivalPercentHVValueDif, arrivalPercentHVValueDifPer;
            string degreeSatValue1, degreeSatValue2, degreeSatValueDif, degreeSatValueDifPer;
            string practicalSpareCapacityValue1, practicalSpareCapacityValue2, practicalSpareCapacityValueDif, practicalSpareCapacityValueDifPer;
            string capacityEffectiveValue1, capacityEffectiveValue2, capacityEffectiveValueDif, capacityEffectiveValueDifPer;
            string controlDelayTotalValue1, controlDelayTotalValue2, controlDelayTotalValueDif, controlDelayTotalValueDifPer;
            string controlDelayAverageValue1, controlDelayAverageValue2, controlDelayAverageValueDif, controlDelayAverageValueDifPer;
            string controlDelayWorstLaneValue1, controlDelayWorstLaneValue2, controlDelayWorstLaneValueDif, controlDelayWorstLaneValueDifPer;
            string controlDelayWorstMovValue1, controlDelayWorstMovValue2, controlDelayWorstMovValueDif, controlDelayWorstMovValueDifPer;
            string geometricDelayAverageValue1, geometricDelayAverageValue2, geometricDelayAverageValueDif, geometricDelayAverageValueDifPer;
            string stopLineDelayAverageValue1, stopLineDelayAverageValue2, stopLineDelayAverageValueDif, stopLineDelayAverageValueDifPer;
            string idlingTimeAverageValue1, idlingTimeAverageValue2, idlingTimeAverageValueDif, idlingTimeAverageValueDifPer;
            string levelOfServiceValue1, levelOfServiceValue2;
            string backQueueVehiclesValue1, backQueueVehiclesValue2, backQueueVehiclesValueDif, backQueueVehiclesValueDifPer;
            string backQueueDistanceValue1, backQueueDistanceValue2, backQueueDistanceValueDif, backQueueDistanceValueDifPer;
            string queueStorageRatioValue1, queueStorageRatioValue2, queueStorageRatioValueDif, queueStorageRatioValueDifPer;
            string totalEffectiveStopValue1, totalEffectiveStopValue2, totalEffectiveStopValueDif, totalEffectiveStopValueDifPer;
            string effectiveRateValue1, effectiveRateValue2, effectiveRateValueDif, effectiveRateValueDifPer;
            string proportionQueuedValue1, proportionQueuedValue2, proportionQueuedValueDif, proportionQueuedValueDifPer;
            string performanceIndexValue1, performanceIndexValue2, performanceIndexValueDif, performanceIndexValueDifPer;
            string operatingCostTotalValue1, operatingCostTotalValue2, operatingCostTotalValueDif, operatingCostTotalValueDifPer;
            string fuelConsumptionTotalValue1, fuelConsumptionTotalValue2, fuelConsumptionTotalValueDif, fuelConsumptionTotalValueDifPer;
            string carbonDioxideTotalValue1, carbonDioxideTotalValue2, carbonDioxideTotalValueDif, carbonDioxideTotalValueDifPer;
            string hydrocarbonsTotalValue1, hydrocarbonsTotalValue2, hydrocarbonsTotalValueDif, hydrocarbonsTotalValueDifPer;
            string carbonMonoxideTotalValue1, carbonMonoxideTotalValue2, carbonMonoxideTotalValueDif, carbonMonoxideTotalValueDifPer;
            string noxTotalValue1, noxTotalValue2, noxTotalValueDif, noxTotalValueDifPer;

            // percentBackOfQueueString is the percentile label put into the two back-of-queue row
            // titles. scdrGenForCompare and scdrGen2ForCompare hold the first three characters of
            // each output set's version for the footnote tests.
            string percentBackOfQueueString;
            string scdrGenForCompare, scdrGen2ForCompare;

            // Rows are fetched by XAML name with an as cast, so a name that does not resolve
            // leaves the local null. Every row listed here receives exactly one cell per column
            // below, whether it holds a value, a dash or an empty separator.
            TableRow rowOutputVersion = FindName("rowOutputVersion") as TableRow;
            TableRow rowIntersectionCycleTime = FindName("rowCycleTime") as TableRow;
            TableRow rowTravelSpeed = FindName("rowTravelSpeed") as TableRow;
            TableRow rowTravelDistanceTotal = FindName("rowTravelDistanceTotal") as TableRow;
            TableRow rowTravelTimeTotal = FindName("rowTravelTimeTotal") as TableRow;
            TableRow rowHourlySeparator1 = FindName("rowHourlySeparator1") as TableRow;
            TableRow rowDemandFlowsTotal = FindName("rowDemandFlowsTotal") as TableRow;
            TableRow rowArrivalFlowsTotal = FindName("rowArrivalFlowsTotal") as TableRow;
            TableRow rowPercentHV = FindName("rowPercentHV") as TableRow;
            TableRow rowArrivalPercentHV = FindName("rowArrivalPercentHV") as TableRow;
            TableRow rowDegSat = FindName("rowDegSat") as TableRow;
            TableRow rowPracticalSpareCapacity = FindName("rowPracticalSpareCapacity") as TableRow;
            TableRow rowEffectiveIntersectionCapacity = FindName("rowEffectiveIntersectionCapacity") as TableRow;
            TableRow rowHourlySeparator2 = FindName("rowHourlySeparator2") as TableRow;
            TableRow rowControlDelayTotal = FindName("rowControlDelayTotal") as TableRow;
            TableRow rowControlDelayAverage = FindName("rowControlDelayAverage") as TableRow;
            TableRow rowControlDelayWorstLane = FindName("rowControlDelayWorstLane") as TableRow;
            TableRow rowControlDelayWorstMovement = FindName("rowControlDelayWorstMovement") as TableRow;
            TableRow rowGeometricDelayAverage = FindName("rowGeometricDelayAverage") as TableRow;
            TableRow rowStoplineDelayAverage = FindName("rowStoplineDelayAverage") as TableRow;
            TableRow rowIntersectionLOS = FindName("rowIntersectionLOS") as TableRow;
            TableRow rowIdlingTimeAverage = FindName("rowIdlingTimeAverage") as TableRow;
            TableRow rowHourlySeparator3 = FindName("rowHourlySeparator3") as TableRow;
            TableRow rowBackQueueVehicles = FindName("rowBackQueueVehicles") as TableRow;
            TableRow rowBackQueueDistance = FindName("rowBackQueueDistance") as TableRow;
            TableRow rowQueueStorageRatioWorstLane = FindName("rowQueueStorageRatioWorstLane") as TableRow;
            TableRow rowTotalEffectiveStops = FindName("rowTotalEffectiveStops") as TableRow;
            TableRow rowEffectiveStopRate = FindName("rowEffectiveStopRate") as TableRow;
            TableRow rowProportionQueued = FindName("rowProportionQueued") as TableRow;
            TableRow rowSummaryPerformanceIndex = FindName("rowSummaryPerformanceIndex") as TableRow;
            TableRow rowHourlySeparator4 = FindName("rowHourlySeparator4") as TableRow;
            TableRow rowOperatingCostTotal = FindName("rowOperatingCostTotal") as TableRow;
            TableRow rowFuelConsumptionTotal = FindName("rowFuelConsumptionTotal") as TableRow;
            TableRow rowCarbonDioxideTotal = FindName("rowCarbonDioxideTotal") as TableRow;
            TableRow rowHydrocarbonsTotal = FindName("rowHydrocarbonsTotal") as TableRow;
            TableRow rowCarbonMonoxideTotal = FindName("rowCarbonMonoxideTotal") as TableRow;
            TableRow rowNOxTotal = FindName("rowNOxTotal") as TableRow;
            // Each site has its own percentile for the back-of-queue calculation. When both match,
            // the row titles use site 1's percentile text and the footnote run is emptied. When
            // they differ, a general label is used and the footnote resource is formatted with
            // site 1's percentile first and site 2's second, for example 95 then 90.
            int sitePercentile = Site.ModelSetting.PercentileQueueForCalculation;
            int site2Percentile = Site2.ModelSetting.PercentileQueueForCalculation;
            if (sitePercentile == site2Percentile)
            {
                // Emptying runBackOfQueueFootNote matters on a rebuild, because an earlier build
                // with differing percentiles would otherwise leave its footnote text in place.
                percentBackOfQueueString = Site.stringPercentBackOfQueue;
                (FindName("runPercentileBackQueueVehicles") as Run).Text = string.Format(TryFindResource("reportIntersectionSummaryPercentileBackQueueVehicles") as string, percentBackOfQueueString);
                (FindName("runPercentileBackQueueDistance") as Run).Text = string.Format(TryFindResource("reportIntersectionSummaryPercentileBackQueueDistance") as string, percentBackOfQueueString);
                (FindName("runBackOfQueueFootNote") as Run).Text = "";
            }
            else
            {
                // With unequal percentiles the same general label goes into both the vehicles and
                // the distance titles, so the numbers in those rows are read together with the
                // footnote.
                percentBackOfQueueString = TryFindResource("reportSiteOutputComparisonXXPercentBackOfQueue") as string;
                (FindName("runPercentileBackQueueVehicles") as Run).Text = string.Format(TryFindResource("reportIntersectionSummaryPercentileBackQueueVehicles") as string, percentBackOfQueueString);
                (FindName("runPercentileBackQueueDistance") as Run).Text = string.Format(TryFindResource("reportIntersectionSummaryPercentileBackQueueDistance") as string, percentBackOfQueueString);
                (FindName("runBackOfQueueFootNote") as Run).Text = string.Format(TryFindResource("reportSiteOutputComparisonXXPercentBackOfQueueFootNote") as string, sitePercentile, site2Percentile);
            }

            // The units header is left aligned, unlike the site, difference and percent headers
            // added later, which are right aligned to match their number cells.
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonUnits") as string, TextAlignment.Left));

            // The version row has no unit but still needs a cell here, so its version strings fall
            // under the site 1 and site 2 headers.
            rowOutputVersion.Cells.Add(createUnitCell(""));

            // The cycle-time row gets cells only under the same both-signalised test that decides
            // whether it is inserted, so a row left out of the group is given no new cells on this
            // build.
            if (Outputset.Site.IsSignals && Outputset2.Site.IsSignals)
            {
                rowIntersectionCycleTime.Cells.Add(createUnitCell(unitSecond));
            }
            
            // Units column for the hourly vehicle table. Separator rows receive an empty cell so
            // every row ends with the same number of cells as the header.
            rowTravelSpeed.Cells.Add(createUnitCell(unitSpeed));
            rowTravelDistanceTotal.Cells.Add(createUnitCell(unitVehDistPerHour));
            rowTravelTimeTotal.Cells.Add(createUnitCell(unitVehHoursPerHour));
            rowHourlySeparator1.Cells.Add(createUnitCell(""));
            rowDemandFlowsTotal.Cells.Add(createUnitCell(unitVehPerHour));
            rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitVehPerHour));
            rowPercentHV.Cells.Add(createUnitCell(unitPercent));
            rowArrivalPercentHV.Cells.Add(createUnitCell(unitPercent));
            // Degree of saturation, queue storage ratio, stop rate, proportion queued, performance
            // index and level of service have no unit and get empty unit cells.
            rowDegSat.Cells.Add(createUnitCell(""));
            rowPracticalSpareCapacity.Cells.Add(createUnitCell(unitPercent));
            rowEffectiveIntersectionCapacity.Cells.Add(createUnitCell(unitVehPerHour));
            rowHourlySeparator2.Cells.Add(createUnitCell(""));
            rowControlDelayTotal.Cells.Add(createUnitCell(unitVehHoursPerHour));
            rowControlDelayAverage.Cells.Add(createUnitCell(unitSecond));
            rowControlDelayWorstLane.Cells.Add(createUnitCell(unitSecond));
            rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitSecond));
            rowGeometricDelayAverage.Cells.Add(createUnitCell(unitSecond));
            rowStoplineDelayAverage.Cells.Add(createUnitCell(unitSecond));
            rowIdlingTimeAverage.Cells.Add(createUnitCell(unitSecond));
            rowIntersectionLOS.Cells.Add(createUnitCell(""));
            rowHourlySeparator3.Cells.Add(createUnitCell(""));
            rowBackQueueVehicles.Cells.Add(createUnitCell(unitVeh));
            rowBackQueueDistance.Cells.Add(createUnitCell(unitDistance));
            rowQueueStorageRatioWorstLane.Cells.Add(createUnitCell(""));
            rowTotalEffectiveStops.Cells.Add(createUnitCell(unitVehPerHour));
            rowEffectiveStopRate.Cells.Add(createUnitCell(""));
            rowProportionQueued.Cells.Add(createUnitCell(""));
            rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
            rowHourlySeparator4.Cells.Add(createUnitCell(""));
            rowOperatingCostTotal.Cells.Add(createUnitCell(unitDollarPerHour));
            rowFuelConsumptionTotal.Cells.Add(createUnitCell(unitFuelPerHour));
            rowCarbonDioxideTotal.Cells.Add(createUnitCell(unitKgPerHour));
            rowHydrocarbonsTotal.Cells.Add(createUnitCell(unitKgPerHour));
            rowCarbonMonoxideTotal.Cells.Add(createUnitCell(unitKgPerHour));
            rowNOxTotal.Cells.Add(createUnitCell(unitKgPerHour));
            // The hourly footer is padded with unit-style empty cells, here and in each of the
            // four value columns that follow.
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            // Keeps the first three characters of each version string. A string shorter than three
            // characters is used whole, because Substring(0, 3) would throw on it. For example
            // 9.0.12 becomes 9.0, 10.2 becomes 10. and 9 stays 9.
            scdrGenForCompare = Outputset.GeneratedByVersion.Length < 3 ? Outputset.GeneratedByVersion : Outputset.GeneratedByVersion.Substring(0, 3);
            scdrGen2ForCompare = Outputset2.GeneratedByVersion.Length < 3 ? Outputset2.GeneratedByVersion : Outputset2.GeneratedByVersion.Substring(0, 3);
            // The footnote branch runs when at least one of the two prefixes equals 9.0; only when
            // neither does is the key left empty. The same two-sided test decides every dash cell
            // below, so all of them agree with this footnote.
            if (scdrGenForCompare != "9.0" && scdrGen2ForCompare != "9.0")
            {
                versionFootnoteKey = "";
            }
            else
            {
                versionFootnoteKey = "1";
                // addFootnote ignores a key already present, and one call here is enough because
                // both footnote groups are filled from the same dictionary.
                addFootnote(fnList, versionFootnoteKey);
            }

            // first column ("Site 1" values column)
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite1") as string, TextAlignment.Right));
            // The full version string is shown, not the three-character prefix used for the test.
            rowOutputVersion.Cells.Add(createValueCell(Outputset.GeneratedByVersion, enumSITableCellSuperscript.Superscript));

            if (Outputset.Site.IsSignals && Outputset2.Site.IsSignals)
            {
                // Cycle time comes from the current output sequence of each output set and is
                // shown without decimals.
                siteValue1 = Outputset.CurrentOutputSequence.Cycle_time.ToString("F0");
                rowIntersectionCycleTime.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            }            

            // Site 1 column. Each value is formatted with a fixed count of decimals, F1 one, F0
            // none, F2 two and F3 three, using the current culture's decimal separator. The
            // difference column repeats the precision of its row.
            travelSpeedValue1 = preSiteVehicle.Travel_speed.ToString("F1");
            rowTravelSpeed.Cells.Add(createValueCell(travelSpeedValue1, enumSITableCellSuperscript.Superscript));
            travelDistanceTotalValue1 = preSiteVehicle.Travel_distance_total.ToString("F1");
            rowTravelDistanceTotal.Cells.Add(createValueCell(travelDistanceTotalValue1, enumSITableCellSuperscript.Superscript));
            travelTimeTotalValue1 = preSiteVehicle.Travel_time_total.ToString("F1");
            rowTravelTimeTotal.Cells.Add(createValueCell(travelTimeTotalValue1, enumSITableCellSuperscript.Superscript));
            rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Demand flow, arrival flow, effective capacity and total stops use F0, which rounds
            // to a whole number, for example 1199.6 shows as 1200.
            demandFlowValue1 = preSiteVehicle.Flow_total.ToString("F0");
            rowDemandFlowsTotal.Cells.Add(createValueCell(demandFlowValue1, enumSITableCellSuperscript.Superscript));
            arrivalFlowValue1 = preSiteVehicle.Flow_total_capconstr.ToString("F0");
            rowArrivalFlowsTotal.Cells.Add(createValueCell(arrivalFlowValue1, enumSITableCellSuperscript.Superscript));
            percentHVValue1 = preSiteVehicle.Flow_HV_pct.ToString("F1");
            rowPercentHV.Cells.Add(createValueCell(percentHVValue1, enumSITableCellSuperscript.Superscript));
            arrivalPercentHVValue1 = preSiteVehicle.Flow_HV_pct_capconstr.ToString("F1");
            rowArrivalPercentHV.Cells.Add(createValueCell(arrivalPercentHVValue1, enumSITableCellSuperscript.Superscript));
            // Degree of saturation keeps three decimals because values around 1 change in small
            // steps, for example 0.912; the hydrocarbon, carbon monoxide and NOx totals use three
            // decimals too.
            degreeSatValue1 = preSiteVehicle.Deg_satn.ToString("F3");
            rowDegSat.Cells.Add(createValueCell(degreeSatValue1, enumSITableCellSuperscript.Superscript));
            practicalSpareCapacityValue1 = preSiteVehicle.Practical_spare_capacity.ToString("F1");
            rowPracticalSpareCapacity.Cells.Add(createValueCell(practicalSpareCapacityValue1, enumSITableCellSuperscript.Superscript));
            capacityEffectiveValue1 = preSiteVehicle.Capacity_effective.ToString("F0");
            rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(capacityEffectiveValue1, enumSITableCellSuperscript.Superscript));
            rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Total control delay keeps two decimals while average delays keep one; the difference
            // column follows the same split.
            controlDelayTotalValue1 = preSiteVehicle.Delay_control_total.ToString("F2");
            rowControlDelayTotal.Cells.Add(createValueCell(controlDelayTotalValue1, enumSITableCellSuperscript.Superscript));
            controlDelayAverageValue1 = preSiteVehicle.Delay_control_average.ToString("F1");
            rowControlDelayAverage.Cells.Add(createValueCell(controlDelayAverageValue1, enumSITableCellSuperscript.Superscript));
            // Worst-lane and worst-movement delays are numbers only when neither version prefix is
            // 9.0. Otherwise each cell is a dash carrying versionFootnoteKey through
            // createRightSuperscriptCell. The same test is repeated for every column, so the dash
            // appears under site 1, site 2, difference and percent alike.
            if (scdrGenForCompare != "9.0" && scdrGen2ForCompare != "9.0")
            {
                controlDelayWorstLaneValue1 = preSiteVehicle.Delay_control_average_worstlane.ToString("F1");
                rowControlDelayWorstLane.Cells.Add(createValueCell(controlDelayWorstLaneValue1, enumSITableCellSuperscript.Superscript));
                controlDelayWorstMovValue1 = preSiteVehicle.Delay_control_average_worstmov.ToString("F1");
                rowControlDelayWorstMovement.Cells.Add(createValueCell(controlDelayWorstMovValue1, enumSITableCellSuperscript.Superscript));
            }
            else
            {
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(versionFootnoteKey, "-", TextAlignment.Right));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(versionFootnoteKey, "-", TextAlignment.Right));
            }
            geometricDelayAverageValue1 = preSiteVehicle.Delay_geometric_average.ToString("F1");
            rowGeometricDelayAverage.Cells.Add(createValueCell(geometricDelayAverageValue1, enumSITableCellSuperscript.Superscript));
            stopLineDelayAverageValue1 = preSiteVehicle.Delay_stopline_average.ToString("F1");
            rowStoplineDelayAverage.Cells.Add(createValueCell(stopLineDelayAverageValue1, enumSITableCellSuperscript.Superscript));
            // Idling time is filled between stop-line delay and level of service, so its cells
            // line up with the row order used in every column.
            idlingTimeAverageValue1 = preSiteVehicle.Idling_time_average.ToString("F1"); 
            rowIdlingTimeAverage.Cells.Add(createValueCell(idlingTimeAverageValue1, enumSITableCellSuperscript.Superscript));
            // LOStoStr_Site turns the level-of-service value into display text. The difference and
            // percent columns show notAvailableString for this row instead of a computed value.
            levelOfServiceValue1 = LOStoStr_Site(preSiteVehicle.Level_of_service);
            rowIntersectionLOS.Cells.Add(createValueCell(levelOfServiceValue1, enumSITableCellSuperscript.Superscript));
            rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Site 1's Percentile_queue_option picks which pair is shown in this column. Option 2
            // shows the mean back-of-queue vehicles and distance; any other value shows the
            // percentile pair.
            if (Site.ModelSetting.Percentile_queue_option == 2)
            {
                backQueueVehiclesValue1 = preSiteVehicle.Queue_maxback_mean.ToString("F1");
                rowBackQueueVehicles.Cells.Add(createValueCell(backQueueVehiclesValue1, enumSITableCellSuperscript.Superscript));
                backQueueDistanceValue1 = preSiteVehicle.Queue_dist_maxback_mean.ToString("F1");
                rowBackQueueDistance.Cells.Add(createValueCell(backQueueDistanceValue1, enumSITableCellSuperscript.Superscript));
            }
            else
            {
                backQueueVehiclesValue1 = preSiteVehicle.Queue_maxback_percentile.ToString("F1");
                rowBackQueueVehicles.Cells.Add(createValueCell(backQueueVehiclesValue1, enumSITableCellSuperscript.Superscript));
                backQueueDistanceValue1 = preSiteVehicle.Queue_dist_maxback_percentile.ToString("F1");
                rowBackQueueDistance.Cells.Add(createValueCell(backQueueDistanceValue1, enumSITableCellSuperscript.Superscript));
            }
            // The queue storage ratio is read from Queue_storage_ratio_avg and has two decimals,
            // for example 0.65.
            queueStorageRatioValue1 = preSiteVehicle.Queue_storage_ratio_avg.ToString("F2");
            rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(queueStorageRatioValue1, enumSITableCellSuperscript.Superscript));
            totalEffectiveStopValue1 = preSiteVehicle.Stops_total.ToString("F0");
            rowTotalEffectiveStops.Cells.Add(createValueCell(totalEffectiveStopValue1, enumSITableCellSuperscript.Superscript));
            // Stop rate and proportion queued are ratios, shown with two decimals and no unit.
            effectiveRateValue1 = preSiteVehicle.Stop_rate.ToString("F2");
            rowEffectiveStopRate.Cells.Add(createValueCell(effectiveRateValue1, enumSITableCellSuperscript.Superscript));
            proportionQueuedValue1 = preSiteVehicle.Proportion_queued.ToString("F2");
            rowProportionQueued.Cells.Add(createValueCell(proportionQueuedValue1, enumSITableCellSuperscript.Superscript));
            performanceIndexValue1 = preSiteVehicle.Performance_index.ToString("F1");
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(performanceIndexValue1, enumSITableCellSuperscript.Superscript));
            rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Operating cost uses two decimals, fuel and carbon dioxide one, and the remaining
            // emissions three.
            operatingCostTotalValue1 = preSiteVehicle.Operating_cost_total.ToString("F2");
            rowOperatingCostTotal.Cells.Add(createValueCell(operatingCostTotalValue1, enumSITableCellSuperscript.Superscript));
            fuelConsumptionTotalValue1 = preSiteVehicle.Fuel_consumption_total.ToString("F1");
            rowFuelConsumptionTotal.Cells.Add(createValueCell(fuelConsumptionTotalValue1, enumSITableCellSuperscript.Superscript));
            carbonDioxideTotalValue1 = preSiteVehicle.Carbon_dioxide_total.ToString("F1");
            rowCarbonDioxideTotal.Cells.Add(createValueCell(carbonDioxideTotalValue1, enumSITableCellSuperscript.Superscript));
            hydrocarbonsTotalValue1 = preSiteVehicle.Hydrocarbons_total.ToString("F3");
            rowHydrocarbonsTotal.Cells.Add(createValueCell(hydrocarbonsTotalValue1, enumSITableCellSuperscript.Superscript));
            carbonMonoxideTotalValue1 = preSiteVehicle.Carbon_monoxide_total.ToString("F3");
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(carbonMonoxideTotalValue1, enumSITableCellSuperscript.Superscript));
            noxTotalValue1 = preSiteVehicle.Nox_total.ToString("F3");
            rowNOxTotal.Cells.Add(createValueCell(noxTotalValue1, enumSITableCellSuperscript.Superscript));
            // Footer padding for the site 1 column, again unit-style and empty.
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            // second column ("Site 2" values column)
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite2") as string, TextAlignment.Right));
            // Site 2 column. It repeats the site 1 steps with curSiteVehicle and Outputset2, in
            // the same row order and with the same precision, so each cell sits next to its site 1
            // counterpart.
            rowOutputVersion.Cells.Add(createValueCell(Outputset2.GeneratedByVersion, enumSITableCellSuperscript.Superscript));
            
            if (Outputset.Site.IsSignals && Outputset2.Site.IsSignals)
            {
                // Site 2's cycle time is taken from Outputset2's current sequence, only when both
                // sites are signalised, matching the site 1 cell.
                siteValue2 = Outputset2.CurrentOutputSequence.Cycle_time.ToString("F0");
                rowIntersectionCycleTime.Cells.Add(createValueCell(siteValue2, enumSITableCellSuperscript.Superscript));
            }

            // Each site 2 value uses the same format string as its site 1 value, so the two
            // columns compare digit for digit.
            travelSpeedValue2 = curSiteVehicle.Travel_speed.ToString("F1");
            rowTravelSpeed.Cells.Add(createValueCell(travelSpeedValue2, enumSITableCellSuperscript.Superscript));
            travelDistanceTotalValue2 = curSiteVehicle.Travel_distance_total.ToString("F1");
            rowTravelDistanceTotal.Cells.Add(createValueCell(travelDistanceTotalValue2, enumSITableCellSuperscript.Superscript));
            travelTimeTotalValue2 = curSiteVehicle.Travel_time_total.ToString("F1");
            rowTravelTimeTotal.Cells.Add(createValueCell(travelTimeTotalValue2, enumSITableCellSuperscript.Superscript));
            rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            demandFlowValue2 = curSiteVehicle.Flow_total.ToString("F0");
            rowDemandFlowsTotal.Cells.Add(createValueCell(demandFlowValue2, enumSITableCellSuperscript.Superscript));
            arrivalFlowValue2 = curSiteVehicle.Flow_total_capconstr.ToString("F0");
            rowArrivalFlowsTotal.Cells.Add(createValueCell(arrivalFlowValue2, enumSITableCellSuperscript.Superscript));
            percentHVValue2 = curSiteVehicle.Flow_HV_pct.ToString("F1");
            rowPercentHV.Cells.Add(createValueCell(percentHVValue2, enumSITableCellSuperscript.Superscript));
            arrivalPercentHVValue2 = curSiteVehicle.Flow_HV_pct_capconstr.ToString("F1");
            rowArrivalPercentHV.Cells.Add(createValueCell(arrivalPercentHVValue2, enumSITableCellSuperscript.Superscript));
            degreeSatValue2 = curSiteVehicle.Deg_satn.ToString("F3");
            rowDegSat.Cells.Add(createValueCell(degreeSatValue2, enumSITableCellSuperscript.Superscript));
            practicalSpareCapacityValue2 = curSiteVehicle.Practical_spare_capacity.ToString("F1");
            rowPracticalSpareCapacity.Cells.Add(createValueCell(practicalSpareCapacityValue2, enumSITableCellSuperscript.Superscript));
            capacityEffectiveValue2 = curSiteVehicle.Capacity_effective.ToString("F0");
            rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(capacityEffectiveValue2, enumSITableCellSuperscript.Superscript));
            rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            controlDelayTotalValue2 = curSiteVehicle.Delay_control_total.ToString("F2");
            rowControlDelayTotal.Cells.Add(createValueCell(controlDelayTotalValue2, enumSITableCellSuperscript.Superscript));
            controlDelayAverageValue2 = curSiteVehicle.Delay_control_average.ToString("F1");
            rowControlDelayAverage.Cells.Add(createValueCell(controlDelayAverageValue2, enumSITableCellSuperscript.Superscript));
            // The version test is repeated unchanged; with the footnote active, site 2 also shows
            // dashes for both worst-delay rows.
            if (scdrGenForCompare != "9.0" && scdrGen2ForCompare != "9.0")
            {
                controlDelayWorstLaneValue2 = curSiteVehicle.Delay_control_average_worstlane.ToString("F1");
                rowControlDelayWorstLane.Cells.Add(createValueCell(controlDelayWorstLaneValue2, enumSITableCellSuperscript.Superscript));
                controlDelayWorstMovValue2 = curSiteVehicle.Delay_control_average_worstmov.ToString("F1");
                rowControlDelayWorstMovement.Cells.Add(createValueCell(controlDelayWorstMovValue2, enumSITableCellSuperscript.Superscript));
            }
            else
            {
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(versionFootnoteKey, "-", TextAlignment.Right));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(versionFootnoteKey, "-", TextAlignment.Right));
            }
            geometricDelayAverageValue2 = curSiteVehicle.Delay_geometric_average.ToString("F1");
            rowGeometricDelayAverage.Cells.Add(createValueCell(geometricDelayAverageValue2, enumSITableCellSuperscript.Superscript));
            stopLineDelayAverageValue2 = curSiteVehicle.Delay_stopline_average.ToString("F1");
            rowStoplineDelayAverage.Cells.Add(createValueCell(stopLineDelayAverageValue2, enumSITableCellSuperscript.Superscript));
            idlingTimeAverageValue2 = curSiteVehicle.Idling_time_average.ToString("F1");
            rowIdlingTimeAverage.Cells.Add(createValueCell(idlingTimeAverageValue2, enumSITableCellSuperscript.Superscript));
            // Site 2's level of service goes through the same LOStoStr_Site conversion as site 1.
            levelOfServiceValue2 = LOStoStr_Site(curSiteVehicle.Level_of_service);
            rowIntersectionLOS.Cells.Add(createValueCell(levelOfServiceValue2, enumSITableCellSuperscript.Superscript));
            rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Site2's own queue option picks the statistic for this column, independent of site 1,
            // so the two columns can show a mean queue next to a percentile queue.
            if (Site2.ModelSetting.Percentile_queue_option == 2)
            {
                backQueueVehiclesValue2 = curSiteVehicle.Queue_maxback_mean.ToString("F1");
                rowBackQueueVehicles.Cells.Add(createValueCell(backQueueVehiclesValue2, enumSITableCellSuperscript.Superscript));
                backQueueDistanceValue2 = curSiteVehicle.Queue_dist_maxback_mean.ToString("F1");
                rowBackQueueDistance.Cells.Add(createValueCell(backQueueDistanceValue2, enumSITableCellSuperscript.Superscript));
            }
            else
            {
                backQueueVehiclesValue2 = curSiteVehicle.Queue_maxback_percentile.ToString("F1");
                rowBackQueueVehicles.Cells.Add(createValueCell(backQueueVehiclesValue2, enumSITableCellSuperscript.Superscript));
                backQueueDistanceValue2 = curSiteVehicle.Queue_dist_maxback_percentile.ToString("F1");
                rowBackQueueDistance.Cells.Add(createValueCell(backQueueDistanceValue2, enumSITableCellSuperscript.Superscript));
            }
            queueStorageRatioValue2 = curSiteVehicle.Queue_storage_ratio_avg.ToString("F2");
            rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(queueStorageRatioValue2, enumSITableCellSuperscript.Superscript));
            totalEffectiveStopValue2 = curSiteVehicle.Stops_total.ToString("F0");
            rowTotalEffectiveStops.Cells.Add(createValueCell(totalEffectiveStopValue2, enumSITableCellSuperscript.Superscript));
            effectiveRateValue2 = curSiteVehicle.Stop_rate.ToString("F2");
            rowEffectiveStopRate.Cells.Add(createValueCell(effectiveRateValue2, enumSITableCellSuperscript.Superscript));
            proportionQueuedValue2 = curSiteVehicle.Proportion_queued.ToString("F2");
            rowProportionQueued.Cells.Add(createValueCell(proportionQueuedValue2, enumSITableCellSuperscript.Superscript));
            performanceIndexValue2 = curSiteVehicle.Performance_index.ToString("F1");
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(performanceIndexValue2, enumSITableCellSuperscript.Superscript));
            rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            operatingCostTotalValue2 = curSiteVehicle.Operating_cost_total.ToString("F2");
            rowOperatingCostTotal.Cells.Add(createValueCell(operatingCostTotalValue2, enumSITableCellSuperscript.Superscript));
            fuelConsumptionTotalValue2 = curSiteVehicle.Fuel_consumption_total.ToString("F1");
            rowFuelConsumptionTotal.Cells.Add(createValueCell(fuelConsumptionTotalValue2, enumSITableCellSuperscript.Superscript));
            carbonDioxideTotalValue2 = curSiteVehicle.Carbon_dioxide_total.ToString("F1");
            rowCarbonDioxideTotal.Cells.Add(createValueCell(carbonDioxideTotalValue2, enumSITableCellSuperscript.Superscript));
            hydrocarbonsTotalValue2 = curSiteVehicle.Hydrocarbons_total.ToString("F3");
            rowHydrocarbonsTotal.Cells.Add(createValueCell(hydrocarbonsTotalValue2, enumSITableCellSuperscript.Superscript));
            carbonMonoxideTotalValue2 = curSiteVehicle.Carbon_monoxide_total.ToString("F3");
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(carbonMonoxideTotalValue2, enumSITableCellSuperscript.Superscript));
            noxTotalValue2 = curSiteVehicle.Nox_total.ToString("F3");
            rowNOxTotal.Cells.Add(createValueCell(noxTotalValue2, enumSITableCellSuperscript.Superscript));
            // Footer padding for the site 2 column.
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            // differences column
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonDifference") as string, TextAlignment.Right));
            // The version row has no difference, so an empty cell keeps the column count.
            rowOutputVersion.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            
            if (Outputset.Site.IsSignals && Outputset2.Site.IsSignals)
            {
                // Cycle-time difference is site 2 minus site 1, for example 90 s against 75 s
                // gives 15. siteValue1 is reused here as scratch text.
                siteValue1 = (Outputset2.CurrentOutputSequence.Cycle_time-Outputset.CurrentOutputSequence.Cycle_time).ToString("F0");
                rowIntersectionCycleTime.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            }
            
            // Raw differences carry the precision of their row. A site 1 speed of 42.3 and a site
            // 2 speed of 39.8 give -2.5, a negative number meaning a lower value at site 2.
            travelSpeedValueDif = (curSiteVehicle.Travel_speed - preSiteVehicle.Travel_speed).ToString("F1");
            rowTravelSpeed.Cells.Add(createValueCell(travelSpeedValueDif, enumSITableCellSuperscript.Superscript));
            travelDistanceTotalValueDif = (curSiteVehicle.Travel_distance_total - preSiteVehicle.Travel_distance_total).ToString("F1");
            rowTravelDistanceTotal.Cells.Add(createValueCell(travelDistanceTotalValueDif, enumSITableCellSuperscript.Superscript));
            travelTimeTotalValueDif = (curSiteVehicle.Travel_time_total - preSiteVehicle.Travel_time_total).ToString("F1");
            rowTravelTimeTotal.Cells.Add(createValueCell(travelTimeTotalValueDif, enumSITableCellSuperscript.Superscript));
            rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Flow differences are whole numbers, for example 1080 against 1200 gives -120.
            demandFlowValueDif = (curSiteVehicle.Flow_total - preSiteVehicle.Flow_total).ToString("F0");
            rowDemandFlowsTotal.Cells.Add(createValueCell(demandFlowValueDif, enumSITableCellSuperscript.Superscript));
            arrivalFlowValueDif = (curSiteVehicle.Flow_total_capconstr - preSiteVehicle.Flow_total_capconstr).ToString("F0");
            rowArrivalFlowsTotal.Cells.Add(createValueCell(arrivalFlowValueDif, enumSITableCellSuperscript.Superscript));
            percentHVValueDif = (curSiteVehicle.Flow_HV_pct - preSiteVehicle.Flow_HV_pct).ToString("F1");
            rowPercentHV.Cells.Add(createValueCell(percentHVValueDif, enumSITableCellSuperscript.Superscript));
            arrivalPercentHVValueDif = (curSiteVehicle.Flow_HV_pct_capconstr - preSiteVehicle.Flow_HV_pct_capconstr).ToString("F1");
            rowArrivalPercentHV.Cells.Add(createValueCell(arrivalPercentHVValueDif, enumSITableCellSuperscript.Superscript));
            // The degree-of-saturation difference keeps three decimals, for example 0.920 - 0.800
            // = 0.120.
            degreeSatValueDif = (curSiteVehicle.Deg_satn - preSiteVehicle.Deg_satn).ToString("F3");
            rowDegSat.Cells.Add(createValueCell(degreeSatValueDif, enumSITableCellSuperscript.Superscript));
            practicalSpareCapacityValueDif = (curSiteVehicle.Practical_spare_capacity - preSiteVehicle.Practical_spare_capacity).ToString("F1");
            rowPracticalSpareCapacity.Cells.Add(createValueCell(practicalSpareCapacityValueDif, enumSITableCellSuperscript.Superscript));
            capacityEffectiveValueDif = (curSiteVehicle.Capacity_effective - preSiteVehicle.Capacity_effective).ToString("F0");
            rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(capacityEffectiveValueDif, enumSITableCellSuperscript.Superscript));
            rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            controlDelayTotalValueDif = (curSiteVehicle.Delay_control_total - preSiteVehicle.Delay_control_total).ToString("F2");
            rowControlDelayTotal.Cells.Add(createValueCell(controlDelayTotalValueDif, enumSITableCellSuperscript.Superscript));
            controlDelayAverageValueDif = (curSiteVehicle.Delay_control_average - preSiteVehicle.Delay_control_average).ToString("F1");
            rowControlDelayAverage.Cells.Add(createValueCell(controlDelayAverageValueDif, enumSITableCellSuperscript.Superscript));
            // Same version test as the value columns; with the footnote active, the difference
            // cells are dashes and no subtraction is done.
            if (scdrGenForCompare != "9.0" && scdrGen2ForCompare != "9.0")
            {
                controlDelayWorstLaneValueDif = (curSiteVehicle.Delay_control_average_worstlane - preSiteVehicle.Delay_control_average_worstlane).ToString("F1");
                rowControlDelayWorstLane.Cells.Add(createValueCell(controlDelayWorstLaneValueDif, enumSITableCellSuperscript.Superscript));
                controlDelayWorstMovValueDif = (curSiteVehicle.Delay_control_average_worstmov - preSiteVehicle.Delay_control_average_worstmov).ToString("F1");
                rowControlDelayWorstMovement.Cells.Add(createValueCell(controlDelayWorstMovValueDif, enumSITableCellSuperscript.Superscript));
            }
            else
            {
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(versionFootnoteKey, "-", TextAlignment.Right));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(versionFootnoteKey, "-", TextAlignment.Right));
            }
            geometricDelayAverageValueDif = (curSiteVehicle.Delay_geometric_average - preSiteVehicle.Delay_geometric_average).ToString("F1");
            rowGeometricDelayAverage.Cells.Add(createValueCell(geometricDelayAverageValueDif, enumSITableCellSuperscript.Superscript));
            stopLineDelayAverageValueDif = (curSiteVehicle.Delay_stopline_average - preSiteVehicle.Delay_stopline_average).ToString("F1");
            rowStoplineDelayAverage.Cells.Add(createValueCell(stopLineDelayAverageValueDif, enumSITableCellSuperscript.Superscript));
            idlingTimeAverageValueDif = (curSiteVehicle.Idling_time_average - preSiteVehicle.Idling_time_average).ToString("F1");
            rowIdlingTimeAverage.Cells.Add(createValueCell(idlingTimeAverageValueDif, enumSITableCellSuperscript.Superscript));
            // No level-of-service difference is computed; the cell shows the not-available text.
            rowIntersectionLOS.Cells.Add(createValueCell(notAvailableString, enumSITableCellSuperscript.Superscript));
            rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Four pairings of the two queue options decide what is subtracted. Both on option 2
            // compare means, both on option 1 compare percentiles, and the mixed pairings subtract
            // whatever each site column shows. For example a site 1 mean of 12.0 and a site 2
            // percentile of 15.5 give 3.5.
            if (Site.ModelSetting.Percentile_queue_option == 2 && Site2.ModelSetting.Percentile_queue_option == 2)
            {
                backQueueVehiclesValueDif = (curSiteVehicle.Queue_maxback_mean - preSiteVehicle.Queue_maxback_mean).ToString("F1");
                rowBackQueueVehicles.Cells.Add(createValueCell(backQueueVehiclesValueDif, enumSITableCellSuperscript.Superscript));
                backQueueDistanceValueDif = (curSiteVehicle.Queue_dist_maxback_mean - preSiteVehicle.Queue_dist_maxback_mean).ToString("F1");
                rowBackQueueDistance.Cells.Add(createValueCell(backQueueDistanceValueDif, enumSITableCellSuperscript.Superscript));
            }
            else if ((Site.ModelSetting.Percentile_queue_option == 1 && Site2.ModelSetting.Percentile_queue_option == 1))
            {
                // Both sites on option 1: the percentile queue and percentile distance are
                // compared directly.
                backQueueVehiclesValueDif = (curSiteVehicle.Queue_maxback_percentile - preSiteVehicle.Queue_maxback_percentile).ToString("F1");
                rowBackQueueVehicles.Cells.Add(createValueCell(backQueueVehiclesValueDif, enumSITableCellSuperscript.Superscript));
                backQueueDistanceValueDif = (curSiteVehicle.Queue_dist_maxback_percentile - preSiteVehicle.Queue_dist_maxback_percentile).ToString("F1");
                rowBackQueueDistance.Cells.Add(createValueCell(backQueueDistanceValueDif, enumSITableCellSuperscript.Superscript));
            }
            else if ((Site.ModelSetting.Percentile_queue_option == 2 && Site2.ModelSetting.Percentile_queue_option == 1))
            {
                // Site 1 on the mean (option 2) and site 2 on the percentile (option 1): site 2's
                // percentile minus site 1's mean.
                backQueueVehiclesValueDif = (curSiteVehicle.Queue_maxback_percentile - preSiteVehicle.Queue_maxback_mean).ToString("F1");
                rowBackQueueVehicles.Cells.Add(createValueCell(backQueueVehiclesValueDif, enumSITableCellSuperscript.Superscript));
                backQueueDistanceValueDif = (curSiteVehicle.Queue_dist_maxback_percentile - preSiteVehicle.Queue_dist_maxback_mean).ToString("F1");
                rowBackQueueDistance.Cells.Add(createValueCell(backQueueDistanceValueDif, enumSITableCellSuperscript.Superscript));
            }
            else
            {
                // Every remaining pairing lands here, including site 1 on option 1 and site 2 on
                // option 2: site 2's mean minus site 1's percentile.
                backQueueVehiclesValueDif = (curSiteVehicle.Queue_maxback_mean - preSiteVehicle.Queue_maxback_percentile).ToString("F1");
                rowBackQueueVehicles.Cells.Add(createValueCell(backQueueVehiclesValueDif, enumSITableCellSuperscript.Superscript));
                backQueueDistanceValueDif = (curSiteVehicle.Queue_dist_maxback_mean - preSiteVehicle.Queue_dist_maxback_percentile).ToString("F1");
                rowBackQueueDistance.Cells.Add(createValueCell(backQueueDistanceValueDif, enumSITableCellSuperscript.Superscript));
            }
            // The storage-ratio difference keeps two decimals, for example 0.65 - 0.50 = 0.15.
            queueStorageRatioValueDif = (curSiteVehicle.Queue_storage_ratio_avg - preSiteVehicle.Queue_storage_ratio_avg).ToString("F2");
            rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(queueStorageRatioValueDif, enumSITableCellSuperscript.Superscript));
            // Total stops difference is a whole number, for example 660 - 600 = 60.
            totalEffectiveStopValueDif = (curSiteVehicle.Stops_total - preSiteVehicle.Stops_total).ToString("F0");
            rowTotalEffectiveStops.Cells.Add(createValueCell(totalEffectiveStopValueDif, enumSITableCellSuperscript.Superscript));
            effectiveRateValueDif = (curSiteVehicle.Stop_rate - preSiteVehicle.Stop_rate).ToString("F2");
            rowEffectiveStopRate.Cells.Add(createValueCell(effectiveRateValueDif, enumSITableCellSuperscript.Superscript));
            proportionQueuedValueDif = (curSiteVehicle.Proportion_queued - preSiteVehicle.Proportion_queued).ToString("F2");
            rowProportionQueued.Cells.Add(createValueCell(proportionQueuedValueDif, enumSITableCellSuperscript.Superscript));
            performanceIndexValueDif = (curSiteVehicle.Performance_index - preSiteVehicle.Performance_index).ToString("F1");
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(performanceIndexValueDif, enumSITableCellSuperscript.Superscript));
            rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Operating cost difference keeps two decimals, in the currency labelled by site 1's
            // cost unit.
            operatingCostTotalValueDif = (curSiteVehicle.Operating_cost_total - preSiteVehicle.Operating_cost_total).ToString("F2");
            rowOperatingCostTotal.Cells.Add(createValueCell(operatingCostTotalValueDif, enumSITableCellSuperscript.Superscript));
            fuelConsumptionTotalValueDif = (curSiteVehicle.Fuel_consumption_total - preSiteVehicle.Fuel_consumption_total).ToString("F1");
            rowFuelConsumptionTotal.Cells.Add(createValueCell(fuelConsumptionTotalValueDif, enumSITableCellSuperscript.Superscript));
            carbonDioxideTotalValueDif = (curSiteVehicle.Carbon_dioxide_total - preSiteVehicle.Carbon_dioxide_total).ToString("F1");
            rowCarbonDioxideTotal.Cells.Add(createValueCell(carbonDioxideTotalValueDif, enumSITableCellSuperscript.Superscript));
            hydrocarbonsTotalValueDif = (curSiteVehicle.Hydrocarbons_total - preSiteVehicle.Hydrocarbons_total).ToString("F3");
            rowHydrocarbonsTotal.Cells.Add(createValueCell(hydrocarbonsTotalValueDif, enumSITableCellSuperscript.Superscript));
            carbonMonoxideTotalValueDif = (curSiteVehicle.Carbon_monoxide_total - preSiteVehicle.Carbon_monoxide_total).ToString("F3");
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(carbonMonoxideTotalValueDif, enumSITableCellSuperscript.Superscript));
            noxTotalValueDif = (curSiteVehicle.Nox_total - preSiteVehicle.Nox_total).ToString("F3");
            rowNOxTotal.Cells.Add(createValueCell(noxTotalValueDif, enumSITableCellSuperscript.Superscript));
            // Footer padding for the difference column.
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            // differences - percentages columns :

            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonPercentDifference") as string, TextAlignment.Right));
            // Percent column. Each cell is site 2 minus site 1, divided by site 1, times 100, with
            // one decimal; an empty cell stands in the version row.
            rowOutputVersion.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript)); 
            
            if (Outputset.Site.IsSignals && Outputset2.Site.IsSignals)
            {
                // The float cast on the divisor forces floating-point division. With cycle times
                // of 75 and 90 the result is 15 / 75 * 100 = 20.0 rather than a truncated whole
                // number.
                siteValue1 = (((Outputset2.CurrentOutputSequence.Cycle_time - Outputset.CurrentOutputSequence.Cycle_time) / (float)Outputset.CurrentOutputSequence.Cycle_time) * 100).ToString("F1");
                rowIntersectionCycleTime.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            }

            // A non-zero site 1 value gives the percentage, for example speed 40.0 to 50.0 gives
            // 10 / 40 * 100 = 25.0. A zero base cannot be divided by, so the cell shows 0.0 when
            // site 2 is zero as well and the not-available text otherwise, for example 0 against
            // 5.
            if (preSiteVehicle.Travel_speed != 0)
            {
                travelSpeedValueDifPer = (((curSiteVehicle.Travel_speed - preSiteVehicle.Travel_speed) / preSiteVehicle.Travel_speed) * 100).ToString("F1");
            }
            else
            {
                travelSpeedValueDifPer = (curSiteVehicle.Travel_speed - preSiteVehicle.Travel_speed == 0) ? emptyString : nullString;
            }
            rowTravelSpeed.Cells.Add(createValueCell(travelSpeedValueDifPer, enumSITableCellSuperscript.Superscript));

            // Travel distance follows the same rule, for example 2000.0 to 2100.0 veh-distance per
            // hour gives 5.0.
            if (preSiteVehicle.Travel_distance_total != 0)
            {
                travelDistanceTotalValueDifPer = (((curSiteVehicle.Travel_distance_total - preSiteVehicle.Travel_distance_total) / preSiteVehicle.Travel_distance_total) * 100).ToString("F1");
            }
            else
            {
                travelDistanceTotalValueDifPer = (curSiteVehicle.Travel_distance_total - preSiteVehicle.Travel_distance_total == 0) ? emptyString : nullString;
            }
            rowTravelDistanceTotal.Cells.Add(createValueCell(travelDistanceTotalValueDifPer, enumSITableCellSuperscript.Superscript));

            // Travel time, for example 50.0 to 45.0 veh-h per hour gives -10.0.
            if (preSiteVehicle.Travel_time_total != 0)
            {
                travelTimeTotalValueDifPer = (((curSiteVehicle.Travel_time_total - preSiteVehicle.Travel_time_total) / preSiteVehicle.Travel_time_total) * 100).ToString("F1");
            }
            else
            {
                travelTimeTotalValueDifPer = (curSiteVehicle.Travel_time_total - preSiteVehicle.Travel_time_total == 0) ? emptyString : nullString;
            }
            rowTravelTimeTotal.Cells.Add(createValueCell(travelTimeTotalValueDifPer, enumSITableCellSuperscript.Superscript));
            rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Demand flow 1200 to 1080 veh/h gives -120 / 1200 * 100 = -10.0.
            if (preSiteVehicle.Flow_total != 0)
            {
                demandFlowValueDifPer = (((curSiteVehicle.Flow_total - preSiteVehicle.Flow_total) / preSiteVehicle.Flow_total) * 100).ToString("F1");
            }
            else
            {
                demandFlowValueDifPer = (curSiteVehicle.Flow_total - preSiteVehicle.Flow_total == 0) ? emptyString : nullString;
            }
            rowDemandFlowsTotal.Cells.Add(createValueCell(demandFlowValueDifPer, enumSITableCellSuperscript.Superscript));

            // Arrival flow is tested against its own site 1 value, so a zero arrival flow at site
            // 1 gives 0.0 or not available independently of demand flow.
            if (preSiteVehicle.Flow_total_capconstr != 0)
            {
                arrivalFlowValueDifPer = (((curSiteVehicle.Flow_total_capconstr - preSiteVehicle.Flow_total_capconstr) / preSiteVehicle.Flow_total_capconstr) * 100).ToString("F1");
            }
            else
            {
                arrivalFlowValueDifPer = (curSiteVehicle.Flow_total_capconstr - preSiteVehicle.Flow_total_capconstr == 0) ? emptyString : nullString;
            }
            rowArrivalFlowsTotal.Cells.Add(createValueCell(arrivalFlowValueDifPer, enumSITableCellSuperscript.Superscript));

            // Percent heavy vehicles is itself a percentage, so this cell is a relative change of
            // a percentage: 5.0 to 6.0 gives 20.0, not 1.0.
            if (preSiteVehicle.Flow_HV_pct != 0)
            {
                percentHVValueDifPer = (((curSiteVehicle.Flow_HV_pct - preSiteVehicle.Flow_HV_pct) / preSiteVehicle.Flow_HV_pct) * 100).ToString("F1");
            }
            else
            {
                percentHVValueDifPer = (curSiteVehicle.Flow_HV_pct - preSiteVehicle.Flow_HV_pct == 0) ? emptyString : nullString;
            }
            rowPercentHV.Cells.Add(createValueCell(percentHVValueDifPer, enumSITableCellSuperscript.Superscript));

            // Arrival percent heavy vehicles follows the same relative rule as the row above.
            if (preSiteVehicle.Flow_HV_pct_capconstr != 0)
            {
                arrivalPercentHVValueDifPer = (((curSiteVehicle.Flow_HV_pct_capconstr - preSiteVehicle.Flow_HV_pct_capconstr) / preSiteVehicle.Flow_HV_pct_capconstr) * 100).ToString("F1");
            }
            else
            {
                arrivalPercentHVValueDifPer = (curSiteVehicle.Flow_HV_pct_capconstr - preSiteVehicle.Flow_HV_pct_capconstr == 0) ? emptyString : nullString;
            }
            rowArrivalPercentHV.Cells.Add(createValueCell(arrivalPercentHVValueDifPer, enumSITableCellSuperscript.Superscript));

            // Degree of saturation 0.800 to 0.920 gives 0.12 / 0.8 * 100 = 15.0.
            if (preSiteVehicle.Deg_satn != 0)
            {
                degreeSatValueDifPer = (((curSiteVehicle.Deg_satn - preSiteVehicle.Deg_satn) / preSiteVehicle.Deg_satn) * 100).ToString("F1");
            }
            else
            {
                degreeSatValueDifPer = (curSiteVehicle.Deg_satn - preSiteVehicle.Deg_satn == 0) ? emptyString : nullString;
            }
            rowDegSat.Cells.Add(createValueCell(degreeSatValueDifPer, enumSITableCellSuperscript.Superscript));

            // Practical spare capacity can be negative, and then the sign of the percentage is the
            // reverse of the sign of the difference: -10.0 to -5.0 gives 5 / -10 * 100 = -50.0.
            if (preSiteVehicle.Practical_spare_capacity != 0)
            {
                practicalSpareCapacityValueDifPer = (((curSiteVehicle.Practical_spare_capacity - preSiteVehicle.Practical_spare_capacity) / preSiteVehicle.Practical_spare_capacity) * 100).ToString("F1");
            }
            else
            {
                practicalSpareCapacityValueDifPer = (curSiteVehicle.Practical_spare_capacity - preSiteVehicle.Practical_spare_capacity == 0) ? emptyString : nullString;
            }
            rowPracticalSpareCapacity.Cells.Add(createValueCell(practicalSpareCapacityValueDifPer, enumSITableCellSuperscript.Superscript));

            // Effective capacity, for example 2400 to 2520 veh/h gives 5.0.
            if (preSiteVehicle.Capacity_effective != 0)
            {
                capacityEffectiveValueDifPer = (((curSiteVehicle.Capacity_effective - preSiteVehicle.Capacity_effective) / preSiteVehicle.Capacity_effective) * 100).ToString("F1");
            }
            else
            {
                capacityEffectiveValueDifPer = (curSiteVehicle.Capacity_effective - preSiteVehicle.Capacity_effective == 0) ? emptyString : nullString;
            }
            rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(capacityEffectiveValueDifPer, enumSITableCellSuperscript.Superscript));
            rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Total control delay, for example 10.00 to 12.50 veh-h per hour gives 25.0.
            if (preSiteVehicle.Delay_control_total != 0)
            {
                controlDelayTotalValueDifPer = (((curSiteVehicle.Delay_control_total - preSiteVehicle.Delay_control_total) / preSiteVehicle.Delay_control_total) * 100).ToString("F1");
            }
            else
            {
                controlDelayTotalValueDifPer = (curSiteVehicle.Delay_control_total - preSiteVehicle.Delay_control_total == 0) ? emptyString : nullString;
            }
            rowControlDelayTotal.Cells.Add(createValueCell(controlDelayTotalValueDifPer, enumSITableCellSuperscript.Superscript));

            // Average control delay, for example 30.0 s to 24.0 s gives -20.0.
            if (preSiteVehicle.Delay_control_average != 0)
            {
                controlDelayAverageValueDifPer = (((curSiteVehicle.Delay_control_average - preSiteVehicle.Delay_control_average) / preSiteVehicle.Delay_control_average) * 100).ToString("F1");
            }
            else
            {
                controlDelayAverageValueDifPer = (curSiteVehicle.Delay_control_average - preSiteVehicle.Delay_control_average == 0) ? emptyString : nullString;
            }
            rowControlDelayAverage.Cells.Add(createValueCell(controlDelayAverageValueDifPer, enumSITableCellSuperscript.Superscript));

            // Worst-lane and worst-movement percentages sit inside the version test; with the
            // footnote active, dashes replace both cells and no division is attempted.
            if (scdrGenForCompare != "9.0" && scdrGen2ForCompare != "9.0")
            {
                if (preSiteVehicle.Delay_control_average_worstlane != 0)
                {
                    controlDelayWorstLaneValueDifPer = (((curSiteVehicle.Delay_control_average_worstlane - preSiteVehicle.Delay_control_average_worstlane) / preSiteVehicle.Delay_control_average_worstlane) * 100).ToString("F1");
                }
                else
                {
                    controlDelayWorstLaneValueDifPer = (curSiteVehicle.Delay_control_average_worstlane - preSiteVehicle.Delay_control_average_worstlane == 0) ? emptyString : nullString;
                }
                rowControlDelayWorstLane.Cells.Add(createValueCell(controlDelayWorstLaneValueDifPer, enumSITableCellSuperscript.Superscript));

                // Worst movement is tested against its own site 1 value, separately from worst
                // lane.
                if (preSiteVehicle.Delay_control_average_worstmov != 0)
                {
                    controlDelayWorstMovValueDifPer = (((curSiteVehicle.Delay_control_average_worstmov - preSiteVehicle.Delay_control_average_worstmov) / preSiteVehicle.Delay_control_average_worstmov) * 100).ToString("F1");
                }
                else
                {
                    controlDelayWorstMovValueDifPer = (curSiteVehicle.Delay_control_average_worstmov - preSiteVehicle.Delay_control_average_worstmov == 0) ? emptyString : nullString;
                }
                rowControlDelayWorstMovement.Cells.Add(createValueCell(controlDelayWorstMovValueDifPer, enumSITableCellSuperscript.Superscript));
            }
            else
            {
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(versionFootnoteKey, "-", TextAlignment.Right));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(versionFootnoteKey, "-", TextAlignment.Right));
            }

            // A geometric delay of zero at site 1 follows the zero-base rule: 0.0 at both sites
            // prints 0.0, and 0.0 against 3.2 prints the not-available text.
            if (preSiteVehicle.Delay_geometric_average != 0)
            {
                geometricDelayAverageValueDifPer = (((curSiteVehicle.Delay_geometric_average - preSiteVehicle.Delay_geometric_average) / preSiteVehicle.Delay_geometric_average) * 100).ToString("F1");
            }
            else
            {
                geometricDelayAverageValueDifPer = (curSiteVehicle.Delay_geometric_average - preSiteVehicle.Delay_geometric_average == 0) ? emptyString : nullString;
            }
            rowGeometricDelayAverage.Cells.Add(createValueCell(geometricDelayAverageValueDifPer, enumSITableCellSuperscript.Superscript));

            // Stop-line delay, for example 20.0 s to 22.0 s gives 10.0.
            if (preSiteVehicle.Delay_stopline_average != 0)
            {
                stopLineDelayAverageValueDifPer = (((curSiteVehicle.Delay_stopline_average - preSiteVehicle.Delay_stopline_average) / preSiteVehicle.Delay_stopline_average) * 100).ToString("F1");
            }
            else
            {
                stopLineDelayAverageValueDifPer = (curSiteVehicle.Delay_stopline_average - preSiteVehicle.Delay_stopline_average == 0) ? emptyString : nullString;
            }
            rowStoplineDelayAverage.Cells.Add(createValueCell(stopLineDelayAverageValueDifPer, enumSITableCellSuperscript.Superscript));

            // Idling time, for example 8.0 s to 6.0 s gives -25.0.
            if (preSiteVehicle.Idling_time_average != 0)
            {
                idlingTimeAverageValueDifPer = (((curSiteVehicle.Idling_time_average - preSiteVehicle.Idling_time_average) / preSiteVehicle.Idling_time_average) * 100).ToString("F1");
            }
            else 
            {
                idlingTimeAverageValueDifPer = (curSiteVehicle.Idling_time_average - preSiteVehicle.Idling_time_average == 0) ? emptyString : nullString;
            }
            rowIdlingTimeAverage.Cells.Add(createValueCell(idlingTimeAverageValueDifPer, enumSITableCellSuperscript.Superscript));
            // The level-of-service percent cell is also the not-available text.
            rowIntersectionLOS.Cells.Add(createValueCell(notAvailableString, enumSITableCellSuperscript.Superscript));
            rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // The percent column follows the same four queue-option pairings as the difference
            // column. When both options are 1 or 2, the divisor is the statistic shown in the site
            // 1 column, and the zero test is made on that same statistic.
            if (Site.ModelSetting.Percentile_queue_option == 2 && Site2.ModelSetting.Percentile_queue_option ==2)
            {
                if(preSiteVehicle.Queue_maxback_mean != 0)
                {
                    backQueueVehiclesValueDifPer = (((curSiteVehicle.Queue_maxback_mean - preSiteVehicle.Queue_maxback_mean) / preSiteVehicle.Queue_maxback_mean) * 100).ToString("F1");
                }
                else
                {
                    backQueueVehiclesValueDifPer = (curSiteVehicle.Queue_maxback_mean - preSiteVehicle.Queue_maxback_mean == 0) ? emptyString : nullString;
                }
                rowBackQueueVehicles.Cells.Add(createValueCell(backQueueVehiclesValueDifPer, enumSITableCellSuperscript.Superscript));

                if(preSiteVehicle.Queue_dist_maxback_mean!=0)
                {
                    backQueueDistanceValueDifPer = (((curSiteVehicle.Queue_dist_maxback_mean - preSiteVehicle.Queue_dist_maxback_mean)/preSiteVehicle.Queue_dist_maxback_mean)*100).ToString("F1");
                }
                else
                {
                    backQueueDistanceValueDifPer = (curSiteVehicle.Queue_dist_maxback_mean - preSiteVehicle.Queue_dist_maxback_mean == 0) ? emptyString : nullString;
                }
                rowBackQueueDistance.Cells.Add(createValueCell(backQueueDistanceValueDifPer, enumSITableCellSuperscript.Superscript));
            }
            else if ((Site.ModelSetting.Percentile_queue_option == 1 && Site2.ModelSetting.Percentile_queue_option == 1))
            {
                // Both sites on percentiles, for example 10.0 to 12.0 vehicles gives 20.0.
                if (preSiteVehicle.Queue_maxback_percentile != 0)
                {
                    backQueueVehiclesValueDifPer = (((curSiteVehicle.Queue_maxback_percentile - preSiteVehicle.Queue_maxback_percentile) / preSiteVehicle.Queue_maxback_percentile) * 100).ToString("F1");
                }
                else
                {
                    backQueueVehiclesValueDifPer = (curSiteVehicle.Queue_maxback_percentile - preSiteVehicle.Queue_maxback_percentile == 0) ? emptyString : nullString;
                }
                rowBackQueueVehicles.Cells.Add(createValueCell(backQueueVehiclesValueDifPer, enumSITableCellSuperscript.Superscript));

                // The distance percentile has its own zero test, so a zero distance base gives 0.0
                // or not available even if the vehicle row has a percentage.
                if (preSiteVehicle.Queue_dist_maxback_percentile !=0)
                {
                    backQueueDistanceValueDifPer = (((curSiteVehicle.Queue_dist_maxback_percentile - preSiteVehicle.Queue_dist_maxback_percentile) / preSiteVehicle.Queue_dist_maxback_percentile) * 100).ToString("F1");
                }
                else
                {
                    backQueueDistanceValueDifPer = (curSiteVehicle.Queue_dist_maxback_percentile - preSiteVehicle.Queue_dist_maxback_percentile == 0) ? emptyString : nullString;
                }
                rowBackQueueDistance.Cells.Add(createValueCell(backQueueDistanceValueDifPer, enumSITableCellSuperscript.Superscript));
            }
            else if ((Site.ModelSetting.Percentile_queue_option == 2 && Site2.ModelSetting.Percentile_queue_option == 1))
            {
                // Mixed case, site 2's percentile against site 1's mean: 15.5 against 12.0 gives
                // 3.5 / 12 * 100 = 29.2.
                if (preSiteVehicle.Queue_maxback_mean != 0)
                {
                    backQueueVehiclesValueDifPer = (((curSiteVehicle.Queue_maxback_percentile - preSiteVehicle.Queue_maxback_mean) / preSiteVehicle.Queue_maxback_mean) * 100).ToString("F1");
                }
                else
                {
                    backQueueVehiclesValueDifPer = (curSiteVehicle.Queue_maxback_percentile - preSiteVehicle.Queue_maxback_mean == 0) ? emptyString : nullString;
                }
                rowBackQueueVehicles.Cells.Add(createValueCell(backQueueVehiclesValueDifPer, enumSITableCellSuperscript.Superscript));

                // The distance cell of the mixed case divides by site 1's mean distance.
                if (preSiteVehicle.Queue_dist_maxback_mean != 0)
                {
                    backQueueDistanceValueDifPer = (((curSiteVehicle.Queue_dist_maxback_percentile - preSiteVehicle.Queue_dist_maxback_mean) / preSiteVehicle.Queue_dist_maxback_mean) * 100).ToString("F1");
                }
                else
                {
                    backQueueDistanceValueDifPer = (curSiteVehicle.Queue_dist_maxback_percentile - preSiteVehicle.Queue_dist_maxback_mean == 0) ? emptyString : nullString;
                }
                rowBackQueueDistance.Cells.Add(createValueCell(backQueueDistanceValueDifPer, enumSITableCellSuperscript.Superscript));
            }
            else
            {
                // Remaining pairings use site 2's mean minus site 1's percentile over site 1's
                // percentile, and test that percentile for zero.
                if (preSiteVehicle.Queue_maxback_percentile != 0)
                {
                    backQueueVehiclesValueDifPer = (((curSiteVehicle.Queue_maxback_mean - preSiteVehicle.Queue_maxback_percentile) / preSiteVehicle.Queue_maxback_percentile) * 100).ToString("F1");
                }
                else
                { 
                    backQueueVehiclesValueDifPer = (curSiteVehicle.Queue_maxback_mean - preSiteVehicle.Queue_maxback_percentile == 0) ? emptyString : nullString;
                }
                rowBackQueueVehicles.Cells.Add(createValueCell(backQueueVehiclesValueDifPer, enumSITableCellSuperscript.Superscript));

                if (preSiteVehicle.Queue_dist_maxback_percentile != 0)
                {
                    backQueueDistanceValueDifPer = (((curSiteVehicle.Queue_dist_maxback_mean - preSiteVehicle.Queue_dist_maxback_percentile) / preSiteVehicle.Queue_dist_maxback_percentile) * 100).ToString("F1");
                }
                else
                {
                    backQueueDistanceValueDifPer = (curSiteVehicle.Queue_dist_maxback_mean - preSiteVehicle.Queue_dist_maxback_percentile == 0) ? emptyString : nullString;
                }
                rowBackQueueDistance.Cells.Add(createValueCell(backQueueDistanceValueDifPer, enumSITableCellSuperscript.Superscript));
            }

            // Queue storage ratio 0.50 to 0.65 gives 0.15 / 0.5 * 100 = 30.0.
            if (preSiteVehicle.Queue_storage_ratio_avg != 0)
            {
                queueStorageRatioValueDifPer = (((curSiteVehicle.Queue_storage_ratio_avg - preSiteVehicle.Queue_storage_ratio_avg) / preSiteVehicle.Queue_storage_ratio_avg) * 100).ToString("F1");
            }
            else
            {
                queueStorageRatioValueDifPer = (curSiteVehicle.Queue_storage_ratio_avg - preSiteVehicle.Queue_storage_ratio_avg == 0) ? emptyString : nullString;
            }
            rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(queueStorageRatioValueDifPer, enumSITableCellSuperscript.Superscript));

            // Total stops 600 to 660 give 60 / 600 * 100 = 10.0.
            if (preSiteVehicle.Stops_total != 0)
            {
                totalEffectiveStopValueDifPer = (((curSiteVehicle.Stops_total - preSiteVehicle.Stops_total) / preSiteVehicle.Stops_total) * 100).ToString("F1");
            }
            else
            {
                totalEffectiveStopValueDifPer = (curSiteVehicle.Stops_total - preSiteVehicle.Stops_total == 0) ? emptyString : nullString;
            }
            rowTotalEffectiveStops.Cells.Add(createValueCell(totalEffectiveStopValueDifPer, enumSITableCellSuperscript.Superscript));

            // Stop rate 0.80 to 0.60 gives -25.0.
            if (preSiteVehicle.Stop_rate != 0)
            {
                effectiveRateValueDifPer = (((curSiteVehicle.Stop_rate - preSiteVehicle.Stop_rate) / preSiteVehicle.Stop_rate) * 100).ToString("F1");
            }
            else
            {
                effectiveRateValueDifPer = (curSiteVehicle.Stop_rate - preSiteVehicle.Stop_rate == 0) ? emptyString : nullString;
            }
            rowEffectiveStopRate.Cells.Add(createValueCell(effectiveRateValueDifPer, enumSITableCellSuperscript.Superscript));

            // Proportion queued 0.40 to 0.50 gives 25.0.
            if (preSiteVehicle.Proportion_queued != 0)
            {
                proportionQueuedValueDifPer = (((curSiteVehicle.Proportion_queued - preSiteVehicle.Proportion_queued) / preSiteVehicle.Proportion_queued) * 100).ToString("F1");
            }
            else
            {
                proportionQueuedValueDifPer = (curSiteVehicle.Proportion_queued - preSiteVehicle.Proportion_queued == 0) ? emptyString : nullString;
            }
            rowProportionQueued.Cells.Add(createValueCell(proportionQueuedValueDifPer, enumSITableCellSuperscript.Superscript));

            // Performance index, for example 20.0 to 18.0 gives -10.0.
            if (preSiteVehicle.Performance_index != 0)
            {
                performanceIndexValueDifPer = (((curSiteVehicle.Performance_index - preSiteVehicle.Performance_index) / preSiteVehicle.Performance_index) * 100).ToString("F1"); 
            }
            else
            {
                performanceIndexValueDifPer = (curSiteVehicle.Performance_index - preSiteVehicle.Performance_index == 0) ? emptyString : nullString; 
            }
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(performanceIndexValueDifPer, enumSITableCellSuperscript.Superscript));
            rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Operating cost, fuel and the emission totals follow the same rule; a total that is 0
            // at both sites shows 0.0, not the not-available text.
            if (preSiteVehicle.Operating_cost_total != 0)
            {
                operatingCostTotalValueDifPer = (((curSiteVehicle.Operating_cost_total - preSiteVehicle.Operating_cost_total) / preSiteVehicle.Operating_cost_total) * 100).ToString("F1");
            }
            else
            {
                operatingCostTotalValueDifPer = (curSiteVehicle.Operating_cost_total - preSiteVehicle.Operating_cost_total == 0) ? emptyString : nullString;
            }
            rowOperatingCostTotal.Cells.Add(createValueCell(operatingCostTotalValueDifPer, enumSITableCellSuperscript.Superscript));

            // Fuel consumption, for example 100.0 to 95.0 per hour gives -5.0.
            if (preSiteVehicle.Fuel_consumption_total != 0)
            {
                fuelConsumptionTotalValueDifPer = (((curSiteVehicle.Fuel_consumption_total - preSiteVehicle.Fuel_consumption_total) / preSiteVehicle.Fuel_consumption_total) * 100).ToString("F1");
            }
            else
            {
                fuelConsumptionTotalValueDifPer = (curSiteVehicle.Fuel_consumption_total - preSiteVehicle.Fuel_consumption_total == 0) ? emptyString : nullString;
            }
            rowFuelConsumptionTotal.Cells.Add(createValueCell(fuelConsumptionTotalValueDifPer, enumSITableCellSuperscript.Superscript));

            // Carbon dioxide, for example 250.0 to 275.0 kg/h gives 10.0.
            if (preSiteVehicle.Carbon_dioxide_total != 0)
            {
                carbonDioxideTotalValueDifPer = (((curSiteVehicle.Carbon_dioxide_total - preSiteVehicle.Carbon_dioxide_total) / preSiteVehicle.Carbon_dioxide_total) * 100).ToString("F1");
            }
            else
            {
                carbonDioxideTotalValueDifPer = (curSiteVehicle.Carbon_dioxide_total - preSiteVehicle.Carbon_dioxide_total == 0) ? emptyString : nullString;
            }
            rowCarbonDioxideTotal.Cells.Add(createValueCell(carbonDioxideTotalValueDifPer, enumSITableCellSuperscript.Superscript));

            // Hydrocarbons are compared at full precision, not at the three decimals shown in the
            // other columns.
            if (preSiteVehicle.Hydrocarbons_total != 0) 
            {
                hydrocarbonsTotalValueDifPer = (((curSiteVehicle.Hydrocarbons_total - preSiteVehicle.Hydrocarbons_total) / preSiteVehicle.Hydrocarbons_total) * 100).ToString("F1");
            }
            else
            {
                hydrocarbonsTotalValueDifPer = (curSiteVehicle.Hydrocarbons_total - preSiteVehicle.Hydrocarbons_total == 0) ? emptyString : nullString;
            }
            rowHydrocarbonsTotal.Cells.Add(createValueCell(hydrocarbonsTotalValueDifPer, enumSITableCellSuperscript.Superscript));

            // Carbon monoxide uses the same zero-base rule as the other emissions.
            if (preSiteVehicle.Carbon_monoxide_total != 0)
            {
                carbonMonoxideTotalValueDifPer = (((curSiteVehicle.Carbon_monoxide_total - preSiteVehicle.Carbon_monoxide_total) / preSiteVehicle.Carbon_monoxide_total) * 100).ToString("F1");
            }
            else
            {
                carbonMonoxideTotalValueDifPer = (curSiteVehicle.Carbon_monoxide_total - preSiteVehicle.Carbon_monoxide_total == 0) ? emptyString : nullString;
            }
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(carbonMonoxideTotalValueDifPer, enumSITableCellSuperscript.Superscript));

            // NOx is the last body row of the hourly vehicle table.
            if (preSiteVehicle.Nox_total != 0)
            {
                noxTotalValueDifPer = (((curSiteVehicle.Nox_total - preSiteVehicle.Nox_total) / preSiteVehicle.Nox_total) * 100).ToString("F1");
            }
            else
            {
                noxTotalValueDifPer = (curSiteVehicle.Nox_total - preSiteVehicle.Nox_total == 0) ? emptyString : nullString;
            }
            rowNOxTotal.Cells.Add(createValueCell(noxTotalValueDifPer, enumSITableCellSuperscript.Superscript));
            // Footer padding for the percent column, which completes six cells in the footer.
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            // Old footnote rows are cleared before PopulateFootnotes writes fnList into the group,
            // so a rebuild does not stack footnotes. At this point fnList holds only the version
            // footnote, if that was added.
            TableRowGroup tablerowgroupNumberedFootnote = FindName("tablerowgroupNumberedFootnote") as TableRowGroup;
            tablerowgroupNumberedFootnote.Rows.Clear();
            PopulateFootnotes(tablerowgroupNumberedFootnote, fnList);


            //// annual tables to end

            int hoursPerYear1, hoursPerYear2;
            // perSiteValue holds each annual percentage before it is formatted; it starts at 0 and
            // is overwritten for every row whose annual base is non-zero.
            float perSiteValue = 0;

            // Hours per year come from the site's model setting when local volumes are selected,
            // otherwise from the volume bin of the selected scenario. Each site uses its own
            // figure, so annual values can differ even when the hourly results match.
            hoursPerYear1 = Site.AreLocalVolumesSelected ? Site.ModelSetting.Hours_per_year : Site.SelectedSiteScenario.SelectedVolumeBin.HoursPerYear;
            hoursPerYear2 = Site2.AreLocalVolumesSelected ? Site2.ModelSetting.Hours_per_year : Site2.SelectedSiteScenario.SelectedVolumeBin.HoursPerYear;

            Run runHoursPerYear1 = FindName("runHoursPerYear1") as Run;
            Run runHoursPerYear2 = FindName("runHoursPerYear2") as Run;
            // The hours used for scaling are written into the caption runs, one per site, so
            // readers can check the annual numbers.
            runHoursPerYear1.Text = hoursPerYear1.ToString();
            runHoursPerYear2.Text = hoursPerYear2.ToString();

            // The annual vehicle table has eleven body rows plus a separator and a footer; each
            // gets five cells below.
            TableRow rowAnnualDemandFlowsTotal = FindName("rowAnnualDemandFlowsTotal") as TableRow;
            TableRow rowAnnualArrivalFlowsTotal = FindName("rowAnnualArrivalFlowsTotal") as TableRow;
            TableRow rowAnnualDelay = FindName("rowAnnualDelay") as TableRow;
            TableRow rowAnnualEffectiveStops = FindName("rowAnnualEffectiveStops") as TableRow;
            TableRow rowAnnualTravelDistance = FindName("rowAnnualTravelDistance") as TableRow;
            TableRow rowAnnualTravelTime = FindName("rowAnnualTravelTime") as TableRow;
            TableRow rowAnnualSeparator1 = FindName("rowAnnualSeparator1") as TableRow;
            TableRow rowAnnualOperatingCost = FindName("rowAnnualOperatingCost") as TableRow;
            TableRow rowAnnualFuelConsumption = FindName("rowAnnualFuelConsumption") as TableRow;
            TableRow rowAnnualCarbonDioxide = FindName("rowAnnualCarbonDioxide") as TableRow;
            TableRow rowAnnualHydrocarbons = FindName("rowAnnualHydrocarbons") as TableRow;
            TableRow rowAnnualCarbonMonoxide = FindName("rowAnnualCarbonMonoxide") as TableRow;
            TableRow rowAnnualNOx = FindName("rowAnnualNOx") as TableRow;

            // Annual vehicle table, in the same column order as the hourly table: units, site 1,
            // site 2, difference and percent.
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonUnits") as string, TextAlignment.Left));

            // Per-year unit labels, with distance and fuel labels chosen by site 1's unit system
            // as above.
            rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(unitVehPerYear));
            rowAnnualArrivalFlowsTotal.Cells.Add(createUnitCell(unitVehPerYear));
            rowAnnualDelay.Cells.Add(createUnitCell(unitVehHoursPerYear));
            rowAnnualEffectiveStops.Cells.Add(createUnitCell(unitVehPerYear));
            rowAnnualTravelDistance.Cells.Add(createUnitCell(unitVehDistPerYear));
            rowAnnualTravelTime.Cells.Add(createUnitCell(unitVehHoursPerYear));
            rowAnnualSeparator1.Cells.Add(createUnitCell(""));
            rowAnnualOperatingCost.Cells.Add(createUnitCell(unitDollarPerYear));
            rowAnnualFuelConsumption.Cells.Add(createUnitCell(unitFuelPerYear));
            rowAnnualCarbonDioxide.Cells.Add(createUnitCell(unitKgPerYear));
            rowAnnualHydrocarbons.Cells.Add(createUnitCell(unitKgPerYear));
            rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(unitKgPerYear));
            rowAnnualNOx.Cells.Add(createUnitCell(unitKgPerYear));
            rowAnnualFooter.Cells.Add(createUnitCell(""));

            // Site 1 annual column, scaled by hoursPerYear1.
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite1") as string, TextAlignment.Right));

            // Annual values are hourly totals times hours per year, printed with N0, which rounds
            // to whole numbers with group separators. For example 1,200 veh/h × 2,000 h =
            // 2,400,000.
            siteValue1 = (preSiteVehicle.Flow_total * hoursPerYear1).ToString("N0");
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = (preSiteVehicle.Flow_total_capconstr * hoursPerYear1).ToString("N0");
            rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = (preSiteVehicle.Delay_control_total * hoursPerYear1).ToString("N0");
            rowAnnualDelay.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            // Annual stops scale the hourly stop total, for example 600 × 2,000 = 1,200,000.
            siteValue1 = (preSiteVehicle.Stops_total * hoursPerYear1).ToString("N0");
            rowAnnualEffectiveStops.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = (preSiteVehicle.Travel_distance_total * hoursPerYear1).ToString("N0");
            rowAnnualTravelDistance.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = (preSiteVehicle.Travel_time_total * hoursPerYear1).ToString("N0");
            rowAnnualTravelTime.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Annual operating cost uses the hourly cost total and is labelled with site 1's cost
            // unit per year.
            siteValue1 = (preSiteVehicle.Operating_cost_total * hoursPerYear1).ToString("N0");
            rowAnnualOperatingCost.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = (preSiteVehicle.Fuel_consumption_total * hoursPerYear1).ToString("N0");
            rowAnnualFuelConsumption.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = (preSiteVehicle.Carbon_dioxide_total * hoursPerYear1).ToString("N0");
            rowAnnualCarbonDioxide.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = (preSiteVehicle.Hydrocarbons_total * hoursPerYear1).ToString("N0");
            rowAnnualHydrocarbons.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = (preSiteVehicle.Carbon_monoxide_total * hoursPerYear1).ToString("N0");
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = (preSiteVehicle.Nox_total * hoursPerYear1).ToString("N0");
            rowAnnualNOx.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            // The annual footer uses value-style empty cells in its value columns, unlike the
            // hourly footer.
            rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Site 2 annual column.
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite2") as string, TextAlignment.Right));

            // Site 2 annual values use hoursPerYear2, not site 1's hours.
            siteValue2 = (curSiteVehicle.Flow_total * hoursPerYear2).ToString("N0");
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell(siteValue2, enumSITableCellSuperscript.Superscript));
            siteValue2 = (curSiteVehicle.Flow_total_capconstr * hoursPerYear2).ToString("N0");
            rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell(siteValue2, enumSITableCellSuperscript.Superscript));
            siteValue2 = (curSiteVehicle.Delay_control_total * hoursPerYear2).ToString("N0");
            rowAnnualDelay.Cells.Add(createValueCell(siteValue2, enumSITableCellSuperscript.Superscript));
            siteValue2 = (curSiteVehicle.Stops_total * hoursPerYear2).ToString("N0");
            rowAnnualEffectiveStops.Cells.Add(createValueCell(siteValue2, enumSITableCellSuperscript.Superscript));
            siteValue2 = (curSiteVehicle.Travel_distance_total * hoursPerYear2).ToString("N0");
            rowAnnualTravelDistance.Cells.Add(createValueCell(siteValue2, enumSITableCellSuperscript.Superscript));
            siteValue2 = (curSiteVehicle.Travel_time_total * hoursPerYear2).ToString("N0");
            rowAnnualTravelTime.Cells.Add(createValueCell(siteValue2, enumSITableCellSuperscript.Superscript));
            rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            siteValue2 = (curSiteVehicle.Operating_cost_total * hoursPerYear2).ToString("N0");
            rowAnnualOperatingCost.Cells.Add(createValueCell(siteValue2, enumSITableCellSuperscript.Superscript));
            siteValue2 = (curSiteVehicle.Fuel_consumption_total * hoursPerYear2).ToString("N0");
            rowAnnualFuelConsumption.Cells.Add(createValueCell(siteValue2, enumSITableCellSuperscript.Superscript));
            siteValue2 = (curSiteVehicle.Carbon_dioxide_total * hoursPerYear2).ToString("N0");
            rowAnnualCarbonDioxide.Cells.Add(createValueCell(siteValue2, enumSITableCellSuperscript.Superscript));
            siteValue2 = (curSiteVehicle.Hydrocarbons_total * hoursPerYear2).ToString("N0");
            rowAnnualHydrocarbons.Cells.Add(createValueCell(siteValue2, enumSITableCellSuperscript.Superscript));
            siteValue2 = (curSiteVehicle.Carbon_monoxide_total * hoursPerYear2).ToString("N0");
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell(siteValue2, enumSITableCellSuperscript.Superscript));
            siteValue2 = (curSiteVehicle.Nox_total * hoursPerYear2).ToString("N0");
            rowAnnualNOx.Cells.Add(createValueCell(siteValue2, enumSITableCellSuperscript.Superscript));
            rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Annual difference column.
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonDifference") as string, TextAlignment.Right));

            // The two annualised figures are subtracted. With 1,000 veh/h at 2,000 h and 1,000
            // veh/h at 2,500 h the difference is 2,500,000 - 2,000,000 = 500,000, although the
            // hourly flows match.
            siteValue1 = ((curSiteVehicle.Flow_total * hoursPerYear2) - (preSiteVehicle.Flow_total * hoursPerYear1)).ToString("N0");
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = ((curSiteVehicle.Flow_total_capconstr * hoursPerYear2) - (preSiteVehicle.Flow_total_capconstr * hoursPerYear1)).ToString("N0");
            rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = ((curSiteVehicle.Delay_control_total * hoursPerYear2) - (preSiteVehicle.Delay_control_total * hoursPerYear1)).ToString("N0");
            rowAnnualDelay.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = ((curSiteVehicle.Stops_total * hoursPerYear2) - (preSiteVehicle.Stops_total * hoursPerYear1)).ToString("N0");
            rowAnnualEffectiveStops.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = ((curSiteVehicle.Travel_distance_total * hoursPerYear2) - (preSiteVehicle.Travel_distance_total * hoursPerYear1)).ToString("N0");
            rowAnnualTravelDistance.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = ((curSiteVehicle.Travel_time_total * hoursPerYear2) - (preSiteVehicle.Travel_time_total * hoursPerYear1)).ToString("N0");
            rowAnnualTravelTime.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            siteValue1 = ((curSiteVehicle.Operating_cost_total * hoursPerYear2) - (preSiteVehicle.Operating_cost_total * hoursPerYear1)).ToString("N0");
            rowAnnualOperatingCost.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = ((curSiteVehicle.Fuel_consumption_total * hoursPerYear2) - (preSiteVehicle.Fuel_consumption_total * hoursPerYear1)).ToString("N0");
            rowAnnualFuelConsumption.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = ((curSiteVehicle.Carbon_dioxide_total * hoursPerYear2) - (preSiteVehicle.Carbon_dioxide_total * hoursPerYear1)).ToString("N0");
            rowAnnualCarbonDioxide.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = ((curSiteVehicle.Hydrocarbons_total * hoursPerYear2) - (preSiteVehicle.Hydrocarbons_total * hoursPerYear1)).ToString("N0");
            rowAnnualHydrocarbons.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = ((curSiteVehicle.Carbon_monoxide_total * hoursPerYear2) - (preSiteVehicle.Carbon_monoxide_total * hoursPerYear1)).ToString("N0");
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            siteValue1 = ((curSiteVehicle.Nox_total * hoursPerYear2) - (preSiteVehicle.Nox_total * hoursPerYear1)).ToString("N0");
            rowAnnualNOx.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Annual percent column.
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonPercentDifference") as string, TextAlignment.Right));

            // The annual percent divides by site 1's annual figure. In the example above 500,000 /
            // 2,000,000 * 100 = 25.0, so unequal hours per year show up here while the hourly
            // percent is 0.0. A zero annual base, from a zero hourly value or zero hours, gets the
            // same 0.0 or not-available rule.
            if ((preSiteVehicle.Flow_total * hoursPerYear1) != 0)
            {
                perSiteValue = (((curSiteVehicle.Flow_total * hoursPerYear2) - (preSiteVehicle.Flow_total * hoursPerYear1)) / (preSiteVehicle.Flow_total * hoursPerYear1)) * 100;
                siteValue1 = perSiteValue.ToString("F1");
            }
            else
            {
                siteValue1 = (curSiteVehicle.Flow_total * hoursPerYear2) - (preSiteVehicle.Flow_total * hoursPerYear1) == 0 ? emptyString : nullString;
            }
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));

            // Arrival flow annual percent, for example 900 veh/h at 2,000 h to 990 veh/h at 2,000
            // h gives 10.0.
            if ((preSiteVehicle.Flow_total_capconstr * hoursPerYear1) != 0)
            {
                perSiteValue = (((curSiteVehicle.Flow_total_capconstr * hoursPerYear2) - (preSiteVehicle.Flow_total_capconstr * hoursPerYear1)) / (preSiteVehicle.Flow_total_capconstr * hoursPerYear1)) * 100;
                siteValue1 = perSiteValue.ToString("F1");
            }
            else
            {
                siteValue1 = (curSiteVehicle.Flow_total_capconstr * hoursPerYear2) - (preSiteVehicle.Flow_total_capconstr * hoursPerYear1) == 0 ? emptyString : nullString;
            }
            rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));

            // Annual delay percent follows the same rule with the hourly control delay totals.
            if ((preSiteVehicle.Delay_control_total * hoursPerYear1) != 0)
            {
                perSiteValue = (((curSiteVehicle.Delay_control_total * hoursPerYear2) - (preSiteVehicle.Delay_control_total * hoursPerYear1)) / (preSiteVehicle.Delay_control_total * hoursPerYear1)) * 100;
                siteValue1 = perSiteValue.ToString("F1");
            }
            else
            {
                siteValue1 = (curSiteVehicle.Delay_control_total * hoursPerYear2) - (preSiteVehicle.Delay_control_total * hoursPerYear1) == 0 ? emptyString : nullString;
            }
            rowAnnualDelay.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));

            // Annual stops percent, computed from annualised stops rather than from the hourly
            // percent.
            if ((preSiteVehicle.Stops_total * hoursPerYear1) != 0)
            {
                perSiteValue = (((curSiteVehicle.Stops_total * hoursPerYear2) - (preSiteVehicle.Stops_total * hoursPerYear1)) / (preSiteVehicle.Stops_total * hoursPerYear1)) * 100;
                siteValue1 = perSiteValue.ToString("F1");
            }
            else
            {
                siteValue1 = (curSiteVehicle.Stops_total * hoursPerYear2) - (preSiteVehicle.Stops_total * hoursPerYear1) == 0 ? emptyString : nullString;
            }
            rowAnnualEffectiveStops.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));

            // Annual travel distance percent.
            if ((preSiteVehicle.Travel_distance_total * hoursPerYear1) != 0)
            {
                perSiteValue = (((curSiteVehicle.Travel_distance_total * hoursPerYear2) - (preSiteVehicle.Travel_distance_total * hoursPerYear1)) / (preSiteVehicle.Travel_distance_total * hoursPerYear1)) * 100;
                siteValue1 = perSiteValue.ToString("F1");
            }
            else
            {
                siteValue1 = (curSiteVehicle.Travel_distance_total * hoursPerYear2) - (preSiteVehicle.Travel_distance_total * hoursPerYear1) == 0 ? emptyString : nullString;
            }
            rowAnnualTravelDistance.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));

            // Annual travel time percent.
            if ((preSiteVehicle.Travel_time_total * hoursPerYear1) != 0)
            {
                perSiteValue = (((curSiteVehicle.Travel_time_total * hoursPerYear2) - (preSiteVehicle.Travel_time_total * hoursPerYear1)) / (preSiteVehicle.Travel_time_total * hoursPerYear1)) * 100;
                siteValue1 = perSiteValue.ToString("F1");
            }
            else
            {
                siteValue1 = (curSiteVehicle.Travel_time_total * hoursPerYear2) - (preSiteVehicle.Travel_time_total * hoursPerYear1) == 0 ? emptyString : nullString;
            }
            rowAnnualTravelTime.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Operating cost, fuel and the emissions repeat the rule with the same two
            // hours-per-year figures.
            if ((preSiteVehicle.Operating_cost_total * hoursPerYear1) != 0)
            {
                perSiteValue = (((curSiteVehicle.Operating_cost_total * hoursPerYear2) - (preSiteVehicle.Operating_cost_total * hoursPerYear1)) / (preSiteVehicle.Operating_cost_total * hoursPerYear1)) * 100;
                siteValue1 = perSiteValue.ToString("F1");
            }
            else
            {
                siteValue1 = (curSiteVehicle.Operating_cost_total * hoursPerYear2) - (preSiteVehicle.Operating_cost_total * hoursPerYear1) == 0 ? emptyString : nullString;
            }
            rowAnnualOperatingCost.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));

            // Annual fuel percent.
            if ((preSiteVehicle.Fuel_consumption_total * hoursPerYear1) != 0)
            {
                perSiteValue = (((curSiteVehicle.Fuel_consumption_total * hoursPerYear2) - (preSiteVehicle.Fuel_consumption_total * hoursPerYear1)) / (preSiteVehicle.Fuel_consumption_total * hoursPerYear1)) * 100;
                siteValue1 = perSiteValue.ToString("F1");
            }
            else
            {
                siteValue1 = (curSiteVehicle.Fuel_consumption_total * hoursPerYear2) - (preSiteVehicle.Fuel_consumption_total * hoursPerYear1) == 0 ? emptyString : nullString;
            }
            rowAnnualFuelConsumption.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));

            // Annual carbon dioxide percent.
            if ((preSiteVehicle.Carbon_dioxide_total * hoursPerYear1) != 0)
            {
                perSiteValue = (((curSiteVehicle.Carbon_dioxide_total * hoursPerYear2) - (preSiteVehicle.Carbon_dioxide_total * hoursPerYear1)) / (preSiteVehicle.Carbon_dioxide_total * hoursPerYear1)) * 100;
                siteValue1 = perSiteValue.ToString("F1");
            }
            else
            {
                siteValue1 = (curSiteVehicle.Carbon_dioxide_total * hoursPerYear2) - (preSiteVehicle.Carbon_dioxide_total * hoursPerYear1) == 0 ? emptyString : nullString;
            }
            rowAnnualCarbonDioxide.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));

            // Annual hydrocarbons percent, at full precision before F1 formatting.
            if ((preSiteVehicle.Hydrocarbons_total * hoursPerYear1) != 0)
            {
                perSiteValue = (((curSiteVehicle.Hydrocarbons_total * hoursPerYear2) - (preSiteVehicle.Hydrocarbons_total * hoursPerYear1)) / (preSiteVehicle.Hydrocarbons_total * hoursPerYear1)) * 100;
                siteValue1 = perSiteValue.ToString("F1");
            }
            else
            {
                siteValue1 = (curSiteVehicle.Hydrocarbons_total * hoursPerYear2) - (preSiteVehicle.Hydrocarbons_total * hoursPerYear1) == 0 ? emptyString : nullString;
            }
            rowAnnualHydrocarbons.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));

            // Annual carbon monoxide percent.
            if ((preSiteVehicle.Carbon_monoxide_total * hoursPerYear1) != 0)
            {
                perSiteValue = (((curSiteVehicle.Carbon_monoxide_total * hoursPerYear2) - (preSiteVehicle.Carbon_monoxide_total * hoursPerYear1)) / (preSiteVehicle.Carbon_monoxide_total * hoursPerYear1)) * 100;
                siteValue1 = perSiteValue.ToString("F1");
            }
            else
            {
                siteValue1 = (curSiteVehicle.Carbon_monoxide_total * hoursPerYear2) - (preSiteVehicle.Carbon_monoxide_total * hoursPerYear1) == 0 ? emptyString : nullString;
            }
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));

            // Annual NOx percent, the last body row of the annual vehicle table.
            if ((preSiteVehicle.Nox_total * hoursPerYear1) != 0)
            {
                perSiteValue = (((curSiteVehicle.Nox_total * hoursPerYear2) - (preSiteVehicle.Nox_total * hoursPerYear1)) / (preSiteVehicle.Nox_total * hoursPerYear1)) * 100;
                siteValue1 = perSiteValue.ToString("F1");
            }
            else
            {
                siteValue1 = (curSiteVehicle.Nox_total * hoursPerYear2) - (preSiteVehicle.Nox_total * hoursPerYear1) == 0 ? emptyString : nullString;
            }
            rowAnnualNOx.Cells.Add(createValueCell(siteValue1, enumSITableCellSuperscript.Superscript));
            rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));


            // pedestrian tables, only for signalised sites with running movement pedestrians
            Section sectionHourlyPedTable = FindName("sectionHourlyPedTable") as Section;
            // Both pedestrian sections are found by name whether or not they are currently in the
            // document, so they can be re-inserted or detached below.
            Section sectionAnnualPedTable = FindName("sectionAnnualPedTable") as Section;

            // Pedestrian tables appear only when both sites are signalised and both have running
            // movement pedestrians; otherwise both sections are detached from Blocks.
            if (Site.IsSignals && Site2.IsSignals && Site.HasRunningMovementPeds && Site2.HasRunningMovementPeds)
            {
                // When the hourly pedestrian section is absent, it is placed straight after
                // sectionAnnualTable, and the annual pedestrian section after it if that one is
                // absent too. This gives the order annual vehicle, hourly pedestrian, annual
                // pedestrian.
                if (!Blocks.Contains(sectionHourlyPedTable))
                {
                    Section sectionAnnualTable = FindName("sectionAnnualTable") as Section;
                    // sectionAnnualTable must already be in Blocks for InsertAfter to place the
                    // new section next to it.
                    Blocks.InsertAfter(sectionAnnualTable, sectionHourlyPedTable);
                    if (!Blocks.Contains(sectionAnnualPedTable))
                    {
                        // The annual pedestrian section is anchored on the hourly one just
                        // inserted, so the two stay adjacent.
                        Blocks.InsertAfter(sectionHourlyPedTable, sectionAnnualPedTable);
                    }
                }

                Output_site_pedestrian preSitePed, curSitePed;
                // Pedestrian results come from each output set's OutputSitePed, site 1 from
                // Outputset and site 2 from Outputset2, as for vehicles.
                preSitePed = Outputset.OutputSitePed;
                curSitePed = Outputset2.OutputSitePed;

                string pedTravelSpeedValue1, pedTravelSpeedValue2, pedTravelSpeedValueDif, pedTravelSpeedValueDifPer;
                string pedTravelDistanceTotalValue1, pedTravelDistanceTotalValue2, pedTravelDistanceTotalValueDif, pedTravelDistanceTotalValueDifPer;
                string pedTravelTimeTotalValue1, pedTravelTimeTotalValue2, pedTravelTimeTotalValueDif, pedTravelTimeTotalValueDifPer;
                string pedDemandFlowValue1, pedDemandFlowValue2, pedDemandFlowValueDif, pedDemandFlowValueDifPer;
                string pedDegreeSatValue1, pedDegreeSatValue2, pedDegreeSatValueDif, pedDegreeSatValueDifPer;
                string pedControlDelayTotalValue1, pedControlDelayTotalValue2, pedControlDelayTotalValueDif, pedControlDelayTotalValueDifPer;
                string pedControlDelayAverageValue1, pedControlDelayAverageValue2, pedControlDelayAverageValueDif, pedControlDelayAverageValueDifPer;
                string pedControlDelayWorstMovValue1, pedControlDelayWorstMovValue2, pedControlDelayWorstMovValueDif, pedControlDelayWorstMovValueDifPer;
                string pedLevelOfServiceValue1, pedLevelOfServiceValue2;
                string pedTotalEffectiveStopValue1, pedTotalEffectiveStopValue2, pedTotalEffectiveStopValueDif, pedTotalEffectiveStopValueDifPer;
                string pedEffectiveRateValue1, pedEffectiveRateValue2, pedEffectiveRateValueDif, pedEffectiveRateValueDifPer;
                string pedProportionQueuedValue1, pedProportionQueuedValue2, pedProportionQueuedValueDif, pedProportionQueuedValueDifPer;
                string pedPerformanceIndexValue1, pedPerformanceIndexValue2, pedPerformanceIndexValueDif, pedPerformanceIndexValueDifPer;
                string pedOperatingCostTotalValue1, pedOperatingCostTotalValue2, pedOperatingCostTotalValueDif, pedOperatingCostTotalValueDifPer;
                string pedSiteValue1, pedSiteValue2;

                TableRow rowPedTravelSpeed, rowPedTravelDistanceTotal, rowPedTravelTimeTotal, rowHourlyPedSeparator1;
                TableRow rowPedDemandFlowsTotal, rowPedDegSat, rowHourlyPedSeparator2;
                TableRow rowPedControlDelayTotal, rowPedControlDelayAverage, rowPedControlDelayWorstMovement, rowPedIntersectionLOS;
                TableRow rowHourlyPedSeparator3, rowPedTotalEffectiveStops, rowPedEffectiveStopRate, rowPedProportionQueued, rowPedSummaryPerformanceIndex;
                TableRow rowHourlyPedSeparator4, rowPedOperatingCostTotal;

                // The pedestrian rows are fetched only inside this branch, because they are needed
                // only when the sections are shown.
                rowPedTravelSpeed = FindName("rowPedTravelSpeed") as TableRow;
                rowPedTravelDistanceTotal = FindName("rowPedTravelDistanceTotal") as TableRow;
                rowPedTravelTimeTotal = FindName("rowPedTravelTimeTotal") as TableRow;
                rowHourlyPedSeparator1 = FindName("rowHourlyPedSeparator1") as TableRow;
                rowPedDemandFlowsTotal = FindName("rowPedDemandFlowsTotal") as TableRow;
                rowPedDegSat = FindName("rowPedDegSat") as TableRow;
                rowHourlyPedSeparator2 = FindName("rowHourlyPedSeparator2") as TableRow;
                rowPedControlDelayTotal = FindName("rowPedControlDelayTotal") as TableRow;
                rowPedControlDelayAverage = FindName("rowPedControlDelayAverage") as TableRow;
                rowPedControlDelayWorstMovement = FindName("rowPedControlDelayWorstMovement") as TableRow;
                rowPedIntersectionLOS = FindName("rowPedIntersectionLOS") as TableRow;
                rowHourlyPedSeparator3 = FindName("rowHourlyPedSeparator3") as TableRow;
                rowPedTotalEffectiveStops = FindName("rowPedTotalEffectiveStops") as TableRow;
                rowPedEffectiveStopRate = FindName("rowPedEffectiveStopRate") as TableRow;
                rowPedProportionQueued = FindName("rowPedProportionQueued") as TableRow;
                rowPedSummaryPerformanceIndex = FindName("rowPedSummaryPerformanceIndex") as TableRow;
                rowHourlyPedSeparator4 = FindName("rowHourlyPedSeparator4") as TableRow;
                rowPedOperatingCostTotal = FindName("rowPedOperatingCostTotal") as TableRow;

                // Same five-column layout as the vehicle tables. Pedestrian speed uses the vehicle
                // speed label, while distances, times and flows use the pedestrian unit labels.
                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonUnits") as string, TextAlignment.Left));
                rowPedTravelSpeed.Cells.Add(createUnitCell(unitSpeed));
                rowPedTravelDistanceTotal.Cells.Add(createUnitCell(unitPedDistPerHour));
                rowPedTravelTimeTotal.Cells.Add(createUnitCell(unitPedHoursPerHour));
                rowHourlyPedSeparator1.Cells.Add(createUnitCell(""));
                rowPedDemandFlowsTotal.Cells.Add(createUnitCell(unitPedPerHour));
                rowPedDegSat.Cells.Add(createUnitCell(""));
                rowHourlyPedSeparator2.Cells.Add(createUnitCell(""));
                rowPedControlDelayTotal.Cells.Add(createUnitCell(unitPedHoursPerHour));
                rowPedControlDelayAverage.Cells.Add(createUnitCell(unitSecond));
                rowPedControlDelayWorstMovement.Cells.Add(createUnitCell(unitSecond));
                rowPedIntersectionLOS.Cells.Add(createUnitCell(""));
                rowHourlyPedSeparator3.Cells.Add(createUnitCell(""));
                rowPedTotalEffectiveStops.Cells.Add(createUnitCell(unitPedPerHour));
                rowPedEffectiveStopRate.Cells.Add(createUnitCell(""));
                rowPedProportionQueued.Cells.Add(createUnitCell(""));
                rowPedSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
                rowHourlyPedSeparator4.Cells.Add(createUnitCell(""));
                rowPedOperatingCostTotal.Cells.Add(createUnitCell(unitDollarPerHour));
                rowHourlyPedFooter.Cells.Add(createUnitCell(""));

                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite1") as string, TextAlignment.Right));
                // Site 1 pedestrian values, with the same precision rules as the matching vehicle
                // rows.
                pedTravelSpeedValue1 = preSitePed.Travel_speed.ToString("F1");
                rowPedTravelSpeed.Cells.Add(createValueCell(pedTravelSpeedValue1, enumSITableCellSuperscript.Superscript));
                pedTravelDistanceTotalValue1 = preSitePed.Travel_distance_total.ToString("F1");
                rowPedTravelDistanceTotal.Cells.Add(createValueCell(pedTravelDistanceTotalValue1, enumSITableCellSuperscript.Superscript));
                pedTravelTimeTotalValue1 = preSitePed.Travel_time_total.ToString("F1");
                rowPedTravelTimeTotal.Cells.Add(createValueCell(pedTravelTimeTotalValue1, enumSITableCellSuperscript.Superscript));
                rowHourlyPedSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                // Pedestrian demand flow is read from Demand_flow_total, with no decimals.
                pedDemandFlowValue1 = preSitePed.Demand_flow_total.ToString("F0");
                rowPedDemandFlowsTotal.Cells.Add(createValueCell(pedDemandFlowValue1, enumSITableCellSuperscript.Superscript));
                // Pedestrian degree of saturation keeps three decimals, as for vehicles.
                pedDegreeSatValue1 = preSitePed.Deg_satn.ToString("F3");
                rowPedDegSat.Cells.Add(createValueCell(pedDegreeSatValue1, enumSITableCellSuperscript.Superscript));
                rowHourlyPedSeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                pedControlDelayTotalValue1 = preSitePed.Delay_control_total.ToString("F2");
                rowPedControlDelayTotal.Cells.Add(createValueCell(pedControlDelayTotalValue1, enumSITableCellSuperscript.Superscript));
                pedControlDelayAverageValue1 = preSitePed.Delay_control_average.ToString("F1");
                rowPedControlDelayAverage.Cells.Add(createValueCell(pedControlDelayAverageValue1, enumSITableCellSuperscript.Superscript));
                // The pedestrian worst-movement delay is filled directly from the output, with no
                // version prefix test and no dash cell.
                pedControlDelayWorstMovValue1 = preSitePed.Delay_control_average_worstmov.ToString("F1");
                rowPedControlDelayWorstMovement.Cells.Add(createValueCell(pedControlDelayWorstMovValue1, enumSITableCellSuperscript.Superscript));
                pedLevelOfServiceValue1 = LOStoStr_Site(preSitePed.Level_of_service);
                rowPedIntersectionLOS.Cells.Add(createValueCell(pedLevelOfServiceValue1, enumSITableCellSuperscript.Superscript));
                rowHourlyPedSeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                // Pedestrian stops are a whole number and stop rate keeps two decimals.
                pedTotalEffectiveStopValue1 = preSitePed.Stops_total.ToString("F0"); 
                rowPedTotalEffectiveStops.Cells.Add(createValueCell(pedTotalEffectiveStopValue1, enumSITableCellSuperscript.Superscript));
                pedEffectiveRateValue1 = preSitePed.Stop_rate.ToString("F2");
                rowPedEffectiveStopRate.Cells.Add(createValueCell(pedEffectiveRateValue1, enumSITableCellSuperscript.Superscript));
                pedProportionQueuedValue1 = preSitePed.Proportion_queued.ToString("F2");
                rowPedProportionQueued.Cells.Add(createValueCell(pedProportionQueuedValue1, enumSITableCellSuperscript.Superscript));
                pedPerformanceIndexValue1 = preSitePed.Performance_index.ToString("F1");
                rowPedSummaryPerformanceIndex.Cells.Add(createValueCell(pedPerformanceIndexValue1, enumSITableCellSuperscript.Superscript));
                rowHourlyPedSeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                pedOperatingCostTotalValue1 = preSitePed.Operating_cost_total.ToString("F2");
                rowPedOperatingCostTotal.Cells.Add(createValueCell(pedOperatingCostTotalValue1, enumSITableCellSuperscript.Superscript));
                rowHourlyPedFooter.Cells.Add(createUnitCell(""));

                // Site 2 pedestrian column, in the same row order as site 1.
                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite2") as string, TextAlignment.Right));
                pedTravelSpeedValue2 = curSitePed.Travel_speed.ToString("F1");
                rowPedTravelSpeed.Cells.Add(createValueCell(pedTravelSpeedValue2, enumSITableCellSuperscript.Superscript));
                pedTravelDistanceTotalValue2 = curSitePed.Travel_distance_total.ToString("F1");
                rowPedTravelDistanceTotal.Cells.Add(createValueCell(pedTravelDistanceTotalValue2, enumSITableCellSuperscript.Superscript));
                pedTravelTimeTotalValue2 = curSitePed.Travel_time_total.ToString("F1");
                rowPedTravelTimeTotal.Cells.Add(createValueCell(pedTravelTimeTotalValue2, enumSITableCellSuperscript.Superscript));
                rowHourlyPedSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                pedDemandFlowValue2 = curSitePed.Demand_flow_total.ToString("F0");
                rowPedDemandFlowsTotal.Cells.Add(createValueCell(pedDemandFlowValue2, enumSITableCellSuperscript.Superscript));
                pedDegreeSatValue2 = curSitePed.Deg_satn.ToString("F3");
                rowPedDegSat.Cells.Add(createValueCell(pedDegreeSatValue2, enumSITableCellSuperscript.Superscript));
                rowHourlyPedSeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                pedControlDelayTotalValue2 = curSitePed.Delay_control_total.ToString("F2");
                rowPedControlDelayTotal.Cells.Add(createValueCell(pedControlDelayTotalValue2, enumSITableCellSuperscript.Superscript));
                pedControlDelayAverageValue2 = curSitePed.Delay_control_average.ToString("F1");
                rowPedControlDelayAverage.Cells.Add(createValueCell(pedControlDelayAverageValue2, enumSITableCellSuperscript.Superscript));
                pedControlDelayWorstMovValue2 = curSitePed.Delay_control_average_worstmov.ToString("F1");
                rowPedControlDelayWorstMovement.Cells.Add(createValueCell(pedControlDelayWorstMovValue2, enumSITableCellSuperscript.Superscript));
                // Site 2 pedestrian level of service goes through the same LOStoStr_Site
                // conversion.
                pedLevelOfServiceValue2 = LOStoStr_Site(curSitePed.Level_of_service);
                rowPedIntersectionLOS.Cells.Add(createValueCell(pedLevelOfServiceValue2, enumSITableCellSuperscript.Superscript));
                rowHourlyPedSeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                pedTotalEffectiveStopValue2 = curSitePed.Stops_total.ToString("F0");
                rowPedTotalEffectiveStops.Cells.Add(createValueCell(pedTotalEffectiveStopValue2, enumSITableCellSuperscript.Superscript));
                pedEffectiveRateValue2 = curSitePed.Stop_rate.ToString("F2");
                rowPedEffectiveStopRate.Cells.Add(createValueCell(pedEffectiveRateValue2, enumSITableCellSuperscript.Superscript));
                pedProportionQueuedValue2 = curSitePed.Proportion_queued.ToString("F2");
                rowPedProportionQueued.Cells.Add(createValueCell(pedProportionQueuedValue2, enumSITableCellSuperscript.Superscript));
                pedPerformanceIndexValue2 = curSitePed.Performance_index.ToString("F1");
                rowPedSummaryPerformanceIndex.Cells.Add(createValueCell(pedPerformanceIndexValue2, enumSITableCellSuperscript.Superscript));
                rowHourlyPedSeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                pedOperatingCostTotalValue2 = curSitePed.Operating_cost_total.ToString("F2");
                rowPedOperatingCostTotal.Cells.Add(createValueCell(pedOperatingCostTotalValue2, enumSITableCellSuperscript.Superscript));
                rowHourlyPedFooter.Cells.Add(createUnitCell(""));

                // Pedestrian difference column.
                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonDifference") as string, TextAlignment.Right));
                // Pedestrian differences are site 2 minus site 1, for example speed 1.2 to 1.0
                // gives -0.2.
                pedTravelSpeedValueDif = (curSitePed.Travel_speed - preSitePed.Travel_speed).ToString("F1");
                rowPedTravelSpeed.Cells.Add(createValueCell(pedTravelSpeedValueDif, enumSITableCellSuperscript.Superscript));
                pedTravelDistanceTotalValueDif = (curSitePed.Travel_distance_total - preSitePed.Travel_distance_total).ToString("F1");
                rowPedTravelDistanceTotal.Cells.Add(createValueCell(pedTravelDistanceTotalValueDif, enumSITableCellSuperscript.Superscript));
                pedTravelTimeTotalValueDif = (curSitePed.Travel_time_total - preSitePed.Travel_time_total).ToString("F1");
                rowPedTravelTimeTotal.Cells.Add(createValueCell(pedTravelTimeTotalValueDif, enumSITableCellSuperscript.Superscript));
                rowHourlyPedSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                // Pedestrian demand difference is a whole number, for example 50 - 80 = -30.
                pedDemandFlowValueDif = (curSitePed.Demand_flow_total - preSitePed.Demand_flow_total).ToString("F0");
                rowPedDemandFlowsTotal.Cells.Add(createValueCell(pedDemandFlowValueDif, enumSITableCellSuperscript.Superscript));
                pedDegreeSatValueDif = (curSitePed.Deg_satn - preSitePed.Deg_satn).ToString("F3");
                rowPedDegSat.Cells.Add(createValueCell(pedDegreeSatValueDif, enumSITableCellSuperscript.Superscript));
                rowHourlyPedSeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                pedControlDelayTotalValueDif = (curSitePed.Delay_control_total - preSitePed.Delay_control_total).ToString("F2");
                rowPedControlDelayTotal.Cells.Add(createValueCell(pedControlDelayTotalValueDif, enumSITableCellSuperscript.Superscript));
                pedControlDelayAverageValueDif = (curSitePed.Delay_control_average - preSitePed.Delay_control_average).ToString("F1");
                rowPedControlDelayAverage.Cells.Add(createValueCell(pedControlDelayAverageValueDif, enumSITableCellSuperscript.Superscript));
                pedControlDelayWorstMovValueDif = (curSitePed.Delay_control_average_worstmov - preSitePed.Delay_control_average_worstmov).ToString("F1");
                rowPedControlDelayWorstMovement.Cells.Add(createValueCell(pedControlDelayWorstMovValueDif, enumSITableCellSuperscript.Superscript));
                // No level-of-service difference for pedestrians either; the cell shows the
                // not-available text.
                rowPedIntersectionLOS.Cells.Add(createValueCell(notAvailableString, enumSITableCellSuperscript.Superscript));
                rowHourlyPedSeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                pedTotalEffectiveStopValueDif = (curSitePed.Stops_total - preSitePed.Stops_total).ToString("F0");
                rowPedTotalEffectiveStops.Cells.Add(createValueCell(pedTotalEffectiveStopValueDif, enumSITableCellSuperscript.Superscript));
                pedEffectiveRateValueDif = (curSitePed.Stop_rate - preSitePed.Stop_rate).ToString("F2");
                rowPedEffectiveStopRate.Cells.Add(createValueCell(pedEffectiveRateValueDif, enumSITableCellSuperscript.Superscript));
                pedProportionQueuedValueDif = (curSitePed.Proportion_queued - preSitePed.Proportion_queued).ToString("F2");
                rowPedProportionQueued.Cells.Add(createValueCell(pedProportionQueuedValueDif, enumSITableCellSuperscript.Superscript));
                pedPerformanceIndexValueDif = (curSitePed.Performance_index - preSitePed.Performance_index).ToString("F1");
                rowPedSummaryPerformanceIndex.Cells.Add(createValueCell(pedPerformanceIndexValueDif, enumSITableCellSuperscript.Superscript));
                rowHourlyPedSeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                pedOperatingCostTotalValueDif = (curSitePed.Operating_cost_total - preSitePed.Operating_cost_total).ToString("F2");
                rowPedOperatingCostTotal.Cells.Add(createValueCell(pedOperatingCostTotalValueDif, enumSITableCellSuperscript.Superscript));
                rowHourlyPedFooter.Cells.Add(createUnitCell(""));

                // Pedestrian percent column.
                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonPercentDifference") as string, TextAlignment.Right));
                // Pedestrian speed 1.2 to 1.0 gives -0.2 / 1.2 * 100 = -16.7.
                if (preSitePed.Travel_speed != 0)
                {
                    pedTravelSpeedValueDifPer = (((curSitePed.Travel_speed - preSitePed.Travel_speed) / preSitePed.Travel_speed) * 100).ToString("F1");
                }
                else
                {
                    pedTravelSpeedValueDifPer = (curSitePed.Travel_speed - preSitePed.Travel_speed == 0) ? emptyString : nullString;
                }
                rowPedTravelSpeed.Cells.Add(createValueCell(pedTravelSpeedValueDifPer, enumSITableCellSuperscript.Superscript));
                // Pedestrian travel distance, with its own zero test.
                if (preSitePed.Travel_distance_total != 0)
                {
                    pedTravelDistanceTotalValueDifPer = (((curSitePed.Travel_distance_total - preSitePed.Travel_distance_total) / preSitePed.Travel_distance_total) * 100).ToString("F1");
                }
                else
                {
                    pedTravelDistanceTotalValueDifPer = (curSitePed.Travel_distance_total - preSitePed.Travel_distance_total == 0) ? emptyString : nullString;
                }
                rowPedTravelDistanceTotal.Cells.Add(createValueCell(pedTravelDistanceTotalValueDifPer, enumSITableCellSuperscript.Superscript));
                if (preSitePed.Travel_time_total != 0)
                {
                    pedTravelTimeTotalValueDifPer = (((curSitePed.Travel_time_total - preSitePed.Travel_time_total) / preSitePed.Travel_time_total) * 100).ToString("F1");
                }
                else
                {
                    pedTravelTimeTotalValueDifPer = (curSitePed.Travel_time_total - preSitePed.Travel_time_total == 0) ? emptyString : nullString;
                }
                rowPedTravelTimeTotal.Cells.Add(createValueCell(pedTravelTimeTotalValueDifPer, enumSITableCellSuperscript.Superscript));
                rowHourlyPedSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                // Zero pedestrian demand at site 1 with 50 at site 2 cannot be divided, so the
                // cell shows the not-available text; 0 at both shows 0.0.
                if (preSitePed.Demand_flow_total != 0)
                {
                    pedDemandFlowValueDifPer = (((curSitePed.Demand_flow_total - preSitePed.Demand_flow_total) / preSitePed.Demand_flow_total) * 100).ToString("F1");
                }
                else
                {
                    pedDemandFlowValueDifPer = (curSitePed.Demand_flow_total - preSitePed.Demand_flow_total == 0) ? emptyString : nullString; 
                }
                rowPedDemandFlowsTotal.Cells.Add(createValueCell(pedDemandFlowValueDifPer, enumSITableCellSuperscript.Superscript));
                // Pedestrian degree of saturation, for example 0.200 to 0.250 gives 25.0.
                if (preSitePed.Deg_satn != 0)
                {
                    pedDegreeSatValueDifPer = (((curSitePed.Deg_satn - preSitePed.Deg_satn) / preSitePed.Deg_satn) * 100).ToString("F1");
                }
                else
                {
                    pedDegreeSatValueDifPer = (curSitePed.Deg_satn - preSitePed.Deg_satn == 0) ? emptyString : nullString;
                }
                rowPedDegSat.Cells.Add(createValueCell(pedDegreeSatValueDifPer, enumSITableCellSuperscript.Superscript));
                rowHourlyPedSeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                // Pedestrian total delay, for example 2.00 to 1.50 gives -25.0.
                if (preSitePed.Delay_control_total != 0)
                {
                    pedControlDelayTotalValueDifPer = (((curSitePed.Delay_control_total - preSitePed.Delay_control_total) / preSitePed.Delay_control_total) * 100).ToString("F1");
                }
                else
                {
                    pedControlDelayTotalValueDifPer = (curSitePed.Delay_control_total - preSitePed.Delay_control_total == 0) ? emptyString : nullString;
                }
                rowPedControlDelayTotal.Cells.Add(createValueCell(pedControlDelayTotalValueDifPer, enumSITableCellSuperscript.Superscript));
                if (preSitePed.Delay_control_average != 0)
                {
                    pedControlDelayAverageValueDifPer = (((curSitePed.Delay_control_average - preSitePed.Delay_control_average) / preSitePed.Delay_control_average) * 100).ToString("F1");
                }
                else
                {
                    pedControlDelayAverageValueDifPer = (curSitePed.Delay_control_average - preSitePed.Delay_control_average == 0) ? emptyString : nullString;
                }
                rowPedControlDelayAverage.Cells.Add(createValueCell(pedControlDelayAverageValueDifPer, enumSITableCellSuperscript.Superscript));
                // Pedestrian worst-movement percent is computed without the version test.
                if (preSitePed.Delay_control_average_worstmov != 0)
                {
                    pedControlDelayWorstMovValueDifPer = (((curSitePed.Delay_control_average_worstmov - preSitePed.Delay_control_average_worstmov) / preSitePed.Delay_control_average_worstmov) * 100).ToString("F1");
                }
                else
                {
                    pedControlDelayWorstMovValueDifPer = (curSitePed.Delay_control_average_worstmov - preSitePed.Delay_control_average_worstmov == 0) ? emptyString : nullString;
                }
                rowPedControlDelayWorstMovement.Cells.Add(createValueCell(pedControlDelayWorstMovValueDifPer, enumSITableCellSuperscript.Superscript));
                rowPedIntersectionLOS.Cells.Add(createValueCell(notAvailableString, enumSITableCellSuperscript.Superscript));
                rowHourlyPedSeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                // Pedestrian stops, for example 40 to 50 gives 25.0.
                if (preSitePed.Stops_total != 0)
                {
                    pedTotalEffectiveStopValueDifPer = (((curSitePed.Stops_total - preSitePed.Stops_total) / preSitePed.Stops_total) * 100).ToString("F1");
                }
                else
                {
                    pedTotalEffectiveStopValueDifPer = (curSitePed.Stops_total - preSitePed.Stops_total == 0) ? emptyString : nullString;
                }
                rowPedTotalEffectiveStops.Cells.Add(createValueCell(pedTotalEffectiveStopValueDifPer, enumSITableCellSuperscript.Superscript));
                // Pedestrian stop rate, for example 0.80 to 0.72 gives -10.0.
                if (preSitePed.Stop_rate != 0)
                {
                    pedEffectiveRateValueDifPer = (((curSitePed.Stop_rate - preSitePed.Stop_rate) / preSitePed.Stop_rate) * 100).ToString("F1");
                }
                else
                {
                    pedEffectiveRateValueDifPer = (curSitePed.Stop_rate - preSitePed.Stop_rate == 0) ? emptyString : nullString;
                }
                rowPedEffectiveStopRate.Cells.Add(createValueCell(pedEffectiveRateValueDifPer, enumSITableCellSuperscript.Superscript));
                if (preSitePed.Proportion_queued != 0)
                {
                    pedProportionQueuedValueDifPer = (((curSitePed.Proportion_queued - preSitePed.Proportion_queued) / preSitePed.Proportion_queued) * 100).ToString("F1");
                }
                else
                {
                    pedProportionQueuedValueDifPer = (curSitePed.Proportion_queued - preSitePed.Proportion_queued == 0) ? emptyString : nullString;
                }
                rowPedProportionQueued.Cells.Add(createValueCell(pedProportionQueuedValueDifPer, enumSITableCellSuperscript.Superscript));
                if (preSitePed.Performance_index != 0)
                {
                    pedPerformanceIndexValueDifPer = (((curSitePed.Performance_index - preSitePed.Performance_index) / preSitePed.Performance_index) * 100).ToString("F1");
                }
                else
                {
                    pedPerformanceIndexValueDifPer = (curSitePed.Performance_index - preSitePed.Performance_index == 0) ? emptyString : nullString;
                }
                rowPedSummaryPerformanceIndex.Cells.Add(createValueCell(pedPerformanceIndexValueDifPer, enumSITableCellSuperscript.Superscript));
                rowHourlyPedSeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                // Pedestrian operating cost, the last body row of the hourly pedestrian table.
                if (preSitePed.Operating_cost_total != 0)
                {
                    pedOperatingCostTotalValueDifPer = (((curSitePed.Operating_cost_total - preSitePed.Operating_cost_total) / preSitePed.Operating_cost_total) * 100).ToString("F1");
                }
                else
                {
                    pedOperatingCostTotalValueDifPer = (curSitePed.Operating_cost_total - preSitePed.Operating_cost_total == 0) ? emptyString : nullString;
                }
                rowPedOperatingCostTotal.Cells.Add(createValueCell(pedOperatingCostTotalValueDifPer, enumSITableCellSuperscript.Superscript));
                rowHourlyPedFooter.Cells.Add(createUnitCell(""));

                // annual pedestrian table
                Run runPedHoursPerYear1 = FindName("runPedHoursPerYear1") as Run;
                // The annual pedestrian caption runs show the same hours per year as the vehicle
                // table.
                Run runPedHoursPerYear2 = FindName("runPedHoursPerYear2") as Run;
                runPedHoursPerYear1.Text = hoursPerYear1.ToString();
                runPedHoursPerYear2.Text = hoursPerYear2.ToString();

                // The annual pedestrian table has six body rows: demand, delay, stops, distance,
                // time and cost, with a separator before cost.
                TableRow rowAnnualPedDemandFlowsTotal = FindName("rowAnnualPedDemandFlowsTotal") as TableRow;
                TableRow rowAnnualPedDelay = FindName("rowAnnualPedDelay") as TableRow;
                TableRow rowAnnualPedEffectiveStops = FindName("rowAnnualPedEffectiveStops") as TableRow;
                TableRow rowAnnualPedTravelDistance = FindName("rowAnnualPedTravelDistance") as TableRow;
                TableRow rowAnnualPedTravelTime = FindName("rowAnnualPedTravelTime") as TableRow;
                TableRow rowAnnualPedSeparator1 = FindName("rowAnnualPedSeparator1") as TableRow;
                TableRow rowAnnualPedOperatingCost = FindName("rowAnnualPedOperatingCost") as TableRow;

                // Annual pedestrian units use the per-year pedestrian labels and site 1's cost
                // unit.
                rowAnnualTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonUnits") as string, TextAlignment.Left));
                rowAnnualPedDemandFlowsTotal.Cells.Add(createUnitCell(unitPedPerYear));
                rowAnnualPedDelay.Cells.Add(createUnitCell(unitPedHoursPerYear));
                rowAnnualPedEffectiveStops.Cells.Add(createUnitCell(unitPedPerYear));
                rowAnnualPedTravelDistance.Cells.Add(createUnitCell(unitPedDistPerYear));
                rowAnnualPedTravelTime.Cells.Add(createUnitCell(unitPedHoursPerYear));
                rowAnnualPedSeparator1.Cells.Add(createUnitCell(""));
                rowAnnualPedOperatingCost.Cells.Add(createUnitCell(unitDollarPerYear));
                rowAnnualPedFooter.Cells.Add(createUnitCell(""));

                // Site 1 annual pedestrian column.
                rowAnnualTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite1") as string, TextAlignment.Right));
                // Site 1 pedestrian annual values scale by hoursPerYear1, for example 80 ped/h ×
                // 2,000 h = 160,000.
                pedSiteValue1 = (preSitePed.Demand_flow_total * hoursPerYear1).ToString("N0");
                rowAnnualPedDemandFlowsTotal.Cells.Add(createValueCell(pedSiteValue1, enumSITableCellSuperscript.Superscript));
                pedSiteValue1 = (preSitePed.Delay_control_total * hoursPerYear1).ToString("N0");
                rowAnnualPedDelay.Cells.Add(createValueCell(pedSiteValue1, enumSITableCellSuperscript.Superscript));
                pedSiteValue1 = (preSitePed.Stops_total * hoursPerYear1).ToString("N0");
                rowAnnualPedEffectiveStops.Cells.Add(createValueCell(pedSiteValue1, enumSITableCellSuperscript.Superscript));
                pedSiteValue1 = (preSitePed.Travel_distance_total * hoursPerYear1).ToString("N0");
                rowAnnualPedTravelDistance.Cells.Add(createValueCell(pedSiteValue1, enumSITableCellSuperscript.Superscript));
                pedSiteValue1 = (preSitePed.Travel_time_total * hoursPerYear1).ToString("N0");
                rowAnnualPedTravelTime.Cells.Add(createValueCell(pedSiteValue1, enumSITableCellSuperscript.Superscript));
                rowAnnualPedSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                pedSiteValue1 = (preSitePed.Operating_cost_total * hoursPerYear1).ToString("N0");
                rowAnnualPedOperatingCost.Cells.Add(createValueCell(pedSiteValue1, enumSITableCellSuperscript.Superscript));
                rowAnnualPedFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                // Site 2 annual pedestrian column, scaled by hoursPerYear2.
                rowAnnualTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite2") as string, TextAlignment.Right));
                pedSiteValue2 = (curSitePed.Demand_flow_total * hoursPerYear2).ToString("N0");
                rowAnnualPedDemandFlowsTotal.Cells.Add(createValueCell(pedSiteValue2, enumSITableCellSuperscript.Superscript));
                pedSiteValue2 = (curSitePed.Delay_control_total * hoursPerYear2).ToString("N0");
                rowAnnualPedDelay.Cells.Add(createValueCell(pedSiteValue2, enumSITableCellSuperscript.Superscript));
                pedSiteValue2 = (curSitePed.Stops_total * hoursPerYear2).ToString("N0");
                rowAnnualPedEffectiveStops.Cells.Add(createValueCell(pedSiteValue2, enumSITableCellSuperscript.Superscript));
                pedSiteValue2 = (curSitePed.Travel_distance_total * hoursPerYear2).ToString("N0");
                rowAnnualPedTravelDistance.Cells.Add(createValueCell(pedSiteValue2, enumSITableCellSuperscript.Superscript));
                pedSiteValue2 = (curSitePed.Travel_time_total * hoursPerYear2).ToString("N0");
                rowAnnualPedTravelTime.Cells.Add(createValueCell(pedSiteValue2, enumSITableCellSuperscript.Superscript));
                rowAnnualPedSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                pedSiteValue2 = (curSitePed.Operating_cost_total * hoursPerYear2).ToString("N0");
                rowAnnualPedOperatingCost.Cells.Add(createValueCell(pedSiteValue2, enumSITableCellSuperscript.Superscript));
                rowAnnualPedFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                // Annual pedestrian difference column.
                rowAnnualTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonDifference") as string, TextAlignment.Right));
                // Differences of the annualised pedestrian figures, so unequal hours per year show
                // up even with equal hourly values.
                pedSiteValue1 = ((curSitePed.Demand_flow_total * hoursPerYear2) - (preSitePed.Demand_flow_total * hoursPerYear1)).ToString("N0");
                rowAnnualPedDemandFlowsTotal.Cells.Add(createValueCell(pedSiteValue1, enumSITableCellSuperscript.Superscript));
                pedSiteValue1 = ((curSitePed.Delay_control_total * hoursPerYear2) - (preSitePed.Delay_control_total * hoursPerYear1)).ToString("N0");
                rowAnnualPedDelay.Cells.Add(createValueCell(pedSiteValue1, enumSITableCellSuperscript.Superscript));
                pedSiteValue1 = ((curSitePed.Stops_total * hoursPerYear2) - (preSitePed.Stops_total * hoursPerYear1)).ToString("N0");
                rowAnnualPedEffectiveStops.Cells.Add(createValueCell(pedSiteValue1, enumSITableCellSuperscript.Superscript));
                pedSiteValue1 = ((curSitePed.Travel_distance_total * hoursPerYear2) - (preSitePed.Travel_distance_total * hoursPerYear1)).ToString("N0");
                rowAnnualPedTravelDistance.Cells.Add(createValueCell(pedSiteValue1, enumSITableCellSuperscript.Superscript));
                pedSiteValue1 = ((curSitePed.Travel_time_total * hoursPerYear2) - (preSitePed.Travel_time_total * hoursPerYear1)).ToString("N0");
                rowAnnualPedTravelTime.Cells.Add(createValueCell(pedSiteValue1, enumSITableCellSuperscript.Superscript));
                rowAnnualPedSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                pedSiteValue1 = ((curSitePed.Operating_cost_total * hoursPerYear2) - (preSitePed.Operating_cost_total * hoursPerYear1)).ToString("N0");
                rowAnnualPedOperatingCost.Cells.Add(createValueCell(pedSiteValue1, enumSITableCellSuperscript.Superscript));
                rowAnnualPedFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                // Annual pedestrian percent column.
                rowAnnualTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonPercentDifference") as string, TextAlignment.Right));
                // Percentages divide by site 1's annualised value, with the same zero-base
                // fallback.
                if ((preSitePed.Demand_flow_total * hoursPerYear1) != 0)
                {
                    perSiteValue = (((curSitePed.Demand_flow_total * hoursPerYear2) - (preSitePed.Demand_flow_total * hoursPerYear1)) / (preSitePed.Demand_flow_total * hoursPerYear1)) * 100;
                    pedSiteValue1 = perSiteValue.ToString("F1");
                }
                else
                {
                    pedSiteValue1 = (curSitePed.Demand_flow_total * hoursPerYear2) - (preSitePed.Demand_flow_total * hoursPerYear1) == 0 ? emptyString : nullString;
                }
                rowAnnualPedDemandFlowsTotal.Cells.Add(createValueCell(pedSiteValue1, enumSITableCellSuperscript.Superscript));
                // Annual pedestrian delay percent.
                if ((preSitePed.Delay_control_total * hoursPerYear1) != 0)
                {
                    perSiteValue = (((curSitePed.Delay_control_total * hoursPerYear2) - (preSitePed.Delay_control_total * hoursPerYear1)) / (preSitePed.Delay_control_total * hoursPerYear1)) * 100;
                    pedSiteValue1 = perSiteValue.ToString("F1");
                }
                else
                {
                    pedSiteValue1 = (curSitePed.Delay_control_total * hoursPerYear2) - (preSitePed.Delay_control_total * hoursPerYear1) == 0 ? emptyString : nullString;
                }
                rowAnnualPedDelay.Cells.Add(createValueCell(pedSiteValue1, enumSITableCellSuperscript.Superscript));
                if ((preSitePed.Stops_total * hoursPerYear1) != 0)
                {
                    perSiteValue = (((curSitePed.Stops_total * hoursPerYear2) - (preSitePed.Stops_total * hoursPerYear1)) / (preSitePed.Stops_total * hoursPerYear1)) * 100;
                    pedSiteValue1 = perSiteValue.ToString("F1");
                }
                else
                {
                    pedSiteValue1 = (curSitePed.Stops_total * hoursPerYear2) - (preSitePed.Stops_total * hoursPerYear1) == 0 ? emptyString : nullString;
                }
                rowAnnualPedEffectiveStops.Cells.Add(createValueCell(pedSiteValue1, enumSITableCellSuperscript.Superscript));
                // Annual pedestrian travel distance percent.
                if ((preSitePed.Travel_distance_total * hoursPerYear1) != 0)
                {
                    perSiteValue = (((curSitePed.Travel_distance_total * hoursPerYear2) - (preSitePed.Travel_distance_total * hoursPerYear1)) / (preSitePed.Travel_distance_total * hoursPerYear1)) * 100;
                    pedSiteValue1 = perSiteValue.ToString("F1");
                }
                else
                {
                    pedSiteValue1 = (curSitePed.Travel_distance_total * hoursPerYear2) - (preSitePed.Travel_distance_total * hoursPerYear1) == 0 ? emptyString : nullString;
                }
                rowAnnualPedTravelDistance.Cells.Add(createValueCell(pedSiteValue1, enumSITableCellSuperscript.Superscript));
                if ((preSitePed.Travel_time_total * hoursPerYear1) != 0)
                {
                    perSiteValue = (((curSitePed.Travel_time_total * hoursPerYear2) - (preSitePed.Travel_time_total * hoursPerYear1)) / (preSitePed.Travel_time_total * hoursPerYear1)) * 100;
                    pedSiteValue1 = perSiteValue.ToString("F1");
                }
                else
                {
                    pedSiteValue1 = (curSitePed.Travel_time_total * hoursPerYear2) - (preSitePed.Travel_time_total * hoursPerYear1) == 0 ? emptyString : nullString;
                }
                rowAnnualPedTravelTime.Cells.Add(createValueCell(pedSiteValue1, enumSITableCellSuperscript.Superscript));
                rowAnnualPedSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                // Annual pedestrian cost percent, the last cell before the footer.
                if ((preSitePed.Operating_cost_total * hoursPerYear1) != 0)
                {
                    perSiteValue = (((curSitePed.Operating_cost_total * hoursPerYear2) - (preSitePed.Operating_cost_total * hoursPerYear1)) / (preSitePed.Operating_cost_total * hoursPerYear1)) * 100;
                    pedSiteValue1 = perSiteValue.ToString("F1");
                }
                else
                {
                    pedSiteValue1 = (curSitePed.Operating_cost_total * hoursPerYear2) - (preSitePed.Operating_cost_total * hoursPerYear1) == 0 ? emptyString : nullString;
                }
                rowAnnualPedOperatingCost.Cells.Add(createValueCell(pedSiteValue1, enumSITableCellSuperscript.Superscript));
                rowAnnualPedFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            }
            else
            {
                // Detaching both sections hides the pedestrian tables; their rows were already
                // trimmed to labels at the top of the method.
                Blocks.Remove(sectionHourlyPedTable);
                Blocks.Remove(sectionAnnualPedTable);
            }


            // person tables
            Output_site_person preSitePerson, curSitePerson;
            // Person tables are built for every pair of output sets that passes the early check,
            // from OutputSitePerson.
            preSitePerson = Outputset.OutputSitePerson;
            curSitePerson = Outputset2.OutputSitePerson;

            string personTravelSpeedValue1, personTravelSpeedValue2, personTravelSpeedValueDif, personTravelSpeedValueDifPer;
            string personTravelDistanceTotalValue1, personTravelDistanceTotalValue2, personTravelDistanceTotalValueDif, personTravelDistanceTotalValueDifPer;
            string personTravelTimeTotalValue1, personTravelTimeTotalValue2, personTravelTimeTotalValueDif, personTravelTimeTotalValueDifPer;
            string personDemandFlowValue1, personDemandFlowValue2, personDemandFlowValueDif, personDemandFlowValueDifPer;
            string personControlDelayTotalValue1, personControlDelayTotalValue2, personControlDelayTotalValueDif, personControlDelayTotalValueDifPer;
            string personControlDelayAverageValue1, personControlDelayAverageValue2, personControlDelayAverageValueDif, personControlDelayAverageValueDifPer;
            string personControlDelayWorstMovValue1, personControlDelayWorstMovValue2, personControlDelayWorstMovValueDif, personControlDelayWorstMovValueDifPer;
            string personTotalEffectiveStopValue1, personTotalEffectiveStopValue2, personTotalEffectiveStopValueDif, personTotalEffectiveStopValueDifPer;
            string personEffectiveRateValue1, personEffectiveRateValue2, personEffectiveRateValueDif, personEffectiveRateValueDifPer;
            string personProportionQueuedValue1, personProportionQueuedValue2, personProportionQueuedValueDif, personProportionQueuedValueDifPer;
            string personPerformanceIndexValue1, personPerformanceIndexValue2, personPerformanceIndexValueDif, personPerformanceIndexValueDifPer;
            string personOperatingCostTotalValue1, personOperatingCostTotalValue2, personOperatingCostTotalValueDif, personOperatingCostTotalValueDifPer;
            string personSiteValue1, personSiteValue2;

            TableRow rowPersonTravelSpeed, rowPersonTravelDistanceTotal, rowPersonTravelTimeTotal, rowHourlyPersonSeparator1;
            TableRow rowPersonDemandFlowsTotal, rowPersonControlDelayTotal, rowPersonControlDelayAverage, rowPersonControlDelayWorstMovement,
                rowPersonTotalEffectiveStops, rowPersonEffectiveStopRate, rowPersonProportionQueued, rowPersonSummaryPerformanceIndex,
                rowHourlyPersonSeparator4, rowPersonOperatingCostTotal;

            // The person hourly table has no degree of saturation, level of service or queue rows;
            // otherwise its layout follows the vehicle table.
            rowPersonTravelSpeed = FindName("rowPersonTravelSpeed") as TableRow;
            rowPersonTravelDistanceTotal = FindName("rowPersonTravelDistanceTotal") as TableRow;
            rowPersonTravelTimeTotal = FindName("rowPersonTravelTimeTotal") as TableRow;
            rowHourlyPersonSeparator1 = FindName("rowHourlyPersonSeparator1") as TableRow;
            rowPersonDemandFlowsTotal = FindName("rowPersonDemandFlowsTotal") as TableRow;
            rowPersonControlDelayTotal = FindName("rowPersonControlDelayTotal") as TableRow;
            rowPersonControlDelayAverage = FindName("rowPersonControlDelayAverage") as TableRow;
            rowPersonControlDelayWorstMovement = FindName("rowPersonControlDelayWorstMovement") as TableRow;
            rowPersonTotalEffectiveStops = FindName("rowPersonTotalEffectiveStops") as TableRow;
            rowPersonEffectiveStopRate = FindName("rowPersonEffectiveStopRate") as TableRow;
            rowPersonProportionQueued = FindName("rowPersonProportionQueued") as TableRow;
            rowPersonSummaryPerformanceIndex = FindName("rowPersonSummaryPerformanceIndex") as TableRow;
            rowHourlyPersonSeparator4 = FindName("rowHourlyPersonSeparator4") as TableRow;
            rowPersonOperatingCostTotal = FindName("rowPersonOperatingCostTotal") as TableRow;

            // Person units column; the speed label is shared with vehicles, and the rest use the
            // person unit labels.
            rowTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonUnits") as string, TextAlignment.Left));
            rowPersonTravelSpeed.Cells.Add(createUnitCell(unitSpeed));
            rowPersonTravelDistanceTotal.Cells.Add(createUnitCell(unitPersDistPerHour));
            rowPersonTravelTimeTotal.Cells.Add(createUnitCell(unitPersHoursPerHour));
            rowHourlyPersonSeparator1.Cells.Add(createUnitCell(""));
            rowPersonDemandFlowsTotal.Cells.Add(createUnitCell(unitPersPerHour));
            rowPersonControlDelayTotal.Cells.Add(createUnitCell(unitPersHoursPerHour));
            rowPersonControlDelayAverage.Cells.Add(createUnitCell(unitSecond));
            rowPersonControlDelayWorstMovement.Cells.Add(createUnitCell(unitSecond));
            rowPersonTotalEffectiveStops.Cells.Add(createUnitCell(unitPersPerHour));
            rowPersonEffectiveStopRate.Cells.Add(createUnitCell(""));
            rowPersonProportionQueued.Cells.Add(createUnitCell(""));
            rowPersonSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
            rowHourlyPersonSeparator4.Cells.Add(createUnitCell(""));
            rowPersonOperatingCostTotal.Cells.Add(createUnitCell(unitDollarPerHour));
            rowHourlyPersonFooter.Cells.Add(createUnitCell(""));

            // Site 1 person column.
            rowTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite1") as string, TextAlignment.Right));
            personTravelSpeedValue1 = preSitePerson.Travel_speed.ToString("F1");
            rowPersonTravelSpeed.Cells.Add(createValueCell(personTravelSpeedValue1, enumSITableCellSuperscript.Superscript));
            personTravelDistanceTotalValue1 = preSitePerson.Travel_distance_total.ToString("F1");
            rowPersonTravelDistanceTotal.Cells.Add(createValueCell(personTravelDistanceTotalValue1, enumSITableCellSuperscript.Superscript));
            personTravelTimeTotalValue1 = preSitePerson.Travel_time_total.ToString("F1");
            rowPersonTravelTimeTotal.Cells.Add(createValueCell(personTravelTimeTotalValue1, enumSITableCellSuperscript.Superscript));
            rowHourlyPersonSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Person demand flow is read from Demand_flow_total and shown with no decimals.
            personDemandFlowValue1 = preSitePerson.Demand_flow_total.ToString("F0");
            rowPersonDemandFlowsTotal.Cells.Add(createValueCell(personDemandFlowValue1, enumSITableCellSuperscript.Superscript));
            personControlDelayTotalValue1 = preSitePerson.Delay_control_total.ToString("F2");
            rowPersonControlDelayTotal.Cells.Add(createValueCell(personControlDelayTotalValue1, enumSITableCellSuperscript.Superscript));
            personControlDelayAverageValue1 = preSitePerson.Delay_control_average.ToString("F1");
            rowPersonControlDelayAverage.Cells.Add(createValueCell(personControlDelayAverageValue1, enumSITableCellSuperscript.Superscript));
            // The version test reappears for the person worst-movement delay and uses the same
            // versionFootnoteKey as the vehicle rows.
            if (scdrGenForCompare != "9.0" && scdrGen2ForCompare != "9.0")
            {
                personControlDelayWorstMovValue1 = preSitePerson.Delay_control_average_worstmov.ToString("F1");
                rowPersonControlDelayWorstMovement.Cells.Add(createValueCell(personControlDelayWorstMovValue1, enumSITableCellSuperscript.Superscript));
            }
            else
            {
                rowPersonControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(versionFootnoteKey, "-", TextAlignment.Right));
            }
            // Person stops and stop rate follow the vehicle precision, none and two decimals.
            personTotalEffectiveStopValue1 = preSitePerson.Stops_total.ToString("F0");
            rowPersonTotalEffectiveStops.Cells.Add(createValueCell(personTotalEffectiveStopValue1, enumSITableCellSuperscript.Superscript));
            personEffectiveRateValue1 = preSitePerson.Stop_rate.ToString("F2");
            rowPersonEffectiveStopRate.Cells.Add(createValueCell(personEffectiveRateValue1, enumSITableCellSuperscript.Superscript));
            personProportionQueuedValue1 = preSitePerson.Proportion_queued.ToString("F2");
            rowPersonProportionQueued.Cells.Add(createValueCell(personProportionQueuedValue1, enumSITableCellSuperscript.Superscript));
            personPerformanceIndexValue1 = preSitePerson.Performance_index.ToString("F1"); 
            rowPersonSummaryPerformanceIndex.Cells.Add(createValueCell(personPerformanceIndexValue1, enumSITableCellSuperscript.Superscript));
            rowHourlyPersonSeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            personOperatingCostTotalValue1 = preSitePerson.Operating_cost_total.ToString("F2");
            rowPersonOperatingCostTotal.Cells.Add(createValueCell(personOperatingCostTotalValue1, enumSITableCellSuperscript.Superscript));
            // Person footer padding, as in the hourly vehicle table.
            rowHourlyPersonFooter.Cells.Add(createUnitCell(""));

            // Site 2 person column.
            rowTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite2") as string, TextAlignment.Right));
            personTravelSpeedValue2 = curSitePerson.Travel_speed.ToString("F1");
            rowPersonTravelSpeed.Cells.Add(createValueCell(personTravelSpeedValue2, enumSITableCellSuperscript.Superscript));
            personTravelDistanceTotalValue2 = curSitePerson.Travel_distance_total.ToString("F1");
            rowPersonTravelDistanceTotal.Cells.Add(createValueCell(personTravelDistanceTotalValue2, enumSITableCellSuperscript.Superscript));
            personTravelTimeTotalValue2 = curSitePerson.Travel_time_total.ToString("F1");
            rowPersonTravelTimeTotal.Cells.Add(createValueCell(personTravelTimeTotalValue2, enumSITableCellSuperscript.Superscript));
            rowHourlyPersonSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            personDemandFlowValue2 = curSitePerson.Demand_flow_total.ToString("F0");
            rowPersonDemandFlowsTotal.Cells.Add(createValueCell(personDemandFlowValue2, enumSITableCellSuperscript.Superscript));
            personControlDelayTotalValue2 = curSitePerson.Delay_control_total.ToString("F2");
            rowPersonControlDelayTotal.Cells.Add(createValueCell(personControlDelayTotalValue2, enumSITableCellSuperscript.Superscript));
            personControlDelayAverageValue2 = curSitePerson.Delay_control_average.ToString("F1");
            rowPersonControlDelayAverage.Cells.Add(createValueCell(personControlDelayAverageValue2, enumSITableCellSuperscript.Superscript));
            // With the footnote active, site 2's person worst-movement cell is a dash too.
            if (scdrGenForCompare != "9.0" && scdrGen2ForCompare != "9.0")
            {
                personControlDelayWorstMovValue2 = curSitePerson.Delay_control_average_worstmov.ToString("F1");
                rowPersonControlDelayWorstMovement.Cells.Add(createValueCell(personControlDelayWorstMovValue2, enumSITableCellSuperscript.Superscript));
            }
            else
            {
                rowPersonControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(versionFootnoteKey, "-", TextAlignment.Right));
            }
            personTotalEffectiveStopValue2 = curSitePerson.Stops_total.ToString("F0");
            rowPersonTotalEffectiveStops.Cells.Add(createValueCell(personTotalEffectiveStopValue2, enumSITableCellSuperscript.Superscript));
            personEffectiveRateValue2 = curSitePerson.Stop_rate.ToString("F2");
            rowPersonEffectiveStopRate.Cells.Add(createValueCell(personEffectiveRateValue2, enumSITableCellSuperscript.Superscript));
            personProportionQueuedValue2 = curSitePerson.Proportion_queued.ToString("F2");
            rowPersonProportionQueued.Cells.Add(createValueCell(personProportionQueuedValue2, enumSITableCellSuperscript.Superscript));
            personPerformanceIndexValue2 = curSitePerson.Performance_index.ToString("F1");
            rowPersonSummaryPerformanceIndex.Cells.Add(createValueCell(personPerformanceIndexValue2, enumSITableCellSuperscript.Superscript));
            rowHourlyPersonSeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            personOperatingCostTotalValue2 = curSitePerson.Operating_cost_total.ToString("F2");
            rowPersonOperatingCostTotal.Cells.Add(createValueCell(personOperatingCostTotalValue2, enumSITableCellSuperscript.Superscript));
            rowHourlyPersonFooter.Cells.Add(createUnitCell(""));

            // Person difference column.
            rowTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonDifference") as string, TextAlignment.Right));
            // Person differences are site 2 minus site 1.
            personTravelSpeedValueDif = (curSitePerson.Travel_speed - preSitePerson.Travel_speed).ToString("F1");
            rowPersonTravelSpeed.Cells.Add(createValueCell(personTravelSpeedValueDif, enumSITableCellSuperscript.Superscript));
            personTravelDistanceTotalValueDif = (curSitePerson.Travel_distance_total - preSitePerson.Travel_distance_total).ToString("F1");
            rowPersonTravelDistanceTotal.Cells.Add(createValueCell(personTravelDistanceTotalValueDif, enumSITableCellSuperscript.Superscript));
            personTravelTimeTotalValueDif = (curSitePerson.Travel_time_total - preSitePerson.Travel_time_total).ToString("F1");
            rowPersonTravelTimeTotal.Cells.Add(createValueCell(personTravelTimeTotalValueDif, enumSITableCellSuperscript.Superscript));
            rowHourlyPersonSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            personDemandFlowValueDif = (curSitePerson.Demand_flow_total - preSitePerson.Demand_flow_total).ToString("F0");
            rowPersonDemandFlowsTotal.Cells.Add(createValueCell(personDemandFlowValueDif, enumSITableCellSuperscript.Superscript));
            personControlDelayTotalValueDif = (curSitePerson.Delay_control_total - preSitePerson.Delay_control_total).ToString("F2");
            rowPersonControlDelayTotal.Cells.Add(createValueCell(personControlDelayTotalValueDif, enumSITableCellSuperscript.Superscript));
            personControlDelayAverageValueDif = (curSitePerson.Delay_control_average - preSitePerson.Delay_control_average).ToString("F1");
            rowPersonControlDelayAverage.Cells.Add(createValueCell(personControlDelayAverageValueDif, enumSITableCellSuperscript.Superscript));
            // The version test decides whether the worst-movement difference is computed or
            // replaced by a dash.
            if (scdrGenForCompare != "9.0" && scdrGen2ForCompare != "9.0")
            {
                personControlDelayWorstMovValueDif = (curSitePerson.Delay_control_average_worstmov - preSitePerson.Delay_control_average_worstmov).ToString("F1");
                rowPersonControlDelayWorstMovement.Cells.Add(createValueCell(personControlDelayWorstMovValueDif, enumSITableCellSuperscript.Superscript));
            }
            else
            {
                rowPersonControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(versionFootnoteKey, "-", TextAlignment.Right));
            }
            personTotalEffectiveStopValueDif = (curSitePerson.Stops_total - preSitePerson.Stops_total).ToString("F0");
            rowPersonTotalEffectiveStops.Cells.Add(createValueCell(personTotalEffectiveStopValueDif, enumSITableCellSuperscript.Superscript));
            personEffectiveRateValueDif = (curSitePerson.Stop_rate - preSitePerson.Stop_rate).ToString("F2");
            rowPersonEffectiveStopRate.Cells.Add(createValueCell(personEffectiveRateValueDif, enumSITableCellSuperscript.Superscript));
            personProportionQueuedValueDif = (curSitePerson.Proportion_queued - preSitePerson.Proportion_queued).ToString("F2");
            rowPersonProportionQueued.Cells.Add(createValueCell(personProportionQueuedValueDif, enumSITableCellSuperscript.Superscript));
            personPerformanceIndexValueDif = (curSitePerson.Performance_index - preSitePerson.Performance_index).ToString("F1");
            rowPersonSummaryPerformanceIndex.Cells.Add(createValueCell(personPerformanceIndexValueDif, enumSITableCellSuperscript.Superscript));
            rowHourlyPersonSeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            personOperatingCostTotalValueDif = (curSitePerson.Operating_cost_total - preSitePerson.Operating_cost_total).ToString("F2");
            rowPersonOperatingCostTotal.Cells.Add(createValueCell(personOperatingCostTotalValueDif, enumSITableCellSuperscript.Superscript));
            rowHourlyPersonFooter.Cells.Add(createUnitCell(""));

            // person, percentages
            rowTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonPercentDifference") as string, TextAlignment.Right));
            // Person percentages divide by site 1's value with the zero-base fallback, for example
            // average delay 20.0 s to 25.0 s gives 25.0.
            if (preSitePerson.Travel_speed != 0)
            {
                personTravelSpeedValueDifPer = (((curSitePerson.Travel_speed - preSitePerson.Travel_speed) / preSitePerson.Travel_speed) * 100).ToString("F1");
            }
            else
            {
                personTravelSpeedValueDifPer = (curSitePerson.Travel_speed - preSitePerson.Travel_speed == 0) ? emptyString : nullString;
            }
            rowPersonTravelSpeed.Cells.Add(createValueCell(personTravelSpeedValueDifPer, enumSITableCellSuperscript.Superscript));
            if (preSitePerson.Travel_distance_total != 0)
            {
                personTravelDistanceTotalValueDifPer = (((curSitePerson.Travel_distance_total - preSitePerson.Travel_distance_total) / preSitePerson.Travel_distance_total) * 100).ToString("F1");
            }
            else
            {
                personTravelDistanceTotalValueDifPer = (curSitePerson.Travel_distance_total - preSitePerson.Travel_distance_total == 0) ? emptyString : nullString;
            }
            rowPersonTravelDistanceTotal.Cells.Add(createValueCell(personTravelDistanceTotalValueDifPer, enumSITableCellSuperscript.Superscript));
            if (preSitePerson.Travel_time_total != 0)
            {
                personTravelTimeTotalValueDifPer = (((curSitePerson.Travel_time_total - preSitePerson.Travel_time_total) / preSitePerson.Travel_time_total) * 100).ToString("F1");
            }
            else
            {
                personTravelTimeTotalValueDifPer = (curSitePerson.Travel_time_total - preSitePerson.Travel_time_total == 0) ? emptyString : nullString;
            }
            rowPersonTravelTimeTotal.Cells.Add(createValueCell(personTravelTimeTotalValueDifPer, enumSITableCellSuperscript.Superscript));
            rowHourlyPersonSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Person demand flow, for example 1500 to 1650 persons per hour gives 10.0.
            if (preSitePerson.Demand_flow_total != 0)
            {
                personDemandFlowValueDifPer = (((curSitePerson.Demand_flow_total - preSitePerson.Demand_flow_total) / preSitePerson.Demand_flow_total) * 100).ToString("F1");
            }
            else
            {
                personDemandFlowValueDifPer = (curSitePerson.Demand_flow_total - preSitePerson.Demand_flow_total == 0) ? emptyString : nullString;
            }
            rowPersonDemandFlowsTotal.Cells.Add(createValueCell(personDemandFlowValueDifPer, enumSITableCellSuperscript.Superscript));
            // Person total delay, with its own zero test.
            if (preSitePerson.Delay_control_total != 0)
            {
                personControlDelayTotalValueDifPer = (((curSitePerson.Delay_control_total - preSitePerson.Delay_control_total) / preSitePerson.Delay_control_total) * 100).ToString("F1");
            }
            else
            {
                personControlDelayTotalValueDifPer = (curSitePerson.Delay_control_total - preSitePerson.Delay_control_total == 0) ? emptyString : nullString;
            }
            rowPersonControlDelayTotal.Cells.Add(createValueCell(personControlDelayTotalValueDifPer, enumSITableCellSuperscript.Superscript));
            if (preSitePerson.Delay_control_average != 0)
            {
                personControlDelayAverageValueDifPer = (((curSitePerson.Delay_control_average - preSitePerson.Delay_control_average) / preSitePerson.Delay_control_average) * 100).ToString("F1");
            }
            else
            {
                personControlDelayAverageValueDifPer = (curSitePerson.Delay_control_average - preSitePerson.Delay_control_average == 0) ? emptyString : nullString;
            }
            rowPersonControlDelayAverage.Cells.Add(createValueCell(personControlDelayAverageValueDifPer, enumSITableCellSuperscript.Superscript));
            // With the footnote active the percent cell is a dash as well, so the row shows dashes
            // across all four value columns.
            if (scdrGenForCompare != "9.0" && scdrGen2ForCompare != "9.0")
            {
                if (preSitePerson.Delay_control_average_worstmov != 0)
                {
                    personControlDelayWorstMovValueDifPer = (((curSitePerson.Delay_control_average_worstmov - preSitePerson.Delay_control_average_worstmov) / preSitePerson.Delay_control_average_worstmov) * 100).ToString("F1");
                }
                else
                {
                    personControlDelayWorstMovValueDifPer = (curSitePerson.Delay_control_average_worstmov - preSitePerson.Delay_control_average_worstmov == 0) ? emptyString : nullString;
                }
                rowPersonControlDelayWorstMovement.Cells.Add(createValueCell(personControlDelayWorstMovValueDifPer, enumSITableCellSuperscript.Superscript));
            }
            else
            {
                rowPersonControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(versionFootnoteKey, "-", TextAlignment.Right));
            }
            // Person stops percent.
            if (preSitePerson.Stops_total != 0)
            {
                personTotalEffectiveStopValueDifPer = (((curSitePerson.Stops_total - preSitePerson.Stops_total) / preSitePerson.Stops_total) * 100).ToString("F1");
            }
            else
            {
                personTotalEffectiveStopValueDifPer = (curSitePerson.Stops_total - preSitePerson.Stops_total == 0) ? emptyString : nullString;
            }
            rowPersonTotalEffectiveStops.Cells.Add(createValueCell(personTotalEffectiveStopValueDifPer, enumSITableCellSuperscript.Superscript));
            if (preSitePerson.Stop_rate != 0)
            {
                personEffectiveRateValueDifPer = (((curSitePerson.Stop_rate - preSitePerson.Stop_rate) / preSitePerson.Stop_rate) * 100).ToString("F1");
            }
            else
            {
                personEffectiveRateValueDifPer = (curSitePerson.Stop_rate - preSitePerson.Stop_rate == 0) ? emptyString : nullString;
            }
            rowPersonEffectiveStopRate.Cells.Add(createValueCell(personEffectiveRateValueDifPer, enumSITableCellSuperscript.Superscript));
            // Person proportion queued percent.
            if (preSitePerson.Proportion_queued != 0)
            {
                personProportionQueuedValueDifPer = (((curSitePerson.Proportion_queued - preSitePerson.Proportion_queued) / preSitePerson.Proportion_queued) * 100).ToString("F1");
            }
            else
            {
                personProportionQueuedValueDifPer = (curSitePerson.Proportion_queued - preSitePerson.Proportion_queued == 0) ? emptyString : nullString;
            }
            rowPersonProportionQueued.Cells.Add(createValueCell(personProportionQueuedValueDifPer, enumSITableCellSuperscript.Superscript));
            if (preSitePerson.Performance_index != 0)
            {
                personPerformanceIndexValueDifPer = (((curSitePerson.Performance_index - preSitePerson.Performance_index) / preSitePerson.Performance_index) * 100).ToString("F1");
            }
            else
            {
                personPerformanceIndexValueDifPer = (curSitePerson.Performance_index - preSitePerson.Performance_index == 0) ? emptyString : nullString;
            }
            rowPersonSummaryPerformanceIndex.Cells.Add(createValueCell(personPerformanceIndexValueDifPer, enumSITableCellSuperscript.Superscript)); 
            rowHourlyPersonSeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Person operating cost percent, the last body row of the hourly person table.
            if (preSitePerson.Operating_cost_total != 0)
            {
                personOperatingCostTotalValueDifPer = (((curSitePerson.Operating_cost_total - preSitePerson.Operating_cost_total) / preSitePerson.Operating_cost_total) * 100).ToString("F1");
            }
            else
            {
                personOperatingCostTotalValueDifPer = (curSitePerson.Operating_cost_total - preSitePerson.Operating_cost_total == 0) ? emptyString : nullString;
            }
            rowPersonOperatingCostTotal.Cells.Add(createValueCell(personOperatingCostTotalValueDifPer, enumSITableCellSuperscript.Superscript));
            rowHourlyPersonFooter.Cells.Add(createUnitCell(""));

            // The same fnList is written into the second footnote group under the person table,
            // after clearing its old rows.
            TableRowGroup tablerowgroupNumberedFootnote2 = FindName("tablerowgroupNumberedFootnote2") as TableRowGroup;
            tablerowgroupNumberedFootnote2.Rows.Clear();
            PopulateFootnotes(tablerowgroupNumberedFootnote2, fnList);

            // annual person table
            Run runPersonHoursPerYear1 = FindName("runPersonHoursPerYear1") as Run;
            // Annual person caption runs use the same hours per year as the vehicle and pedestrian
            // tables.
            Run runPersonHoursPerYear2 = FindName("runPersonHoursPerYear2") as Run;
            runPersonHoursPerYear1.Text = hoursPerYear1.ToString();
            runPersonHoursPerYear2.Text = hoursPerYear2.ToString();

            TableRow rowAnnualPersonDemandFlowsTotal, rowAnnualPersonDelay, rowAnnualPersonEffectiveStops;
            TableRow rowAnnualPersonTravelDistance, rowAnnualPersonTravelTime, rowAnnualPersonSeparator1, rowAnnualPersonOperatingCost;

            // The annual person table has the same six body rows as the annual pedestrian table.
            rowAnnualPersonDemandFlowsTotal = FindName("rowAnnualPersonDemandFlowsTotal") as TableRow;
            rowAnnualPersonDelay = FindName("rowAnnualPersonDelay") as TableRow;
            rowAnnualPersonEffectiveStops = FindName("rowAnnualPersonEffectiveStops") as TableRow;
            rowAnnualPersonTravelDistance = FindName("rowAnnualPersonTravelDistance") as TableRow;
            rowAnnualPersonTravelTime = FindName("rowAnnualPersonTravelTime") as TableRow;
            rowAnnualPersonSeparator1 = FindName("rowAnnualPersonSeparator1") as TableRow;
            rowAnnualPersonOperatingCost = FindName("rowAnnualPersonOperatingCost") as TableRow;
            
            // Annual person units, using the per-year person labels and site 1's cost unit.
            rowAnnualTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonUnits") as string, TextAlignment.Left));

            rowAnnualPersonDemandFlowsTotal.Cells.Add(createUnitCell(unitPersPerYear));
            rowAnnualPersonDelay.Cells.Add(createUnitCell(unitPersHoursPerYear));
            rowAnnualPersonEffectiveStops.Cells.Add(createUnitCell(unitPersPerYear));
            rowAnnualPersonTravelDistance.Cells.Add(createUnitCell(unitPersDistPerYear));
            rowAnnualPersonTravelTime.Cells.Add(createUnitCell(unitPersHoursPerYear));
            rowAnnualPersonSeparator1.Cells.Add(createUnitCell(""));
            rowAnnualPersonOperatingCost.Cells.Add(createUnitCell(unitDollarPerYear));
            rowAnnualPersonFooter.Cells.Add(createUnitCell(""));

            // Site 1 annual person column.
            rowAnnualTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite1") as string, TextAlignment.Right));

            // Site 1 annual person values are hourly totals times hoursPerYear1, printed with N0.
            personSiteValue1 = (preSitePerson.Demand_flow_total * hoursPerYear1).ToString("N0");
            rowAnnualPersonDemandFlowsTotal.Cells.Add(createValueCell(personSiteValue1, enumSITableCellSuperscript.Superscript));
            personSiteValue1 = (preSitePerson.Delay_control_total * hoursPerYear1).ToString("N0");
            rowAnnualPersonDelay.Cells.Add(createValueCell(personSiteValue1, enumSITableCellSuperscript.Superscript));
            personSiteValue1 = (preSitePerson.Stops_total * hoursPerYear1).ToString("N0");
            rowAnnualPersonEffectiveStops.Cells.Add(createValueCell(personSiteValue1, enumSITableCellSuperscript.Superscript));
            personSiteValue1 = (preSitePerson.Travel_distance_total * hoursPerYear1).ToString("N0");
            rowAnnualPersonTravelDistance.Cells.Add(createValueCell(personSiteValue1, enumSITableCellSuperscript.Superscript));
            personSiteValue1 = (preSitePerson.Travel_time_total * hoursPerYear1).ToString("N0");
            rowAnnualPersonTravelTime.Cells.Add(createValueCell(personSiteValue1, enumSITableCellSuperscript.Superscript));
            rowAnnualPersonSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            personSiteValue1 = (preSitePerson.Operating_cost_total * hoursPerYear1).ToString("N0");
            rowAnnualPersonOperatingCost.Cells.Add(createValueCell(personSiteValue1, enumSITableCellSuperscript.Superscript));
            rowAnnualPersonFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Site 2 annual person column.
            rowAnnualTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite2") as string, TextAlignment.Right));

            // Site 2 annual person values use hoursPerYear2.
            personSiteValue2 = (curSitePerson.Demand_flow_total * hoursPerYear2).ToString("N0");
            rowAnnualPersonDemandFlowsTotal.Cells.Add(createValueCell(personSiteValue2, enumSITableCellSuperscript.Superscript));
            personSiteValue2 = (curSitePerson.Delay_control_total * hoursPerYear2).ToString("N0");
            rowAnnualPersonDelay.Cells.Add(createValueCell(personSiteValue2, enumSITableCellSuperscript.Superscript));
            personSiteValue2 = (curSitePerson.Stops_total * hoursPerYear2).ToString("N0");
            rowAnnualPersonEffectiveStops.Cells.Add(createValueCell(personSiteValue2, enumSITableCellSuperscript.Superscript));
            personSiteValue2 = (curSitePerson.Travel_distance_total * hoursPerYear2).ToString("N0");
            rowAnnualPersonTravelDistance.Cells.Add(createValueCell(personSiteValue2, enumSITableCellSuperscript.Superscript));
            personSiteValue2 = (curSitePerson.Travel_time_total * hoursPerYear2).ToString("N0");
            rowAnnualPersonTravelTime.Cells.Add(createValueCell(personSiteValue2, enumSITableCellSuperscript.Superscript));
            rowAnnualPersonSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            personSiteValue2 = (curSitePerson.Operating_cost_total * hoursPerYear2).ToString("N0");
            rowAnnualPersonOperatingCost.Cells.Add(createValueCell(personSiteValue2, enumSITableCellSuperscript.Superscript));
            rowAnnualPersonFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Annual person difference column.
            rowAnnualTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonDifference") as string, TextAlignment.Right));

            // Annual person differences subtract the annualised figures.
            personSiteValue1 = ((curSitePerson.Demand_flow_total * hoursPerYear2) - (preSitePerson.Demand_flow_total * hoursPerYear1)).ToString("N0");
            rowAnnualPersonDemandFlowsTotal.Cells.Add(createValueCell(personSiteValue1, enumSITableCellSuperscript.Superscript));
            personSiteValue1 = ((curSitePerson.Delay_control_total * hoursPerYear2) - (preSitePerson.Delay_control_total * hoursPerYear1)).ToString("N0");
            rowAnnualPersonDelay.Cells.Add(createValueCell(personSiteValue1, enumSITableCellSuperscript.Superscript));
            personSiteValue1 = ((curSitePerson.Stops_total * hoursPerYear2) - (preSitePerson.Stops_total * hoursPerYear1)).ToString("N0");
            rowAnnualPersonEffectiveStops.Cells.Add(createValueCell(personSiteValue1, enumSITableCellSuperscript.Superscript));
            personSiteValue1 = ((curSitePerson.Travel_distance_total * hoursPerYear2) - (preSitePerson.Travel_distance_total * hoursPerYear1)).ToString("N0");
            rowAnnualPersonTravelDistance.Cells.Add(createValueCell(personSiteValue1, enumSITableCellSuperscript.Superscript));
            personSiteValue1 = ((curSitePerson.Travel_time_total * hoursPerYear2) - (preSitePerson.Travel_time_total * hoursPerYear1)).ToString("N0");
            rowAnnualPersonTravelTime.Cells.Add(createValueCell(personSiteValue1, enumSITableCellSuperscript.Superscript));
            rowAnnualPersonSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            personSiteValue1 = ((curSitePerson.Operating_cost_total * hoursPerYear2) - (preSitePerson.Operating_cost_total * hoursPerYear1)).ToString("N0");
            rowAnnualPersonOperatingCost.Cells.Add(createValueCell(personSiteValue1, enumSITableCellSuperscript.Superscript));
            rowAnnualPersonFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Annual person percent column.
            rowAnnualTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonPercentDifference") as string, TextAlignment.Right));

            // Annual person percentages use the same zero-base fallback; after this column each
            // row ends with six cells, matching the header.
            if ((preSitePerson.Demand_flow_total * hoursPerYear1) != 0)
            {
                perSiteValue = (((curSitePerson.Demand_flow_total * hoursPerYear2) - (preSitePerson.Demand_flow_total * hoursPerYear1)) / (preSitePerson.Demand_flow_total * hoursPerYear1)) * 100;
                personSiteValue1 = perSiteValue.ToString("F1");
            }
            else
            {
                personSiteValue1 = (curSitePerson.Demand_flow_total * hoursPerYear2) - (preSitePerson.Demand_flow_total * hoursPerYear1) == 0 ? emptyString : nullString;
            }
            rowAnnualPersonDemandFlowsTotal.Cells.Add(createValueCell(personSiteValue1, enumSITableCellSuperscript.Superscript));

            // Annual person delay percent.
            if ((preSitePerson.Delay_control_total * hoursPerYear1) != 0)
            {
                perSiteValue = (((curSitePerson.Delay_control_total * hoursPerYear2) - (preSitePerson.Delay_control_total * hoursPerYear1)) / (preSitePerson.Delay_control_total * hoursPerYear1)) * 100;
                personSiteValue1 = perSiteValue.ToString("F1");
            }
            else
            {
                personSiteValue1 = (curSitePerson.Delay_control_total * hoursPerYear2) - (preSitePerson.Delay_control_total * hoursPerYear1) == 0 ? emptyString : nullString;
            }
            rowAnnualPersonDelay.Cells.Add(createValueCell(personSiteValue1, enumSITableCellSuperscript.Superscript));

            // Annual person stops percent.
            if ((preSitePerson.Stops_total * hoursPerYear1) != 0)
            {
                perSiteValue = (((curSitePerson.Stops_total * hoursPerYear2) - (preSitePerson.Stops_total * hoursPerYear1)) / (preSitePerson.Stops_total * hoursPerYear1)) * 100;
                personSiteValue1 = perSiteValue.ToString("F1");
            }
            else
            {
                personSiteValue1 = (curSitePerson.Stops_total * hoursPerYear2) - (preSitePerson.Stops_total * hoursPerYear1) == 0 ? emptyString : nullString;
            }
            rowAnnualPersonEffectiveStops.Cells.Add(createValueCell(personSiteValue1, enumSITableCellSuperscript.Superscript));

            // Annual person travel distance percent.
            if ((preSitePerson.Travel_distance_total * hoursPerYear1) != 0)
            {
                perSiteValue = (((curSitePerson.Travel_distance_total * hoursPerYear2) - (preSitePerson.Travel_distance_total * hoursPerYear1)) / (preSitePerson.Travel_distance_total * hoursPerYear1)) * 100;
                personSiteValue1 = perSiteValue.ToString("F1");
            }
            else
            {
                personSiteValue1 = (curSitePerson.Travel_distance_total * hoursPerYear2) - (preSitePerson.Travel_distance_total * hoursPerYear1) == 0 ? emptyString : nullString;
            }
            rowAnnualPersonTravelDistance.Cells.Add(createValueCell(personSiteValue1, enumSITableCellSuperscript.Superscript));

            // Annual person travel time percent.
            if ((preSitePerson.Travel_time_total * hoursPerYear1) != 0)
            {
                perSiteValue = (((curSitePerson.Travel_time_total * hoursPerYear2) - (preSitePerson.Travel_time_total * hoursPerYear1)) / (preSitePerson.Travel_time_total * hoursPerYear1)) * 100;
                personSiteValue1 = perSiteValue.ToString("F1");
            }
            else
            {
                personSiteValue1 = (curSitePerson.Travel_time_total * hoursPerYear2) - (preSitePerson.Travel_time_total * hoursPerYear1) == 0 ? emptyString : nullString;
            }
            rowAnnualPersonTravelTime.Cells.Add(createValueCell(personSiteValue1, enumSITableCellSuperscript.Superscript));
            rowAnnualPersonSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Annual person cost percent, the last value cell of the report.
            if ((preSitePerson.Operating_cost_total * hoursPerYear1) != 0)
            {
                perSiteValue = (((curSitePerson.Operating_cost_total * hoursPerYear2) - (preSitePerson.Operating_cost_total * hoursPerYear1)) / (preSitePerson.Operating_cost_total * hoursPerYear1)) * 100;
                personSiteValue1 = perSiteValue.ToString("F1");
            }
            else
            {
                personSiteValue1 = (curSitePerson.Operating_cost_total * hoursPerYear2) - (preSitePerson.Operating_cost_total * hoursPerYear1) == 0 ? emptyString : nullString;
            }
            rowAnnualPersonOperatingCost.Cells.Add(createValueCell(personSiteValue1, enumSITableCellSuperscript.Superscript));
            // Final footer padding closes the percent column of the annual person table.
            rowAnnualPersonFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
        }


        /// <summary>
        /// Adds a version footnote to fnDict once per key. The text is looked up from the resource
        /// named reportOutputComparisonDifferentVersionsFootnote_ followed by the key, so key 1
        /// reads reportOutputComparisonDifferentVersionsFootnote_1. A missing resource stores null.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // A repeated key returns early, because SortedDictionary.Add throws ArgumentException
            // on a duplicate key.
            if (fnDict.ContainsKey(key))
            {
                return;
            }
            fnDict.Add(key, TryFindResource($"reportOutputComparisonDifferentVersionsFootnote_{key}") as string);
        }
    }
}
