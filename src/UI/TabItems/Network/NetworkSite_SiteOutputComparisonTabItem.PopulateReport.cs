/*
 * Builds a side-by-side comparison report of two site outputs: one from a network site and one
 * from a standalone site, with IsNetworkSiteFirst deciding which fills the first value column.
 * PopulateReport trims every named table row back to its label cell. It then appends a unit cell,
 * the two values, their difference (second minus first) and the change as a percentage of the
 * first. Hourly vehicle, pedestrian and person tables read per-hour outputs, and the matching
 * annual tables multiply totals by each column's own hours per year. Pedestrian sections are added
 * to or removed from the document, and numbered footnotes gathered during the build are rendered
 * into two footnote groups.
 */
#pragma warning disable CS8600, CS8629, CS8601, CS0168, CS8602, CS8073, CS8632

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.TabItems.Network
{
    public partial class NetworkSite_SiteOutputComparisonTabItem
    {
        /// <summary>
        /// Rebuilds every table of the comparison in place, writing into the named rows, runs and
        /// sections of this tab's report document. It returns before changing anything when a
        /// source site, the column order or an output set is missing. A call in that state leaves
        /// the report showing whatever the previous build wrote.
        /// </summary>
        protected override void PopulateReport()
        {
            // Both sources are needed because every comparison row pairs an output reached through
            // NetworkSite with one reached through Site.
            if (NetworkSite == null || Site == null)
            {
                return;
            }

            // The nullable flag has three states: true puts the network site in the first column,
            // false puts Site there, and null means no order is set, which ends the build here.
            bool? bNetworkSiteFirst = IsNetworkSiteFirst;
            if (!bNetworkSiteFirst.HasValue)
            {
                return;
            }

            // Collects this build's numbered footnotes, keyed by the footnote number as text. It
            // starts empty on each call and is filled through addFootnote. It is then handed to
            // PopulateFootnotes twice, so the vehicle and the person footnote areas list the same
            // notes.
            SortedDictionary<string, string> footnotesNumbered = new SortedDictionary<string, string>();
            // Stays empty unless the version check below finds a "9.0" prefix. In that case it
            // becomes "1" and is reused as the superscript on every dash placeholder, tying those
            // dashes to the footnote registered under the same number.
            string strCapacityConstrainedFlowsFootNoteNumber = "";

            // The "NetworkSite" variables hold the site shown in the first column, the others the site shown in the second column.
            Site siteNetworkSite;
            Site site;
            Outputset outputsetNetworkSite;
            Outputset outputset;
            // Hours per year feed only the annual tables and the hours labels above them. The
            // network value is cast to int, which drops any fraction (8760.75 becomes 8760). The
            // site value comes from its ModelSetting as it is.
            int networkSiteHoursPerYear;
            int siteHoursPerYear;
            // The two back-of-queue percentiles are compared further down to choose between one
            // shared row label and a generic label plus a footnote naming both values.
            int networkSitePercBackOfQueue;
            int sitePercBackOfQueue;

            // Network site first: column one takes the network's site with the network's
            // SiteOutputset, hours per year and percentile. Column two takes Site with its
            // Outputset_Mostrecent and the values in its ModelSetting.
            if (bNetworkSiteFirst == true)
            {
                siteNetworkSite = NetworkSite.Site;
                site = Site;
                // The two output sets come from different places: the network site holds its own
                // SiteOutputset, while the standalone site supplies Outputset_Mostrecent.
                outputsetNetworkSite = NetworkSite.SiteOutputset;
                outputset = Site.Outputset_Mostrecent;
                networkSiteHoursPerYear = (int)NetworkSite.Network.HoursPerYear;
                siteHoursPerYear = site.ModelSetting.Hours_per_year;
                networkSitePercBackOfQueue = NetworkSite.Network.PercentileQueueForCalculation;
                sitePercBackOfQueue = site.ModelSetting.PercentileQueueForCalculation;
            }
            else
            {
                // Site first: the same pairs are filled with the roles swapped. From here on, the
                // locals with "NetworkSite" in their names can be read as column one without
                // testing the order again.
                siteNetworkSite = Site;
                site = NetworkSite.Site;
                outputsetNetworkSite = Site.Outputset_Mostrecent;
                outputset = NetworkSite.SiteOutputset;
                networkSiteHoursPerYear = siteNetworkSite.ModelSetting.Hours_per_year;
                siteHoursPerYear = (int)NetworkSite.Network.HoursPerYear;
                networkSitePercBackOfQueue = siteNetworkSite.ModelSetting.PercentileQueueForCalculation;
                sitePercBackOfQueue = NetworkSite.Network.PercentileQueueForCalculation;
            }

            // A null output set on either side stops the build before any row has been trimmed, so
            // no half-built table is left behind.
            if (outputsetNetworkSite == null || outputset == null)
            {
                return;
            }

            // The project line starts with the first column's project file path and adds the
            // second one after "; " when the two sites belong to different Project objects.
            string strProjectsFileName = siteNetworkSite.Project.OriginalProjectFileFullPath;
            // ReferenceEquals compares object identity, not paths: two separate Project objects
            // opened from the same file count as different, and that path then appears twice.
            if (!object.ReferenceEquals(site.Project, siteNetworkSite.Project))
            {
                strProjectsFileName = strProjectsFileName + "; " + site.Project.OriginalProjectFileFullPath;
            }
            runProjectsFileName.Text = strProjectsFileName;

            // stringNA fills percentage cells whose base is zero while the difference is not, and
            // the two comparison cells of each level-of-service row. strDefaultVCR, "0.0", fills
            // percentage cells where both values are zero, so two equal zero values read as no
            // change rather than not applicable.
            string stringNA = TryFindResource("reportValueNAText") as string;
            string strDefaultVCR = "0.0";
            string strDefaultVCRHeavy = TryFindResource("reportValueNAText") as string;

            // The creation stamp fills the reportFooterCreated format string with the local date
            // and time in long formats, joined by a space, so the text follows the current
            // culture.
            DateTime dateTimeNow = DateTime.Now;
            runTimestamp.Text = string.Format(TryFindResource("reportFooterCreated") as string, dateTimeNow.ToLongDateString() + " " + dateTimeNow.ToLongTimeString());
            // Title text is refreshed before the tables. Each order helper receives the title row
            // for one column order together with the shared title row group.
            updateLicenceCategoryTitle();
            CheckIsNetworkSiteFirst(rowTitle_NetworkSiteFirst, rowgroupReportTitle);
            CheckIsSiteFirst(rowTitle_SiteFirst, rowgroupReportTitle);

            // Each named row keeps its first cell, the label defined with the document, and loses
            // every cell after it. A row that ended the last build with five appended cells, six
            // in all, drops to one through RemoveRange(1, 5). This trim runs on the header, body
            // rows and footer of all six tables, because every later step appends cells to the end
            // of a row and would otherwise add to the old ones.
            if (rowTableHeader.Cells.Count > 1)
            {
                rowTableHeader.Cells.RemoveRange(1, rowTableHeader.Cells.Count - 1);
            }
            // Only rows that are currently in the hourly group are visited, so the cycle-time row
            // and its separator are trimmed here while they are part of the group.
            foreach (TableRow row in tablerowgroupHourly.Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }
            if (rowHourlyFooter.Cells.Count > 1)
            {
                rowHourlyFooter.Cells.RemoveRange(1, rowHourlyFooter.Cells.Count - 1);
            }

            // Annual vehicle table: the header, every body row and the footer are trimmed the same
            // way.
            if (rowAnnualTableHeader.Cells.Count > 1)
            {
                rowAnnualTableHeader.Cells.RemoveRange(1, rowAnnualTableHeader.Cells.Count - 1);
            }
            foreach (TableRow row in tablerowgroupAnnual.Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }
            if (rowAnnualFooter.Cells.Count > 1)
            {
                rowAnnualFooter.Cells.RemoveRange(1, rowAnnualFooter.Cells.Count - 1);
            }

            // Pedestrian tables are trimmed even when their sections are about to be taken out of
            // the document. A later build that shows them again therefore starts from label-only
            // rows.
            if (rowTableHeaderPed.Cells.Count > 1)
            {
                rowTableHeaderPed.Cells.RemoveRange(1, rowTableHeaderPed.Cells.Count - 1);
            }
            foreach (TableRow row in tablerowgroupHourlyPed.Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }
            if (rowHourlyPedFooter.Cells.Count > 1)
            {
                rowHourlyPedFooter.Cells.RemoveRange(1, rowHourlyPedFooter.Cells.Count - 1);
            }

            if (rowAnnualTableHeaderPed.Cells.Count > 1)
            {
                rowAnnualTableHeaderPed.Cells.RemoveRange(1, rowAnnualTableHeaderPed.Cells.Count - 1);
            }
            foreach (TableRow row in tablerowgroupAnnualPed.Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }
            if (rowAnnualPedFooter.Cells.Count > 1)
            {
                rowAnnualPedFooter.Cells.RemoveRange(1, rowAnnualPedFooter.Cells.Count - 1);
            }

            // Person tables are trimmed last, the same way; they are refilled on every build that
            // reaches the end of this method.
            if (rowTableHeaderPerson.Cells.Count > 1)
            {
                rowTableHeaderPerson.Cells.RemoveRange(1, rowTableHeaderPerson.Cells.Count - 1);
            }
            foreach (TableRow row in tablerowgroupHourlyPerson.Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }
            if (rowHourlyPersonFooter.Cells.Count > 1)
            {
                rowHourlyPersonFooter.Cells.RemoveRange(1, rowHourlyPersonFooter.Cells.Count - 1);
            }

            if (rowAnnualTableHeaderPerson.Cells.Count > 1)
            {
                rowAnnualTableHeaderPerson.Cells.RemoveRange(1, rowAnnualTableHeaderPerson.Cells.Count - 1);
            }
            foreach (TableRow row in tablerowgroupAnnualPerson.Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }
            if (rowAnnualPersonFooter.Cells.Count > 1)
            {
                rowAnnualPersonFooter.Cells.RemoveRange(1, rowAnnualPersonFooter.Cells.Count - 1);
            }

            // Per-hour vehicle totals for each column. Every vehicle row below reads the same
            // field from both objects and subtracts the column-one value from the column-two
            // value.
            Output_site_vehicle rowValuesNetworkSite = outputsetNetworkSite.OutputSiteVehicle;
            Output_site_vehicle rowValues = outputset.OutputSiteVehicle;

            // The cycle-time row and its separator sit at indexes 2 and 3 of the hourly group and
            // are shown only when both sites are signals. The name test on Rows[2] keeps the
            // insertion from happening twice, and it needs the group to hold at least three rows.
            // FindName returns the rows by their names, so rows taken out earlier can be put back.
            if (outputsetNetworkSite.Site.IsSignals && outputset.Site.IsSignals)
            {
                if (tablerowgroupHourly.Rows[2].Name != "rowCycleTime")
                {
                    tablerowgroupHourly.Rows.Insert(2, FindName("rowCycleTime") as TableRow);
                    tablerowgroupHourly.Rows.Insert(3, FindName("rowHourlySeparator") as TableRow);
                }
            }
            else if (tablerowgroupHourly.Rows[2].Name == "rowCycleTime")
            {
                // Removing index 2 twice takes out the cycle-time row and then the separator,
                // which slides into index 2 after the first removal.
                tablerowgroupHourly.Rows.RemoveAt(2);
                tablerowgroupHourly.Rows.RemoveAt(2);
            }

            // Unit labels are string resources read once per build and shared by the hourly and
            // annual tables of all three kinds.
            string stringVehicles = TryFindResource("unitstring_Veh") as string;
            string stringVehiclesPer = TryFindResource("unitstring_Per_Veh") as string;
            string stringVehicles_Hr = TryFindResource("unitstring_Veh_H") as string;
            string stringVehiclesHr_Hr = TryFindResource("unitstring_VehH_H") as string;
            // Units equal to 1 selects the feet, mph, gallon and mile keys throughout this block,
            // and any other value selects the metre, km/h, litre and kilometre keys. The first
            // column's site sets the labels for both columns, and no conversion is applied to the
            // second column's numbers.
            string stringFeet = siteNetworkSite.Units == 1 ? TryFindResource("unitstring_Ft") as string : TryFindResource("unitstring_M") as string;
            string stringVehiclesYr = TryFindResource("unitstring_Veh_Y") as string;
            string stringVehiclesHrYr = TryFindResource("unitstring_VehH_Y") as string;

            string stringPedPerPerson = TryFindResource("unitstring_Per_Ped") as string;
            string stringPedsPerson_Hr = TryFindResource("unitstring_Ped_H") as string;
            string stringPedsHrPerson_Hr = TryFindResource("unitstring_PedH_H") as string;
            string stringPeds_Yr = TryFindResource("unitstring_Ped_Y") as string;
            string stringPedsYrPerson_Hr = TryFindResource("unitstring_PedH_Y") as string;

            string stringPerPerson = TryFindResource("unitstring_Per_Pers") as string;
            string stringPersons_Hr = TryFindResource("unitstring_Pers_H") as string;
            string stringPersonsHr_Hr = TryFindResource("unitstring_PersH_H") as string;
            string stringPersons_Yr = TryFindResource("unitstring_Pers_Y") as string;
            string stringPersonsHr_Yr = TryFindResource("unitstring_PersH_Y") as string;

            string stringSeconds = TryFindResource("unitstring_Sec") as string;
            string stringPercent = TryFindResource("unitstring_Percentage") as string;
            string stringMilesPerHr = siteNetworkSite.Units == 1 ? TryFindResource("unitstring_Mph") as string : TryFindResource("unitstring_Km_H") as string;
            // Cost labels are format strings whose placeholder takes the first column site's
            // Costunit, giving a per-hour label here and a per-year label further down.
            string stringDollars_Hr = string.Format(TryFindResource("unitstring_Dollar_H") as string, siteNetworkSite.Costunit);
            string stringFuelConsumptionLiters_Hr = siteNetworkSite.Units == 1 ? TryFindResource("unitstring_Gal_H") as string : TryFindResource("unitstring_L_H") as string;
            string stringCO2_Hr = TryFindResource("unitstring_Kg_H") as string;

            // Distance-per-hour labels for vehicles, pedestrians and persons each switch on the
            // same Units value, so the three tables always agree on miles or kilometres.
            string stringVehiclesMiles_Hr = siteNetworkSite.Units == 1 ? TryFindResource("unitstring_VehMile_H") as string : TryFindResource("unitstring_VehKm_H") as string;
            string stringPedMiles_Hr = siteNetworkSite.Units == 1 ? TryFindResource("unitstring_PedMile_H") as string : TryFindResource("unitstring_PedKm_H") as string;
            string stringPersonMiles_Hr = siteNetworkSite.Units == 1 ? TryFindResource("unitstring_PersMile_H") as string : TryFindResource("unitstring_PersKm_H") as string;

            string stringVehicleMiles_Yr = siteNetworkSite.Units == 1 ? TryFindResource("unitstring_Mi_Y") as string : TryFindResource("unitstring_Km_Y") as string;
            string stringVehiclesMiles_Yr = siteNetworkSite.Units == 1 ? TryFindResource("unitstring_VehMile_Y") as string : TryFindResource("unitstring_VehKm_Y") as string;
            string stringPedMiles_Yr = siteNetworkSite.Units == 1 ? TryFindResource("unitstring_PedMile_Y") as string : TryFindResource("unitstring_PedKm_Y") as string;
            string stringPersonMiles_Yr = siteNetworkSite.Units == 1 ? TryFindResource("unitstring_PersMile_Y") as string : TryFindResource("unitstring_PersKm_Y") as string;
            
            string stringDollars_Yr = string.Format(TryFindResource("unitstring_Dollar_Y") as string, siteNetworkSite.Costunit);
            string stringFuelConsumptionLiters_Yr = siteNetworkSite.Units == 1 ? TryFindResource("unitstring_Gal_Y") as string : TryFindResource("unitstring_L_Y") as string;
            string stringCO2_Yr = TryFindResource("unitstring_Kg_Y") as string;

            // Equal percentiles put the shared percentage text into both back-of-queue labels and
            // clear the footnote run, so no text from an earlier build with different percentiles
            // remains.
            if (networkSitePercBackOfQueue == sitePercBackOfQueue)
            {
                string strPercentBackOfQueue = Site.stringPercentBackOfQueue;
                runPercentileBackQueueVehicles.Text = string.Format(TryFindResource("reportIntersectionSummaryPercentileBackQueueVehicles") as string, strPercentBackOfQueue);
                runPercentileBackQueueDistance.Text = string.Format(TryFindResource("reportIntersectionSummaryPercentileBackQueueDistance") as string, strPercentBackOfQueue);
                runBackOfQueueFootNote.Text = "";
            }
            else
            {
                // Different percentiles give both rows a generic label. The footnote format then
                // receives the column-one percentile followed by the column-two percentile, so 95
                // and 90 appear in that order.
                runPercentileBackQueueVehicles.Text = string.Format(TryFindResource("reportIntersectionSummaryPercentileBackQueueVehicles") as string, TryFindResource("reportSiteOutputComparisonXXPercentBackOfQueue") as string);
                runPercentileBackQueueDistance.Text = string.Format(TryFindResource("reportIntersectionSummaryPercentileBackQueueDistance") as string, TryFindResource("reportSiteOutputComparisonXXPercentBackOfQueue") as string);
                runBackOfQueueFootNote.Text = string.Format(TryFindResource("reportSiteOutputComparisonXXPercentBackOfQueueFootNote") as string, networkSitePercBackOfQueue, sitePercBackOfQueue);
            }

            // Each output version is cut to its first three characters, or kept whole when
            // shorter: "9.0.4" gives "9.0", "10.2" gives "10.", and "9" stays "9". Count() counts
            // the string's characters through LINQ.
            string strOutputVersionSite1 = outputsetNetworkSite.GeneratedByVersion;
            string strOutputVersionSite2 = outputset.GeneratedByVersion;
            string strOutputVersionSite1Stub = strOutputVersionSite1.Count() < 3 ? strOutputVersionSite1 : strOutputVersionSite1.Substring(0, 3);
            string strOutputVersionSite2Stub = strOutputVersionSite2.Count() < 3 ? strOutputVersionSite2 : strOutputVersionSite2.Substring(0, 3);

            // When either column's version starts with "9.0", footnote "1" is registered once. The
            // worst-lane and worst-movement delay rows then show dashes that point to it instead
            // of numbers.
            if (strOutputVersionSite1Stub == "9.0" || strOutputVersionSite2Stub == "9.0")
            {
                strCapacityConstrainedFlowsFootNoteNumber = "1";
                addFootnote(footnotesNumbered, strCapacityConstrainedFlowsFootNoteNumber);
            }

            // Hourly vehicle header cells: units on the left, then column one, column two,
            // difference and percentage difference on the right. These match the five cells
            // appended to each body row.
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonUnits") as string, TextAlignment.Left));
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite1") as string, TextAlignment.Right));
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite2") as string, TextAlignment.Right));
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonDifference") as string, TextAlignment.Right));
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonPercentDifference") as string, TextAlignment.Right));

            // The version row prints each column's full version text, not the three-character
            // stub, and leaves both comparison cells blank.
            rowOutputVersion.Cells.Add(createUnitCell(""));
            rowOutputVersion.Cells.Add(createValueCell(outputsetNetworkSite.GeneratedByVersion.ToString()));
            rowOutputVersion.Cells.Add(createValueCell(outputset.GeneratedByVersion.ToString()));
            rowOutputVersion.Cells.Add(createValueCell(""));
            rowOutputVersion.Cells.Add(createValueCell(""));

            // Separator rows get five empty cells so they span the same columns as the data rows
            // around them.
            rowHourlySeparatorVersion.Cells.Add(createUnitCell(""));
            rowHourlySeparatorVersion.Cells.Add(createValueCell(""));
            rowHourlySeparatorVersion.Cells.Add(createValueCell(""));
            rowHourlySeparatorVersion.Cells.Add(createValueCell(""));
            rowHourlySeparatorVersion.Cells.Add(createValueCell(""));

            // Cycle-time cells are added under the same both-signals test that placed the row in
            // the group.
            if (outputsetNetworkSite.Site.IsSignals && outputset.Site.IsSignals)
            {
                rowCycleTime.Cells.Add(createUnitCell(stringSeconds));
                rowCycleTime.Cells.Add(createValueCell(outputsetNetworkSite.CurrentOutputSequence.Cycle_time.ToString("F0")));
                rowCycleTime.Cells.Add(createValueCell(outputset.CurrentOutputSequence.Cycle_time.ToString("F0")));
                rowCycleTime.Cells.Add(createValueCell((outputset.CurrentOutputSequence.Cycle_time - outputsetNetworkSite.CurrentOutputSequence.Cycle_time).ToString("F0")));
                // The percentage divides by the column-one cycle time cast to float, so the
                // division is not integer division. Cycle times of 90 and 100 give a difference of
                // 10 and 10 / 90 * 100 = 11.1.
                rowCycleTime.Cells.Add(createValueCell(((outputset.CurrentOutputSequence.Cycle_time - outputsetNetworkSite.CurrentOutputSequence.Cycle_time) / (float)outputsetNetworkSite.CurrentOutputSequence.Cycle_time * 100).ToString("F1")));
            }

            // Every comparison row below has this shape: unit, column one, column two, column two
            // minus column one, then the change as a percentage of column one. The last cell
            // checks for a zero base. A speed of 40.0 then 36.0 gives -4.0 and -10.0. Zero then
            // zero gives strDefaultVCR, and zero then 5 gives stringNA because no ratio exists.
            rowTravelSpeed.Cells.Add(createUnitCell(stringMilesPerHr));
            rowTravelSpeed.Cells.Add(createValueCell(rowValuesNetworkSite.Travel_speed.ToString("F1")));
            rowTravelSpeed.Cells.Add(createValueCell(rowValues.Travel_speed.ToString("F1")));
            rowTravelSpeed.Cells.Add(createValueCell((rowValues.Travel_speed - rowValuesNetworkSite.Travel_speed).ToString("F1")));
            // The difference and percentage use the unrounded values, so they can disagree with
            // the printed ones: 40.04 and 40.06 print as 40.0 and 40.1, while their difference
            // prints as 0.0.
            rowTravelSpeed.Cells.Add(createValueCell(rowValuesNetworkSite.Travel_speed != 0f ? (((rowValues.Travel_speed - rowValuesNetworkSite.Travel_speed) / rowValuesNetworkSite.Travel_speed) * 100).ToString("F1") : (rowValues.Travel_speed - rowValuesNetworkSite.Travel_speed) == 0f ? strDefaultVCR : stringNA));

            // Total travel distance per hour, labelled in vehicle-miles or vehicle-kilometres by
            // the first site's Units.
            rowTravelDistanceTotal.Cells.Add(createUnitCell(stringVehiclesMiles_Hr));
            rowTravelDistanceTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Travel_distance_total.ToString("F1")));
            rowTravelDistanceTotal.Cells.Add(createValueCell(rowValues.Travel_distance_total.ToString("F1")));
            rowTravelDistanceTotal.Cells.Add(createValueCell((rowValues.Travel_distance_total - rowValuesNetworkSite.Travel_distance_total).ToString("F1")));
            rowTravelDistanceTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Travel_distance_total != 0f ? (((rowValues.Travel_distance_total - rowValuesNetworkSite.Travel_distance_total) / rowValuesNetworkSite.Travel_distance_total) * 100).ToString("F1") : (rowValues.Travel_distance_total - rowValuesNetworkSite.Travel_distance_total) == 0f ? strDefaultVCR : stringNA));

            // Total travel time per hour, labelled vehicle-hours per hour, with one decimal place.
            rowTravelTimeTotal.Cells.Add(createUnitCell(stringVehiclesHr_Hr));
            rowTravelTimeTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Travel_time_total.ToString("F1")));
            rowTravelTimeTotal.Cells.Add(createValueCell(rowValues.Travel_time_total.ToString("F1")));
            rowTravelTimeTotal.Cells.Add(createValueCell((rowValues.Travel_time_total - rowValuesNetworkSite.Travel_time_total).ToString("F1")));
            rowTravelTimeTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Travel_time_total != 0f ? (((rowValues.Travel_time_total - rowValuesNetworkSite.Travel_time_total) / rowValuesNetworkSite.Travel_time_total) * 100).ToString("F1") : (rowValues.Travel_time_total - rowValuesNetworkSite.Travel_time_total) == 0f ? strDefaultVCR : stringNA));

            // First hourly separator between the travel rows and the flow rows.
            rowHourlySeparator1.Cells.Add(createUnitCell(""));
            rowHourlySeparator1.Cells.Add(createValueCell(""));
            rowHourlySeparator1.Cells.Add(createValueCell(""));
            rowHourlySeparator1.Cells.Add(createValueCell(""));
            rowHourlySeparator1.Cells.Add(createValueCell(""));

            // Demand flow prints with no decimals while its percentage keeps one: 1200 then 1260
            // gives 60 and 5.0.
            rowDemandFlowsTotal.Cells.Add(createUnitCell(stringVehicles_Hr));
            rowDemandFlowsTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Flow_total.ToString("F0")));
            rowDemandFlowsTotal.Cells.Add(createValueCell(rowValues.Flow_total.ToString("F0")));
            rowDemandFlowsTotal.Cells.Add(createValueCell((rowValues.Flow_total - rowValuesNetworkSite.Flow_total).ToString("F0")));
            rowDemandFlowsTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Flow_total != 0f ? (((rowValues.Flow_total - rowValuesNetworkSite.Flow_total) / rowValuesNetworkSite.Flow_total) * 100).ToString("F1") : (rowValues.Flow_total - rowValuesNetworkSite.Flow_total) == 0f ? strDefaultVCR : stringNA));

            // The arrival-flow row reads the _capconstr counterpart of Flow_total from both
            // outputs, with the same layout and zero-base rule.
            rowArrivalFlowsTotal.Cells.Add(createUnitCell(stringVehicles_Hr));
            rowArrivalFlowsTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Flow_total_capconstr.ToString("F0")));
            rowArrivalFlowsTotal.Cells.Add(createValueCell(rowValues.Flow_total_capconstr.ToString("F0")));
            rowArrivalFlowsTotal.Cells.Add(createValueCell((rowValues.Flow_total_capconstr - rowValuesNetworkSite.Flow_total_capconstr).ToString("F0")));
            rowArrivalFlowsTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Flow_total_capconstr != 0f ? (((rowValues.Flow_total_capconstr - rowValuesNetworkSite.Flow_total_capconstr) / rowValuesNetworkSite.Flow_total_capconstr) * 100).ToString("F1") : (rowValues.Flow_total_capconstr - rowValuesNetworkSite.Flow_total_capconstr) == 0f ? strDefaultVCR : stringNA));

            // Flow_HV_pct is already a percentage, so the last cell is a relative change of a
            // percentage: 5.0 then 6.0 gives a difference of 1.0 and a percentage of 20.0.
            rowPercentHV.Cells.Add(createUnitCell(stringPercent));
            rowPercentHV.Cells.Add(createValueCell(rowValuesNetworkSite.Flow_HV_pct.ToString("F1")));
            rowPercentHV.Cells.Add(createValueCell(rowValues.Flow_HV_pct.ToString("F1")));
            rowPercentHV.Cells.Add(createValueCell((rowValues.Flow_HV_pct - rowValuesNetworkSite.Flow_HV_pct).ToString("F1")));
            rowPercentHV.Cells.Add(createValueCell(rowValuesNetworkSite.Flow_HV_pct != 0f ? (((rowValues.Flow_HV_pct - rowValuesNetworkSite.Flow_HV_pct) / rowValuesNetworkSite.Flow_HV_pct) * 100).ToString("F1") : (rowValues.Flow_HV_pct - rowValuesNetworkSite.Flow_HV_pct) == 0f ? strDefaultVCR : stringNA));

            // Same layout as the row above, reading Flow_HV_pct_capconstr.
            rowArrivalPercentHV.Cells.Add(createUnitCell(stringPercent));
            rowArrivalPercentHV.Cells.Add(createValueCell(rowValuesNetworkSite.Flow_HV_pct_capconstr.ToString("F1")));
            rowArrivalPercentHV.Cells.Add(createValueCell(rowValues.Flow_HV_pct_capconstr.ToString("F1")));
            rowArrivalPercentHV.Cells.Add(createValueCell((rowValues.Flow_HV_pct_capconstr - rowValuesNetworkSite.Flow_HV_pct_capconstr).ToString("F1")));
            rowArrivalPercentHV.Cells.Add(createValueCell(rowValuesNetworkSite.Flow_HV_pct_capconstr != 0f ? (((rowValues.Flow_HV_pct_capconstr - rowValuesNetworkSite.Flow_HV_pct_capconstr) / rowValuesNetworkSite.Flow_HV_pct_capconstr) * 100).ToString("F1") : (rowValues.Flow_HV_pct_capconstr - rowValuesNetworkSite.Flow_HV_pct_capconstr) == 0f ? strDefaultVCR : stringNA));

            // Deg_satn has no unit label and prints to three places: 0.850 then 0.935 gives 0.085
            // and 10.0.
            rowDegSat.Cells.Add(createUnitCell(""));
            rowDegSat.Cells.Add(createValueCell(rowValuesNetworkSite.Deg_satn.ToString("F3")));
            rowDegSat.Cells.Add(createValueCell(rowValues.Deg_satn.ToString("F3")));
            rowDegSat.Cells.Add(createValueCell((rowValues.Deg_satn - rowValuesNetworkSite.Deg_satn).ToString("F3")));
            rowDegSat.Cells.Add(createValueCell(rowValuesNetworkSite.Deg_satn != 0f ? (((rowValues.Deg_satn - rowValuesNetworkSite.Deg_satn) / rowValuesNetworkSite.Deg_satn) * 100).ToString("F1") : (rowValues.Deg_satn - rowValuesNetworkSite.Deg_satn) == 0f ? strDefaultVCR : stringNA));

            // A negative base flips the sign of the percentage: -10.0 then -5.0 gives a difference
            // of 5.0 but -50.0 percent, because the ratio is divided by -10.0.
            rowPracticalSpareCapacity.Cells.Add(createUnitCell(stringPercent));
            rowPracticalSpareCapacity.Cells.Add(createValueCell(rowValuesNetworkSite.Practical_spare_capacity.ToString("F1")));
            rowPracticalSpareCapacity.Cells.Add(createValueCell(rowValues.Practical_spare_capacity.ToString("F1")));
            rowPracticalSpareCapacity.Cells.Add(createValueCell((rowValues.Practical_spare_capacity - rowValuesNetworkSite.Practical_spare_capacity).ToString("F1")));
            rowPracticalSpareCapacity.Cells.Add(createValueCell(rowValuesNetworkSite.Practical_spare_capacity != 0f ? (((rowValues.Practical_spare_capacity - rowValuesNetworkSite.Practical_spare_capacity) / rowValuesNetworkSite.Practical_spare_capacity) * 100).ToString("F1") : (rowValues.Practical_spare_capacity - rowValuesNetworkSite.Practical_spare_capacity) == 0f ? strDefaultVCR : stringNA));

            // Effective capacity prints with no decimals, under the same per-hour label as the
            // flows.
            rowEffectiveIntersectionCapacity.Cells.Add(createUnitCell(stringVehicles_Hr));
            rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(rowValuesNetworkSite.Capacity_effective.ToString("F0")));
            rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(rowValues.Capacity_effective.ToString("F0")));
            rowEffectiveIntersectionCapacity.Cells.Add(createValueCell((rowValues.Capacity_effective - rowValuesNetworkSite.Capacity_effective).ToString("F0")));
            rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(rowValuesNetworkSite.Capacity_effective != 0f ? (((rowValues.Capacity_effective - rowValuesNetworkSite.Capacity_effective) / rowValuesNetworkSite.Capacity_effective) * 100).ToString("F1") : (rowValues.Capacity_effective - rowValuesNetworkSite.Capacity_effective) == 0f ? strDefaultVCR : stringNA));

            // Second hourly separator, before the delay rows.
            rowHourlySeparator2.Cells.Add(createUnitCell(""));
            rowHourlySeparator2.Cells.Add(createValueCell(""));
            rowHourlySeparator2.Cells.Add(createValueCell(""));
            rowHourlySeparator2.Cells.Add(createValueCell(""));
            rowHourlySeparator2.Cells.Add(createValueCell(""));

            // Total control delay keeps two decimals in the value and difference cells, while the
            // percentage keeps one.
            rowControlDelayTotal.Cells.Add(createUnitCell(stringVehiclesHr_Hr));
            rowControlDelayTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Delay_control_total.ToString("F2")));
            rowControlDelayTotal.Cells.Add(createValueCell(rowValues.Delay_control_total.ToString("F2")));
            rowControlDelayTotal.Cells.Add(createValueCell((rowValues.Delay_control_total - rowValuesNetworkSite.Delay_control_total).ToString("F2")));
            rowControlDelayTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Delay_control_total != 0f ? (((rowValues.Delay_control_total - rowValuesNetworkSite.Delay_control_total) / rowValuesNetworkSite.Delay_control_total) * 100).ToString("F1") : (rowValues.Delay_control_total - rowValuesNetworkSite.Delay_control_total) == 0f ? strDefaultVCR : stringNA));

            // Average control delay in seconds, one decimal place.
            rowControlDelayAverage.Cells.Add(createUnitCell(stringSeconds));
            rowControlDelayAverage.Cells.Add(createValueCell(rowValuesNetworkSite.Delay_control_average.ToString("F1")));
            rowControlDelayAverage.Cells.Add(createValueCell(rowValues.Delay_control_average.ToString("F1")));
            rowControlDelayAverage.Cells.Add(createValueCell((rowValues.Delay_control_average - rowValuesNetworkSite.Delay_control_average).ToString("F1")));
            rowControlDelayAverage.Cells.Add(createValueCell(rowValuesNetworkSite.Delay_control_average != 0f ? (((rowValues.Delay_control_average - rowValuesNetworkSite.Delay_control_average) / rowValuesNetworkSite.Delay_control_average) * 100).ToString("F1") : (rowValues.Delay_control_average - rowValuesNetworkSite.Delay_control_average) == 0f ? strDefaultVCR : stringNA));

            // The unit cells for both worst-case rows are added before the version test, so each
            // row keeps its unit label whichever branch runs.
            rowControlDelayWorstLane.Cells.Add(createUnitCell(stringSeconds));
            rowControlDelayWorstMovement.Cells.Add(createUnitCell(stringSeconds));
            // Numbers appear only when neither column's version stub is "9.0". Otherwise each of
            // the two rows gets four dash cells instead of values.
            if (strOutputVersionSite1Stub != "9.0" && strOutputVersionSite2Stub != "9.0")
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell(rowValuesNetworkSite.Delay_control_average_worstlane.ToString("F1")));
                rowControlDelayWorstLane.Cells.Add(createValueCell(rowValues.Delay_control_average_worstlane.ToString("F1")));
                rowControlDelayWorstLane.Cells.Add(createValueCell((rowValues.Delay_control_average_worstlane - rowValuesNetworkSite.Delay_control_average_worstlane).ToString("F1")));
                rowControlDelayWorstLane.Cells.Add(createValueCell(rowValuesNetworkSite.Delay_control_average_worstlane != 0f ? (((rowValues.Delay_control_average_worstlane - rowValuesNetworkSite.Delay_control_average_worstlane) / rowValuesNetworkSite.Delay_control_average_worstlane) * 100).ToString("F1") : (rowValues.Delay_control_average_worstlane - rowValuesNetworkSite.Delay_control_average_worstlane) == 0f ? strDefaultVCR : stringNA));

                // The worst-movement row uses the same layout and zero-base rule as the worst-lane
                // row above it.
                rowControlDelayWorstMovement.Cells.Add(createValueCell(rowValuesNetworkSite.Delay_control_average_worstmov.ToString("F1")));
                rowControlDelayWorstMovement.Cells.Add(createValueCell(rowValues.Delay_control_average_worstmov.ToString("F1")));
                rowControlDelayWorstMovement.Cells.Add(createValueCell((rowValues.Delay_control_average_worstmov - rowValuesNetworkSite.Delay_control_average_worstmov).ToString("F1")));
                rowControlDelayWorstMovement.Cells.Add(createValueCell(rowValuesNetworkSite.Delay_control_average_worstmov != 0f ? (((rowValues.Delay_control_average_worstmov - rowValuesNetworkSite.Delay_control_average_worstmov) / rowValuesNetworkSite.Delay_control_average_worstmov) * 100).ToString("F1") : (rowValues.Delay_control_average_worstmov - rowValuesNetworkSite.Delay_control_average_worstmov) == 0f ? strDefaultVCR : stringNA));
            }
            else
            {
                // Each dash cell carries the footnote number as a right-hand superscript. This
                // branch runs only after the version test has set that number to "1", so every
                // dash points to the registered footnote.
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(strCapacityConstrainedFlowsFootNoteNumber, "-", TextAlignment.Right));
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(strCapacityConstrainedFlowsFootNoteNumber, "-", TextAlignment.Right));
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(strCapacityConstrainedFlowsFootNoteNumber, "-", TextAlignment.Right));
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(strCapacityConstrainedFlowsFootNoteNumber, "-", TextAlignment.Right));

                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(strCapacityConstrainedFlowsFootNoteNumber, "-", TextAlignment.Right));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(strCapacityConstrainedFlowsFootNoteNumber, "-", TextAlignment.Right));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(strCapacityConstrainedFlowsFootNoteNumber, "-", TextAlignment.Right));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(strCapacityConstrainedFlowsFootNoteNumber, "-", TextAlignment.Right));
            }

            // Average geometric delay in seconds, laid out like the other delay rows.
            rowGeometricDelayAverage.Cells.Add(createUnitCell(stringSeconds));
            rowGeometricDelayAverage.Cells.Add(createValueCell(rowValuesNetworkSite.Delay_geometric_average.ToString("F1")));
            rowGeometricDelayAverage.Cells.Add(createValueCell(rowValues.Delay_geometric_average.ToString("F1")));
            rowGeometricDelayAverage.Cells.Add(createValueCell((rowValues.Delay_geometric_average - rowValuesNetworkSite.Delay_geometric_average).ToString("F1")));
            rowGeometricDelayAverage.Cells.Add(createValueCell(rowValuesNetworkSite.Delay_geometric_average != 0f ? (((rowValues.Delay_geometric_average - rowValuesNetworkSite.Delay_geometric_average) / rowValuesNetworkSite.Delay_geometric_average) * 100).ToString("F1") : (rowValues.Delay_geometric_average - rowValuesNetworkSite.Delay_geometric_average) == 0f ? strDefaultVCR : stringNA));

            // Average stop-line delay in seconds, same layout.
            rowStoplineDelayAverage.Cells.Add(createUnitCell(stringSeconds));
            rowStoplineDelayAverage.Cells.Add(createValueCell(rowValuesNetworkSite.Delay_stopline_average.ToString("F1")));
            rowStoplineDelayAverage.Cells.Add(createValueCell(rowValues.Delay_stopline_average.ToString("F1")));
            rowStoplineDelayAverage.Cells.Add(createValueCell((rowValues.Delay_stopline_average - rowValuesNetworkSite.Delay_stopline_average).ToString("F1")));
            rowStoplineDelayAverage.Cells.Add(createValueCell(rowValuesNetworkSite.Delay_stopline_average != 0f ? (((rowValues.Delay_stopline_average - rowValuesNetworkSite.Delay_stopline_average) / rowValuesNetworkSite.Delay_stopline_average) * 100).ToString("F1") : (rowValues.Delay_stopline_average - rowValuesNetworkSite.Delay_stopline_average) == 0f ? strDefaultVCR : stringNA));

            // Average idling time in seconds, same layout.
            rowIdlingTimeAverage.Cells.Add(createUnitCell(stringSeconds));
            rowIdlingTimeAverage.Cells.Add(createValueCell(rowValuesNetworkSite.Idling_time_average.ToString("F1")));
            rowIdlingTimeAverage.Cells.Add(createValueCell(rowValues.Idling_time_average.ToString("F1")));
            rowIdlingTimeAverage.Cells.Add(createValueCell((rowValues.Idling_time_average - rowValuesNetworkSite.Idling_time_average).ToString("F1")));
            rowIdlingTimeAverage.Cells.Add(createValueCell(rowValuesNetworkSite.Idling_time_average != 0f ? (((rowValues.Idling_time_average - rowValuesNetworkSite.Idling_time_average) / rowValuesNetworkSite.Idling_time_average) * 100).ToString("F1") : (rowValues.Idling_time_average - rowValuesNetworkSite.Idling_time_average) == 0f ? strDefaultVCR : stringNA));

            // Level of service is turned into text by LOStoStr_Site and is not subtracted, so the
            // difference and percentage cells show stringNA.
            rowIntersectionLOS.Cells.Add(createUnitCell(""));
            rowIntersectionLOS.Cells.Add(createValueCell(LOStoStr_Site(rowValuesNetworkSite.Level_of_service)));
            rowIntersectionLOS.Cells.Add(createValueCell(LOStoStr_Site(rowValues.Level_of_service)));
            rowIntersectionLOS.Cells.Add(createValueCell(stringNA));
            rowIntersectionLOS.Cells.Add(createValueCell(stringNA));

            // Third hourly separator, before the queue rows.
            rowHourlySeparator3.Cells.Add(createUnitCell(""));
            rowHourlySeparator3.Cells.Add(createValueCell(""));
            rowHourlySeparator3.Cells.Add(createValueCell(""));
            rowHourlySeparator3.Cells.Add(createValueCell(""));
            rowHourlySeparator3.Cells.Add(createValueCell(""));

            // Queue options are read from the network and from Site directly, then assigned to
            // columns by the flags below. An option value of 2 selects the _mean queue fields; any
            // other value selects the _percentile fields.
            int networkPercentileQueueOption = NetworkSite.Network.Percentile_queue_option;
            int sitePercentileQueueOption = Site.ModelSetting.Percentile_queue_option;

            // bQueueMean1 belongs to column one and takes the network's option when the network
            // site is first, and the site's option otherwise. bQueueMean2 takes the other source.
            bool bQueueMean1 = bNetworkSiteFirst == true ? networkPercentileQueueOption == 2 : sitePercentileQueueOption == 2;
            bool bQueueMean2 = bNetworkSiteFirst == true ? sitePercentileQueueOption == 2 : networkPercentileQueueOption == 2;

            bool bNetworkQueueMeanDiff;
            bool bSiteQueueMeanDiff;
            // These branches choose mean or percentile for each source, for use in the difference
            // and percentage cells. With options 1 and 2 they match the display flags: both 2
            // gives mean for both, and both 1 gives percentile for both. Network 1 with site 2
            // gives network percentile and site mean, and the final branch covers network 2 with
            // site 1.
            if (networkPercentileQueueOption == 2 && sitePercentileQueueOption == 2)
            {
                bNetworkQueueMeanDiff = true;
                bSiteQueueMeanDiff = true;
            }
            else if (networkPercentileQueueOption == 1 && sitePercentileQueueOption == 1)
            {
                bNetworkQueueMeanDiff = false;
                bSiteQueueMeanDiff = false;
            }
            else if (networkPercentileQueueOption == 1 && sitePercentileQueueOption == 2)
            {
                bNetworkQueueMeanDiff = false;
                bSiteQueueMeanDiff = true;
            }
            else
            {
                bNetworkQueueMeanDiff = true;
                bSiteQueueMeanDiff = false;
            }
            // The per-source choices are mapped to columns by the same ordering rule used for
            // bQueueMean1 and bQueueMean2.
            bool bQueueMeanDiff1 = bNetworkSiteFirst == true ? bNetworkQueueMeanDiff : bSiteQueueMeanDiff;
            bool bQueueMeanDiff2 = bNetworkSiteFirst == true ? bSiteQueueMeanDiff : bNetworkQueueMeanDiff;

            // Displayed back-of-queue values for each column, in vehicles and in distance, each
            // picked between the mean and percentile fields by that column's flag.
            float backQueueVehicles1 = bQueueMean1 ? rowValuesNetworkSite.Queue_maxback_mean : rowValuesNetworkSite.Queue_maxback_percentile;
            float backQueueDistance1 = bQueueMean1 ? rowValuesNetworkSite.Queue_dist_maxback_mean : rowValuesNetworkSite.Queue_dist_maxback_percentile;
            float backQueueVehicles2 = bQueueMean2 ? rowValues.Queue_maxback_mean : rowValues.Queue_maxback_percentile;
            float backQueueDistance2 = bQueueMean2 ? rowValues.Queue_dist_maxback_mean : rowValues.Queue_dist_maxback_percentile;
            // Values used for the difference and percentage cells, picked by the diff flags. With
            // options 1 and 2 they equal the displayed values.
            float backQueueVehiclesDiff1 = bQueueMeanDiff1 ? rowValuesNetworkSite.Queue_maxback_mean : rowValuesNetworkSite.Queue_maxback_percentile;
            float backQueueDistanceDiff1 = bQueueMeanDiff1 ? rowValuesNetworkSite.Queue_dist_maxback_mean : rowValuesNetworkSite.Queue_dist_maxback_percentile;
            float backQueueVehiclesDiff2 = bQueueMeanDiff2 ? rowValues.Queue_maxback_mean : rowValues.Queue_maxback_percentile;
            float backQueueDistanceDiff2 = bQueueMeanDiff2 ? rowValues.Queue_dist_maxback_mean : rowValues.Queue_dist_maxback_percentile;

            // The value cells show the display values, while the difference and percentage use the
            // diff values with the usual zero-base rule: 8.0 then 10.0 vehicles gives 2.0 and
            // 25.0.
            rowBackQueueVehicles.Cells.Add(createUnitCell(stringVehicles));
            rowBackQueueVehicles.Cells.Add(createValueCell(backQueueVehicles1.ToString("F1")));
            rowBackQueueVehicles.Cells.Add(createValueCell(backQueueVehicles2.ToString("F1")));
            rowBackQueueVehicles.Cells.Add(createValueCell((backQueueVehiclesDiff2 - backQueueVehiclesDiff1).ToString("F1")));
            rowBackQueueVehicles.Cells.Add(createValueCell(backQueueVehiclesDiff1 != 0f ? (((backQueueVehiclesDiff2 - backQueueVehiclesDiff1) / backQueueVehiclesDiff1) * 100).ToString("F1") : (backQueueVehiclesDiff2 - backQueueVehiclesDiff1) == 0f ? strDefaultVCR : stringNA));

            // Back-of-queue distance, labelled in feet or metres by the first site's Units.
            rowBackQueueDistance.Cells.Add(createUnitCell(stringFeet));
            rowBackQueueDistance.Cells.Add(createValueCell(backQueueDistance1.ToString("F1")));
            rowBackQueueDistance.Cells.Add(createValueCell(backQueueDistance2.ToString("F1")));
            rowBackQueueDistance.Cells.Add(createValueCell((backQueueDistanceDiff2 - backQueueDistanceDiff1).ToString("F1")));
            rowBackQueueDistance.Cells.Add(createValueCell(backQueueDistanceDiff1 != 0f ? (((backQueueDistanceDiff2 - backQueueDistanceDiff1) / backQueueDistanceDiff1) * 100).ToString("F1") : (backQueueDistanceDiff2 - backQueueDistanceDiff1) == 0f ? strDefaultVCR : stringNA));

            // Queue storage ratio from Queue_storage_ratio_avg, with no unit label and two
            // decimals.
            rowQueueStorageRatioWorstLane.Cells.Add(createUnitCell(""));
            rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(rowValuesNetworkSite.Queue_storage_ratio_avg.ToString("F2")));
            rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(rowValues.Queue_storage_ratio_avg.ToString("F2")));
            rowQueueStorageRatioWorstLane.Cells.Add(createValueCell((rowValues.Queue_storage_ratio_avg - rowValuesNetworkSite.Queue_storage_ratio_avg).ToString("F2")));
            rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(rowValuesNetworkSite.Queue_storage_ratio_avg != 0f ? (((rowValues.Queue_storage_ratio_avg - rowValuesNetworkSite.Queue_storage_ratio_avg) / rowValuesNetworkSite.Queue_storage_ratio_avg) * 100).ToString("F1") : (rowValues.Queue_storage_ratio_avg - rowValuesNetworkSite.Queue_storage_ratio_avg) == 0f ? strDefaultVCR : stringNA));

            // Total stops print with no decimals under the per-hour label.
            rowTotalEffectiveStops.Cells.Add(createUnitCell(stringVehicles_Hr));
            rowTotalEffectiveStops.Cells.Add(createValueCell(rowValuesNetworkSite.Stops_total.ToString("F0")));
            rowTotalEffectiveStops.Cells.Add(createValueCell(rowValues.Stops_total.ToString("F0")));
            rowTotalEffectiveStops.Cells.Add(createValueCell((rowValues.Stops_total - rowValuesNetworkSite.Stops_total).ToString("F0")));
            rowTotalEffectiveStops.Cells.Add(createValueCell(rowValuesNetworkSite.Stops_total != 0f ? (((rowValues.Stops_total - rowValuesNetworkSite.Stops_total) / rowValuesNetworkSite.Stops_total) * 100).ToString("F1") : (rowValues.Stops_total - rowValuesNetworkSite.Stops_total) == 0f ? strDefaultVCR : stringNA));

            // Stop rate and the proportion-queued row below are unitless and print to two places:
            // 0.40 then 0.50 gives 0.10 and 25.0.
            rowEffectiveStopRate.Cells.Add(createUnitCell(""));
            rowEffectiveStopRate.Cells.Add(createValueCell(rowValuesNetworkSite.Stop_rate.ToString("F2")));
            rowEffectiveStopRate.Cells.Add(createValueCell(rowValues.Stop_rate.ToString("F2")));
            rowEffectiveStopRate.Cells.Add(createValueCell((rowValues.Stop_rate - rowValuesNetworkSite.Stop_rate).ToString("F2")));
            rowEffectiveStopRate.Cells.Add(createValueCell(rowValuesNetworkSite.Stop_rate != 0f ? (((rowValues.Stop_rate - rowValuesNetworkSite.Stop_rate) / rowValuesNetworkSite.Stop_rate) * 100).ToString("F1") : (rowValues.Stop_rate - rowValuesNetworkSite.Stop_rate) == 0f ? strDefaultVCR : stringNA));

            rowProportionQueued.Cells.Add(createUnitCell(""));
            rowProportionQueued.Cells.Add(createValueCell(rowValuesNetworkSite.Proportion_queued.ToString("F2")));
            rowProportionQueued.Cells.Add(createValueCell(rowValues.Proportion_queued.ToString("F2")));
            rowProportionQueued.Cells.Add(createValueCell((rowValues.Proportion_queued - rowValuesNetworkSite.Proportion_queued).ToString("F2")));
            rowProportionQueued.Cells.Add(createValueCell(rowValuesNetworkSite.Proportion_queued != 0f ? (((rowValues.Proportion_queued - rowValuesNetworkSite.Proportion_queued) / rowValuesNetworkSite.Proportion_queued) * 100).ToString("F1") : (rowValues.Proportion_queued - rowValuesNetworkSite.Proportion_queued) == 0f ? strDefaultVCR : stringNA));

            // Performance index, unitless, one decimal place.
            rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(rowValuesNetworkSite.Performance_index.ToString("F1")));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(rowValues.Performance_index.ToString("F1")));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell((rowValues.Performance_index - rowValuesNetworkSite.Performance_index).ToString("F1")));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(rowValuesNetworkSite.Performance_index != 0f ? (((rowValues.Performance_index - rowValuesNetworkSite.Performance_index) / rowValuesNetworkSite.Performance_index) * 100).ToString("F1") : (rowValues.Performance_index - rowValuesNetworkSite.Performance_index) == 0f ? strDefaultVCR : stringNA));

            // Fourth hourly separator, before the cost and emission rows.
            rowHourlySeparator4.Cells.Add(createUnitCell(""));
            rowHourlySeparator4.Cells.Add(createValueCell(""));
            rowHourlySeparator4.Cells.Add(createValueCell(""));
            rowHourlySeparator4.Cells.Add(createValueCell(""));
            rowHourlySeparator4.Cells.Add(createValueCell(""));

            // Operating cost per hour, labelled with the currency unit built from Costunit, two
            // decimals.
            rowOperatingCostTotal.Cells.Add(createUnitCell(stringDollars_Hr));
            rowOperatingCostTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Operating_cost_total.ToString("F2")));
            rowOperatingCostTotal.Cells.Add(createValueCell(rowValues.Operating_cost_total.ToString("F2")));
            rowOperatingCostTotal.Cells.Add(createValueCell((rowValues.Operating_cost_total - rowValuesNetworkSite.Operating_cost_total).ToString("F2")));
            rowOperatingCostTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Operating_cost_total != 0f ? (((rowValues.Operating_cost_total - rowValuesNetworkSite.Operating_cost_total) / rowValuesNetworkSite.Operating_cost_total) * 100).ToString("F1") : (rowValues.Operating_cost_total - rowValuesNetworkSite.Operating_cost_total) == 0f ? strDefaultVCR : stringNA));

            // Fuel consumption per hour, labelled in gallons or litres by Units.
            rowFuelConsumptionTotal.Cells.Add(createUnitCell(stringFuelConsumptionLiters_Hr));
            rowFuelConsumptionTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Fuel_consumption_total.ToString("F1")));
            rowFuelConsumptionTotal.Cells.Add(createValueCell(rowValues.Fuel_consumption_total.ToString("F1")));
            rowFuelConsumptionTotal.Cells.Add(createValueCell((rowValues.Fuel_consumption_total - rowValuesNetworkSite.Fuel_consumption_total).ToString("F1")));
            rowFuelConsumptionTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Fuel_consumption_total != 0f ? (((rowValues.Fuel_consumption_total - rowValuesNetworkSite.Fuel_consumption_total) / rowValuesNetworkSite.Fuel_consumption_total) * 100).ToString("F1") : (rowValues.Fuel_consumption_total - rowValuesNetworkSite.Fuel_consumption_total) == 0f ? strDefaultVCR : stringNA));

            // Carbon dioxide per hour with one decimal place.
            rowCarbonDioxideTotal.Cells.Add(createUnitCell(stringCO2_Hr));
            rowCarbonDioxideTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Carbon_dioxide_total.ToString("F1")));
            rowCarbonDioxideTotal.Cells.Add(createValueCell(rowValues.Carbon_dioxide_total.ToString("F1")));
            rowCarbonDioxideTotal.Cells.Add(createValueCell((rowValues.Carbon_dioxide_total - rowValuesNetworkSite.Carbon_dioxide_total).ToString("F1")));
            rowCarbonDioxideTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Carbon_dioxide_total != 0f ? (((rowValues.Carbon_dioxide_total - rowValuesNetworkSite.Carbon_dioxide_total) / rowValuesNetworkSite.Carbon_dioxide_total) * 100).ToString("F1") : (rowValues.Carbon_dioxide_total - rowValuesNetworkSite.Carbon_dioxide_total) == 0f ? strDefaultVCR : stringNA));

            // Hydrocarbons, and the carbon monoxide and NOx rows below, reuse the per-hour mass
            // label and print three decimals, which keeps small quantities visible.
            rowHydrocarbonsTotal.Cells.Add(createUnitCell(stringCO2_Hr));
            rowHydrocarbonsTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Hydrocarbons_total.ToString("F3")));
            rowHydrocarbonsTotal.Cells.Add(createValueCell(rowValues.Hydrocarbons_total.ToString("F3")));
            rowHydrocarbonsTotal.Cells.Add(createValueCell((rowValues.Hydrocarbons_total - rowValuesNetworkSite.Hydrocarbons_total).ToString("F3")));
            rowHydrocarbonsTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Hydrocarbons_total != 0f ? (((rowValues.Hydrocarbons_total - rowValuesNetworkSite.Hydrocarbons_total) / rowValuesNetworkSite.Hydrocarbons_total) * 100).ToString("F1") : (rowValues.Hydrocarbons_total - rowValuesNetworkSite.Hydrocarbons_total) == 0f ? strDefaultVCR : stringNA));

            rowCarbonMonoxideTotal.Cells.Add(createUnitCell(stringCO2_Hr));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Carbon_monoxide_total.ToString("F3")));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(rowValues.Carbon_monoxide_total.ToString("F3")));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell((rowValues.Carbon_monoxide_total - rowValuesNetworkSite.Carbon_monoxide_total).ToString("F3")));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Carbon_monoxide_total != 0f ? (((rowValues.Carbon_monoxide_total - rowValuesNetworkSite.Carbon_monoxide_total) / rowValuesNetworkSite.Carbon_monoxide_total) * 100).ToString("F1") : (rowValues.Carbon_monoxide_total - rowValuesNetworkSite.Carbon_monoxide_total) == 0f ? strDefaultVCR : stringNA));

            rowNOxTotal.Cells.Add(createUnitCell(stringCO2_Hr));
            rowNOxTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Nox_total.ToString("F3")));
            rowNOxTotal.Cells.Add(createValueCell(rowValues.Nox_total.ToString("F3")));
            rowNOxTotal.Cells.Add(createValueCell((rowValues.Nox_total - rowValuesNetworkSite.Nox_total).ToString("F3")));
            rowNOxTotal.Cells.Add(createValueCell(rowValuesNetworkSite.Nox_total != 0f ? (((rowValues.Nox_total - rowValuesNetworkSite.Nox_total) / rowValuesNetworkSite.Nox_total) * 100).ToString("F1") : (rowValues.Nox_total - rowValuesNetworkSite.Nox_total) == 0f ? strDefaultVCR : stringNA));
            
            // The footer row gets five empty cells, matching the five columns above it.
            rowHourlyFooter.Cells.Add(createUnitCell(""));
            rowHourlyFooter.Cells.Add(createUnitCell(""));
            rowHourlyFooter.Cells.Add(createUnitCell(""));
            rowHourlyFooter.Cells.Add(createUnitCell(""));
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            // The first footnote group is emptied and rebuilt from the dictionary on every build,
            // so footnote rows do not pile up. When no version starts with "9.0", the dictionary
            // passed in holds no entries.
            tablerowgroupNumberedFootnote.Rows.Clear();
            PopulateFootnotes(tablerowgroupNumberedFootnote, footnotesNumbered);

            // Each column's hours per year is shown above the annual tables, so a reader can see
            // when the two columns use different multipliers.
            runHoursPerYear1.Text = networkSiteHoursPerYear.ToString();
            runHoursPerYear2.Text = siteHoursPerYear.ToString();

            // Annual vehicle header, with the same five headings as the hourly table.
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonUnits") as string, TextAlignment.Left));
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite1") as string, TextAlignment.Right));
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite2") as string, TextAlignment.Right));
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonDifference") as string, TextAlignment.Right));
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonPercentDifference") as string, TextAlignment.Right));

            // Each annual figure is the column's hourly total times that column's own hours per
            // year, and the comparison cells are computed on those products. For example, 1200 ×
            // 8760 = 10,512,000 and 1300 × 8000 = 10,400,000 give -112,000 and -1.1, while the
            // hourly row shows +8.3. N0 prints no decimals, with group separators from the current
            // culture.
            rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(stringVehiclesYr));
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((rowValuesNetworkSite.Flow_total * networkSiteHoursPerYear).ToString("N0")));
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((rowValues.Flow_total * siteHoursPerYear).ToString("N0")));
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell(((rowValues.Flow_total * siteHoursPerYear) - (rowValuesNetworkSite.Flow_total * networkSiteHoursPerYear)).ToString("N0")));
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((rowValuesNetworkSite.Flow_total * networkSiteHoursPerYear) != 0f ? ((((rowValues.Flow_total * siteHoursPerYear) - (rowValuesNetworkSite.Flow_total * networkSiteHoursPerYear)) / (rowValuesNetworkSite.Flow_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValues.Flow_total * siteHoursPerYear) - (rowValuesNetworkSite.Flow_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

            // Annual arrival flows come from the _capconstr field, with the same multiplication.
            rowAnnualArrivalFlowsTotal.Cells.Add(createUnitCell(stringVehiclesYr));
            rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell((rowValuesNetworkSite.Flow_total_capconstr * networkSiteHoursPerYear).ToString("N0")));
            rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell((rowValues.Flow_total_capconstr * siteHoursPerYear).ToString("N0")));
            rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell(((rowValues.Flow_total_capconstr * siteHoursPerYear) - (rowValuesNetworkSite.Flow_total_capconstr * networkSiteHoursPerYear)).ToString("N0")));
            rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell((rowValuesNetworkSite.Flow_total_capconstr * networkSiteHoursPerYear) != 0f ? ((((rowValues.Flow_total_capconstr * siteHoursPerYear) - (rowValuesNetworkSite.Flow_total_capconstr * networkSiteHoursPerYear)) / (rowValuesNetworkSite.Flow_total_capconstr * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValues.Flow_total_capconstr * siteHoursPerYear) - (rowValuesNetworkSite.Flow_total_capconstr * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

            // Annual delay is total control delay per hour times hours per year, labelled
            // vehicle-hours per year.
            rowAnnualDelay.Cells.Add(createUnitCell(stringVehiclesHrYr));
            rowAnnualDelay.Cells.Add(createValueCell((rowValuesNetworkSite.Delay_control_total * networkSiteHoursPerYear).ToString("N0")));
            rowAnnualDelay.Cells.Add(createValueCell((rowValues.Delay_control_total * siteHoursPerYear).ToString("N0")));
            rowAnnualDelay.Cells.Add(createValueCell(((rowValues.Delay_control_total * siteHoursPerYear) - (rowValuesNetworkSite.Delay_control_total * networkSiteHoursPerYear)).ToString("N0")));
            rowAnnualDelay.Cells.Add(createValueCell((rowValuesNetworkSite.Delay_control_total * networkSiteHoursPerYear) != 0f ? ((((rowValues.Delay_control_total * siteHoursPerYear) - (rowValuesNetworkSite.Delay_control_total * networkSiteHoursPerYear)) / (rowValuesNetworkSite.Delay_control_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValues.Delay_control_total * siteHoursPerYear) - (rowValuesNetworkSite.Delay_control_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

            // Annual stops, using the same per-column multiplication and the vehicles-per-year
            // label.
            rowAnnualEffectiveStops.Cells.Add(createUnitCell(stringVehiclesYr));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((rowValuesNetworkSite.Stops_total * networkSiteHoursPerYear).ToString("N0")));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((rowValues.Stops_total * siteHoursPerYear).ToString("N0")));
            rowAnnualEffectiveStops.Cells.Add(createValueCell(((rowValues.Stops_total * siteHoursPerYear) - (rowValuesNetworkSite.Stops_total * networkSiteHoursPerYear)).ToString("N0")));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((rowValuesNetworkSite.Stops_total * networkSiteHoursPerYear) != 0f ? ((((rowValues.Stops_total * siteHoursPerYear) - (rowValuesNetworkSite.Stops_total * networkSiteHoursPerYear)) / (rowValuesNetworkSite.Stops_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValues.Stops_total * siteHoursPerYear) - (rowValuesNetworkSite.Stops_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

            // Annual travel distance, in vehicle-miles or vehicle-kilometres per year.
            rowAnnualTravelDistance.Cells.Add(createUnitCell(stringVehiclesMiles_Yr));
            rowAnnualTravelDistance.Cells.Add(createValueCell((rowValuesNetworkSite.Travel_distance_total * networkSiteHoursPerYear).ToString("N0")));
            rowAnnualTravelDistance.Cells.Add(createValueCell((rowValues.Travel_distance_total * siteHoursPerYear).ToString("N0")));
            rowAnnualTravelDistance.Cells.Add(createValueCell(((rowValues.Travel_distance_total * siteHoursPerYear) - (rowValuesNetworkSite.Travel_distance_total * networkSiteHoursPerYear)).ToString("N0")));
            rowAnnualTravelDistance.Cells.Add(createValueCell((rowValuesNetworkSite.Travel_distance_total * networkSiteHoursPerYear) != 0f ? ((((rowValues.Travel_distance_total * siteHoursPerYear) - (rowValuesNetworkSite.Travel_distance_total * networkSiteHoursPerYear)) / (rowValuesNetworkSite.Travel_distance_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValues.Travel_distance_total * siteHoursPerYear) - (rowValuesNetworkSite.Travel_distance_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

            // Annual travel time, labelled vehicle-hours per year.
            rowAnnualTravelTime.Cells.Add(createUnitCell(stringVehiclesHrYr));
            rowAnnualTravelTime.Cells.Add(createValueCell((rowValuesNetworkSite.Travel_time_total * networkSiteHoursPerYear).ToString("N0")));
            rowAnnualTravelTime.Cells.Add(createValueCell((rowValues.Travel_time_total * siteHoursPerYear).ToString("N0")));
            rowAnnualTravelTime.Cells.Add(createValueCell(((rowValues.Travel_time_total * siteHoursPerYear) - (rowValuesNetworkSite.Travel_time_total * networkSiteHoursPerYear)).ToString("N0")));
            rowAnnualTravelTime.Cells.Add(createValueCell((rowValuesNetworkSite.Travel_time_total * networkSiteHoursPerYear) != 0f ? ((((rowValues.Travel_time_total * siteHoursPerYear) - (rowValuesNetworkSite.Travel_time_total * networkSiteHoursPerYear)) / (rowValuesNetworkSite.Travel_time_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValues.Travel_time_total * siteHoursPerYear) - (rowValuesNetworkSite.Travel_time_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

            // Separator between the traffic rows and the cost and emission rows of the annual
            // table.
            rowAnnualSeparator1.Cells.Add(createUnitCell(""));
            rowAnnualSeparator1.Cells.Add(createValueCell(""));
            rowAnnualSeparator1.Cells.Add(createValueCell(""));
            rowAnnualSeparator1.Cells.Add(createValueCell(""));
            rowAnnualSeparator1.Cells.Add(createValueCell(""));

            // Annual operating cost uses the per-year currency label. At N0 the hourly cents are
            // lost: 12.34 × 8760 = 108,098.4 prints as 108,098.
            rowAnnualOperatingCost.Cells.Add(createUnitCell(stringDollars_Yr));
            rowAnnualOperatingCost.Cells.Add(createValueCell((rowValuesNetworkSite.Operating_cost_total * networkSiteHoursPerYear).ToString("N0")));
            rowAnnualOperatingCost.Cells.Add(createValueCell((rowValues.Operating_cost_total * siteHoursPerYear).ToString("N0")));
            rowAnnualOperatingCost.Cells.Add(createValueCell(((rowValues.Operating_cost_total * siteHoursPerYear) - (rowValuesNetworkSite.Operating_cost_total * networkSiteHoursPerYear)).ToString("N0")));
            rowAnnualOperatingCost.Cells.Add(createValueCell((rowValuesNetworkSite.Operating_cost_total * networkSiteHoursPerYear) != 0f ? ((((rowValues.Operating_cost_total * siteHoursPerYear) - (rowValuesNetworkSite.Operating_cost_total * networkSiteHoursPerYear)) / (rowValuesNetworkSite.Operating_cost_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValues.Operating_cost_total * siteHoursPerYear) - (rowValuesNetworkSite.Operating_cost_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

            // Annual fuel consumption, labelled in gallons or litres per year.
            rowAnnualFuelConsumption.Cells.Add(createUnitCell(stringFuelConsumptionLiters_Yr));
            rowAnnualFuelConsumption.Cells.Add(createValueCell((rowValuesNetworkSite.Fuel_consumption_total * networkSiteHoursPerYear).ToString("N0")));
            rowAnnualFuelConsumption.Cells.Add(createValueCell((rowValues.Fuel_consumption_total * siteHoursPerYear).ToString("N0")));
            rowAnnualFuelConsumption.Cells.Add(createValueCell(((rowValues.Fuel_consumption_total * siteHoursPerYear) - (rowValuesNetworkSite.Fuel_consumption_total * networkSiteHoursPerYear)).ToString("N0")));
            rowAnnualFuelConsumption.Cells.Add(createValueCell((rowValuesNetworkSite.Fuel_consumption_total * networkSiteHoursPerYear) != 0f ? ((((rowValues.Fuel_consumption_total * siteHoursPerYear) - (rowValuesNetworkSite.Fuel_consumption_total * networkSiteHoursPerYear)) / (rowValuesNetworkSite.Fuel_consumption_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValues.Fuel_consumption_total * siteHoursPerYear) - (rowValuesNetworkSite.Fuel_consumption_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

            // Annual carbon dioxide, whole numbers under the per-year mass label.
            rowAnnualCarbonDioxide.Cells.Add(createUnitCell(stringCO2_Yr));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell((rowValuesNetworkSite.Carbon_dioxide_total * networkSiteHoursPerYear).ToString("N0")));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell((rowValues.Carbon_dioxide_total * siteHoursPerYear).ToString("N0")));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell(((rowValues.Carbon_dioxide_total * siteHoursPerYear) - (rowValuesNetworkSite.Carbon_dioxide_total * networkSiteHoursPerYear)).ToString("N0")));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell((rowValuesNetworkSite.Carbon_dioxide_total * networkSiteHoursPerYear) != 0f ? ((((rowValues.Carbon_dioxide_total * siteHoursPerYear) - (rowValuesNetworkSite.Carbon_dioxide_total * networkSiteHoursPerYear)) / (rowValuesNetworkSite.Carbon_dioxide_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValues.Carbon_dioxide_total * siteHoursPerYear) - (rowValuesNetworkSite.Carbon_dioxide_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

            // Emissions printed to three decimals per hour become whole numbers per year: 0.125 ×
            // 8760 = 1,095.
            rowAnnualHydrocarbons.Cells.Add(createUnitCell(stringCO2_Yr));
            rowAnnualHydrocarbons.Cells.Add(createValueCell((rowValuesNetworkSite.Hydrocarbons_total * networkSiteHoursPerYear).ToString("N0")));
            rowAnnualHydrocarbons.Cells.Add(createValueCell((rowValues.Hydrocarbons_total * siteHoursPerYear).ToString("N0")));
            rowAnnualHydrocarbons.Cells.Add(createValueCell(((rowValues.Hydrocarbons_total * siteHoursPerYear) - (rowValuesNetworkSite.Hydrocarbons_total * networkSiteHoursPerYear)).ToString("N0")));
            rowAnnualHydrocarbons.Cells.Add(createValueCell((rowValuesNetworkSite.Hydrocarbons_total * networkSiteHoursPerYear) != 0f ? ((((rowValues.Hydrocarbons_total * siteHoursPerYear) - (rowValuesNetworkSite.Hydrocarbons_total * networkSiteHoursPerYear)) / (rowValuesNetworkSite.Hydrocarbons_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValues.Hydrocarbons_total * siteHoursPerYear) - (rowValuesNetworkSite.Hydrocarbons_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

            rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(stringCO2_Yr));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((rowValuesNetworkSite.Carbon_monoxide_total * networkSiteHoursPerYear).ToString("N0")));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((rowValues.Carbon_monoxide_total * siteHoursPerYear).ToString("N0")));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell(((rowValues.Carbon_monoxide_total * siteHoursPerYear) - (rowValuesNetworkSite.Carbon_monoxide_total * networkSiteHoursPerYear)).ToString("N0")));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((rowValuesNetworkSite.Carbon_monoxide_total * networkSiteHoursPerYear) != 0f ? ((((rowValues.Carbon_monoxide_total * siteHoursPerYear) - (rowValuesNetworkSite.Carbon_monoxide_total * networkSiteHoursPerYear)) / (rowValuesNetworkSite.Carbon_monoxide_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValues.Carbon_monoxide_total * siteHoursPerYear) - (rowValuesNetworkSite.Carbon_monoxide_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

            rowAnnualNOx.Cells.Add(createUnitCell(stringCO2_Yr));
            rowAnnualNOx.Cells.Add(createValueCell((rowValuesNetworkSite.Nox_total * networkSiteHoursPerYear).ToString("N0")));
            rowAnnualNOx.Cells.Add(createValueCell((rowValues.Nox_total * siteHoursPerYear).ToString("N0")));
            rowAnnualNOx.Cells.Add(createValueCell(((rowValues.Nox_total * siteHoursPerYear) - (rowValuesNetworkSite.Nox_total * networkSiteHoursPerYear)).ToString("N0")));
            rowAnnualNOx.Cells.Add(createValueCell((rowValuesNetworkSite.Nox_total * networkSiteHoursPerYear) != 0f ? ((((rowValues.Nox_total * siteHoursPerYear) - (rowValuesNetworkSite.Nox_total * networkSiteHoursPerYear)) / (rowValuesNetworkSite.Nox_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValues.Nox_total * siteHoursPerYear) - (rowValuesNetworkSite.Nox_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

            // The annual footer gets five empty cells so it spans all columns.
            rowAnnualFooter.Cells.Add(createUnitCell(""));
            rowAnnualFooter.Cells.Add(createValueCell(""));
            rowAnnualFooter.Cells.Add(createValueCell(""));
            rowAnnualFooter.Cells.Add(createValueCell(""));
            rowAnnualFooter.Cells.Add(createValueCell(""));

            // Pedestrian tables are shown only when both sites are signals and both have running
            // pedestrian movements. Otherwise their two sections are taken out of the document.
            if (siteNetworkSite.IsSignals && site.IsSignals && siteNetworkSite.HasRunningMovementPeds && site.HasRunningMovementPeds)
            {
                // The hourly pedestrian section goes straight after the annual vehicle table, and
                // the annual pedestrian section after that. The inner test runs while the hourly
                // section is being put back; the else branch below removes both sections together.
                if (!document.Blocks.Contains(sectionHourlyPedTable))
                {
                    document.Blocks.InsertAfter(sectionAnnualTable, sectionHourlyPedTable);
                    if (!document.Blocks.Contains(sectionAnnualPedTable))
                    {
                        document.Blocks.InsertAfter(sectionHourlyPedTable, sectionAnnualPedTable);
                    }
                }

                // Per-hour pedestrian totals for each column, read only inside this branch.
                Output_site_pedestrian rowValuesNetworkSitePed = outputsetNetworkSite.OutputSitePed;
                Output_site_pedestrian rowValuesPed = outputset.OutputSitePed;

                // Hourly pedestrian header, with the same five headings as the vehicle table.
                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonUnits") as string, TextAlignment.Left));
                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite1") as string, TextAlignment.Right));
                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite2") as string, TextAlignment.Right));
                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonDifference") as string, TextAlignment.Right));
                rowTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonPercentDifference") as string, TextAlignment.Right));

                // Pedestrian travel speed uses the same speed label as vehicles.
                rowPedTravelSpeed.Cells.Add(createUnitCell(stringMilesPerHr));
                rowPedTravelSpeed.Cells.Add(createValueCell(rowValuesNetworkSitePed.Travel_speed.ToString("F1")));
                rowPedTravelSpeed.Cells.Add(createValueCell(rowValuesPed.Travel_speed.ToString("F1")));
                rowPedTravelSpeed.Cells.Add(createValueCell((rowValuesPed.Travel_speed - rowValuesNetworkSitePed.Travel_speed).ToString("F1")));
                rowPedTravelSpeed.Cells.Add(createValueCell(rowValuesNetworkSitePed.Travel_speed != 0f ? (((rowValuesPed.Travel_speed - rowValuesNetworkSitePed.Travel_speed) / rowValuesNetworkSitePed.Travel_speed) * 100).ToString("F1") : (rowValuesPed.Travel_speed - rowValuesNetworkSitePed.Travel_speed) == 0f ? strDefaultVCR : stringNA));

                // Pedestrian travel distance, labelled in pedestrian-miles or
                // pedestrian-kilometres per hour.
                rowPedTravelDistanceTotal.Cells.Add(createUnitCell(stringPedMiles_Hr));
                rowPedTravelDistanceTotal.Cells.Add(createValueCell(rowValuesNetworkSitePed.Travel_distance_total.ToString("F1")));
                rowPedTravelDistanceTotal.Cells.Add(createValueCell(rowValuesPed.Travel_distance_total.ToString("F1")));
                rowPedTravelDistanceTotal.Cells.Add(createValueCell((rowValuesPed.Travel_distance_total - rowValuesNetworkSitePed.Travel_distance_total).ToString("F1")));
                rowPedTravelDistanceTotal.Cells.Add(createValueCell(rowValuesNetworkSitePed.Travel_distance_total != 0f ? (((rowValuesPed.Travel_distance_total - rowValuesNetworkSitePed.Travel_distance_total) / rowValuesNetworkSitePed.Travel_distance_total) * 100).ToString("F1") : (rowValuesPed.Travel_distance_total - rowValuesNetworkSitePed.Travel_distance_total) == 0f ? strDefaultVCR : stringNA));

                // Pedestrian travel time, with the pedestrian-hours-per-hour label.
                rowPedTravelTimeTotal.Cells.Add(createUnitCell(stringPedsHrPerson_Hr));
                rowPedTravelTimeTotal.Cells.Add(createValueCell(rowValuesNetworkSitePed.Travel_time_total.ToString("F1")));
                rowPedTravelTimeTotal.Cells.Add(createValueCell(rowValuesPed.Travel_time_total.ToString("F1")));
                rowPedTravelTimeTotal.Cells.Add(createValueCell((rowValuesPed.Travel_time_total - rowValuesNetworkSitePed.Travel_time_total).ToString("F1")));
                rowPedTravelTimeTotal.Cells.Add(createValueCell(rowValuesNetworkSitePed.Travel_time_total != 0f ? (((rowValuesPed.Travel_time_total - rowValuesNetworkSitePed.Travel_time_total) / rowValuesNetworkSitePed.Travel_time_total) * 100).ToString("F1") : (rowValuesPed.Travel_time_total - rowValuesNetworkSitePed.Travel_time_total) == 0f ? strDefaultVCR : stringNA));

                // First pedestrian separator.
                rowHourlyPedSeparator1.Cells.Add(createUnitCell(""));
                rowHourlyPedSeparator1.Cells.Add(createValueCell(""));
                rowHourlyPedSeparator1.Cells.Add(createValueCell(""));
                rowHourlyPedSeparator1.Cells.Add(createValueCell(""));
                rowHourlyPedSeparator1.Cells.Add(createValueCell(""));

                // Pedestrian demand reads Demand_flow_total, not Flow_total, and prints with no
                // decimals.
                rowPedDemandFlowsTotal.Cells.Add(createUnitCell(stringPedsPerson_Hr));
                rowPedDemandFlowsTotal.Cells.Add(createValueCell(rowValuesNetworkSitePed.Demand_flow_total.ToString("F0")));
                rowPedDemandFlowsTotal.Cells.Add(createValueCell(rowValuesPed.Demand_flow_total.ToString("F0")));
                rowPedDemandFlowsTotal.Cells.Add(createValueCell((rowValuesPed.Demand_flow_total - rowValuesNetworkSitePed.Demand_flow_total).ToString("F0")));
                rowPedDemandFlowsTotal.Cells.Add(createValueCell(rowValuesNetworkSitePed.Demand_flow_total != 0f ? (((rowValuesPed.Demand_flow_total - rowValuesNetworkSitePed.Demand_flow_total) / rowValuesNetworkSitePed.Demand_flow_total) * 100).ToString("F1") : (rowValuesPed.Demand_flow_total - rowValuesNetworkSitePed.Demand_flow_total) == 0f ? strDefaultVCR : stringNA));

                // Pedestrian degree of saturation, unitless, three decimals.
                rowPedDegSat.Cells.Add(createUnitCell(""));
                rowPedDegSat.Cells.Add(createValueCell(rowValuesNetworkSitePed.Deg_satn.ToString("F3")));
                rowPedDegSat.Cells.Add(createValueCell(rowValuesPed.Deg_satn.ToString("F3")));
                rowPedDegSat.Cells.Add(createValueCell((rowValuesPed.Deg_satn - rowValuesNetworkSitePed.Deg_satn).ToString("F3")));
                rowPedDegSat.Cells.Add(createValueCell(rowValuesNetworkSitePed.Deg_satn != 0f ? (((rowValuesPed.Deg_satn - rowValuesNetworkSitePed.Deg_satn) / rowValuesNetworkSitePed.Deg_satn) * 100).ToString("F1") : (rowValuesPed.Deg_satn - rowValuesNetworkSitePed.Deg_satn) == 0f ? strDefaultVCR : stringNA));

                rowHourlyPedSeparator2.Cells.Add(createUnitCell(""));
                rowHourlyPedSeparator2.Cells.Add(createValueCell(""));
                rowHourlyPedSeparator2.Cells.Add(createValueCell(""));
                rowHourlyPedSeparator2.Cells.Add(createValueCell(""));
                rowHourlyPedSeparator2.Cells.Add(createValueCell(""));

                // Pedestrian total control delay keeps two decimals, like the vehicle row.
                rowPedControlDelayTotal.Cells.Add(createUnitCell(stringPedsHrPerson_Hr));
                rowPedControlDelayTotal.Cells.Add(createValueCell(rowValuesNetworkSitePed.Delay_control_total.ToString("F2")));
                rowPedControlDelayTotal.Cells.Add(createValueCell(rowValuesPed.Delay_control_total.ToString("F2")));
                rowPedControlDelayTotal.Cells.Add(createValueCell((rowValuesPed.Delay_control_total - rowValuesNetworkSitePed.Delay_control_total).ToString("F2")));
                rowPedControlDelayTotal.Cells.Add(createValueCell(rowValuesNetworkSitePed.Delay_control_total != 0f ? (((rowValuesPed.Delay_control_total - rowValuesNetworkSitePed.Delay_control_total) / rowValuesNetworkSitePed.Delay_control_total) * 100).ToString("F1") : (rowValuesPed.Delay_control_total - rowValuesNetworkSitePed.Delay_control_total) == 0f ? strDefaultVCR : stringNA));

                // Pedestrian average control delay in seconds.
                rowPedControlDelayAverage.Cells.Add(createUnitCell(stringSeconds));
                rowPedControlDelayAverage.Cells.Add(createValueCell(rowValuesNetworkSitePed.Delay_control_average.ToString("F1")));
                rowPedControlDelayAverage.Cells.Add(createValueCell(rowValuesPed.Delay_control_average.ToString("F1")));
                rowPedControlDelayAverage.Cells.Add(createValueCell((rowValuesPed.Delay_control_average - rowValuesNetworkSitePed.Delay_control_average).ToString("F1")));
                rowPedControlDelayAverage.Cells.Add(createValueCell(rowValuesNetworkSitePed.Delay_control_average != 0f ? (((rowValuesPed.Delay_control_average - rowValuesNetworkSitePed.Delay_control_average) / rowValuesNetworkSitePed.Delay_control_average) * 100).ToString("F1") : (rowValuesPed.Delay_control_average - rowValuesNetworkSitePed.Delay_control_average) == 0f ? strDefaultVCR : stringNA));

                // Pedestrian worst-movement delay prints its values directly, with the usual
                // zero-base rule.
                rowPedControlDelayWorstMovement.Cells.Add(createUnitCell(stringSeconds));
                rowPedControlDelayWorstMovement.Cells.Add(createValueCell(rowValuesNetworkSitePed.Delay_control_average_worstmov.ToString("F1")));
                rowPedControlDelayWorstMovement.Cells.Add(createValueCell(rowValuesPed.Delay_control_average_worstmov.ToString("F1")));
                rowPedControlDelayWorstMovement.Cells.Add(createValueCell((rowValuesPed.Delay_control_average_worstmov - rowValuesNetworkSitePed.Delay_control_average_worstmov).ToString("F1")));
                rowPedControlDelayWorstMovement.Cells.Add(createValueCell(rowValuesNetworkSitePed.Delay_control_average_worstmov != 0f ? (((rowValuesPed.Delay_control_average_worstmov - rowValuesNetworkSitePed.Delay_control_average_worstmov) / rowValuesNetworkSitePed.Delay_control_average_worstmov) * 100).ToString("F1") : (rowValuesPed.Delay_control_average_worstmov - rowValuesNetworkSitePed.Delay_control_average_worstmov) == 0f ? strDefaultVCR : stringNA));

                // Pedestrian level of service is shown as text, with stringNA in both comparison
                // cells.
                rowPedIntersectionLOS.Cells.Add(createUnitCell(""));
                rowPedIntersectionLOS.Cells.Add(createValueCell(LOStoStr_Site(rowValuesNetworkSitePed.Level_of_service)));
                rowPedIntersectionLOS.Cells.Add(createValueCell(LOStoStr_Site(rowValuesPed.Level_of_service)));
                rowPedIntersectionLOS.Cells.Add(createValueCell(stringNA));
                rowPedIntersectionLOS.Cells.Add(createValueCell(stringNA));

                rowHourlyPedSeparator3.Cells.Add(createUnitCell(""));
                rowHourlyPedSeparator3.Cells.Add(createValueCell(""));
                rowHourlyPedSeparator3.Cells.Add(createValueCell(""));
                rowHourlyPedSeparator3.Cells.Add(createValueCell(""));
                rowHourlyPedSeparator3.Cells.Add(createValueCell(""));

                // Pedestrian total stops per hour, no decimals.
                rowPedTotalEffectiveStops.Cells.Add(createUnitCell(stringPedsPerson_Hr));
                rowPedTotalEffectiveStops.Cells.Add(createValueCell(rowValuesNetworkSitePed.Stops_total.ToString("F0")));
                rowPedTotalEffectiveStops.Cells.Add(createValueCell(rowValuesPed.Stops_total.ToString("F0")));
                rowPedTotalEffectiveStops.Cells.Add(createValueCell((rowValuesPed.Stops_total - rowValuesNetworkSitePed.Stops_total).ToString("F0")));
                rowPedTotalEffectiveStops.Cells.Add(createValueCell(rowValuesNetworkSitePed.Stops_total != 0f ? (((rowValuesPed.Stops_total - rowValuesNetworkSitePed.Stops_total) / rowValuesNetworkSitePed.Stops_total) * 100).ToString("F1") : (rowValuesPed.Stops_total - rowValuesNetworkSitePed.Stops_total) == 0f ? strDefaultVCR : stringNA));

                // Pedestrian stop rate, and the proportion-queued row below, print to two places.
                rowPedEffectiveStopRate.Cells.Add(createUnitCell(""));
                rowPedEffectiveStopRate.Cells.Add(createValueCell(rowValuesNetworkSitePed.Stop_rate.ToString("F2")));
                rowPedEffectiveStopRate.Cells.Add(createValueCell(rowValuesPed.Stop_rate.ToString("F2")));
                rowPedEffectiveStopRate.Cells.Add(createValueCell((rowValuesPed.Stop_rate - rowValuesNetworkSitePed.Stop_rate).ToString("F2")));
                rowPedEffectiveStopRate.Cells.Add(createValueCell(rowValuesNetworkSitePed.Stop_rate != 0f ? (((rowValuesPed.Stop_rate - rowValuesNetworkSitePed.Stop_rate) / rowValuesNetworkSitePed.Stop_rate) * 100).ToString("F1") : (rowValuesPed.Stop_rate - rowValuesNetworkSitePed.Stop_rate) == 0f ? strDefaultVCR : stringNA));

                rowPedProportionQueued.Cells.Add(createUnitCell(""));
                rowPedProportionQueued.Cells.Add(createValueCell(rowValuesNetworkSitePed.Proportion_queued.ToString("F2")));
                rowPedProportionQueued.Cells.Add(createValueCell(rowValuesPed.Proportion_queued.ToString("F2")));
                rowPedProportionQueued.Cells.Add(createValueCell((rowValuesPed.Proportion_queued - rowValuesNetworkSitePed.Proportion_queued).ToString("F2")));
                rowPedProportionQueued.Cells.Add(createValueCell(rowValuesNetworkSitePed.Proportion_queued != 0f ? (((rowValuesPed.Proportion_queued - rowValuesNetworkSitePed.Proportion_queued) / rowValuesNetworkSitePed.Proportion_queued) * 100).ToString("F1") : (rowValuesPed.Proportion_queued - rowValuesNetworkSitePed.Proportion_queued) == 0f ? strDefaultVCR : stringNA));

                // Pedestrian performance index, one decimal place.
                rowPedSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
                rowPedSummaryPerformanceIndex.Cells.Add(createValueCell(rowValuesNetworkSitePed.Performance_index.ToString("F1")));
                rowPedSummaryPerformanceIndex.Cells.Add(createValueCell(rowValuesPed.Performance_index.ToString("F1")));
                rowPedSummaryPerformanceIndex.Cells.Add(createValueCell((rowValuesPed.Performance_index - rowValuesNetworkSitePed.Performance_index).ToString("F1")));
                rowPedSummaryPerformanceIndex.Cells.Add(createValueCell(rowValuesNetworkSitePed.Performance_index != 0f ? (((rowValuesPed.Performance_index - rowValuesNetworkSitePed.Performance_index) / rowValuesNetworkSitePed.Performance_index) * 100).ToString("F1") : (rowValuesPed.Performance_index - rowValuesNetworkSitePed.Performance_index) == 0f ? strDefaultVCR : stringNA));

                rowHourlyPedSeparator4.Cells.Add(createUnitCell(""));
                rowHourlyPedSeparator4.Cells.Add(createValueCell(""));
                rowHourlyPedSeparator4.Cells.Add(createValueCell(""));
                rowHourlyPedSeparator4.Cells.Add(createValueCell(""));
                rowHourlyPedSeparator4.Cells.Add(createValueCell(""));

                // Pedestrian operating cost per hour, with the same currency label as vehicles.
                rowPedOperatingCostTotal.Cells.Add(createUnitCell(stringDollars_Hr));
                rowPedOperatingCostTotal.Cells.Add(createValueCell(rowValuesNetworkSitePed.Operating_cost_total.ToString("F2")));
                rowPedOperatingCostTotal.Cells.Add(createValueCell(rowValuesPed.Operating_cost_total.ToString("F2")));
                rowPedOperatingCostTotal.Cells.Add(createValueCell((rowValuesPed.Operating_cost_total - rowValuesNetworkSitePed.Operating_cost_total).ToString("F2")));
                rowPedOperatingCostTotal.Cells.Add(createValueCell(rowValuesNetworkSitePed.Operating_cost_total != 0f ? (((rowValuesPed.Operating_cost_total - rowValuesNetworkSitePed.Operating_cost_total) / rowValuesNetworkSitePed.Operating_cost_total) * 100).ToString("F1") : (rowValuesPed.Operating_cost_total - rowValuesNetworkSitePed.Operating_cost_total) == 0f ? strDefaultVCR : stringNA));

                // The hourly pedestrian footer gets five empty cells.
                rowHourlyPedFooter.Cells.Add(createUnitCell(""));
                rowHourlyPedFooter.Cells.Add(createUnitCell(""));
                rowHourlyPedFooter.Cells.Add(createUnitCell(""));
                rowHourlyPedFooter.Cells.Add(createUnitCell(""));
                rowHourlyPedFooter.Cells.Add(createUnitCell(""));

                // The annual pedestrian table shows the same two hours-per-year values as the
                // vehicle table.
                runPedHoursPerYear1.Text = networkSiteHoursPerYear.ToString();
                runPedHoursPerYear2.Text = siteHoursPerYear.ToString();

                // Annual pedestrian header, with the same five headings.
                rowAnnualTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonUnits") as string, TextAlignment.Left));
                rowAnnualTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite1") as string, TextAlignment.Right));
                rowAnnualTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite2") as string, TextAlignment.Right));
                rowAnnualTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonDifference") as string, TextAlignment.Right));
                rowAnnualTableHeaderPed.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonPercentDifference") as string, TextAlignment.Right));

                // Annual pedestrian demand is Demand_flow_total times each column's hours: 150 ×
                // 8760 = 1,314,000.
                rowAnnualPedDemandFlowsTotal.Cells.Add(createUnitCell(stringPeds_Yr));
                rowAnnualPedDemandFlowsTotal.Cells.Add(createValueCell((rowValuesNetworkSitePed.Demand_flow_total * networkSiteHoursPerYear).ToString("N0")));
                rowAnnualPedDemandFlowsTotal.Cells.Add(createValueCell((rowValuesPed.Demand_flow_total * siteHoursPerYear).ToString("N0")));
                rowAnnualPedDemandFlowsTotal.Cells.Add(createValueCell(((rowValuesPed.Demand_flow_total * siteHoursPerYear) - (rowValuesNetworkSitePed.Demand_flow_total * networkSiteHoursPerYear)).ToString("N0")));
                rowAnnualPedDemandFlowsTotal.Cells.Add(createValueCell((rowValuesNetworkSitePed.Demand_flow_total * networkSiteHoursPerYear) != 0f ? ((((rowValuesPed.Demand_flow_total * siteHoursPerYear) - (rowValuesNetworkSitePed.Demand_flow_total * networkSiteHoursPerYear)) / (rowValuesNetworkSitePed.Demand_flow_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValuesPed.Demand_flow_total * siteHoursPerYear) - (rowValuesNetworkSitePed.Demand_flow_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

                // Annual pedestrian delay, in pedestrian-hours per year.
                rowAnnualPedDelay.Cells.Add(createUnitCell(stringPedsYrPerson_Hr));
                rowAnnualPedDelay.Cells.Add(createValueCell((rowValuesNetworkSitePed.Delay_control_total * networkSiteHoursPerYear).ToString("N0")));
                rowAnnualPedDelay.Cells.Add(createValueCell((rowValuesPed.Delay_control_total * siteHoursPerYear).ToString("N0")));
                rowAnnualPedDelay.Cells.Add(createValueCell(((rowValuesPed.Delay_control_total * siteHoursPerYear) - (rowValuesNetworkSitePed.Delay_control_total * networkSiteHoursPerYear)).ToString("N0")));
                rowAnnualPedDelay.Cells.Add(createValueCell((rowValuesNetworkSitePed.Delay_control_total * networkSiteHoursPerYear) != 0f ? ((((rowValuesPed.Delay_control_total * siteHoursPerYear) - (rowValuesNetworkSitePed.Delay_control_total * networkSiteHoursPerYear)) / (rowValuesNetworkSitePed.Delay_control_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValuesPed.Delay_control_total * siteHoursPerYear) - (rowValuesNetworkSitePed.Delay_control_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

                // Annual pedestrian stops, using the pedestrians-per-year label.
                rowAnnualPedEffectiveStops.Cells.Add(createUnitCell(stringPeds_Yr));
                rowAnnualPedEffectiveStops.Cells.Add(createValueCell((rowValuesNetworkSitePed.Stops_total * networkSiteHoursPerYear).ToString("N0")));
                rowAnnualPedEffectiveStops.Cells.Add(createValueCell((rowValuesPed.Stops_total * siteHoursPerYear).ToString("N0")));
                rowAnnualPedEffectiveStops.Cells.Add(createValueCell(((rowValuesPed.Stops_total * siteHoursPerYear) - (rowValuesNetworkSitePed.Stops_total * networkSiteHoursPerYear)).ToString("N0")));
                rowAnnualPedEffectiveStops.Cells.Add(createValueCell((rowValuesNetworkSitePed.Stops_total * networkSiteHoursPerYear) != 0f ? ((((rowValuesPed.Stops_total * siteHoursPerYear) - (rowValuesNetworkSitePed.Stops_total * networkSiteHoursPerYear)) / (rowValuesNetworkSitePed.Stops_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValuesPed.Stops_total * siteHoursPerYear) - (rowValuesNetworkSitePed.Stops_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

                // Annual pedestrian travel distance, in pedestrian-miles or pedestrian-kilometres
                // per year.
                rowAnnualPedTravelDistance.Cells.Add(createUnitCell(stringPedMiles_Yr));
                rowAnnualPedTravelDistance.Cells.Add(createValueCell((rowValuesNetworkSitePed.Travel_distance_total * networkSiteHoursPerYear).ToString("N0")));
                rowAnnualPedTravelDistance.Cells.Add(createValueCell((rowValuesPed.Travel_distance_total * siteHoursPerYear).ToString("N0")));
                rowAnnualPedTravelDistance.Cells.Add(createValueCell(((rowValuesPed.Travel_distance_total * siteHoursPerYear) - (rowValuesNetworkSitePed.Travel_distance_total * networkSiteHoursPerYear)).ToString("N0")));
                rowAnnualPedTravelDistance.Cells.Add(createValueCell((rowValuesNetworkSitePed.Travel_distance_total * networkSiteHoursPerYear) != 0f ? ((((rowValuesPed.Travel_distance_total * siteHoursPerYear) - (rowValuesNetworkSitePed.Travel_distance_total * networkSiteHoursPerYear)) / (rowValuesNetworkSitePed.Travel_distance_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValuesPed.Travel_distance_total * siteHoursPerYear) - (rowValuesNetworkSitePed.Travel_distance_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

                // Annual pedestrian travel time, in pedestrian-hours per year.
                rowAnnualPedTravelTime.Cells.Add(createUnitCell(stringPedsYrPerson_Hr));
                rowAnnualPedTravelTime.Cells.Add(createValueCell((rowValuesNetworkSitePed.Travel_time_total * networkSiteHoursPerYear).ToString("N0")));
                rowAnnualPedTravelTime.Cells.Add(createValueCell((rowValuesPed.Travel_time_total * siteHoursPerYear).ToString("N0")));
                rowAnnualPedTravelTime.Cells.Add(createValueCell(((rowValuesPed.Travel_time_total * siteHoursPerYear) - (rowValuesNetworkSitePed.Travel_time_total * networkSiteHoursPerYear)).ToString("N0")));
                rowAnnualPedTravelTime.Cells.Add(createValueCell((rowValuesNetworkSitePed.Travel_time_total * networkSiteHoursPerYear) != 0f ? ((((rowValuesPed.Travel_time_total * siteHoursPerYear) - (rowValuesNetworkSitePed.Travel_time_total * networkSiteHoursPerYear)) / (rowValuesNetworkSitePed.Travel_time_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValuesPed.Travel_time_total * siteHoursPerYear) - (rowValuesNetworkSitePed.Travel_time_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

                rowAnnualPedSeparator1.Cells.Add(createUnitCell(""));
                rowAnnualPedSeparator1.Cells.Add(createValueCell(""));
                rowAnnualPedSeparator1.Cells.Add(createValueCell(""));
                rowAnnualPedSeparator1.Cells.Add(createValueCell(""));
                rowAnnualPedSeparator1.Cells.Add(createValueCell(""));

                // Annual pedestrian operating cost, with the per-year currency label.
                rowAnnualPedOperatingCost.Cells.Add(createUnitCell(stringDollars_Yr));
                rowAnnualPedOperatingCost.Cells.Add(createValueCell((rowValuesNetworkSitePed.Operating_cost_total * networkSiteHoursPerYear).ToString("N0")));
                rowAnnualPedOperatingCost.Cells.Add(createValueCell((rowValuesPed.Operating_cost_total * siteHoursPerYear).ToString("N0")));
                rowAnnualPedOperatingCost.Cells.Add(createValueCell(((rowValuesPed.Operating_cost_total * siteHoursPerYear) - (rowValuesNetworkSitePed.Operating_cost_total * networkSiteHoursPerYear)).ToString("N0")));
                rowAnnualPedOperatingCost.Cells.Add(createValueCell((rowValuesNetworkSitePed.Operating_cost_total * networkSiteHoursPerYear) != 0f ? ((((rowValuesPed.Operating_cost_total * siteHoursPerYear) - (rowValuesNetworkSitePed.Operating_cost_total * networkSiteHoursPerYear)) / (rowValuesNetworkSitePed.Operating_cost_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValuesPed.Operating_cost_total * siteHoursPerYear) - (rowValuesNetworkSitePed.Operating_cost_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

                // The annual pedestrian footer gets five empty cells.
                rowAnnualPedFooter.Cells.Add(createUnitCell(""));
                rowAnnualPedFooter.Cells.Add(createValueCell(""));
                rowAnnualPedFooter.Cells.Add(createValueCell(""));
                rowAnnualPedFooter.Cells.Add(createValueCell(""));
                rowAnnualPedFooter.Cells.Add(createValueCell(""));
            }
            else
            {
                // Both pedestrian sections leave the document. Their rows were already trimmed to
                // label cells, so nothing from an earlier build remains in them.
                document.Blocks.Remove(sectionHourlyPedTable);
                document.Blocks.Remove(sectionAnnualPedTable);
            }

            // Person tables are filled on every build that gets this far, with no signal or
            // pedestrian condition.
            Output_site_person rowValuesNetworkSitePerson = outputsetNetworkSite.OutputSitePerson;
            Output_site_person rowValuesPerson = outputset.OutputSitePerson;

            // Hourly person header, with the same five headings.
            rowTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonUnits") as string, TextAlignment.Left));
            rowTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite1") as string, TextAlignment.Right));
            rowTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite2") as string, TextAlignment.Right));
            rowTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonDifference") as string, TextAlignment.Right));
            rowTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonPercentDifference") as string, TextAlignment.Right));

            // Person travel speed, with the same speed label as vehicles.
            rowPersonTravelSpeed.Cells.Add(createUnitCell(stringMilesPerHr));
            rowPersonTravelSpeed.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Travel_speed.ToString("F1")));
            rowPersonTravelSpeed.Cells.Add(createValueCell(rowValuesPerson.Travel_speed.ToString("F1")));
            rowPersonTravelSpeed.Cells.Add(createValueCell((rowValuesPerson.Travel_speed - rowValuesNetworkSitePerson.Travel_speed).ToString("F1")));
            rowPersonTravelSpeed.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Travel_speed != 0f ? (((rowValuesPerson.Travel_speed - rowValuesNetworkSitePerson.Travel_speed) / rowValuesNetworkSitePerson.Travel_speed) * 100).ToString("F1") : (rowValuesPerson.Travel_speed - rowValuesNetworkSitePerson.Travel_speed) == 0f ? strDefaultVCR : stringNA));

            // Person travel distance, in person-miles or person-kilometres per hour.
            rowPersonTravelDistanceTotal.Cells.Add(createUnitCell(stringPersonMiles_Hr));
            rowPersonTravelDistanceTotal.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Travel_distance_total.ToString("F1")));
            rowPersonTravelDistanceTotal.Cells.Add(createValueCell(rowValuesPerson.Travel_distance_total.ToString("F1")));
            rowPersonTravelDistanceTotal.Cells.Add(createValueCell((rowValuesPerson.Travel_distance_total - rowValuesNetworkSitePerson.Travel_distance_total).ToString("F1")));
            rowPersonTravelDistanceTotal.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Travel_distance_total != 0f ? (((rowValuesPerson.Travel_distance_total - rowValuesNetworkSitePerson.Travel_distance_total) / rowValuesNetworkSitePerson.Travel_distance_total) * 100).ToString("F1") : (rowValuesPerson.Travel_distance_total - rowValuesNetworkSitePerson.Travel_distance_total) == 0f ? strDefaultVCR : stringNA));

            // Person travel time, with the person-hours-per-hour label.
            rowPersonTravelTimeTotal.Cells.Add(createUnitCell(stringPersonsHr_Hr));
            rowPersonTravelTimeTotal.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Travel_time_total.ToString("F1")));
            rowPersonTravelTimeTotal.Cells.Add(createValueCell(rowValuesPerson.Travel_time_total.ToString("F1")));
            rowPersonTravelTimeTotal.Cells.Add(createValueCell((rowValuesPerson.Travel_time_total - rowValuesNetworkSitePerson.Travel_time_total).ToString("F1")));
            rowPersonTravelTimeTotal.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Travel_time_total != 0f ? (((rowValuesPerson.Travel_time_total - rowValuesNetworkSitePerson.Travel_time_total) / rowValuesNetworkSitePerson.Travel_time_total) * 100).ToString("F1") : (rowValuesPerson.Travel_time_total - rowValuesNetworkSitePerson.Travel_time_total) == 0f ? strDefaultVCR : stringNA));

            rowHourlyPersonSeparator1.Cells.Add(createUnitCell(""));
            rowHourlyPersonSeparator1.Cells.Add(createValueCell(""));
            rowHourlyPersonSeparator1.Cells.Add(createValueCell(""));
            rowHourlyPersonSeparator1.Cells.Add(createValueCell(""));
            rowHourlyPersonSeparator1.Cells.Add(createValueCell(""));

            // Person demand reads Demand_flow_total and prints with no decimals.
            rowPersonDemandFlowsTotal.Cells.Add(createUnitCell(stringPersons_Hr));
            rowPersonDemandFlowsTotal.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Demand_flow_total.ToString("F0")));
            rowPersonDemandFlowsTotal.Cells.Add(createValueCell(rowValuesPerson.Demand_flow_total.ToString("F0")));
            rowPersonDemandFlowsTotal.Cells.Add(createValueCell((rowValuesPerson.Demand_flow_total - rowValuesNetworkSitePerson.Demand_flow_total).ToString("F0")));
            rowPersonDemandFlowsTotal.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Demand_flow_total != 0f ? (((rowValuesPerson.Demand_flow_total - rowValuesNetworkSitePerson.Demand_flow_total) / rowValuesNetworkSitePerson.Demand_flow_total) * 100).ToString("F1") : (rowValuesPerson.Demand_flow_total - rowValuesNetworkSitePerson.Demand_flow_total) == 0f ? strDefaultVCR : stringNA));

            // Person total control delay keeps two decimals, like the vehicle row.
            rowPersonControlDelayTotal.Cells.Add(createUnitCell(stringPersonsHr_Hr));
            rowPersonControlDelayTotal.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Delay_control_total.ToString("F2")));
            rowPersonControlDelayTotal.Cells.Add(createValueCell(rowValuesPerson.Delay_control_total.ToString("F2")));
            rowPersonControlDelayTotal.Cells.Add(createValueCell((rowValuesPerson.Delay_control_total - rowValuesNetworkSitePerson.Delay_control_total).ToString("F2")));
            rowPersonControlDelayTotal.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Delay_control_total != 0f ? (((rowValuesPerson.Delay_control_total - rowValuesNetworkSitePerson.Delay_control_total) / rowValuesNetworkSitePerson.Delay_control_total) * 100).ToString("F1") : (rowValuesPerson.Delay_control_total - rowValuesNetworkSitePerson.Delay_control_total) == 0f ? strDefaultVCR : stringNA));

            // Person average control delay in seconds.
            rowPersonControlDelayAverage.Cells.Add(createUnitCell(stringSeconds));
            rowPersonControlDelayAverage.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Delay_control_average.ToString("F1")));
            rowPersonControlDelayAverage.Cells.Add(createValueCell(rowValuesPerson.Delay_control_average.ToString("F1")));
            rowPersonControlDelayAverage.Cells.Add(createValueCell((rowValuesPerson.Delay_control_average - rowValuesNetworkSitePerson.Delay_control_average).ToString("F1")));
            rowPersonControlDelayAverage.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Delay_control_average != 0f ? (((rowValuesPerson.Delay_control_average - rowValuesNetworkSitePerson.Delay_control_average) / rowValuesNetworkSitePerson.Delay_control_average) * 100).ToString("F1") : (rowValuesPerson.Delay_control_average - rowValuesNetworkSitePerson.Delay_control_average) == 0f ? strDefaultVCR : stringNA));

            // Person worst-movement delay follows the same "9.0" rule as the vehicle worst-case
            // rows, but here the unit cell is added inside each branch.
            if (strOutputVersionSite1Stub != "9.0" && strOutputVersionSite2Stub != "9.0")
            {
                rowPersonControlDelayWorstMovement.Cells.Add(createUnitCell(stringSeconds));
                rowPersonControlDelayWorstMovement.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Delay_control_average_worstmov.ToString("F1")));
                rowPersonControlDelayWorstMovement.Cells.Add(createValueCell(rowValuesPerson.Delay_control_average_worstmov.ToString("F1")));
                rowPersonControlDelayWorstMovement.Cells.Add(createValueCell((rowValuesPerson.Delay_control_average_worstmov - rowValuesNetworkSitePerson.Delay_control_average_worstmov).ToString("F1")));
                rowPersonControlDelayWorstMovement.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Delay_control_average_worstmov != 0f ? (((rowValuesPerson.Delay_control_average_worstmov - rowValuesNetworkSitePerson.Delay_control_average_worstmov) / rowValuesNetworkSitePerson.Delay_control_average_worstmov) * 100).ToString("F1") : (rowValuesPerson.Delay_control_average_worstmov - rowValuesNetworkSitePerson.Delay_control_average_worstmov) == 0f ? strDefaultVCR : stringNA));
            }
            else
            {
                // Four dash cells with superscript "1", matching the footnote registered by the
                // version test.
                rowPersonControlDelayWorstMovement.Cells.Add(createUnitCell(stringSeconds));
                rowPersonControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(strCapacityConstrainedFlowsFootNoteNumber, "-", TextAlignment.Right));
                rowPersonControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(strCapacityConstrainedFlowsFootNoteNumber, "-", TextAlignment.Right));
                rowPersonControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(strCapacityConstrainedFlowsFootNoteNumber, "-", TextAlignment.Right));
                rowPersonControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(strCapacityConstrainedFlowsFootNoteNumber, "-", TextAlignment.Right));
            }

            // Person total stops per hour, no decimals.
            rowPersonTotalEffectiveStops.Cells.Add(createUnitCell(stringPersons_Hr));
            rowPersonTotalEffectiveStops.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Stops_total.ToString("F0")));
            rowPersonTotalEffectiveStops.Cells.Add(createValueCell(rowValuesPerson.Stops_total.ToString("F0")));
            rowPersonTotalEffectiveStops.Cells.Add(createValueCell((rowValuesPerson.Stops_total - rowValuesNetworkSitePerson.Stops_total).ToString("F0")));
            rowPersonTotalEffectiveStops.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Stops_total != 0f ? (((rowValuesPerson.Stops_total - rowValuesNetworkSitePerson.Stops_total) / rowValuesNetworkSitePerson.Stops_total) * 100).ToString("F1") : (rowValuesPerson.Stops_total - rowValuesNetworkSitePerson.Stops_total) == 0f ? strDefaultVCR : stringNA));

            // Person stop rate, and the proportion-queued row below, print to two places.
            rowPersonEffectiveStopRate.Cells.Add(createUnitCell(""));
            rowPersonEffectiveStopRate.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Stop_rate.ToString("F2")));
            rowPersonEffectiveStopRate.Cells.Add(createValueCell(rowValuesPerson.Stop_rate.ToString("F2")));
            rowPersonEffectiveStopRate.Cells.Add(createValueCell((rowValuesPerson.Stop_rate - rowValuesNetworkSitePerson.Stop_rate).ToString("F2")));
            rowPersonEffectiveStopRate.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Stop_rate != 0f ? (((rowValuesPerson.Stop_rate - rowValuesNetworkSitePerson.Stop_rate) / rowValuesNetworkSitePerson.Stop_rate) * 100).ToString("F1") : (rowValuesPerson.Stop_rate - rowValuesNetworkSitePerson.Stop_rate) == 0f ? strDefaultVCR : stringNA));

            rowPersonProportionQueued.Cells.Add(createUnitCell(""));
            rowPersonProportionQueued.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Proportion_queued.ToString("F2")));
            rowPersonProportionQueued.Cells.Add(createValueCell(rowValuesPerson.Proportion_queued.ToString("F2")));
            rowPersonProportionQueued.Cells.Add(createValueCell((rowValuesPerson.Proportion_queued - rowValuesNetworkSitePerson.Proportion_queued).ToString("F2")));
            rowPersonProportionQueued.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Proportion_queued != 0f ? (((rowValuesPerson.Proportion_queued - rowValuesNetworkSitePerson.Proportion_queued) / rowValuesNetworkSitePerson.Proportion_queued) * 100).ToString("F1") : (rowValuesPerson.Proportion_queued - rowValuesNetworkSitePerson.Proportion_queued) == 0f ? strDefaultVCR : stringNA));

            // Person performance index, one decimal place.
            rowPersonSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
            rowPersonSummaryPerformanceIndex.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Performance_index.ToString("F1")));
            rowPersonSummaryPerformanceIndex.Cells.Add(createValueCell(rowValuesPerson.Performance_index.ToString("F1")));
            rowPersonSummaryPerformanceIndex.Cells.Add(createValueCell((rowValuesPerson.Performance_index - rowValuesNetworkSitePerson.Performance_index).ToString("F1")));
            rowPersonSummaryPerformanceIndex.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Performance_index != 0f ? (((rowValuesPerson.Performance_index - rowValuesNetworkSitePerson.Performance_index) / rowValuesNetworkSitePerson.Performance_index) * 100).ToString("F1") : (rowValuesPerson.Performance_index - rowValuesNetworkSitePerson.Performance_index) == 0f ? strDefaultVCR : stringNA));

            rowHourlyPersonSeparator4.Cells.Add(createUnitCell(""));
            rowHourlyPersonSeparator4.Cells.Add(createValueCell(""));
            rowHourlyPersonSeparator4.Cells.Add(createValueCell(""));
            rowHourlyPersonSeparator4.Cells.Add(createValueCell(""));
            rowHourlyPersonSeparator4.Cells.Add(createValueCell(""));

            // Person operating cost per hour, with the same currency label.
            rowPersonOperatingCostTotal.Cells.Add(createUnitCell(stringDollars_Hr));
            rowPersonOperatingCostTotal.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Operating_cost_total.ToString("F2")));
            rowPersonOperatingCostTotal.Cells.Add(createValueCell(rowValuesPerson.Operating_cost_total.ToString("F2")));
            rowPersonOperatingCostTotal.Cells.Add(createValueCell((rowValuesPerson.Operating_cost_total - rowValuesNetworkSitePerson.Operating_cost_total).ToString("F2")));
            rowPersonOperatingCostTotal.Cells.Add(createValueCell(rowValuesNetworkSitePerson.Operating_cost_total != 0f ? (((rowValuesPerson.Operating_cost_total - rowValuesNetworkSitePerson.Operating_cost_total) / rowValuesNetworkSitePerson.Operating_cost_total) * 100).ToString("F1") : (rowValuesPerson.Operating_cost_total - rowValuesNetworkSitePerson.Operating_cost_total) == 0f ? strDefaultVCR : stringNA));

            // The hourly person footer gets five empty cells.
            rowHourlyPersonFooter.Cells.Add(createUnitCell(""));
            rowHourlyPersonFooter.Cells.Add(createUnitCell(""));
            rowHourlyPersonFooter.Cells.Add(createUnitCell(""));
            rowHourlyPersonFooter.Cells.Add(createUnitCell(""));
            rowHourlyPersonFooter.Cells.Add(createUnitCell(""));

            // The second footnote group is found by name, then cleared and rebuilt from the same
            // dictionary, so the person tables list the same footnotes as the vehicle tables. The
            // code depends on that named group being present in the document.
            TableRowGroup tablerowgroupNumberedFootnote2 = FindName("tablerowgroupNumberedFootnote2") as TableRowGroup;
            tablerowgroupNumberedFootnote2.Rows.Clear();
            PopulateFootnotes(tablerowgroupNumberedFootnote2, footnotesNumbered);

            // The person annual table shows the same two hours-per-year values again.
            runPersonHoursPerYear1.Text = networkSiteHoursPerYear.ToString();
            runPersonHoursPerYear2.Text = siteHoursPerYear.ToString();

            // Annual person header, with the same five headings.
            rowAnnualTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonUnits") as string, TextAlignment.Left));
            rowAnnualTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite1") as string, TextAlignment.Right));
            rowAnnualTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonSite2") as string, TextAlignment.Right));
            rowAnnualTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonDifference") as string, TextAlignment.Right));
            rowAnnualTableHeaderPerson.Cells.Add(createTableHeaderCell(TryFindResource("reportSiteOutputComparisonPercentDifference") as string, TextAlignment.Right));

            // Annual person demand is Demand_flow_total times each column's hours per year,
            // printed as whole numbers.
            rowAnnualPersonDemandFlowsTotal.Cells.Add(createUnitCell(stringPersons_Yr));
            rowAnnualPersonDemandFlowsTotal.Cells.Add(createValueCell((rowValuesNetworkSitePerson.Demand_flow_total * networkSiteHoursPerYear).ToString("N0")));
            rowAnnualPersonDemandFlowsTotal.Cells.Add(createValueCell((rowValuesPerson.Demand_flow_total * siteHoursPerYear).ToString("N0")));
            rowAnnualPersonDemandFlowsTotal.Cells.Add(createValueCell(((rowValuesPerson.Demand_flow_total * siteHoursPerYear) - (rowValuesNetworkSitePerson.Demand_flow_total * networkSiteHoursPerYear)).ToString("N0")));
            rowAnnualPersonDemandFlowsTotal.Cells.Add(createValueCell((rowValuesNetworkSitePerson.Demand_flow_total * networkSiteHoursPerYear) != 0f ? ((((rowValuesPerson.Demand_flow_total * siteHoursPerYear) - (rowValuesNetworkSitePerson.Demand_flow_total * networkSiteHoursPerYear)) / (rowValuesNetworkSitePerson.Demand_flow_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValuesPerson.Demand_flow_total * siteHoursPerYear) - (rowValuesNetworkSitePerson.Demand_flow_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

            // Annual person delay, in person-hours per year.
            rowAnnualPersonDelay.Cells.Add(createUnitCell(stringPersonsHr_Yr));
            rowAnnualPersonDelay.Cells.Add(createValueCell((rowValuesNetworkSitePerson.Delay_control_total * networkSiteHoursPerYear).ToString("N0")));
            rowAnnualPersonDelay.Cells.Add(createValueCell((rowValuesPerson.Delay_control_total * siteHoursPerYear).ToString("N0")));
            rowAnnualPersonDelay.Cells.Add(createValueCell(((rowValuesPerson.Delay_control_total * siteHoursPerYear) - (rowValuesNetworkSitePerson.Delay_control_total * networkSiteHoursPerYear)).ToString("N0")));
            rowAnnualPersonDelay.Cells.Add(createValueCell((rowValuesNetworkSitePerson.Delay_control_total * networkSiteHoursPerYear) != 0f ? ((((rowValuesPerson.Delay_control_total * siteHoursPerYear) - (rowValuesNetworkSitePerson.Delay_control_total * networkSiteHoursPerYear)) / (rowValuesNetworkSitePerson.Delay_control_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValuesPerson.Delay_control_total * siteHoursPerYear) - (rowValuesNetworkSitePerson.Delay_control_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

            // Annual person stops, with the persons-per-year label.
            rowAnnualPersonEffectiveStops.Cells.Add(createUnitCell(stringPersons_Yr));
            rowAnnualPersonEffectiveStops.Cells.Add(createValueCell((rowValuesNetworkSitePerson.Stops_total * networkSiteHoursPerYear).ToString("N0")));
            rowAnnualPersonEffectiveStops.Cells.Add(createValueCell((rowValuesPerson.Stops_total * siteHoursPerYear).ToString("N0")));
            rowAnnualPersonEffectiveStops.Cells.Add(createValueCell(((rowValuesPerson.Stops_total * siteHoursPerYear) - (rowValuesNetworkSitePerson.Stops_total * networkSiteHoursPerYear)).ToString("N0")));
            rowAnnualPersonEffectiveStops.Cells.Add(createValueCell((rowValuesNetworkSitePerson.Stops_total * networkSiteHoursPerYear) != 0f ? ((((rowValuesPerson.Stops_total * siteHoursPerYear) - (rowValuesNetworkSitePerson.Stops_total * networkSiteHoursPerYear)) / (rowValuesNetworkSitePerson.Stops_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValuesPerson.Stops_total * siteHoursPerYear) - (rowValuesNetworkSitePerson.Stops_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

            // Annual person travel distance, in person-miles or person-kilometres per year.
            rowAnnualPersonTravelDistance.Cells.Add(createUnitCell(stringPersonMiles_Yr));
            rowAnnualPersonTravelDistance.Cells.Add(createValueCell((rowValuesNetworkSitePerson.Travel_distance_total * networkSiteHoursPerYear).ToString("N0")));
            rowAnnualPersonTravelDistance.Cells.Add(createValueCell((rowValuesPerson.Travel_distance_total * siteHoursPerYear).ToString("N0")));
            rowAnnualPersonTravelDistance.Cells.Add(createValueCell(((rowValuesPerson.Travel_distance_total * siteHoursPerYear) - (rowValuesNetworkSitePerson.Travel_distance_total * networkSiteHoursPerYear)).ToString("N0")));
            rowAnnualPersonTravelDistance.Cells.Add(createValueCell((rowValuesNetworkSitePerson.Travel_distance_total * networkSiteHoursPerYear) != 0f ? ((((rowValuesPerson.Travel_distance_total * siteHoursPerYear) - (rowValuesNetworkSitePerson.Travel_distance_total * networkSiteHoursPerYear)) / (rowValuesNetworkSitePerson.Travel_distance_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValuesPerson.Travel_distance_total * siteHoursPerYear) - (rowValuesNetworkSitePerson.Travel_distance_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

            // Annual person travel time, in person-hours per year.
            rowAnnualPersonTravelTime.Cells.Add(createUnitCell(stringPersonsHr_Yr));
            rowAnnualPersonTravelTime.Cells.Add(createValueCell((rowValuesNetworkSitePerson.Travel_time_total * networkSiteHoursPerYear).ToString("N0")));
            rowAnnualPersonTravelTime.Cells.Add(createValueCell((rowValuesPerson.Travel_time_total * siteHoursPerYear).ToString("N0")));
            rowAnnualPersonTravelTime.Cells.Add(createValueCell(((rowValuesPerson.Travel_time_total * siteHoursPerYear) - (rowValuesNetworkSitePerson.Travel_time_total * networkSiteHoursPerYear)).ToString("N0")));
            rowAnnualPersonTravelTime.Cells.Add(createValueCell((rowValuesNetworkSitePerson.Travel_time_total * networkSiteHoursPerYear) != 0f ? ((((rowValuesPerson.Travel_time_total * siteHoursPerYear) - (rowValuesNetworkSitePerson.Travel_time_total * networkSiteHoursPerYear)) / (rowValuesNetworkSitePerson.Travel_time_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValuesPerson.Travel_time_total * siteHoursPerYear) - (rowValuesNetworkSitePerson.Travel_time_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

            rowAnnualPersonSeparator1.Cells.Add(createUnitCell(""));
            rowAnnualPersonSeparator1.Cells.Add(createValueCell(""));
            rowAnnualPersonSeparator1.Cells.Add(createValueCell(""));
            rowAnnualPersonSeparator1.Cells.Add(createValueCell(""));
            rowAnnualPersonSeparator1.Cells.Add(createValueCell(""));

            // Annual person operating cost, with the per-year currency label.
            rowAnnualPersonOperatingCost.Cells.Add(createUnitCell(stringDollars_Yr));
            rowAnnualPersonOperatingCost.Cells.Add(createValueCell((rowValuesNetworkSitePerson.Operating_cost_total * networkSiteHoursPerYear).ToString("N0")));
            rowAnnualPersonOperatingCost.Cells.Add(createValueCell((rowValuesPerson.Operating_cost_total * siteHoursPerYear).ToString("N0")));
            rowAnnualPersonOperatingCost.Cells.Add(createValueCell(((rowValuesPerson.Operating_cost_total * siteHoursPerYear) - (rowValuesNetworkSitePerson.Operating_cost_total * networkSiteHoursPerYear)).ToString("N0")));
            rowAnnualPersonOperatingCost.Cells.Add(createValueCell((rowValuesNetworkSitePerson.Operating_cost_total * networkSiteHoursPerYear) != 0f ? ((((rowValuesPerson.Operating_cost_total * siteHoursPerYear) - (rowValuesNetworkSitePerson.Operating_cost_total * networkSiteHoursPerYear)) / (rowValuesNetworkSitePerson.Operating_cost_total * networkSiteHoursPerYear)) * 100).ToString("F1") : ((rowValuesPerson.Operating_cost_total * siteHoursPerYear) - (rowValuesNetworkSitePerson.Operating_cost_total * networkSiteHoursPerYear)) == 0f ? strDefaultVCR : stringNA));

            // The annual person footer closes the last table with five empty cells.
            rowAnnualPersonFooter.Cells.Add(createUnitCell(""));
            rowAnnualPersonFooter.Cells.Add(createValueCell(""));
            rowAnnualPersonFooter.Cells.Add(createValueCell(""));
            rowAnnualPersonFooter.Cells.Add(createValueCell(""));
            rowAnnualPersonFooter.Cells.Add(createValueCell(""));
        }

    }
}
