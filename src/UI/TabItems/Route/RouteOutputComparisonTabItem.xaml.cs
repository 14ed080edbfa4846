/*
 * Fills a flow-document report that compares the results of two routes side by side.
 * PopulateReport reads Output and Route for the first route and Output2 and Route2 for the second.
 * It strips value cells left from an earlier run, then appends cells row by row in a fixed column
 * order: units, route 1, route 2, difference, percent difference. When the two routes use
 * different summary options, the data sections are detached and a message row is shown instead;
 * matching options reattach them. Hourly vehicle figures feed the annual tables through each
 * route's hours per year, and the person tables are filled only when both outputs carry person
 * results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.TabItems.Route
{
    public partial class RouteOutputComparisonTabItem
    {
        /// <summary>
        /// Rebuilds every dynamic part of the report from the current Output, Output2, Route and
        /// Route2 values. It can run repeatedly on the same document. Sections removed on an
        /// earlier call are reinserted, and cells appended on an earlier call are stripped before
        /// new ones are added. The regions below therefore must keep their order: restore sections,
        /// clear cells, then append.
        /// </summary>
        protected override void PopulateReport()
        {
            #region Check for empty report

            // Without the first route's results there is nothing to compare, so the method leaves
            // the document as it was, including any cells from a previous run.
            if (Output == null)
            {
                return;
            }

            // Same rule for the second route: both outputs are needed because every difference and
            // percent-difference cell reads from both of them.
            if (Output2 == null)
            {
                return;
            }

            #endregion Check for empty report

            // Collects the footnotes referenced by superscript markers in the hourly table. It is
            // filled through addFootnote in the version check below and handed to
            // PopulateFootnotes once the hourly table is complete. A SortedDictionary keeps its
            // entries ordered by key using the default string comparer.
            var footnotes = new SortedDictionary<string, string>();
            // Footnote key shared by the worst-lane and worst-movement cells. It stays empty
            // unless one of the outputs has a version string whose first three characters are
            // "9.0".
            var remove9Version = "";
            updateLicenceCategoryTitle();
            // The time is read once so that the date part and the time part in the footer come
            // from the same moment. The localized footer resource acts as a format string, and the
            // long date and long time, joined by a space, go into its placeholder.
            var created = DateTime.Now;
            runTimestamp.Text = string.Format(TryFindResource("reportFooterCreated") as string, created.ToLongDateString() + " " + created.ToLongTimeString());

            #region Table of Contents or Output Options

            // Each route's summary option becomes a localized label in the options area. Values 1,
            // 2 and 3 select the movements, approaches and sites labels. Any other value leaves
            // the label as an empty string, so the run is blanked rather than keeping text from a
            // previous call.
            var strRoute1OutputOption = "";
            var strRoute2OutputOption = "";

            if (Route.RouteSummaryOption == 1)
            {
                strRoute1OutputOption = TryFindResource("route_outputreportcompare_movements") as string;
            }
            else if (Route.RouteSummaryOption == 2)
            {
                strRoute1OutputOption = TryFindResource("route_outputreportcompare_approaches") as string;
            }
            else if (Route.RouteSummaryOption == 3)
            {
                strRoute1OutputOption = TryFindResource("route_outputreportcompare_sites") as string;
            }

            // Route 2 is mapped the same way and independently of route 1, so the two labels can
            // differ; the next region tests exactly that difference.
            if (Route2.RouteSummaryOption == 1)
            {
                strRoute2OutputOption = TryFindResource("route_outputreportcompare_movements") as string;
            }
            else if (Route2.RouteSummaryOption == 2)
            {
                strRoute2OutputOption = TryFindResource("route_outputreportcompare_approaches") as string;
            }
            else if (Route2.RouteSummaryOption == 3)
            {
                strRoute2OutputOption = TryFindResource("route_outputreportcompare_sites") as string;
            }

            // Both runs are written before the early return below, so the option labels stay
            // current even when the data tables are hidden.
            runRoute1OutputOption.Text = strRoute1OutputOption;
            runRoute2OutputOption.Text = strRoute2OutputOption;

            #endregion Table of Contents or Output Options

            #region Different output options

            // Results computed under different summary options are not compared. Instead of
            // filling the tables, this branch adds an explanatory row under the header and
            // detaches all five data sections. It then returns, which skips the footnote table and
            // leaves old cells inside the detached sections until the next full run strips them.
            if (Route.RouteSummaryOption != Route2.RouteSummaryOption)
            {
                // The message row is added only when the header section is part of the report. The
                // first Table among its blocks is used, and FirstOrDefault yields null if the
                // section holds no table.
                if (report.Blocks.Contains(sectionHeaderTable))
                {
                    var headerTable = sectionHeaderTable.Blocks.OfType<Table>().FirstOrDefault();
                    if (headerTable != null)
                    {
                        // Only the first row group of the header table is touched; the message row
                        // is appended to the end of that group.
                        var headerRowGroup = headerTable.RowGroups[0];
                        // The name check makes this step idempotent. Repeated calls while the
                        // options still differ find rowDifferentRoute already present and add
                        // nothing, so the message row appears once.
                        if (headerRowGroup != null && !headerRowGroup.Rows.Any(row => row.Name == "rowDifferentRoute"))
                        {
                            // An empty zero-margin paragraph sits above the message inside the
                            // same cell and gives it a blank line of spacing.
                            var paragraphSpacer = new Paragraph { Margin = new Thickness(0) };
                            var paragraphMessage = new Paragraph
                            {
                                Margin = new Thickness(0, 0, 0, 5),
                                FontSize = 11,
                                Foreground = TryFindResource("outputReportBrushSuperscriptForegroundRoute") as SolidColorBrush,
                                TextAlignment = TextAlignment.Left
                            };
                            // The short variant of the message resource is used. If the resource
                            // is missing, TryFindResource returns null and the as-cast passes that
                            // null on rather than throwing.
                            var runMessage = new Run
                            {
                                Name = "runDiffOutputOptionsMessage",
                                Text = TryFindResource("reportRouteOutputComparisonRouteSelectionDiffOutputOptionsMessage_Short") as string
                            };
                            paragraphMessage.Inlines.Add(runMessage);

                            // The cell spans two columns rather than one, so the message is not
                            // confined to a single header column.
                            var cellMessage = new TableCell { ColumnSpan = 2 };
                            cellMessage.Blocks.Add(paragraphSpacer);
                            cellMessage.Blocks.Add(paragraphMessage);

                            var rowDifferentRoute = new TableRow { Name = "rowDifferentRoute" };
                            rowDifferentRoute.Cells.Add(cellMessage);
                            // The row is named rowDifferentRoute so that both the duplicate check
                            // above and the removal in the matching-options path can find it by
                            // Name.
                            headerRowGroup.Rows.Add(rowDifferentRoute);
                        }
                    }
                }

                // The section objects remain reachable through their named fields, so the restore
                // region can put them back later. Remove reports false rather than throwing when a
                // section is already detached, which happens on repeated calls while the options
                // differ.
                report.Blocks.Remove(sectionHourlyTable);
                report.Blocks.Remove(sectionHourlyFixedFootnotes);
                report.Blocks.Remove(sectionAnnualTable);
                report.Blocks.Remove(sectionHourlyPersTable);
                report.Blocks.Remove(sectionAnnualPersTable);
                return;
            }

            // When the options match again, any message row left from an earlier mismatched run is
            // taken out, so the header shows only its normal rows.
            if (report.Blocks.Contains(sectionHeaderTable))
            {
                var headerTable = sectionHeaderTable.Blocks.OfType<Table>().FirstOrDefault();
                if (headerTable != null)
                {
                    var headerRowGroup = headerTable.RowGroups[0];
                    if (headerRowGroup != null)
                    {
                        var rowDifferentRoute = headerRowGroup.Rows.FirstOrDefault(row => row.Name == "rowDifferentRoute");
                        if (rowDifferentRoute != null)
                        {
                            headerRowGroup.Rows.Remove(rowDifferentRoute);
                        }
                    }
                }
            }

            #endregion Different output options

            #region Restore sections and clear previous values

            // Reinserts sections detached by an earlier call, in document order. Each InsertAfter
            // anchors on the section restored just before it. The chain header, hourly table,
            // fixed footnotes, annual table, hourly person table, annual person table is therefore
            // rebuilt whatever subset was missing. The chain depends on sectionHeaderTable itself
            // still being in the report.
            if (!report.Blocks.Contains(sectionHourlyTable))
            {
                report.Blocks.InsertAfter(sectionHeaderTable, sectionHourlyTable);
            }
            if (!report.Blocks.Contains(sectionHourlyFixedFootnotes))
            {
                report.Blocks.InsertAfter(sectionHourlyTable, sectionHourlyFixedFootnotes);
            }
            if (!report.Blocks.Contains(sectionAnnualTable))
            {
                report.Blocks.InsertAfter(sectionHourlyFixedFootnotes, sectionAnnualTable);
            }
            // The person sections are restored here without any check on person results. The
            // person region near the end removes them again when either output has no person
            // results.
            if (!report.Blocks.Contains(sectionHourlyPersTable))
            {
                report.Blocks.InsertAfter(sectionAnnualTable, sectionHourlyPersTable);
            }
            if (!report.Blocks.Contains(sectionAnnualPersTable))
            {
                report.Blocks.InsertAfter(sectionHourlyPersTable, sectionAnnualPersTable);
            }

            // Each header and data row keeps only its first cell, the label, and loses the unit,
            // route and difference cells appended on a previous call. Without this step every
            // refresh would add another five columns. Example: a row holding a label plus five
            // cells has Count 6, so RemoveRange(1, 5) leaves just the label.
            if (rowTableHeader.Cells.Count > 1)
            {
                rowTableHeader.Cells.RemoveRange(1, rowTableHeader.Cells.Count - 1);
            }
            // Every row currently in the hourly row group is trimmed the same way, whatever its
            // name, so new label rows in that group need no extra clearing code.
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

            // The annual vehicle table is trimmed the same way: its header row, every row of
            // tablerowgroupAnnual and its footer row keep just their first cell.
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

            // The person tables are trimmed here too, before it is known whether person results
            // exist. A run that later reinserts them therefore never shows stale cells.
            if (rowTableHeaderPers.Cells.Count > 1)
            {
                rowTableHeaderPers.Cells.RemoveRange(1, rowTableHeaderPers.Cells.Count - 1);
            }
            foreach (TableRow row in tablerowgroupHourlyPers.Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }

            if (rowAnnualPersTableHeader.Cells.Count > 1)
            {
                rowAnnualPersTableHeader.Cells.RemoveRange(1, rowAnnualPersTableHeader.Cells.Count - 1);
            }
            foreach (TableRow row in tablerowgroupAnnualPers.Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }

            #endregion Restore sections and clear previous values

            #region Localise units

            // Unit labels are looked up once and shared by all columns. An explicit string cast
            // yields null when the key is missing, because TryFindResource returns null. It throws
            // if the resource exists but holds a value that is not a string.
            var unitstring_Veh_H = (string)TryFindResource("unitstring_Veh_H");
            var unitstring_VehH_H = (string)TryFindResource("unitstring_VehH_H");
            // Distance, fuel, speed and fuel-economy labels start as null because they depend on
            // the unit system. Both branches below assign every one of them.
            string unitstring_VehDistance_H = null;
            string unitstring_FuelEconomy = null;
            var unitstring_Veh_Y = (string)TryFindResource("unitstring_Veh_Y");
            var unitstring_VehH_Y = (string)TryFindResource("unitstring_VehH_Y");
            string unitstring_VehDistance_Y = null;
            var unitstring_Pers_H = (string)TryFindResource("unitstring_Pers_H");
            var unitstring_PersH_H = (string)TryFindResource("unitstring_PersH_H");
            string unitstring_PersDistance_H = null;
            var unitstring_Pers_Y = (string)TryFindResource("unitstring_Pers_Y");
            var unitstring_PersH_Y = (string)TryFindResource("unitstring_PersH_Y");
            string unitstring_PersDistance_Y = null;
            var unitstring_Sec = (string)TryFindResource("unitstring_Sec");
            var unitstring_Percentage = (string)TryFindResource("unitstring_Percentage");
            // The cost unit of the first route's network goes into the dollar format for the
            // hourly label and, below, the annual label. Those labels are reused for the second
            // route's columns as well.
            var unitstring_Dollar_H = string.Format(TryFindResource("unitstring_Dollar_H") as string, Route.Network.CostUnit);
            var unitstring_Kg_H = (string)TryFindResource("unitstring_Kg_H");
            string unitstring_Speed = null;
            string unitstring_Fuel_H = null;
            var unitstring_Dollar_Y = string.Format(TryFindResource("unitstring_Dollar_Y") as string, Route.Network.CostUnit);
            var unitstring_Kg_Y = (string)TryFindResource("unitstring_Kg_Y");
            string unitstring_Fuel_Y = null;

            // A Units value of 1 selects the mile, gallon and mph labels. Every other value,
            // including 0, falls through to the kilometre and litre set. Only Route's network is
            // consulted, so both routes are labelled with the first route's unit system.
            if (Route.Network.Units == 1)
            {
                unitstring_Speed = (string)TryFindResource("unitstring_Mph");
                unitstring_Fuel_H = (string)TryFindResource("unitstring_Gal_H");
                unitstring_VehDistance_H = (string)TryFindResource("unitstring_VehMile_H");
                unitstring_PersDistance_H = (string)TryFindResource("unitstring_PersMile_H");
                unitstring_FuelEconomy = (string)TryFindResource("unitstring_FuelEconomy_us");
                unitstring_Fuel_Y = (string)TryFindResource("unitstring_Gal_Y");
                unitstring_VehDistance_Y = (string)TryFindResource("unitstring_VehMile_Y");
                unitstring_PersDistance_Y = (string)TryFindResource("unitstring_PersMile_Y");
            }
            else
            {
                // This set supplies km/h for speed, litres for fuel, kilometre-based vehicle and
                // person distances, and the metric fuel-economy label.
                unitstring_Speed = (string)TryFindResource("unitstring_Km_H");
                unitstring_Fuel_H = (string)TryFindResource("unitstring_L_H");
                unitstring_VehDistance_H = (string)TryFindResource("unitstring_VehKm_H");
                unitstring_PersDistance_H = (string)TryFindResource("unitstring_PersKm_H");
                unitstring_FuelEconomy = (string)TryFindResource("unitstring_FuelEconomy_metric");
                unitstring_Fuel_Y = (string)TryFindResource("unitstring_L_Y");
                unitstring_VehDistance_Y = (string)TryFindResource("unitstring_VehKm_Y");
                unitstring_PersDistance_Y = (string)TryFindResource("unitstring_PersKm_Y");
            }

            #endregion Localise units

            #region Hourly output

            // The flags are negated once so later cells can test them directly. A route with no
            // external approaches gets _strNA for its entry and midblock flows instead of numbers,
            // even though the totals below are still computed.
            var noExternalApproaches1 = !Route.HasExternalApproaches();
            var noExternalApproaches2 = !Route2.HasExternalApproaches();
            // The six flow totals are computed once per route and reused across the value,
            // difference and percent columns rather than recalculated per cell.
            var demandFlowEntry1 = Output.CalculateDemandFlowEntryTotal_Veh();
            var midblockInflow1 = Output.CalculateMidblockInflowTotal_Veh();
            var midblockOutflow1 = Output.CalculateMidblockOutflowTotal_Veh();
            var demandFlowEntry2 = Output2.CalculateDemandFlowEntryTotal_Veh();
            var midblockInflow2 = Output2.CalculateMidblockInflowTotal_Veh();
            var midblockOutflow2 = Output2.CalculateMidblockOutflowTotal_Veh();
            // hNetworkOutput and hNetworkOutput2 hold the vehicle-based network results of the two
            // routes. Almost every hourly and annual vehicle cell reads from them.
            var hNetworkOutput = Output.OutputNetworkVehicle;
            var hNetworkOutput2 = Output2.OutputNetworkVehicle;
            // The entry and midblock difference columns need external approaches on both routes,
            // so this flag is true if either route lacks them. The single | evaluates both
            // operands, which for two already-computed bools gives the same result as ||.
            var noFlowDifference = noExternalApproaches1 | noExternalApproaches2;

            // A route counts as coordinated when at least one signal site appears in the
            // signal-offset output list. It also counts when the network has exactly one CCG and
            // no signal site outside a CCG. Example: two CCGs and an empty offset list fail both
            // tests.
            var isCoordinated1 = Output.Network.SortedSignalNetworkSitesForSignalOffsetOutput.Count() >= 1 || (Output.Network.NetworkCCGs.Count == 1 && Output.Network.SortedSignalNetworkSites_NotInCCG.Count() == 0);
            var isCoordinated2 = Output2.Network.SortedSignalNetworkSitesForSignalOffsetOutput.Count() >= 1 || (Output2.Network.NetworkCCGs.Count == 1 && Output2.Network.SortedSignalNetworkSites_NotInCCG.Count() == 0);
            // Cycle time must be present for both routes, because its difference and percent cells
            // subtract one route's value from the other's.
            var showCycleTime = isCoordinated1 && isCoordinated2;

            // Cycle time is shown only when both routes are coordinated
            if (showCycleTime)
            {
                // rowCycleTime and rowHourlySeparator are named elements retrieved through
                // FindName, so they can be detached and reattached. Index 2 is the cycle-time
                // row's place when shown, and checking the name found there avoids inserting the
                // pair twice on repeated calls.
                if (tablerowgroupHourly.Rows[2].Name != "rowCycleTime")
                {
                    tablerowgroupHourly.Rows.Insert(2, FindName("rowCycleTime") as TableRow);
                    tablerowgroupHourly.Rows.Insert(3, FindName("rowHourlySeparator") as TableRow);
                }
            }
            else if (tablerowgroupHourly.Rows[2].Name == "rowCycleTime")
            {
                // Removing index 2 twice drops both rows. After the first removal, the separator
                // that followed cycle time shifts down into index 2.
                tablerowgroupHourly.Rows.RemoveAt(2);
                tablerowgroupHourly.Rows.RemoveAt(2);
            }

            // These three row titles are reset from the intersection-summary resources on every
            // run.
            runRouteTravelSpeedTitle.Text = TryFindResource("reportIntersectionSummaryTravelSpeed") as string;
            runRouteTravelDistanceTitle.Text = TryFindResource("reportIntersectionSummaryTravelDistanceTotal") as string;
            runRouteTravelTimeTitle.Text = TryFindResource("reportIntersectionSummaryTravelTimeTotal") as string;

            /* Units */
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonUnits") as string, TextAlignment.Left));
            // Units column. Each row receives its unit label, or an empty unit cell for separators
            // and for unitless figures such as LOS, degree of saturation and the ratios. Every row
            // needs a cell in each column to keep the table rectangular.
            rowOutputVersion.Cells.Add(createUnitCell(""));
            rowHourlySeparatorVersion.Cells.Add(createUnitCell(""));
            // Cycle-time cells are appended only while that row is part of the table, which keeps
            // the row's cell count matched to its neighbours.
            if (showCycleTime)
            {
                rowCycleTime.Cells.Add(createUnitCell(unitstring_Sec));
            }
            rowNetworkLOS.Cells.Add(createUnitCell(""));
            rowTravelTimeIndex.Cells.Add(createUnitCell(""));
            rowSpeedEfficiency.Cells.Add(createUnitCell(""));
            rowCongestionCoefficient.Cells.Add(createUnitCell(""));
            rowHourlySeparator1.Cells.Add(createUnitCell(""));
            rowTravelSpeed.Cells.Add(createUnitCell(unitstring_Speed));
            rowTravelDistanceTotal.Cells.Add(createUnitCell(unitstring_VehDistance_H));
            rowTravelTimeTotal.Cells.Add(createUnitCell(unitstring_VehH_H));
            rowHourlySeparator2.Cells.Add(createUnitCell(""));
            rowDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Veh_H));
            rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitstring_Veh_H));
            rowDemandFlowEntryTotal.Cells.Add(createUnitCell(unitstring_Veh_H));
            rowMidblockInflowTotal.Cells.Add(createUnitCell(unitstring_Veh_H));
            rowMidblockOutflowTotal.Cells.Add(createUnitCell(unitstring_Veh_H));
            rowPercentHV.Cells.Add(createUnitCell(unitstring_Percentage));
            rowPercentHV_Arrival.Cells.Add(createUnitCell(unitstring_Percentage));
            rowDegSat.Cells.Add(createUnitCell(""));
            rowHourlySeparator3.Cells.Add(createUnitCell(""));
            rowControlDelayTotal.Cells.Add(createUnitCell(unitstring_VehH_H));
            rowControlDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
            rowControlDelayWorstLane.Cells.Add(createUnitCell(unitstring_Sec));
            rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitstring_Sec));
            rowGeometricDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
            rowStoplineDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
            rowHourlySeparator4.Cells.Add(createUnitCell(""));
            rowQueueStorageRatioMax.Cells.Add(createUnitCell(""));
            rowTotalEffectiveStops.Cells.Add(createUnitCell(unitstring_Veh_H));
            rowEffectiveStopRate.Cells.Add(createUnitCell(""));
            rowProportionQueued.Cells.Add(createUnitCell(""));
            rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
            rowHourlySeparator5.Cells.Add(createUnitCell(""));
            rowOperatingCostTotal.Cells.Add(createUnitCell(unitstring_Dollar_H));
            rowFuelConsumptionTotal.Cells.Add(createUnitCell(unitstring_Fuel_H));
            rowFuelEconomy.Cells.Add(createUnitCell(unitstring_FuelEconomy));
            rowCarbonDioxideTotal.Cells.Add(createUnitCell(unitstring_Kg_H));
            rowHydrocarbonsTotal.Cells.Add(createUnitCell(unitstring_Kg_H));
            rowCarbonMonoxideTotal.Cells.Add(createUnitCell(unitstring_Kg_H));
            rowNOxTotal.Cells.Add(createUnitCell(unitstring_Kg_H));
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            #region Version 9.0 footnote

            // Only the first three characters of each version string are compared. Example:
            // "9.0.5" becomes "9.0" and matches, "10.1" becomes "10." and does not, and a string
            // shorter than three characters such as "9" is used whole and cannot match. Count()
            // here is LINQ over the characters and equals the string's Length.
            var output1GeneratedByVersion = Output.GeneratedByVersion.Count() < 3 ? Output.GeneratedByVersion : Output.GeneratedByVersion.Substring(0, 3);
            var output2GeneratedByVersion = Output2.GeneratedByVersion.Count() < 3 ? Output2.GeneratedByVersion : Output2.GeneratedByVersion.Substring(0, 3);
            // One 9.0 output is enough. The worst-lane and worst-movement cells in all four value
            // columns are then replaced by a dash with a footnote marker.
            var hasVersion9 = output1GeneratedByVersion == "9.0" || output2GeneratedByVersion == "9.0";

            if (hasVersion9)
            {
                // The key "1" is registered in the footnotes dictionary and passed to
                // createRightSuperscriptCell together with the dash, which ties the dashed cells
                // to the numbered footnote rows built later.
                remove9Version = "1";
                addFootnote(footnotes, remove9Version);
            }
            else
            {
                remove9Version = "";
            }

            #endregion Version 9.0 footnote

            /* Route 1 */
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportRouteOutputComparisonRoute1") as string, TextAlignment.Right));
            // Route 1 column. The version row shows the full version string, not the
            // three-character prefix used for the footnote test.
            rowOutputVersion.Cells.Add(createValueCell(Output.GeneratedByVersion.ToString()));
            rowHourlySeparatorVersion.Cells.Add(createValueCell(""));
            if (showCycleTime)
            {
                // Cycle time comes from the route's network NetworkOutput rather than from
                // hNetworkOutput. F0 rounds it to a whole number of seconds, matching the seconds
                // unit cell.
                rowCycleTime.Cells.Add(createValueCell(Output.Route.Network.NetworkOutput.NetworkCycleTime.ToString("F0")));
            }
            // Level of service is a category turned into text by LOStoStr_Network. It appears only
            // in the two route columns; both difference columns print _strNA for this row.
            rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(hNetworkOutput.LevelOfService)));
            // Formats vary by quantity. Indices and ratios use two decimals; speeds, distances and
            // times use one; flows and stops use none; degree of saturation and three of the
            // emissions use three. Every ToString call uses the current culture's decimal
            // separator.
            rowTravelTimeIndex.Cells.Add(createValueCell(hNetworkOutput.TravelTimeIndex.ToString("F2")));
            rowSpeedEfficiency.Cells.Add(createValueCell(hNetworkOutput.SpeedEfficiency.ToString("F2")));
            rowCongestionCoefficient.Cells.Add(createValueCell(hNetworkOutput.CongestionCoefficient.ToString("F2")));
            rowHourlySeparator1.Cells.Add(createValueCell(""));
            rowTravelSpeed.Cells.Add(createValueCell(hNetworkOutput.TravelSpeed.ToString("F1")));
            rowTravelDistanceTotal.Cells.Add(createValueCell(hNetworkOutput.TravelDistanceTotal.ToString("F1")));
            rowTravelTimeTotal.Cells.Add(createValueCell(hNetworkOutput.TravelTimeTotal.ToString("F1")));
            rowHourlySeparator2.Cells.Add(createValueCell(""));
            rowDemandFlowsTotal.Cells.Add(createValueCell(hNetworkOutput.DemandFlowTotal.ToString("F0")));
            rowArrivalFlowsTotal.Cells.Add(createValueCell(hNetworkOutput.ArrivalFlowTotal.ToString("F0")));
            // Entry and midblock flows show numbers only if this route has external approaches;
            // otherwise the cell shows _strNA.
            rowDemandFlowEntryTotal.Cells.Add(createValueCell(noExternalApproaches1 ? _strNA : demandFlowEntry1.ToString("F0")));
            rowMidblockInflowTotal.Cells.Add(createValueCell(noExternalApproaches1 ? _strNA : midblockInflow1.ToString("F0")));
            rowMidblockOutflowTotal.Cells.Add(createValueCell(noExternalApproaches1 ? _strNA : midblockOutflow1.ToString("F0")));
            rowPercentHV.Cells.Add(createValueCell(hNetworkOutput.DemandFlow_HV_pct.ToString("F1")));
            rowPercentHV_Arrival.Cells.Add(createValueCell(hNetworkOutput.ArrivalFlow_HV_pct.ToString("F1")));
            rowDegSat.Cells.Add(createValueCell(hNetworkOutput.DegreeSaturation.ToString("F3")));
            rowHourlySeparator3.Cells.Add(createValueCell(""));
            rowControlDelayTotal.Cells.Add(createValueCell(hNetworkOutput.DelayControlTotal.ToString("F2")));
            rowControlDelayAverage.Cells.Add(createValueCell(hNetworkOutput.DelayControlAverage.ToString("F1")));
            // The test uses the shared flag, so this route's worst-lane and worst-movement cells
            // become dashes even when only the other output is from 9.0.
            if (hasVersion9)
            {
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(remove9Version, "-", TextAlignment.Right));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(remove9Version, "-", TextAlignment.Right));
            }
            else
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell(hNetworkOutput.DelayControlAverageWorstLane.ToString("F1")));
                rowControlDelayWorstMovement.Cells.Add(createValueCell(hNetworkOutput.DelayControlAverageWorstMovement.ToString("F1")));
            }
            rowGeometricDelayAverage.Cells.Add(createValueCell(hNetworkOutput.DelayGeometricAverage.ToString("F1")));
            rowStoplineDelayAverage.Cells.Add(createValueCell(hNetworkOutput.DelayStoplineAverage.ToString("F1")));
            rowHourlySeparator4.Cells.Add(createValueCell(""));
            rowQueueStorageRatioMax.Cells.Add(createValueCell(hNetworkOutput.QueueStorageRatioMaximum.ToString("F2")));
            // Stops are printed without decimals, while stop rate and proportion queued keep two,
            // so small rates still show distinct values.
            rowTotalEffectiveStops.Cells.Add(createValueCell(hNetworkOutput.StopsTotal.ToString("F0")));
            rowEffectiveStopRate.Cells.Add(createValueCell(hNetworkOutput.StopRate.ToString("F2")));
            rowProportionQueued.Cells.Add(createValueCell(hNetworkOutput.ProportionQueued.ToString("F2")));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(hNetworkOutput.PerformanceIndex.ToString("F1")));
            rowHourlySeparator5.Cells.Add(createValueCell(""));
            rowOperatingCostTotal.Cells.Add(createValueCell(hNetworkOutput.OperatingCostTotal.ToString("F2")));
            rowFuelConsumptionTotal.Cells.Add(createValueCell(hNetworkOutput.FuelConsumptionTotal.ToString("F1")));
            rowFuelEconomy.Cells.Add(createValueCell(hNetworkOutput.FuelEconomy.ToString("F1")));
            rowCarbonDioxideTotal.Cells.Add(createValueCell(hNetworkOutput.CarbonDioxideTotal.ToString("F1")));
            rowHydrocarbonsTotal.Cells.Add(createValueCell(hNetworkOutput.HydrocarbonsTotal.ToString("F3")));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(hNetworkOutput.CarbonMonoxideTotal.ToString("F3")));
            rowNOxTotal.Cells.Add(createValueCell(hNetworkOutput.NoxTotal.ToString("F3")));
            // The footer receives an empty cell in each column only to keep the row's cell count
            // equal to the other rows.
            rowHourlyFooter.Cells.Add(createValueCell(""));

            /* Route 2 */
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportRouteOutputComparisonRoute2") as string, TextAlignment.Right));
            // The route 2 column mirrors route 1 line for line, reading Output2, hNetworkOutput2
            // and noExternalApproaches2. Keeping both blocks in the same row order is what keeps
            // the columns aligned.
            rowOutputVersion.Cells.Add(createValueCell(Output2.GeneratedByVersion.ToString()));
            rowHourlySeparatorVersion.Cells.Add(createValueCell(""));
            if (showCycleTime)
            {
                rowCycleTime.Cells.Add(createValueCell(Output2.Route.Network.NetworkOutput.NetworkCycleTime.ToString("F0")));
            }
            rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(hNetworkOutput2.LevelOfService)));
            rowTravelTimeIndex.Cells.Add(createValueCell(hNetworkOutput2.TravelTimeIndex.ToString("F2")));
            rowSpeedEfficiency.Cells.Add(createValueCell(hNetworkOutput2.SpeedEfficiency.ToString("F2")));
            rowCongestionCoefficient.Cells.Add(createValueCell(hNetworkOutput2.CongestionCoefficient.ToString("F2")));
            rowHourlySeparator1.Cells.Add(createValueCell(""));
            rowTravelSpeed.Cells.Add(createValueCell(hNetworkOutput2.TravelSpeed.ToString("F1")));
            rowTravelDistanceTotal.Cells.Add(createValueCell(hNetworkOutput2.TravelDistanceTotal.ToString("F1")));
            rowTravelTimeTotal.Cells.Add(createValueCell(hNetworkOutput2.TravelTimeTotal.ToString("F1")));
            rowHourlySeparator2.Cells.Add(createValueCell(""));
            rowDemandFlowsTotal.Cells.Add(createValueCell(hNetworkOutput2.DemandFlowTotal.ToString("F0")));
            rowArrivalFlowsTotal.Cells.Add(createValueCell(hNetworkOutput2.ArrivalFlowTotal.ToString("F0")));
            // This uses the route 2 flag, so one route can show flow numbers while the other shows
            // _strNA.
            rowDemandFlowEntryTotal.Cells.Add(createValueCell(noExternalApproaches2 ? _strNA : demandFlowEntry2.ToString("F0")));
            rowMidblockInflowTotal.Cells.Add(createValueCell(noExternalApproaches2 ? _strNA : midblockInflow2.ToString("F0")));
            rowMidblockOutflowTotal.Cells.Add(createValueCell(noExternalApproaches2 ? _strNA : midblockOutflow2.ToString("F0")));
            rowPercentHV.Cells.Add(createValueCell(hNetworkOutput2.DemandFlow_HV_pct.ToString("F1")));
            rowPercentHV_Arrival.Cells.Add(createValueCell(hNetworkOutput2.ArrivalFlow_HV_pct.ToString("F1")));
            rowDegSat.Cells.Add(createValueCell(hNetworkOutput2.DegreeSaturation.ToString("F3")));
            rowHourlySeparator3.Cells.Add(createValueCell(""));
            rowControlDelayTotal.Cells.Add(createValueCell(hNetworkOutput2.DelayControlTotal.ToString("F2")));
            rowControlDelayAverage.Cells.Add(createValueCell(hNetworkOutput2.DelayControlAverage.ToString("F1")));
            // Same shared flag as for route 1, so route 2 is dashed even if only route 1's output
            // is from 9.0.
            if (hasVersion9)
            {
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(remove9Version, "-", TextAlignment.Right));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(remove9Version, "-", TextAlignment.Right));
            }
            else
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell(hNetworkOutput2.DelayControlAverageWorstLane.ToString("F1")));
                rowControlDelayWorstMovement.Cells.Add(createValueCell(hNetworkOutput2.DelayControlAverageWorstMovement.ToString("F1")));
            }
            rowGeometricDelayAverage.Cells.Add(createValueCell(hNetworkOutput2.DelayGeometricAverage.ToString("F1")));
            rowStoplineDelayAverage.Cells.Add(createValueCell(hNetworkOutput2.DelayStoplineAverage.ToString("F1")));
            rowHourlySeparator4.Cells.Add(createValueCell(""));
            rowQueueStorageRatioMax.Cells.Add(createValueCell(hNetworkOutput2.QueueStorageRatioMaximum.ToString("F2")));
            rowTotalEffectiveStops.Cells.Add(createValueCell(hNetworkOutput2.StopsTotal.ToString("F0")));
            rowEffectiveStopRate.Cells.Add(createValueCell(hNetworkOutput2.StopRate.ToString("F2")));
            rowProportionQueued.Cells.Add(createValueCell(hNetworkOutput2.ProportionQueued.ToString("F2")));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(hNetworkOutput2.PerformanceIndex.ToString("F1")));
            rowHourlySeparator5.Cells.Add(createValueCell(""));
            rowOperatingCostTotal.Cells.Add(createValueCell(hNetworkOutput2.OperatingCostTotal.ToString("F2")));
            rowFuelConsumptionTotal.Cells.Add(createValueCell(hNetworkOutput2.FuelConsumptionTotal.ToString("F1")));
            rowFuelEconomy.Cells.Add(createValueCell(hNetworkOutput2.FuelEconomy.ToString("F1")));
            rowCarbonDioxideTotal.Cells.Add(createValueCell(hNetworkOutput2.CarbonDioxideTotal.ToString("F1")));
            rowHydrocarbonsTotal.Cells.Add(createValueCell(hNetworkOutput2.HydrocarbonsTotal.ToString("F3")));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(hNetworkOutput2.CarbonMonoxideTotal.ToString("F3")));
            rowNOxTotal.Cells.Add(createValueCell(hNetworkOutput2.NoxTotal.ToString("F3")));
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            /* Difference */
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportRouteOutputComparisonDifference") as string, TextAlignment.Right));
            // Difference column. Every figure is route 2 minus route 1, so a positive value means
            // the second route is higher. Example: a travel speed of 40.0 for route 1 and 35.0 for
            // route 2 gives -5.0.
            rowOutputVersion.Cells.Add(createValueCell(""));
            rowHourlySeparatorVersion.Cells.Add(createValueCell(""));
            if (showCycleTime)
            {
                // The cycle-time difference is rounded with F0. Example: 90 for route 1 and 100
                // for route 2 prints 10.
                rowCycleTime.Cells.Add(createValueCell((Output2.Route.Network.NetworkOutput.NetworkCycleTime - Output.Route.Network.NetworkOutput.NetworkCycleTime).ToString("F0")));
            }
            rowNetworkLOS.Cells.Add(createValueCell(_strNA));
            rowTravelTimeIndex.Cells.Add(createValueCell((hNetworkOutput2.TravelTimeIndex - hNetworkOutput.TravelTimeIndex).ToString("F2")));
            rowSpeedEfficiency.Cells.Add(createValueCell((hNetworkOutput2.SpeedEfficiency - hNetworkOutput.SpeedEfficiency).ToString("F2")));
            rowCongestionCoefficient.Cells.Add(createValueCell((hNetworkOutput2.CongestionCoefficient - hNetworkOutput.CongestionCoefficient).ToString("F2")));
            rowHourlySeparator1.Cells.Add(createValueCell(""));
            rowTravelSpeed.Cells.Add(createValueCell((hNetworkOutput2.TravelSpeed - hNetworkOutput.TravelSpeed).ToString("F1")));
            rowTravelDistanceTotal.Cells.Add(createValueCell((hNetworkOutput2.TravelDistanceTotal - hNetworkOutput.TravelDistanceTotal).ToString("F1")));
            rowTravelTimeTotal.Cells.Add(createValueCell((hNetworkOutput2.TravelTimeTotal - hNetworkOutput.TravelTimeTotal).ToString("F1")));
            rowHourlySeparator2.Cells.Add(createValueCell(""));
            rowDemandFlowsTotal.Cells.Add(createValueCell((hNetworkOutput2.DemandFlowTotal - hNetworkOutput.DemandFlowTotal).ToString("F0")));
            rowArrivalFlowsTotal.Cells.Add(createValueCell((hNetworkOutput2.ArrivalFlowTotal - hNetworkOutput.ArrivalFlowTotal).ToString("F0")));
            // Here the combined flag decides. If either route has no external approaches, the
            // difference is _strNA, even when the other route has valid figures.
            rowDemandFlowEntryTotal.Cells.Add(createValueCell(noFlowDifference ? _strNA : (demandFlowEntry2 - demandFlowEntry1).ToString("F0")));
            rowMidblockInflowTotal.Cells.Add(createValueCell(noFlowDifference ? _strNA : (midblockInflow2 - midblockInflow1).ToString("F0")));
            rowMidblockOutflowTotal.Cells.Add(createValueCell(noFlowDifference ? _strNA : (midblockOutflow2 - midblockOutflow1).ToString("F0")));
            rowPercentHV.Cells.Add(createValueCell((hNetworkOutput2.DemandFlow_HV_pct - hNetworkOutput.DemandFlow_HV_pct).ToString("F1")));
            rowPercentHV_Arrival.Cells.Add(createValueCell((hNetworkOutput2.ArrivalFlow_HV_pct - hNetworkOutput.ArrivalFlow_HV_pct).ToString("F1")));
            rowDegSat.Cells.Add(createValueCell((hNetworkOutput2.DegreeSaturation - hNetworkOutput.DegreeSaturation).ToString("F3")));
            rowHourlySeparator3.Cells.Add(createValueCell(""));
            rowControlDelayTotal.Cells.Add(createValueCell((hNetworkOutput2.DelayControlTotal - hNetworkOutput.DelayControlTotal).ToString("F2")));
            rowControlDelayAverage.Cells.Add(createValueCell((hNetworkOutput2.DelayControlAverage - hNetworkOutput.DelayControlAverage).ToString("F1")));
            if (hasVersion9)
            {
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(remove9Version, "-", TextAlignment.Right));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(remove9Version, "-", TextAlignment.Right));
            }
            else
            {
                // Without a 9.0 output, the worst-lane and worst-movement differences are ordinary
                // route 2 minus route 1 values with one decimal.
                rowControlDelayWorstLane.Cells.Add(createValueCell((hNetworkOutput2.DelayControlAverageWorstLane - hNetworkOutput.DelayControlAverageWorstLane).ToString("F1")));
                rowControlDelayWorstMovement.Cells.Add(createValueCell((hNetworkOutput2.DelayControlAverageWorstMovement - hNetworkOutput.DelayControlAverageWorstMovement).ToString("F1")));
            }
            rowGeometricDelayAverage.Cells.Add(createValueCell((hNetworkOutput2.DelayGeometricAverage - hNetworkOutput.DelayGeometricAverage).ToString("F1")));
            rowStoplineDelayAverage.Cells.Add(createValueCell((hNetworkOutput2.DelayStoplineAverage - hNetworkOutput.DelayStoplineAverage).ToString("F1")));
            rowHourlySeparator4.Cells.Add(createValueCell(""));
            rowQueueStorageRatioMax.Cells.Add(createValueCell((hNetworkOutput2.QueueStorageRatioMaximum - hNetworkOutput.QueueStorageRatioMaximum).ToString("F2")));
            rowTotalEffectiveStops.Cells.Add(createValueCell((hNetworkOutput2.StopsTotal - hNetworkOutput.StopsTotal).ToString("F0")));
            rowEffectiveStopRate.Cells.Add(createValueCell((hNetworkOutput2.StopRate - hNetworkOutput.StopRate).ToString("F2")));
            rowProportionQueued.Cells.Add(createValueCell((hNetworkOutput2.ProportionQueued - hNetworkOutput.ProportionQueued).ToString("F2")));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell((hNetworkOutput2.PerformanceIndex - hNetworkOutput.PerformanceIndex).ToString("F1")));
            rowHourlySeparator5.Cells.Add(createValueCell(""));
            rowOperatingCostTotal.Cells.Add(createValueCell((hNetworkOutput2.OperatingCostTotal - hNetworkOutput.OperatingCostTotal).ToString("F2")));
            rowFuelConsumptionTotal.Cells.Add(createValueCell((hNetworkOutput2.FuelConsumptionTotal - hNetworkOutput.FuelConsumptionTotal).ToString("F1")));
            rowFuelEconomy.Cells.Add(createValueCell((hNetworkOutput2.FuelEconomy - hNetworkOutput.FuelEconomy).ToString("F1")));
            rowCarbonDioxideTotal.Cells.Add(createValueCell((hNetworkOutput2.CarbonDioxideTotal - hNetworkOutput.CarbonDioxideTotal).ToString("F1")));
            rowHydrocarbonsTotal.Cells.Add(createValueCell((hNetworkOutput2.HydrocarbonsTotal - hNetworkOutput.HydrocarbonsTotal).ToString("F3")));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell((hNetworkOutput2.CarbonMonoxideTotal - hNetworkOutput.CarbonMonoxideTotal).ToString("F3")));
            rowNOxTotal.Cells.Add(createValueCell((hNetworkOutput2.NoxTotal - hNetworkOutput.NoxTotal).ToString("F3")));
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            /* Percent difference */
            rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportRouteOutputComparisonPercentDifference") as string, TextAlignment.Right));
            // Percent difference column: (route 2 - route 1) / route 1 * 100, with one decimal and
            // route 1 as the base. A zero base cannot be divided by. The nested conditional then
            // prints strNA1 when the difference is also zero and strNA2 when it is not.
            rowOutputVersion.Cells.Add(createValueCell(""));
            rowHourlySeparatorVersion.Cells.Add(createValueCell(""));
            if (showCycleTime)
            {
                // The float cast makes the division floating-point even if the cycle times are
                // integers. Example: 90 and 100 give 10 / 90 * 100 = 11.1.
                rowCycleTime.Cells.Add(createValueCell(((Output2.Route.Network.NetworkOutput.NetworkCycleTime - Output.Route.Network.NetworkOutput.NetworkCycleTime) / (float)Output.Route.Network.NetworkOutput.NetworkCycleTime * 100).ToString("F1")));
            }
            rowNetworkLOS.Cells.Add(createValueCell(_strNA));
            // The remaining rows follow the pattern: base == 0 ? (difference == 0 ? strNA1 :
            // strNA2) : percent. The zero tests are exact comparisons, so any nonzero base is
            // divided.
            rowTravelTimeIndex.Cells.Add(createValueCell(hNetworkOutput.TravelTimeIndex == 0 ? hNetworkOutput2.TravelTimeIndex - hNetworkOutput.TravelTimeIndex == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.TravelTimeIndex - hNetworkOutput.TravelTimeIndex) / hNetworkOutput.TravelTimeIndex * 100).ToString("F1")));
            rowSpeedEfficiency.Cells.Add(createValueCell(hNetworkOutput.SpeedEfficiency == 0 ? hNetworkOutput2.SpeedEfficiency - hNetworkOutput.SpeedEfficiency == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.SpeedEfficiency - hNetworkOutput.SpeedEfficiency) / hNetworkOutput.SpeedEfficiency * 100).ToString("F1")));
            rowCongestionCoefficient.Cells.Add(createValueCell(hNetworkOutput.CongestionCoefficient == 0 ? hNetworkOutput2.CongestionCoefficient - hNetworkOutput.CongestionCoefficient == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.CongestionCoefficient - hNetworkOutput.CongestionCoefficient) / hNetworkOutput.CongestionCoefficient * 100).ToString("F1")));
            rowHourlySeparator1.Cells.Add(createValueCell(""));
            // Example: a travel speed of 40.0 for route 1 and 50.0 for route 2 gives (50 - 40) /
            // 40 * 100 = 25.0. Route 1 at 0 with route 2 at 50 gives strNA2.
            rowTravelSpeed.Cells.Add(createValueCell(hNetworkOutput.TravelSpeed == 0 ? hNetworkOutput2.TravelSpeed - hNetworkOutput.TravelSpeed == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.TravelSpeed - hNetworkOutput.TravelSpeed) / hNetworkOutput.TravelSpeed * 100).ToString("F1")));
            rowTravelDistanceTotal.Cells.Add(createValueCell(hNetworkOutput.TravelDistanceTotal == 0 ? hNetworkOutput2.TravelDistanceTotal - hNetworkOutput.TravelDistanceTotal == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.TravelDistanceTotal - hNetworkOutput.TravelDistanceTotal) / hNetworkOutput.TravelDistanceTotal * 100).ToString("F1")));
            rowTravelTimeTotal.Cells.Add(createValueCell(hNetworkOutput.TravelTimeTotal == 0 ? hNetworkOutput2.TravelTimeTotal - hNetworkOutput.TravelTimeTotal == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.TravelTimeTotal - hNetworkOutput.TravelTimeTotal) / hNetworkOutput.TravelTimeTotal * 100).ToString("F1")));
            rowHourlySeparator2.Cells.Add(createValueCell(""));
            // Flow totals use a 0.1 threshold instead of an exact zero test, so a base below 0.1
            // counts as no base. The inner test is also a less-than comparison, so any negative
            // difference passes it. Example: route 1 at 0.05 and route 2 at 0 give a difference of
            // -0.05, which is below 0.1, so strNA1; route 2 at 120 gives strNA2.
            rowDemandFlowsTotal.Cells.Add(createValueCell(hNetworkOutput.DemandFlowTotal < 0.1 ? hNetworkOutput2.DemandFlowTotal - hNetworkOutput.DemandFlowTotal < 0.1 ? strNA1 : strNA2 : ((hNetworkOutput2.DemandFlowTotal - hNetworkOutput.DemandFlowTotal) / hNetworkOutput.DemandFlowTotal * 100).ToString("F1")));
            rowArrivalFlowsTotal.Cells.Add(createValueCell(hNetworkOutput.ArrivalFlowTotal < 0.1 ? hNetworkOutput2.ArrivalFlowTotal - hNetworkOutput.ArrivalFlowTotal < 0.1 ? strNA1 : strNA2 : ((hNetworkOutput2.ArrivalFlowTotal - hNetworkOutput.ArrivalFlowTotal) / hNetworkOutput.ArrivalFlowTotal * 100).ToString("F1")));
            // The entry and midblock percentages first check noFlowDifference and print _strNA if
            // it is set. Only then do they apply the same 0.1 base threshold as the flow totals.
            // Example: entry flows of 800 and 900 give (900 - 800) / 800 * 100 = 12.5.
            rowDemandFlowEntryTotal.Cells.Add(createValueCell(noFlowDifference
                                                  ? _strNA
                                                  : demandFlowEntry1 < 0.1
                                                        ? demandFlowEntry2 - demandFlowEntry1 < 0.1 ? strNA1 : strNA2
                                                        : ((demandFlowEntry2 - demandFlowEntry1) / demandFlowEntry1 * 100).ToString("F1")));
            rowMidblockInflowTotal.Cells.Add(createValueCell(noFlowDifference
                                                  ? _strNA
                                                  : midblockInflow1 < 0.1
                                                        ? midblockInflow2 - midblockInflow1 < 0.1 ? strNA1 : strNA2
                                                        : ((midblockInflow2 - midblockInflow1) / midblockInflow1 * 100).ToString("F1")));
            rowMidblockOutflowTotal.Cells.Add(createValueCell(noFlowDifference
                                                  ? _strNA
                                                  : midblockOutflow1 < 0.1
                                                        ? midblockOutflow2 - midblockOutflow1 < 0.1 ? strNA1 : strNA2
                                                        : ((midblockOutflow2 - midblockOutflow1) / midblockOutflow1 * 100).ToString("F1")));
            // The heavy-vehicle figures are already percentages, so this cell shows the relative
            // change of a percentage, not a difference in points. Example: 5.0 and 6.0 give 20.0.
            rowPercentHV.Cells.Add(createValueCell(hNetworkOutput.DemandFlow_HV_pct == 0 ? hNetworkOutput2.DemandFlow_HV_pct - hNetworkOutput.DemandFlow_HV_pct == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.DemandFlow_HV_pct - hNetworkOutput.DemandFlow_HV_pct) / hNetworkOutput.DemandFlow_HV_pct * 100).ToString("F1")));
            rowPercentHV_Arrival.Cells.Add(createValueCell(hNetworkOutput.ArrivalFlow_HV_pct == 0 ? hNetworkOutput2.ArrivalFlow_HV_pct - hNetworkOutput.ArrivalFlow_HV_pct == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.ArrivalFlow_HV_pct - hNetworkOutput.ArrivalFlow_HV_pct) / hNetworkOutput.ArrivalFlow_HV_pct * 100).ToString("F1")));
            rowDegSat.Cells.Add(createValueCell(hNetworkOutput.DegreeSaturation == 0 ? hNetworkOutput2.DegreeSaturation - hNetworkOutput.DegreeSaturation == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.DegreeSaturation - hNetworkOutput.DegreeSaturation) / hNetworkOutput.DegreeSaturation * 100).ToString("F1")));
            rowHourlySeparator3.Cells.Add(createValueCell(""));
            rowControlDelayTotal.Cells.Add(createValueCell(hNetworkOutput.DelayControlTotal == 0 ? hNetworkOutput2.DelayControlTotal - hNetworkOutput.DelayControlTotal == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.DelayControlTotal - hNetworkOutput.DelayControlTotal) / hNetworkOutput.DelayControlTotal * 100).ToString("F1")));
            rowControlDelayAverage.Cells.Add(createValueCell(hNetworkOutput.DelayControlAverage == 0 ? hNetworkOutput2.DelayControlAverage - hNetworkOutput.DelayControlAverage == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.DelayControlAverage - hNetworkOutput.DelayControlAverage) / hNetworkOutput.DelayControlAverage * 100).ToString("F1")));
            // The dashed 9.0 cells replace the percent column as well, so no division is attempted
            // for those two rows.
            if (hasVersion9)
            {
                rowControlDelayWorstLane.Cells.Add(createRightSuperscriptCell(remove9Version, "-", TextAlignment.Right));
                rowControlDelayWorstMovement.Cells.Add(createRightSuperscriptCell(remove9Version, "-", TextAlignment.Right));
            }
            else
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell(hNetworkOutput.DelayControlAverageWorstLane == 0 ? hNetworkOutput2.DelayControlAverageWorstLane - hNetworkOutput.DelayControlAverageWorstLane == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.DelayControlAverageWorstLane - hNetworkOutput.DelayControlAverageWorstLane) / hNetworkOutput.DelayControlAverageWorstLane * 100).ToString("F1")));
                rowControlDelayWorstMovement.Cells.Add(createValueCell(hNetworkOutput.DelayControlAverageWorstMovement == 0 ? hNetworkOutput2.DelayControlAverageWorstMovement - hNetworkOutput.DelayControlAverageWorstMovement == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.DelayControlAverageWorstMovement - hNetworkOutput.DelayControlAverageWorstMovement) / hNetworkOutput.DelayControlAverageWorstMovement * 100).ToString("F1")));
            }
            rowGeometricDelayAverage.Cells.Add(createValueCell(hNetworkOutput.DelayGeometricAverage == 0 ? hNetworkOutput2.DelayGeometricAverage - hNetworkOutput.DelayGeometricAverage == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.DelayGeometricAverage - hNetworkOutput.DelayGeometricAverage) / hNetworkOutput.DelayGeometricAverage * 100).ToString("F1")));
            rowStoplineDelayAverage.Cells.Add(createValueCell(hNetworkOutput.DelayStoplineAverage == 0 ? hNetworkOutput2.DelayStoplineAverage - hNetworkOutput.DelayStoplineAverage == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.DelayStoplineAverage - hNetworkOutput.DelayStoplineAverage) / hNetworkOutput.DelayStoplineAverage * 100).ToString("F1")));
            rowHourlySeparator4.Cells.Add(createValueCell(""));
            rowQueueStorageRatioMax.Cells.Add(createValueCell(hNetworkOutput.QueueStorageRatioMaximum == 0 ? hNetworkOutput2.QueueStorageRatioMaximum - hNetworkOutput.QueueStorageRatioMaximum == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.QueueStorageRatioMaximum - hNetworkOutput.QueueStorageRatioMaximum) / hNetworkOutput.QueueStorageRatioMaximum * 100).ToString("F1")));
            rowTotalEffectiveStops.Cells.Add(createValueCell(hNetworkOutput.StopsTotal == 0 ? hNetworkOutput2.StopsTotal - hNetworkOutput.StopsTotal == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.StopsTotal - hNetworkOutput.StopsTotal) / hNetworkOutput.StopsTotal * 100).ToString("F1")));
            rowEffectiveStopRate.Cells.Add(createValueCell(hNetworkOutput.StopRate == 0 ? hNetworkOutput2.StopRate - hNetworkOutput.StopRate == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.StopRate - hNetworkOutput.StopRate) / hNetworkOutput.StopRate * 100).ToString("F1")));
            rowProportionQueued.Cells.Add(createValueCell(hNetworkOutput.ProportionQueued == 0 ? hNetworkOutput2.ProportionQueued - hNetworkOutput.ProportionQueued == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.ProportionQueued - hNetworkOutput.ProportionQueued) / hNetworkOutput.ProportionQueued * 100).ToString("F1")));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(hNetworkOutput.PerformanceIndex == 0 ? hNetworkOutput2.PerformanceIndex - hNetworkOutput.PerformanceIndex == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.PerformanceIndex - hNetworkOutput.PerformanceIndex) / hNetworkOutput.PerformanceIndex * 100).ToString("F1")));
            rowHourlySeparator5.Cells.Add(createValueCell(""));
            rowOperatingCostTotal.Cells.Add(createValueCell(hNetworkOutput.OperatingCostTotal == 0 ? hNetworkOutput2.OperatingCostTotal - hNetworkOutput.OperatingCostTotal == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.OperatingCostTotal - hNetworkOutput.OperatingCostTotal) / hNetworkOutput.OperatingCostTotal * 100).ToString("F1")));
            rowFuelConsumptionTotal.Cells.Add(createValueCell(hNetworkOutput.FuelConsumptionTotal == 0 ? hNetworkOutput2.FuelConsumptionTotal - hNetworkOutput.FuelConsumptionTotal == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.FuelConsumptionTotal - hNetworkOutput.FuelConsumptionTotal) / hNetworkOutput.FuelConsumptionTotal * 100).ToString("F1")));
            rowFuelEconomy.Cells.Add(createValueCell(hNetworkOutput.FuelEconomy == 0 ? hNetworkOutput2.FuelEconomy - hNetworkOutput.FuelEconomy == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.FuelEconomy - hNetworkOutput.FuelEconomy) / hNetworkOutput.FuelEconomy * 100).ToString("F1")));
            rowCarbonDioxideTotal.Cells.Add(createValueCell(hNetworkOutput.CarbonDioxideTotal == 0 ? hNetworkOutput2.CarbonDioxideTotal - hNetworkOutput.CarbonDioxideTotal == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.CarbonDioxideTotal - hNetworkOutput.CarbonDioxideTotal) / hNetworkOutput.CarbonDioxideTotal * 100).ToString("F1")));
            rowHydrocarbonsTotal.Cells.Add(createValueCell(hNetworkOutput.HydrocarbonsTotal == 0 ? hNetworkOutput2.HydrocarbonsTotal - hNetworkOutput.HydrocarbonsTotal == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.HydrocarbonsTotal - hNetworkOutput.HydrocarbonsTotal) / hNetworkOutput.HydrocarbonsTotal * 100).ToString("F1")));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(hNetworkOutput.CarbonMonoxideTotal == 0 ? hNetworkOutput2.CarbonMonoxideTotal - hNetworkOutput.CarbonMonoxideTotal == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.CarbonMonoxideTotal - hNetworkOutput.CarbonMonoxideTotal) / hNetworkOutput.CarbonMonoxideTotal * 100).ToString("F1")));
            rowNOxTotal.Cells.Add(createValueCell(hNetworkOutput.NoxTotal == 0 ? hNetworkOutput2.NoxTotal - hNetworkOutput.NoxTotal == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.NoxTotal - hNetworkOutput.NoxTotal) / hNetworkOutput.NoxTotal * 100).ToString("F1")));
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            // The numbered footnote rows are rebuilt from scratch. Clearing first keeps footnotes
            // from an earlier run from piling up before PopulateFootnotes adds the current set.
            tablerowgroupNumberedFootnote.Rows.Clear();
            PopulateFootnotes(tablerowgroupNumberedFootnote, footnotes);

            #endregion Hourly output

            #region Annual output

            // Each route uses its own network's hours per year. The annual tables multiply the
            // hourly totals by this value.
            float hoursPerYear1 = Route.Network.HoursPerYear;
            float hoursPerYear2 = Route2.Network.HoursPerYear;
            // ToString without a format prints the float in the current culture's general form,
            // for example 8000 rather than 8000.0.
            runHoursPerYear1.Text = hoursPerYear1.ToString();
            runHoursPerYear2.Text = hoursPerYear2.ToString();

            /* Units */
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonUnits") as string, TextAlignment.Left));
            // Annual units column, using the per-year unit labels. The separator and footer rows
            // receive empty cells, as in the hourly table.
            rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Veh_Y));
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

            /* Route 1 */
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportRouteOutputComparisonRoute1") as string, TextAlignment.Right));
            // Annual figures are hourly totals times hours per year, printed with N0: rounded to a
            // whole number with the culture's group separators. Example: a demand flow of 1,200
            // veh/h with 8,000 hours per year gives 9,600,000, shown with separators under an
            // English culture.
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((hNetworkOutput.DemandFlowTotal * hoursPerYear1).ToString("N0")));
            rowAnnualDelay.Cells.Add(createValueCell((hNetworkOutput.DelayControlTotal * hoursPerYear1).ToString("N0")));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((hNetworkOutput.StopsTotal * hoursPerYear1).ToString("N0")));
            rowAnnualTravelDistance.Cells.Add(createValueCell((hNetworkOutput.TravelDistanceTotal * hoursPerYear1).ToString("N0")));
            rowAnnualTravelTime.Cells.Add(createValueCell((hNetworkOutput.TravelTimeTotal * hoursPerYear1).ToString("N0")));
            rowAnnualSeparator1.Cells.Add(createValueCell(""));
            rowAnnualOperatingCost.Cells.Add(createValueCell((hNetworkOutput.OperatingCostTotal * hoursPerYear1).ToString("N0")));
            rowAnnualFuelConsumption.Cells.Add(createValueCell((hNetworkOutput.FuelConsumptionTotal * hoursPerYear1).ToString("N0")));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell((hNetworkOutput.CarbonDioxideTotal * hoursPerYear1).ToString("N0")));
            rowAnnualHydrocarbons.Cells.Add(createValueCell((hNetworkOutput.HydrocarbonsTotal * hoursPerYear1).ToString("N0")));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((hNetworkOutput.CarbonMonoxideTotal * hoursPerYear1).ToString("N0")));
            rowAnnualNOx.Cells.Add(createValueCell((hNetworkOutput.NoxTotal * hoursPerYear1).ToString("N0")));
            rowAnnualFooter.Cells.Add(createValueCell(""));

            /* Route 2 */
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportRouteOutputComparisonRoute2") as string, TextAlignment.Right));
            // Route 2 is scaled by hoursPerYear2, so the two annual columns can use different
            // numbers of hours.
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((hNetworkOutput2.DemandFlowTotal * hoursPerYear2).ToString("N0")));
            rowAnnualDelay.Cells.Add(createValueCell((hNetworkOutput2.DelayControlTotal * hoursPerYear2).ToString("N0")));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((hNetworkOutput2.StopsTotal * hoursPerYear2).ToString("N0")));
            rowAnnualTravelDistance.Cells.Add(createValueCell((hNetworkOutput2.TravelDistanceTotal * hoursPerYear2).ToString("N0")));
            rowAnnualTravelTime.Cells.Add(createValueCell((hNetworkOutput2.TravelTimeTotal * hoursPerYear2).ToString("N0")));
            rowAnnualSeparator1.Cells.Add(createValueCell(""));
            rowAnnualOperatingCost.Cells.Add(createValueCell((hNetworkOutput2.OperatingCostTotal * hoursPerYear2).ToString("N0")));
            rowAnnualFuelConsumption.Cells.Add(createValueCell((hNetworkOutput2.FuelConsumptionTotal * hoursPerYear2).ToString("N0")));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell((hNetworkOutput2.CarbonDioxideTotal * hoursPerYear2).ToString("N0")));
            rowAnnualHydrocarbons.Cells.Add(createValueCell((hNetworkOutput2.HydrocarbonsTotal * hoursPerYear2).ToString("N0")));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((hNetworkOutput2.CarbonMonoxideTotal * hoursPerYear2).ToString("N0")));
            rowAnnualNOx.Cells.Add(createValueCell((hNetworkOutput2.NoxTotal * hoursPerYear2).ToString("N0")));
            rowAnnualFooter.Cells.Add(createValueCell(""));

            /* Difference */
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportRouteOutputComparisonDifference") as string, TextAlignment.Right));
            // Each annual difference subtracts the two annualized values, rather than scaling the
            // hourly difference by one factor. This matters when the hours per year differ.
            // Example: 1,000 veh/h x 8,000 and 1,100 veh/h x 7,000 give 7,700,000 - 8,000,000 =
            // -300,000, although the hourly flow rose.
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((hNetworkOutput2.DemandFlowTotal * hoursPerYear2 - hNetworkOutput.DemandFlowTotal * hoursPerYear1).ToString("N0")));
            rowAnnualDelay.Cells.Add(createValueCell((hNetworkOutput2.DelayControlTotal * hoursPerYear2 - hNetworkOutput.DelayControlTotal * hoursPerYear1).ToString("N0")));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((hNetworkOutput2.StopsTotal * hoursPerYear2 - hNetworkOutput.StopsTotal * hoursPerYear1).ToString("N0")));
            rowAnnualTravelDistance.Cells.Add(createValueCell((hNetworkOutput2.TravelDistanceTotal * hoursPerYear2 - hNetworkOutput.TravelDistanceTotal * hoursPerYear1).ToString("N0")));
            rowAnnualTravelTime.Cells.Add(createValueCell((hNetworkOutput2.TravelTimeTotal * hoursPerYear2 - hNetworkOutput.TravelTimeTotal * hoursPerYear1).ToString("N0")));
            rowAnnualSeparator1.Cells.Add(createValueCell(""));
            rowAnnualOperatingCost.Cells.Add(createValueCell((hNetworkOutput2.OperatingCostTotal * hoursPerYear2 - hNetworkOutput.OperatingCostTotal * hoursPerYear1).ToString("N0")));
            rowAnnualFuelConsumption.Cells.Add(createValueCell((hNetworkOutput2.FuelConsumptionTotal * hoursPerYear2 - hNetworkOutput.FuelConsumptionTotal * hoursPerYear1).ToString("N0")));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell((hNetworkOutput2.CarbonDioxideTotal * hoursPerYear2 - hNetworkOutput.CarbonDioxideTotal * hoursPerYear1).ToString("N0")));
            rowAnnualHydrocarbons.Cells.Add(createValueCell((hNetworkOutput2.HydrocarbonsTotal * hoursPerYear2 - hNetworkOutput.HydrocarbonsTotal * hoursPerYear1).ToString("N0")));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((hNetworkOutput2.CarbonMonoxideTotal * hoursPerYear2 - hNetworkOutput.CarbonMonoxideTotal * hoursPerYear1).ToString("N0")));
            rowAnnualNOx.Cells.Add(createValueCell((hNetworkOutput2.NoxTotal * hoursPerYear2 - hNetworkOutput.NoxTotal * hoursPerYear1).ToString("N0")));
            rowAnnualFooter.Cells.Add(createValueCell(""));

            /* Percent difference */
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportRouteOutputComparisonPercentDifference") as string, TextAlignment.Right));
            // The annual percent difference uses route 1's annual value as its base, with the
            // exact zero test. Continuing the example: -300,000 / 8,000,000 * 100 = -3.8 (-3.75
            // before rounding). The base becomes zero when either the hourly total or
            // hoursPerYear1 is zero.
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell(hNetworkOutput.DemandFlowTotal * hoursPerYear1 == 0 ? hNetworkOutput2.DemandFlowTotal * hoursPerYear2 - hNetworkOutput.DemandFlowTotal * hoursPerYear1 == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.DemandFlowTotal * hoursPerYear2 - hNetworkOutput.DemandFlowTotal * hoursPerYear1) / (hNetworkOutput.DemandFlowTotal * hoursPerYear1) * 100).ToString("F1")));
            rowAnnualDelay.Cells.Add(createValueCell(hNetworkOutput.DelayControlTotal * hoursPerYear1 == 0 ? hNetworkOutput2.DelayControlTotal * hoursPerYear2 - hNetworkOutput.DelayControlTotal * hoursPerYear1 == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.DelayControlTotal * hoursPerYear2 - hNetworkOutput.DelayControlTotal * hoursPerYear1) / (hNetworkOutput.DelayControlTotal * hoursPerYear1) * 100).ToString("F1")));
            rowAnnualEffectiveStops.Cells.Add(createValueCell(hNetworkOutput.StopsTotal * hoursPerYear1 == 0 ? hNetworkOutput2.StopsTotal * hoursPerYear2 - hNetworkOutput.StopsTotal * hoursPerYear1 == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.StopsTotal * hoursPerYear2 - hNetworkOutput.StopsTotal * hoursPerYear1) / (hNetworkOutput.StopsTotal * hoursPerYear1) * 100).ToString("F1")));
            rowAnnualTravelDistance.Cells.Add(createValueCell(hNetworkOutput.TravelDistanceTotal * hoursPerYear1 == 0 ? hNetworkOutput2.TravelDistanceTotal * hoursPerYear2 - hNetworkOutput.TravelDistanceTotal * hoursPerYear1 == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.TravelDistanceTotal * hoursPerYear2 - hNetworkOutput.TravelDistanceTotal * hoursPerYear1) / (hNetworkOutput.TravelDistanceTotal * hoursPerYear1) * 100).ToString("F1")));
            rowAnnualTravelTime.Cells.Add(createValueCell(hNetworkOutput.TravelTimeTotal * hoursPerYear1 == 0 ? hNetworkOutput2.TravelTimeTotal * hoursPerYear2 - hNetworkOutput.TravelTimeTotal * hoursPerYear1 == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.TravelTimeTotal * hoursPerYear2 - hNetworkOutput.TravelTimeTotal * hoursPerYear1) / (hNetworkOutput.TravelTimeTotal * hoursPerYear1) * 100).ToString("F1")));
            rowAnnualSeparator1.Cells.Add(createValueCell(""));
            rowAnnualOperatingCost.Cells.Add(createValueCell(hNetworkOutput.OperatingCostTotal * hoursPerYear1 == 0 ? hNetworkOutput2.OperatingCostTotal * hoursPerYear2 - hNetworkOutput.OperatingCostTotal * hoursPerYear1 == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.OperatingCostTotal * hoursPerYear2 - hNetworkOutput.OperatingCostTotal * hoursPerYear1) / (hNetworkOutput.OperatingCostTotal * hoursPerYear1) * 100).ToString("F1")));
            rowAnnualFuelConsumption.Cells.Add(createValueCell(hNetworkOutput.FuelConsumptionTotal * hoursPerYear1 == 0 ? hNetworkOutput2.FuelConsumptionTotal * hoursPerYear2 - hNetworkOutput.FuelConsumptionTotal * hoursPerYear1 == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.FuelConsumptionTotal * hoursPerYear2 - hNetworkOutput.FuelConsumptionTotal * hoursPerYear1) / (hNetworkOutput.FuelConsumptionTotal * hoursPerYear1) * 100).ToString("F1")));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell(hNetworkOutput.CarbonDioxideTotal * hoursPerYear1 == 0 ? hNetworkOutput2.CarbonDioxideTotal * hoursPerYear2 - hNetworkOutput.CarbonDioxideTotal * hoursPerYear1 == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.CarbonDioxideTotal * hoursPerYear2 - hNetworkOutput.CarbonDioxideTotal * hoursPerYear1) / (hNetworkOutput.CarbonDioxideTotal * hoursPerYear1) * 100).ToString("F1")));
            rowAnnualHydrocarbons.Cells.Add(createValueCell(hNetworkOutput.HydrocarbonsTotal * hoursPerYear1 == 0 ? hNetworkOutput2.HydrocarbonsTotal * hoursPerYear2 - hNetworkOutput.HydrocarbonsTotal * hoursPerYear1 == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.HydrocarbonsTotal * hoursPerYear2 - hNetworkOutput.HydrocarbonsTotal * hoursPerYear1) / (hNetworkOutput.HydrocarbonsTotal * hoursPerYear1) * 100).ToString("F1")));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell(hNetworkOutput.CarbonMonoxideTotal * hoursPerYear1 == 0 ? hNetworkOutput2.CarbonMonoxideTotal * hoursPerYear2 - hNetworkOutput.CarbonMonoxideTotal * hoursPerYear1 == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.CarbonMonoxideTotal * hoursPerYear2 - hNetworkOutput.CarbonMonoxideTotal * hoursPerYear1) / (hNetworkOutput.CarbonMonoxideTotal * hoursPerYear1) * 100).ToString("F1")));
            rowAnnualNOx.Cells.Add(createValueCell(hNetworkOutput.NoxTotal * hoursPerYear1 == 0 ? hNetworkOutput2.NoxTotal * hoursPerYear2 - hNetworkOutput.NoxTotal * hoursPerYear1 == 0 ? strNA1 : strNA2 : ((hNetworkOutput2.NoxTotal * hoursPerYear2 - hNetworkOutput.NoxTotal * hoursPerYear1) / (hNetworkOutput.NoxTotal * hoursPerYear1) * 100).ToString("F1")));
            rowAnnualFooter.Cells.Add(createValueCell(""));

            #endregion Annual output

            #region Person output

            // Person results are optional. If either output lacks them, both person sections are
            // removed and the method ends. The vehicle tables and footnotes are already complete
            // at this point, so only the person part is skipped.
            if (Output.OutputNetworkPerson == null || Output2.OutputNetworkPerson == null)
            {
                report.Blocks.Remove(sectionHourlyPersTable);
                report.Blocks.Remove(sectionAnnualPersTable);
                return;
            }

            // Makes sure the hourly person section follows the annual vehicle table, and the
            // annual person section follows it, before any person cells are added.
            if (!report.Blocks.Contains(sectionHourlyPersTable))
            {
                report.Blocks.InsertAfter(sectionAnnualTable, sectionHourlyPersTable);
                if (!report.Blocks.Contains(sectionAnnualPersTable))
                {
                    report.Blocks.InsertAfter(sectionHourlyPersTable, sectionAnnualPersTable);
                }
            }

            // pNetworkOutput and pNetworkOutput2 hold the person-based network results. The person
            // tables repeat the vehicle layout with fewer rows and person units.
            var pNetworkOutput = Output.OutputNetworkPerson;
            var pNetworkOutput2 = Output2.OutputNetworkPerson;

            /* Hourly - units */
            rowTableHeaderPers.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonUnits") as string, TextAlignment.Left));
            // Person speed shares the vehicle speed label. The distance, time, flow, stop and
            // delay rows use person-based unit strings.
            rowPersTravelSpeed.Cells.Add(createUnitCell(unitstring_Speed));
            rowPersTravelDistanceTotal.Cells.Add(createUnitCell(unitstring_PersDistance_H));
            rowPersTravelTimeTotal.Cells.Add(createUnitCell(unitstring_PersH_H));
            rowHourlyPersSeparator1.Cells.Add(createUnitCell(""));
            rowPersDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Pers_H));
            rowPersArrivalFlowsTotal.Cells.Add(createUnitCell(unitstring_Pers_H));
            rowHourlyPersSeparator2.Cells.Add(createUnitCell(""));
            rowPersControlDelayTotal.Cells.Add(createUnitCell(unitstring_PersH_H));
            rowPersControlDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
            rowPersControlDelayWorstMovement.Cells.Add(createUnitCell(unitstring_Sec));
            rowHourlyPersSeparator3.Cells.Add(createUnitCell(""));
            rowPersTotalEffectiveStops.Cells.Add(createUnitCell(unitstring_Pers_H));
            rowPersEffectiveStopRate.Cells.Add(createUnitCell(""));
            rowPersProportionQueued.Cells.Add(createUnitCell(""));
            rowPersPerformanceIndex.Cells.Add(createUnitCell(""));
            rowHourlyPersSeparator4.Cells.Add(createUnitCell(""));
            rowPersOperatingCostTotal.Cells.Add(createUnitCell(unitstring_Dollar_H));

            /* Hourly - route 1 */
            rowTableHeaderPers.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonNetwork1") as string, TextAlignment.Right));
            // The person route 1 column uses the same decimal formats as the matching vehicle
            // rows. Its column header text comes from the network-comparison resources.
            rowPersTravelSpeed.Cells.Add(createValueCell(pNetworkOutput.TravelSpeed.ToString("F1")));
            rowPersTravelDistanceTotal.Cells.Add(createValueCell(pNetworkOutput.TravelDistanceTotal.ToString("F1")));
            rowPersTravelTimeTotal.Cells.Add(createValueCell(pNetworkOutput.TravelTimeTotal.ToString("F1")));
            rowHourlyPersSeparator1.Cells.Add(createValueCell(""));
            rowPersDemandFlowsTotal.Cells.Add(createValueCell(pNetworkOutput.DemandFlowTotal.ToString("F0")));
            rowPersArrivalFlowsTotal.Cells.Add(createValueCell(pNetworkOutput.ArrivalFlowTotal.ToString("F0")));
            rowHourlyPersSeparator2.Cells.Add(createValueCell(""));
            rowPersControlDelayTotal.Cells.Add(createValueCell(pNetworkOutput.DelayControlTotal.ToString("F2")));
            rowPersControlDelayAverage.Cells.Add(createValueCell(pNetworkOutput.DelayControlAverage.ToString("F1")));
            rowPersControlDelayWorstMovement.Cells.Add(createValueCell(pNetworkOutput.DelayControlAverageWorstMovement.ToString("F1")));
            rowHourlyPersSeparator3.Cells.Add(createValueCell(""));
            rowPersTotalEffectiveStops.Cells.Add(createValueCell(pNetworkOutput.StopsTotal.ToString("F0")));
            rowPersEffectiveStopRate.Cells.Add(createValueCell(pNetworkOutput.StopRate.ToString("F2")));
            rowPersProportionQueued.Cells.Add(createValueCell(pNetworkOutput.ProportionQueued.ToString("F2")));
            rowPersPerformanceIndex.Cells.Add(createValueCell(pNetworkOutput.PerformanceIndex.ToString("F1")));
            rowHourlyPersSeparator4.Cells.Add(createValueCell(""));
            rowPersOperatingCostTotal.Cells.Add(createValueCell(pNetworkOutput.OperatingCostTotal.ToString("F2")));

            /* Hourly - route 2 */
            rowTableHeaderPers.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonNetwork2") as string, TextAlignment.Right));
            // The person route 2 column mirrors route 1 row for row, so the person table keeps
            // five cells per row after the label.
            rowPersTravelSpeed.Cells.Add(createValueCell(pNetworkOutput2.TravelSpeed.ToString("F1")));
            rowPersTravelDistanceTotal.Cells.Add(createValueCell(pNetworkOutput2.TravelDistanceTotal.ToString("F1")));
            rowPersTravelTimeTotal.Cells.Add(createValueCell(pNetworkOutput2.TravelTimeTotal.ToString("F1")));
            rowHourlyPersSeparator1.Cells.Add(createValueCell(""));
            rowPersDemandFlowsTotal.Cells.Add(createValueCell(pNetworkOutput2.DemandFlowTotal.ToString("F0")));
            rowPersArrivalFlowsTotal.Cells.Add(createValueCell(pNetworkOutput2.ArrivalFlowTotal.ToString("F0")));
            rowHourlyPersSeparator2.Cells.Add(createValueCell(""));
            rowPersControlDelayTotal.Cells.Add(createValueCell(pNetworkOutput2.DelayControlTotal.ToString("F2")));
            rowPersControlDelayAverage.Cells.Add(createValueCell(pNetworkOutput2.DelayControlAverage.ToString("F1")));
            rowPersControlDelayWorstMovement.Cells.Add(createValueCell(pNetworkOutput2.DelayControlAverageWorstMovement.ToString("F1")));
            rowHourlyPersSeparator3.Cells.Add(createValueCell(""));
            rowPersTotalEffectiveStops.Cells.Add(createValueCell(pNetworkOutput2.StopsTotal.ToString("F0")));
            rowPersEffectiveStopRate.Cells.Add(createValueCell(pNetworkOutput2.StopRate.ToString("F2")));
            rowPersProportionQueued.Cells.Add(createValueCell(pNetworkOutput2.ProportionQueued.ToString("F2")));
            rowPersPerformanceIndex.Cells.Add(createValueCell(pNetworkOutput2.PerformanceIndex.ToString("F1")));
            rowHourlyPersSeparator4.Cells.Add(createValueCell(""));
            rowPersOperatingCostTotal.Cells.Add(createValueCell(pNetworkOutput2.OperatingCostTotal.ToString("F2")));

            /* Hourly - difference */
            rowTableHeaderPers.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonDifference") as string, TextAlignment.Right));
            // Person difference column: again route 2 minus route 1 for every row.
            rowPersTravelSpeed.Cells.Add(createValueCell((pNetworkOutput2.TravelSpeed - pNetworkOutput.TravelSpeed).ToString("F1")));
            rowPersTravelDistanceTotal.Cells.Add(createValueCell((pNetworkOutput2.TravelDistanceTotal - pNetworkOutput.TravelDistanceTotal).ToString("F1")));
            rowPersTravelTimeTotal.Cells.Add(createValueCell((pNetworkOutput2.TravelTimeTotal - pNetworkOutput.TravelTimeTotal).ToString("F1")));
            rowHourlyPersSeparator1.Cells.Add(createValueCell(""));
            rowPersDemandFlowsTotal.Cells.Add(createValueCell((pNetworkOutput2.DemandFlowTotal - pNetworkOutput.DemandFlowTotal).ToString("F0")));
            rowPersArrivalFlowsTotal.Cells.Add(createValueCell((pNetworkOutput2.ArrivalFlowTotal - pNetworkOutput.ArrivalFlowTotal).ToString("F0")));
            rowHourlyPersSeparator2.Cells.Add(createValueCell(""));
            rowPersControlDelayTotal.Cells.Add(createValueCell((pNetworkOutput2.DelayControlTotal - pNetworkOutput.DelayControlTotal).ToString("F2")));
            rowPersControlDelayAverage.Cells.Add(createValueCell((pNetworkOutput2.DelayControlAverage - pNetworkOutput.DelayControlAverage).ToString("F1")));
            rowPersControlDelayWorstMovement.Cells.Add(createValueCell((pNetworkOutput2.DelayControlAverageWorstMovement - pNetworkOutput.DelayControlAverageWorstMovement).ToString("F1")));
            rowHourlyPersSeparator3.Cells.Add(createValueCell(""));
            rowPersTotalEffectiveStops.Cells.Add(createValueCell((pNetworkOutput2.StopsTotal - pNetworkOutput.StopsTotal).ToString("F0")));
            rowPersEffectiveStopRate.Cells.Add(createValueCell((pNetworkOutput2.StopRate - pNetworkOutput.StopRate).ToString("F2")));
            rowPersProportionQueued.Cells.Add(createValueCell((pNetworkOutput2.ProportionQueued - pNetworkOutput.ProportionQueued).ToString("F2")));
            rowPersPerformanceIndex.Cells.Add(createValueCell((pNetworkOutput2.PerformanceIndex - pNetworkOutput.PerformanceIndex).ToString("F1")));
            rowHourlyPersSeparator4.Cells.Add(createValueCell(""));
            rowPersOperatingCostTotal.Cells.Add(createValueCell((pNetworkOutput2.OperatingCostTotal - pNetworkOutput.OperatingCostTotal).ToString("F2")));

            /* Hourly - percent difference */
            rowTableHeaderPers.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonPercentDifference") as string, TextAlignment.Right));
            // Person percentages apply the exact zero base test to every row, including the flow
            // totals that use the 0.1 threshold in the vehicle table. Example: person control
            // delay totals of 50.00 and 45.00 give (45 - 50) / 50 * 100 = -10.0.
            rowPersTravelSpeed.Cells.Add(createValueCell(pNetworkOutput.TravelSpeed == 0 ? pNetworkOutput2.TravelSpeed - pNetworkOutput.TravelSpeed == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.TravelSpeed - pNetworkOutput.TravelSpeed) / pNetworkOutput.TravelSpeed * 100).ToString("F1")));
            rowPersTravelDistanceTotal.Cells.Add(createValueCell(pNetworkOutput.TravelDistanceTotal == 0 ? pNetworkOutput2.TravelDistanceTotal - pNetworkOutput.TravelDistanceTotal == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.TravelDistanceTotal - pNetworkOutput.TravelDistanceTotal) / pNetworkOutput.TravelDistanceTotal * 100).ToString("F1")));
            rowPersTravelTimeTotal.Cells.Add(createValueCell(pNetworkOutput.TravelTimeTotal == 0 ? pNetworkOutput2.TravelTimeTotal - pNetworkOutput.TravelTimeTotal == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.TravelTimeTotal - pNetworkOutput.TravelTimeTotal) / pNetworkOutput.TravelTimeTotal * 100).ToString("F1")));
            rowHourlyPersSeparator1.Cells.Add(createValueCell(""));
            rowPersDemandFlowsTotal.Cells.Add(createValueCell(pNetworkOutput.DemandFlowTotal == 0 ? pNetworkOutput2.DemandFlowTotal - pNetworkOutput.DemandFlowTotal == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.DemandFlowTotal - pNetworkOutput.DemandFlowTotal) / pNetworkOutput.DemandFlowTotal * 100).ToString("F1")));
            rowPersArrivalFlowsTotal.Cells.Add(createValueCell(pNetworkOutput.ArrivalFlowTotal == 0 ? pNetworkOutput2.ArrivalFlowTotal - pNetworkOutput.ArrivalFlowTotal == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.ArrivalFlowTotal - pNetworkOutput.ArrivalFlowTotal) / pNetworkOutput.ArrivalFlowTotal * 100).ToString("F1")));
            rowHourlyPersSeparator2.Cells.Add(createValueCell(""));
            rowPersControlDelayTotal.Cells.Add(createValueCell(pNetworkOutput.DelayControlTotal == 0 ? pNetworkOutput2.DelayControlTotal - pNetworkOutput.DelayControlTotal == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.DelayControlTotal - pNetworkOutput.DelayControlTotal) / pNetworkOutput.DelayControlTotal * 100).ToString("F1")));
            rowPersControlDelayAverage.Cells.Add(createValueCell(pNetworkOutput.DelayControlAverage == 0 ? pNetworkOutput2.DelayControlAverage - pNetworkOutput.DelayControlAverage == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.DelayControlAverage - pNetworkOutput.DelayControlAverage) / pNetworkOutput.DelayControlAverage * 100).ToString("F1")));
            rowPersControlDelayWorstMovement.Cells.Add(createValueCell(pNetworkOutput.DelayControlAverageWorstMovement == 0 ? pNetworkOutput2.DelayControlAverageWorstMovement - pNetworkOutput.DelayControlAverageWorstMovement == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.DelayControlAverageWorstMovement - pNetworkOutput.DelayControlAverageWorstMovement) / pNetworkOutput.DelayControlAverageWorstMovement * 100).ToString("F1")));
            rowHourlyPersSeparator3.Cells.Add(createValueCell(""));
            rowPersTotalEffectiveStops.Cells.Add(createValueCell(pNetworkOutput.StopsTotal == 0 ? pNetworkOutput2.StopsTotal - pNetworkOutput.StopsTotal == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.StopsTotal - pNetworkOutput.StopsTotal) / pNetworkOutput.StopsTotal * 100).ToString("F1")));
            rowPersEffectiveStopRate.Cells.Add(createValueCell(pNetworkOutput.StopRate == 0 ? pNetworkOutput2.StopRate - pNetworkOutput.StopRate == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.StopRate - pNetworkOutput.StopRate) / pNetworkOutput.StopRate * 100).ToString("F1")));
            rowPersProportionQueued.Cells.Add(createValueCell(pNetworkOutput.ProportionQueued == 0 ? pNetworkOutput2.ProportionQueued - pNetworkOutput.ProportionQueued == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.ProportionQueued - pNetworkOutput.ProportionQueued) / pNetworkOutput.ProportionQueued * 100).ToString("F1")));
            rowPersPerformanceIndex.Cells.Add(createValueCell(pNetworkOutput.PerformanceIndex == 0 ? pNetworkOutput2.PerformanceIndex - pNetworkOutput.PerformanceIndex == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.PerformanceIndex - pNetworkOutput.PerformanceIndex) / pNetworkOutput.PerformanceIndex * 100).ToString("F1")));
            rowHourlyPersSeparator4.Cells.Add(createValueCell(""));
            rowPersOperatingCostTotal.Cells.Add(createValueCell(pNetworkOutput.OperatingCostTotal == 0 ? pNetworkOutput2.OperatingCostTotal - pNetworkOutput.OperatingCostTotal == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.OperatingCostTotal - pNetworkOutput.OperatingCostTotal) / pNetworkOutput.OperatingCostTotal * 100).ToString("F1")));

            // The annual person section shows the same hours per year as the vehicle annual
            // section. These are separate runs, so their text is set again here.
            runPersHoursPerYear1.Text = hoursPerYear1.ToString();
            runPersHoursPerYear2.Text = hoursPerYear2.ToString();

            /* Annual - units */
            rowAnnualPersTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonUnits") as string, TextAlignment.Left));
            // Annual person units column, with per-year person labels and the same cost label as
            // the vehicle annual table.
            rowAnnualPersDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Pers_Y));
            rowAnnualPersDelay.Cells.Add(createUnitCell(unitstring_PersH_Y));
            rowAnnualPersEffectiveStops.Cells.Add(createUnitCell(unitstring_Pers_Y));
            rowAnnualPersTravelDistance.Cells.Add(createUnitCell(unitstring_PersDistance_Y));
            rowAnnualPersTravelTime.Cells.Add(createUnitCell(unitstring_PersH_Y));
            rowAnnualPersSeparator1.Cells.Add(createUnitCell(""));
            rowAnnualPersOperatingCost.Cells.Add(createUnitCell(unitstring_Dollar_Y));

            /* Annual - route 1 */
            rowAnnualPersTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonNetwork1") as string, TextAlignment.Right));
            // Annual person values use F0: whole numbers with no group separators, unlike the N0
            // vehicle annual table. Example: 1,500 persons/h times 8,000 hours prints 12000000.
            rowAnnualPersDemandFlowsTotal.Cells.Add(createValueCell((pNetworkOutput.DemandFlowTotal * hoursPerYear1).ToString("F0")));
            rowAnnualPersDelay.Cells.Add(createValueCell((pNetworkOutput.DelayControlTotal * hoursPerYear1).ToString("F0")));
            rowAnnualPersEffectiveStops.Cells.Add(createValueCell((pNetworkOutput.StopsTotal * hoursPerYear1).ToString("F0")));
            rowAnnualPersTravelDistance.Cells.Add(createValueCell((pNetworkOutput.TravelDistanceTotal * hoursPerYear1).ToString("F0")));
            rowAnnualPersTravelTime.Cells.Add(createValueCell((pNetworkOutput.TravelTimeTotal * hoursPerYear1).ToString("F0")));
            rowAnnualPersSeparator1.Cells.Add(createValueCell(""));
            rowAnnualPersOperatingCost.Cells.Add(createValueCell((pNetworkOutput.OperatingCostTotal * hoursPerYear1).ToString("F0")));

            /* Annual - route 2 */
            rowAnnualPersTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonNetwork2") as string, TextAlignment.Right));
            // Route 2 person figures are scaled by hoursPerYear2, as in the vehicle annual table.
            rowAnnualPersDemandFlowsTotal.Cells.Add(createValueCell((pNetworkOutput2.DemandFlowTotal * hoursPerYear2).ToString("F0")));
            rowAnnualPersDelay.Cells.Add(createValueCell((pNetworkOutput2.DelayControlTotal * hoursPerYear2).ToString("F0")));
            rowAnnualPersEffectiveStops.Cells.Add(createValueCell((pNetworkOutput2.StopsTotal * hoursPerYear2).ToString("F0")));
            rowAnnualPersTravelDistance.Cells.Add(createValueCell((pNetworkOutput2.TravelDistanceTotal * hoursPerYear2).ToString("F0")));
            rowAnnualPersTravelTime.Cells.Add(createValueCell((pNetworkOutput2.TravelTimeTotal * hoursPerYear2).ToString("F0")));
            rowAnnualPersSeparator1.Cells.Add(createValueCell(""));
            rowAnnualPersOperatingCost.Cells.Add(createValueCell((pNetworkOutput2.OperatingCostTotal * hoursPerYear2).ToString("F0")));

            /* Annual - difference */
            rowAnnualPersTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonDifference") as string, TextAlignment.Right));
            // Each route is scaled by its own hours before the subtraction, so unequal hours per
            // year change the difference just as they do for vehicles.
            rowAnnualPersDemandFlowsTotal.Cells.Add(createValueCell((pNetworkOutput2.DemandFlowTotal * hoursPerYear2 - pNetworkOutput.DemandFlowTotal * hoursPerYear1).ToString("F0")));
            rowAnnualPersDelay.Cells.Add(createValueCell((pNetworkOutput2.DelayControlTotal * hoursPerYear2 - pNetworkOutput.DelayControlTotal * hoursPerYear1).ToString("F0")));
            rowAnnualPersEffectiveStops.Cells.Add(createValueCell((pNetworkOutput2.StopsTotal * hoursPerYear2 - pNetworkOutput.StopsTotal * hoursPerYear1).ToString("F0")));
            rowAnnualPersTravelDistance.Cells.Add(createValueCell((pNetworkOutput2.TravelDistanceTotal * hoursPerYear2 - pNetworkOutput.TravelDistanceTotal * hoursPerYear1).ToString("F0")));
            rowAnnualPersTravelTime.Cells.Add(createValueCell((pNetworkOutput2.TravelTimeTotal * hoursPerYear2 - pNetworkOutput.TravelTimeTotal * hoursPerYear1).ToString("F0")));
            rowAnnualPersSeparator1.Cells.Add(createValueCell(""));
            rowAnnualPersOperatingCost.Cells.Add(createValueCell((pNetworkOutput2.OperatingCostTotal * hoursPerYear2 - pNetworkOutput.OperatingCostTotal * hoursPerYear1).ToString("F0")));

            /* Annual - percent difference */
            rowAnnualPersTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkOutputComparisonPercentDifference") as string, TextAlignment.Right));
            // Annual person percentages use the ratio form (route 2 annual / route 1 annual - 1) *
            // 100. This equals the difference-over-base form used elsewhere. Example: 12,000,000
            // and 13,200,000 give (1.1 - 1) * 100 = 10.0. The zero-base test and the strNA1/strNA2
            // choice are unchanged.
            rowAnnualPersDemandFlowsTotal.Cells.Add(createValueCell(pNetworkOutput.DemandFlowTotal * hoursPerYear1 == 0 ? pNetworkOutput2.DemandFlowTotal * hoursPerYear2 - pNetworkOutput.DemandFlowTotal * hoursPerYear1 == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.DemandFlowTotal * hoursPerYear2 / (pNetworkOutput.DemandFlowTotal * hoursPerYear1) - 1) * 100).ToString("F1")));
            rowAnnualPersDelay.Cells.Add(createValueCell(pNetworkOutput.DelayControlTotal * hoursPerYear1 == 0 ? pNetworkOutput2.DelayControlTotal * hoursPerYear2 - pNetworkOutput.DelayControlTotal * hoursPerYear1 == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.DelayControlTotal * hoursPerYear2 / (pNetworkOutput.DelayControlTotal * hoursPerYear1) - 1) * 100).ToString("F1")));
            rowAnnualPersEffectiveStops.Cells.Add(createValueCell(pNetworkOutput.StopsTotal * hoursPerYear1 == 0 ? pNetworkOutput2.StopsTotal * hoursPerYear2 - pNetworkOutput.StopsTotal * hoursPerYear1 == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.StopsTotal * hoursPerYear2 / (pNetworkOutput.StopsTotal * hoursPerYear1) - 1) * 100).ToString("F1")));
            rowAnnualPersTravelDistance.Cells.Add(createValueCell(pNetworkOutput.TravelDistanceTotal * hoursPerYear1 == 0 ? pNetworkOutput2.TravelDistanceTotal * hoursPerYear2 - pNetworkOutput.TravelDistanceTotal * hoursPerYear1 == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.TravelDistanceTotal * hoursPerYear2 / (pNetworkOutput.TravelDistanceTotal * hoursPerYear1) - 1) * 100).ToString("F1")));
            rowAnnualPersTravelTime.Cells.Add(createValueCell(pNetworkOutput.TravelTimeTotal * hoursPerYear1 == 0 ? pNetworkOutput2.TravelTimeTotal * hoursPerYear2 - pNetworkOutput.TravelTimeTotal * hoursPerYear1 == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.TravelTimeTotal * hoursPerYear2 / (pNetworkOutput.TravelTimeTotal * hoursPerYear1) - 1) * 100).ToString("F1")));
            rowAnnualPersSeparator1.Cells.Add(createValueCell(""));
            rowAnnualPersOperatingCost.Cells.Add(createValueCell(pNetworkOutput.OperatingCostTotal * hoursPerYear1 == 0 ? pNetworkOutput2.OperatingCostTotal * hoursPerYear2 - pNetworkOutput.OperatingCostTotal * hoursPerYear1 == 0 ? strNA1 : strNA2 : ((pNetworkOutput2.OperatingCostTotal * hoursPerYear2 / (pNetworkOutput.OperatingCostTotal * hoursPerYear1) - 1) * 100).ToString("F1")));

            #endregion Person output
        }
    }
}
