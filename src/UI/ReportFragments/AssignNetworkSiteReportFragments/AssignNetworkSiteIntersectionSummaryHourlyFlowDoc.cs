/*
 * Builds the hourly intersection summary table of a network-site report as a WPF flow document,
 * filling rows declared in the markup from the site's vehicle, pedestrian and person output
 * records. CreateDocumentContent is the single rebuild path. It trims every row back to its label
 * cell, then appends in order a units column, an All MCs column, one column per selected movement
 * class, and optional pedestrian and person columns. It then sets column widths, footnotes and
 * method notes. The property-changed overrides and the static settings events handled here all
 * lead into that rebuild, and footnote keys gathered during it are rendered last by
 * PopulateFootnotes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteIntersectionSummaryHourlyFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// The named rows, paragraphs, row groups and columns used below (rowTravelSpeed,
        /// tableHourly, tablerowgroupFootnote and the rest) come from the markup loaded by
        /// InitializeComponent; cells are only filled later by CreateDocumentContent.
        /// </summary>
        public AssignNetworkSiteIntersectionSummaryHourlyFlowDoc()
        {
            InitializeComponent();
        }


        #region property changed handlers

        /// <summary>
        /// Moves the four static settings-event subscriptions from the old scheme to the new one.
        /// Detaching when a previous scheme existed and attaching only when the new value is
        /// non-null means that replacing one scheme with another leaves exactly one handler per
        /// event, and clearing the scheme leaves none. Because the events are static, an attached
        /// handler keeps this document reachable and rebuilding until it is detached here.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Detach runs before the base call so the handlers are off while the base class
            // processes the change.
            if (args.OldValue != null)
            {
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_StandardReportFragmentSettingsChanged;
            }

            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null)
            {
                // The pedestrian/person output, report movement-class and highlight settings share
                // one handler, because each affects what the table shows and needs a full rebuild;
                // leg order uses a separate handler with the same effect.
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_StandardReportFragmentSettingsChanged;
            }
        }

        /// <summary>
        /// Rebuilds the whole table. CreateDocumentContent returns early while the scheme, site or
        /// output is unset, so events that arrive before binding do nothing.
        /// </summary>
        private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Leg-order changes go through the same full rebuild as the other settings events.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// The template fragment decides at the end of the rebuild whether footnotes and method
        /// notes are shown, so a change to it regenerates the table after the base handler has run.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        /// <summary>
        /// Only restyles the hourly title row: its background brush and paragraph style come from
        /// the base class's site output option helpers, and no cells are rebuilt.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            trHourly.Background = GetSiteOutputOptionBrush();
            paraHourly.Style = GetSiteOutputOptionParaStyle();
        }

        #endregion


        /// <summary>
        /// Regenerates every data column of the hourly table. Each data row must receive exactly
        /// one cell per vehicle column and two cells (value plus unit) per pedestrian or person
        /// column, in the same order the header cells are appended. Adding a row or a column means
        /// adding a matching cell in every block below, otherwise later cells shift under the wrong
        /// headers.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // With any of the three inputs missing there is nothing to draw; the cells from the
            // previous build stay in place because the clearing below has not yet run.
            if (AssignScheme == null) { return; }
            if (NetworkSite == null) { return; }
            if (SiteOutput == null) { return; }

            var site = NetworkSite.Site;
            // Collects footnote key to text pairs while cells are built. addFootnote ignores
            // repeated keys, so a footnote referenced by several columns is listed once.
            var footnotes = new SortedDictionary<string, string>();

            // Cell 0 of each row is the markup label and is kept; every later cell came from an
            // earlier rebuild and is removed, so repeated calls from the event handlers do not
            // keep appending columns.
            if (rowTableHeader.Cells.Count > 1)
            {
                rowTableHeader.Cells.RemoveRange(1, rowTableHeader.Cells.Count - 1);
            }

            // Same trim for each data row in the hourly row group.
            foreach (TableRow aRow in tablerowgroupHourly.Rows)
            {
                if (aRow.Cells.Count > 1)
                {
                    aRow.Cells.RemoveRange(1, aRow.Cells.Count - 1);
                }
            }

            // The footer row is trimmed explicitly as well; if it is also one of the rows in
            // tablerowgroupHourly, the count check turns this second trim into a no-op.
            if (rowHourlyFooter.Cells.Count > 1)
            {
                rowHourlyFooter.Cells.RemoveRange(1, rowHourlyFooter.Cells.Count - 1);
            }

            // Counts the table columns in use. Label, units and All MCs make 3, each
            // movement-class column adds 1, and the pedestrian and person blocks add 2 each for
            // their value and unit cells. The total decides which columns get auto width and which
            // are collapsed at the end.
            int ColVisible = 3;
            // Only the first vehicle output record is used. Its aggregate fields fill the All MCs
            // column, and its per-class list is read for the speed-efficiency flags.
            Output_site_vehicle opso = SiteOutput.Output_site_vehicles.FirstOrDefault();
            Output_site_pedestrian opsp = null;

            // Pedestrian results are read only for signalised sites that have running pedestrian
            // movements and not only zebra crossings. Otherwise opsp stays null, and both the
            // pedestrian column and the pedestrian-LOS superscript cases further down are skipped.
            if (site.IsSignals && site.HasRunningMovementPeds && !site.HasZebraMovementPedsOnly)
            {
                opsp = SiteOutput.Output_site_pedestrians.FirstOrDefault();
            }

            // Person results are fetched every time but only used when person output is enabled in
            // the interface options.
            Output_site_person opsp1 = SiteOutput.Output_site_persons.FirstOrDefault();

            // Unit labels are looked up as resources. TryFindResource yields null for a missing
            // key, and the as-casts pass that null on to the unit cells.
            string unitsVehicleStr = TryFindResource("unitstring_Veh") as string;
            string unitsVehicleRateStr = TryFindResource("unitstring_Veh_H") as string;
            string unitsVehicleRateAssumedDemandStr = TryFindResource("unitstring_VehH_H") as string;
            // The distance-rate strings start as null and are assigned in the units branch below.
            string unitsVehMileStr = null;

            string unitsPedRateStr = TryFindResource("unitstring_Ped_H") as string;
            string unitsPedRateAssumedDemandStr = TryFindResource("unitstring_PedH_H") as string;
            string unitsPedMileStr = null;

            string unitsPersonRateStr = TryFindResource("unitstring_Pers_H") as string;
            string unitsPersonRateAssumedDemandStr = TryFindResource("unitstring_PersH_H") as string;
            string unitsPersMileStr = null;

            string unitsTimeStr = TryFindResource("unitstring_Sec") as string;
            string unitsPercentStr = TryFindResource("unitstring_Percentage") as string;
            string unitsPedLengthStr = null;
            // The cost unit resource is a format string into which the network's cost unit is
            // substituted.
            string unitsCostStr = string.Format(TryFindResource("unitstring_Dollar_H") as string, Network.CostUnit);
            string unitsEmissionsStr = TryFindResource("unitstring_Kg_H") as string;
            string unitsPedSpeedStr = null;
            string unitsFuelStr = null;

            // Units value 1 selects the foot, mph, gallon and mile-rate resources; any other value
            // selects metre, km/h, litre and kilometre-rate ones. Only length, speed, fuel and
            // distance-rate units depend on this setting; time, percent, flow and emission units
            // do not.
            if (site.Units == 1)
            {
                unitsPedLengthStr = TryFindResource("unitstring_Ft") as string;
                unitsPedSpeedStr = TryFindResource("unitstring_Mph") as string;
                unitsFuelStr = TryFindResource("unitstring_Gal_H") as string;
                unitsVehMileStr = TryFindResource("unitstring_VehMile_H") as string;
                unitsPedMileStr = TryFindResource("unitstring_PedMile_H") as string;
                unitsPersMileStr = TryFindResource("unitstring_PersMile_H") as string;
            }
            else
            {
                unitsPedLengthStr = TryFindResource("unitstring_M") as string;
                unitsPedSpeedStr = TryFindResource("unitstring_Km_H") as string;
                unitsFuelStr = TryFindResource("unitstring_L_H") as string;
                unitsVehMileStr = TryFindResource("unitstring_VehKm_H") as string;
                unitsPedMileStr = TryFindResource("unitstring_PedKm_H") as string;
                unitsPersMileStr = TryFindResource("unitstring_PersKm_H") as string;
            }

            // Movement classes ticked for report 107 in the standard-report settings. The query is
            // deferred, so it is evaluated again each time it is enumerated or tested with
            // Contains further down.
            IEnumerable<int> siteSelectedMovementClassesx = UserSettingsManager.Options_StandardReportMCs.
                Where(
                mc => mc.ReportID == 107 &&
                mc.IsSelected
                ).Select(mc => mc.MC_class);

            // Keeps only ticked classes that the site includes, counting its all-class entry.
            // Intersect keeps the order of the ticked list and drops duplicates, so this sequence
            // also sets the left-to-right order of the movement-class columns.
            var siteSelectedMovementClasses = siteSelectedMovementClassesx.Intersect(site.IncludedMovementClassesWithAllMC.Select(m => m.MC_class));

            // flag movement classes whose speed efficiency exceeds 1
            foreach (var mc in siteSelectedMovementClasses)
            {
                // Marks a class whose speed efficiency is above 1 by writing SpeedEfficiencyFlag
                // on the output object itself. Later blocks read the flag to show "1.00" with
                // footnote 1 or 2 and to reserve superscript space in that row. A class with no
                // result record is passed over.
                var mcResults = opso.CurrentVersionOutputSiteVehicleMCs.FirstOrDefault(m => m.MC_class == mc);
                if (mcResults != null && mcResults.SpeedEfficiency > 1)
                {
                    mcResults.SpeedEfficiencyFlag = 1;
                }
            }

            // units column
            rowTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left, true));
            // Column 1 holds the units for every vehicle column; the movement-class columns that
            // follow add no unit cells of their own.
            rowTravelSpeed.Cells.Add(createUnitCell(unitsPedSpeedStr));
            rowTravelDistanceTotal.Cells.Add(createUnitCell(unitsVehMileStr));
            rowTravelTimeTotal.Cells.Add(createUnitCell(unitsVehicleRateAssumedDemandStr));

            // When any selected class uses desired-speed method 0, some value cells in this row
            // will carry a superscript. The unit cell then gets an empty superscript slot and the
            // paragraph a 4-unit top margin to keep the row even; otherwise both stay plain.
            if (site.IncludedMovementClasses.Any(m => m.DesiredSpeedMethod == 0 && siteSelectedMovementClasses.Contains(m.MC_class)))
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createUnitCellWithEmptySuperscript(unitsPedSpeedStr));
            }
            else
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                rowDesiredSpeed.Cells.Add(createUnitCell(unitsPedSpeedStr));
            }

            // Ratio, index and separator rows have no unit but still need a cell here so the later
            // columns line up.
            rowSpeedEfficiency.Cells.Add(createUnitCell(""));
            rowTravelTimeIndex.Cells.Add(createUnitCell(""));
            rowCongestionCoefficient.Cells.Add(createUnitCell(""));
            rowHourlySeparator1.Cells.Add(createUnitCell(""));
            // Flows, capacities and stop totals use the vehicles-per-hour unit, while total travel
            // time and total delay use the per-hour assumed-demand unit.
            rowDemandFlowsTotal.Cells.Add(createUnitCell(unitsVehicleRateStr));
            rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitsVehicleRateStr));
            rowPercentHV.Cells.Add(createUnitCell(unitsPercentStr));
            rowArrivalPercentHV.Cells.Add(createUnitCell(unitsPercentStr));
            rowDegSat.Cells.Add(createUnitCell(""));
            rowPracticalSpareCapacity.Cells.Add(createUnitCell(unitsPercentStr));
            rowEffectiveIntersectionCapacity.Cells.Add(createUnitCell(unitsVehicleRateStr));
            rowHourlySeparator2.Cells.Add(createUnitCell(""));
            rowControlDelayTotal.Cells.Add(createUnitCell(unitsVehicleRateAssumedDemandStr));
            rowControlDelayAverage.Cells.Add(createUnitCell(unitsTimeStr));
            rowControlDelayWorstLane.Cells.Add(createUnitCell(unitsTimeStr));
            rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitsTimeStr));
            rowGeometricDelayAverage.Cells.Add(createUnitCell(unitsTimeStr));
            rowStoplineDelayAverage.Cells.Add(createUnitCell(unitsTimeStr));
            rowIdlingTimeAverage.Cells.Add(createUnitCell(unitsTimeStr));
            rowIntersectionLOS.Cells.Add(createUnitCell(""));
            rowHourlySeparator3.Cells.Add(createUnitCell(""));
            rowBackQueueVehicles.Cells.Add(createUnitCell(unitsVehicleStr));
            // Queue distance uses the length unit chosen by the units branch above, feet or
            // metres.
            rowBackQueueDistance.Cells.Add(createUnitCell(unitsPedLengthStr));
            rowQueueStorageRatioWorstLane.Cells.Add(createUnitCell(""));
            rowTotalEffectiveStops.Cells.Add(createUnitCell(unitsVehicleRateStr));
            rowEffectiveStopRate.Cells.Add(createUnitCell(""));
            rowProportionQueued.Cells.Add(createUnitCell(""));
            rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
            rowHourlySeparator4.Cells.Add(createUnitCell(""));
            rowOperatingCostTotal.Cells.Add(createUnitCell(unitsCostStr));
            rowFuelConsumptionTotal.Cells.Add(createUnitCell(unitsFuelStr));
            rowCarbonDioxideTotal.Cells.Add(createUnitCell(unitsEmissionsStr));
            rowHydrocarbonsTotal.Cells.Add(createUnitCell(unitsEmissionsStr));
            rowCarbonMonoxideTotal.Cells.Add(createUnitCell(unitsEmissionsStr));
            rowNOxTotal.Cells.Add(createUnitCell(unitsEmissionsStr));
            // The footer row is padded like a data row so its column count matches.
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            // Only the first three characters of the generating-version string are compared; for
            // example "9.0.12" becomes "9.0". A string shorter than three characters is left whole
            // and so never equals "9.0".
            var versionStr = SiteOutput.GeneratedByVersion;

            if (versionStr.Count() >= 3)
            {
                versionStr = versionStr.Substring(0, 3);
            }

            // Both back-of-queue row labels are format resources into which the network's
            // percentile text is inserted.
            string percentBackOfQueueStr = Network.stringPercentBackOfQueue;
            runPercentileBackQueueVehicles.Text = string.Format(TryFindResource("reportIntersectionSummaryPercentileBackQueueVehicles") as string, percentBackOfQueueStr);
            runPercentileBackQueueDistance.Text = string.Format(TryFindResource("reportIntersectionSummaryPercentileBackQueueDistance") as string, percentBackOfQueueStr);

            // all movement classes column
            rowTableHeader.Cells.Add(createTableHeaderCell("All MCs", 1, TextAlignment.Right, false));

            // All MCs column: aggregate vehicle values from opso, each row with its own fixed
            // decimal format, such as F0 for flows and stops and F3 for degree of saturation.
            rowTravelSpeed.Cells.Add(createValueCell(opso.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelDistanceTotal.Cells.Add(createValueCell(opso.Travel_distance_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelTimeTotal.Cells.Add(createValueCell(opso.Travel_time_total.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // table footnotes
            string footnoteSpeedEfficiency = "";
            string footnoteDesiredSpeed = "";

            // Footnote 3 is attached to the All MCs desired speed only when every included class
            // uses method 0. When only some selected classes do, the cell gets an empty
            // superscript so it lines up with the footnoted class cells. With none, the cell is
            // plain and the margin is zero.
            if (site.IncludedMovementClasses.All(m => m.DesiredSpeedMethod == 0))
            {
                footnoteDesiredSpeed = "3";
                addFootnote(footnotes, footnoteDesiredSpeed);
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCellWithSuperScript(opso.DesiredSpeed.ToString("F1"), footnoteDesiredSpeed, false));
            }
            else if (site.IncludedMovementClasses.Any(m => m.DesiredSpeedMethod == 0 && siteSelectedMovementClasses.Contains(m.MC_class)))
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCellWithSuperScript(opso.DesiredSpeed.ToString("F1"), "", false));
            }
            else
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCell(opso.DesiredSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }

            // The aggregate speed efficiency is shown as computed, without capping. An empty
            // superscript and top margin are added whenever any selected class is flagged, so this
            // cell aligns with the footnoted "1.00" cells in the same row.
            if (opso.CurrentVersionOutputSiteVehicleMCs.Any(o => o.SpeedEfficiencyFlag == 1 && siteSelectedMovementClasses.Contains(o.MC_class)))
            {
                paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                rowSpeedEfficiency.Cells.Add(createValueCellWithSuperScript(opso.SpeedEfficiency.ToString("F2"), "", false));
            }
            else
            {
                paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
                rowSpeedEfficiency.Cells.Add(createValueCell(opso.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
            }

            rowTravelTimeIndex.Cells.Add(createValueCell(opso.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowCongestionCoefficient.Cells.Add(createValueCell(opso.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Demand flow is shown with no decimals; the arrival flow below is compared with it at
            // the same precision.
            rowDemandFlowsTotal.Cells.Add(createValueCell(opso.Flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));

            // Arrival flow is highlighted, when special-result highlighting is enabled, only if
            // demand and arrival flow differ after rounding to whole numbers. For example, 1203.4
            // and 1180.6 round to 1203 and 1181 and differ, while 1203.4 and 1202.6 both round to
            // 1203 and stay plain, matching the F0 text shown.
            if (Math.Round((double)opso.Flow_total, 0) != Math.Round((double)opso.Flow_total_capconstr, 0))
            {
                rowArrivalFlowsTotal.Cells.Add(createValueCell(opso.Flow_total_capconstr.ToString("F0"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
            }
            else
            {
                rowArrivalFlowsTotal.Cells.Add(createValueCell(opso.Flow_total_capconstr.ToString("F0"), false));
            }

            rowPercentHV.Cells.Add(createValueCell(opso.Flow_HV_pct.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowArrivalPercentHV.Cells.Add(createValueCell(opso.Flow_HV_pct_capconstr.ToString("F1"), enumSITableCellSuperscript.Superscript));
            // Degree of saturation is the only aggregate vehicle value printed with three decimals
            // apart from hydrocarbons and NOx.
            rowDegSat.Cells.Add(createValueCell(opso.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowPracticalSpareCapacity.Cells.Add(createValueCell(opso.Practical_spare_capacity.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(opso.Capacity_effective.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowControlDelayTotal.Cells.Add(createValueCell(opso.Delay_control_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowControlDelayAverage.Cells.Add(createValueCell(opso.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // Results whose version prefix is "9.0" show a dash for worst-lane and worst-movement
            // delay instead of reading those fields. The same test skips all movement-class
            // columns and alters the pedestrian and person worst-movement cells further down.
            if (versionStr == "9.0")
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
            }
            else
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell(opso.Delay_control_average_worstlane.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstMovement.Cells.Add(createValueCell(opso.Delay_control_average_worstmov.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }

            rowGeometricDelayAverage.Cells.Add(createValueCell(opso.Delay_geometric_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowStoplineDelayAverage.Cells.Add(createValueCell(opso.Delay_stopline_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowIdlingTimeAverage.Cells.Add(createValueCell(opso.Idling_time_average.ToString("F1"), enumSITableCellSuperscript.Superscript));

            string footnoteIntersectionLOS = "";
            // The vehicle LOS is coloured only when the result is flagged and highlighting is on,
            // but footnote 11 is added whenever it is flagged, whatever the highlight setting.
            bool highlightVehicleLOS = opso.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

            // Three cases for the All MCs LOS cell. A flagged vehicle LOS gets footnote 11.
            // Otherwise, if the pedestrian LOS will carry footnote 12, an empty superscript keeps
            // this cell aligned with it. Otherwise the cell is plain.
            if (opso.Is_LOS_highlighted)
            {
                footnoteIntersectionLOS = "11";
                addFootnote(footnotes, footnoteIntersectionLOS);
                paragraphIntersectionLOS.Margin = new Thickness(0, 4, 0, 0);
                rowIntersectionLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr_Site(opso.Level_of_service), footnoteIntersectionLOS, highlightVehicleLOS));
            }
            else if (opsp != null && UserSettingsManager.Options_Interface.IsPedOutput && opsp.Is_LOS_highlighted)
            {
                rowIntersectionLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr_Site(opso.Level_of_service), "", highlightVehicleLOS));
            }
            else
            {
                // The highlight flag is still passed in the plain case; it is false here because
                // opso.Is_LOS_highlighted is false on this path.
                rowIntersectionLOS.Cells.Add(createValueCell(LOStoStr_Site(opso.Level_of_service), highlightVehicleLOS));
            }

            rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Queue option 2 switches both back-of-queue rows to the mean values. Any other value
            // uses the percentile fields, matching the percentile text inserted into the row
            // labels above.
            if (Network.Percentile_queue_option == 2)
            {
                rowBackQueueVehicles.Cells.Add(createValueCell(opso.Queue_maxback_mean.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowBackQueueDistance.Cells.Add(createValueCell(opso.Queue_dist_maxback_mean.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }
            else
            {
                rowBackQueueVehicles.Cells.Add(createValueCell(opso.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowBackQueueDistance.Cells.Add(createValueCell(opso.Queue_dist_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }

            rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(opso.Queue_storage_ratio_avg.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowTotalEffectiveStops.Cells.Add(createValueCell(opso.Stops_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowEffectiveStopRate.Cells.Add(createValueCell(opso.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowProportionQueued.Cells.Add(createValueCell(opso.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(opso.Performance_index.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowOperatingCostTotal.Cells.Add(createValueCell(opso.Operating_cost_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowFuelConsumptionTotal.Cells.Add(createValueCell(opso.Fuel_consumption_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowCarbonDioxideTotal.Cells.Add(createValueCell(opso.Carbon_dioxide_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowHydrocarbonsTotal.Cells.Add(createValueCell(opso.Hydrocarbons_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(opso.Carbon_monoxide_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowNOxTotal.Cells.Add(createValueCell(opso.Nox_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Shown where a value does not apply, such as every row of a class that has no flow.
            string dashStr = "-";

            // movement class columns
            if (versionStr != "9.0")
            {
                // Each selected class gets one value-only column, and its units are read from
                // column 1.
                foreach (var mc in siteSelectedMovementClasses)
                {
                    // Class 0 gets no column of its own; the All MCs column above is filled from
                    // the aggregate record instead.
                    if (mc == 0)
                    {
                        continue;
                    }

                    // The converter takes an object array of a site list and a class number and
                    // returns the header text; here the list holds only this document's site.
                    MCClassAndSitesToNameConverter converter = new MCClassAndSitesToNameConverter();
                    object[] parameters = new object[2];

                    var selectedNetworkSites = new List<NetworkSite> { };
                    selectedNetworkSites.Add(NetworkSite);

                    parameters[0] = selectedNetworkSites;
                    parameters[1] = mc;

                    rowTableHeader.Cells.Add(createTableHeaderCell((string)converter.Convert(parameters, typeof(string), true, System.Globalization.CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));

                    // Per-class results are looked up through the scheme's output set for this
                    // site and matched by class number.
                    var movementClassResults = AssignScheme.GetNetworkSiteOutputset(NetworkSite).Output_site_vehicles.FirstOrDefault()
                        .CurrentVersionOutputSiteVehicleMCs.FirstOrDefault(m => m.MC_class == mc);

                    // A class with zero demand and zero arrival flow gets dashes everywhere except
                    // the two flow rows, which show "0", and blank separator cells. It still
                    // occupies a column, so ColVisible is incremented before the loop continues.
                    if (movementClassResults.Flow_total == 0 && movementClassResults.Flow_total_capconstr == 0)
                    {
                        rowTravelSpeed.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowTravelDistanceTotal.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowTravelTimeTotal.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowDesiredSpeed.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowSpeedEfficiency.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowTravelTimeIndex.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowCongestionCoefficient.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                        rowDemandFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                        rowArrivalFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));

                        rowPercentHV.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowArrivalPercentHV.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowDegSat.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowPracticalSpareCapacity.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowControlDelayTotal.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowControlDelayAverage.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowControlDelayWorstLane.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowControlDelayWorstMovement.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowGeometricDelayAverage.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowStoplineDelayAverage.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowIdlingTimeAverage.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowIntersectionLOS.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));

                        rowBackQueueVehicles.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowBackQueueDistance.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));

                        rowTotalEffectiveStops.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));

                        rowEffectiveStopRate.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowProportionQueued.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowSummaryPerformanceIndex.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                        rowOperatingCostTotal.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowFuelConsumptionTotal.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowCarbonDioxideTotal.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowHydrocarbonsTotal.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowCarbonMonoxideTotal.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowNOxTotal.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                        rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                        ColVisible++;
                        continue;
                    }

                    // Travel values use the same decimal formats as the All MCs column, so the
                    // figures compare directly.
                    rowTravelSpeed.Cells.Add(createValueCell(movementClassResults.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowTravelDistanceTotal.Cells.Add(createValueCell(movementClassResults.Travel_distance_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowTravelTimeTotal.Cells.Add(createValueCell(movementClassResults.Travel_time_total.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    // Per-column footnote keys are reset so that a footnote chosen for one class
                    // does not carry over to the next.
                    footnoteSpeedEfficiency = "";
                    footnoteDesiredSpeed = "";

                    // The class's desired-speed method, taken from the site's included classes,
                    // selects both the speed-efficiency footnote and how the desired speed is
                    // shown below.
                    var movementClassSelectFlag = site.IncludedMovementClasses.FirstOrDefault(m => m.MC_class == mc).DesiredSpeedMethod;

                    // A flagged class gets footnote 1 when its method is 0 and footnote 2 when it
                    // is 1. With any other method no key is set, and the "1.00" cell below then
                    // carries an empty superscript.
                    if (movementClassResults.SpeedEfficiencyFlag == 1)
                    {
                        if (movementClassSelectFlag == 0)
                        {
                            footnoteSpeedEfficiency = "1";
                            addFootnote(footnotes, footnoteSpeedEfficiency);
                        }
                        else if (movementClassSelectFlag == 1)
                        {
                            footnoteSpeedEfficiency = "2";
                            addFootnote(footnotes, footnoteSpeedEfficiency);
                        }
                    }

                    // Method 0 shows DesiredSpeed with footnote 3. For other methods the program
                    // desired speed is shown, with an empty superscript and top margin when some
                    // other selected class uses method 0, so the row stays aligned.
                    if (movementClassSelectFlag == 0)
                    {   // Program desired speeds selected
                        footnoteDesiredSpeed = "3";
                        addFootnote(footnotes, footnoteDesiredSpeed);
                        paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                        rowDesiredSpeed.Cells.Add(createValueCellWithSuperScript(movementClassResults.DesiredSpeed.ToString("F1"), footnoteDesiredSpeed, false));
                    }
                    else if (site.IncludedMovementClasses.Any(m => m.DesiredSpeedMethod == 0 && siteSelectedMovementClasses.Contains(m.MC_class)))
                    {
                        paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                        rowDesiredSpeed.Cells.Add(createValueCellWithSuperScript(movementClassResults.DesiredSpeedProgram.ToString("F1"), "", false));
                    }
                    else if (movementClassSelectFlag == 1)
                    {
                        paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                        rowDesiredSpeed.Cells.Add(createValueCell(movementClassResults.DesiredSpeedProgram.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }

                    // A flagged class always displays "1.00" rather than its computed ratio; for
                    // example, a computed 1.07 is shown as 1.00 with footnote 1 or 2 beside it.
                    if (movementClassResults.SpeedEfficiencyFlag == 1)
                    {
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                        rowSpeedEfficiency.Cells.Add(createValueCellWithSuperScript("1.00", footnoteSpeedEfficiency, false));
                    }
                    else if (opso.CurrentVersionOutputSiteVehicleMCs.Any(o => o.SpeedEfficiencyFlag == 1 && siteSelectedMovementClasses.Contains(o.MC_class)))
                    {
                        // An unflagged class still gets an empty superscript when another selected
                        // class is flagged, so every cell in the row shares the same layout.
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                        rowSpeedEfficiency.Cells.Add(createValueCellWithSuperScript(movementClassResults.SpeedEfficiency.ToString("F2"), "", false));
                    }
                    else
                    {
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
                        rowSpeedEfficiency.Cells.Add(createValueCell(movementClassResults.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    }

                    rowTravelTimeIndex.Cells.Add(createValueCell(String.Format("{0:F2}", movementClassResults.TravelTimeIndex), enumSITableCellSuperscript.Superscript));
                    rowCongestionCoefficient.Cells.Add(createValueCell(String.Format("{0:F2}", movementClassResults.CongestionCoefficient), enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowDemandFlowsTotal.Cells.Add(createValueCell(String.Format("{0:F0}", movementClassResults.Flow_total), enumSITableCellSuperscript.Superscript));

                    // The same rounded comparison as in the All MCs column decides whether this
                    // class's arrival flow is highlighted.
                    if (Math.Round((double)movementClassResults.Flow_total, 0) != Math.Round((double)movementClassResults.Flow_total_capconstr, 0))
                    {
                        rowArrivalFlowsTotal.Cells.Add(createValueCell(String.Format("{0:F0}", movementClassResults.Flow_total_capconstr), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                    }
                    else
                    {
                        rowArrivalFlowsTotal.Cells.Add(createValueCell(String.Format("{0:F0}", movementClassResults.Flow_total_capconstr), false));
                    }

                    // Heavy-vehicle percentages are not shown per class; blank cells keep the
                    // column count.
                    rowPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowArrivalPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowDegSat.Cells.Add(createValueCell(String.Format("{0:F3}", movementClassResults.Deg_satn), enumSITableCellSuperscript.Superscript));
                    rowPracticalSpareCapacity.Cells.Add(createValueCell(String.Format("{0:F1}", movementClassResults.Practical_spare_capacity), enumSITableCellSuperscript.Superscript));
                    rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(String.Format("{0:F0}", movementClassResults.Capacity_effective), enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    rowControlDelayTotal.Cells.Add(createValueCell(String.Format("{0:F2}", movementClassResults.Delay_control_total), enumSITableCellSuperscript.Superscript));
                    rowControlDelayAverage.Cells.Add(createValueCell(String.Format("{0:F1}", movementClassResults.Delay_control_average), enumSITableCellSuperscript.Superscript));
                    // Unlike the All MCs column, per-class worst-lane and worst-movement delays
                    // are always read, because this whole loop runs only when the version prefix
                    // is not "9.0".
                    rowControlDelayWorstLane.Cells.Add(createValueCell(String.Format("{0:F1}", movementClassResults.Delay_control_average_worstlane), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(String.Format("{0:F1}", movementClassResults.Delay_control_average_worstmov), enumSITableCellSuperscript.Superscript));
                    rowGeometricDelayAverage.Cells.Add(createValueCell(String.Format("{0:F1}", movementClassResults.Delay_geometric_average), enumSITableCellSuperscript.Superscript));
                    rowStoplineDelayAverage.Cells.Add(createValueCell(String.Format("{0:F1}", movementClassResults.Delay_stopline_average), enumSITableCellSuperscript.Superscript));
                    rowIdlingTimeAverage.Cells.Add(createValueCell(String.Format("{0:F1}", movementClassResults.Idling_time_average), enumSITableCellSuperscript.Superscript));

                    // Class LOS cells are never highlighted. They get an empty superscript
                    // whenever the vehicle LOS carries footnote 11 or the pedestrian LOS carries
                    // footnote 12, to match the layout of that row.
                    if ((opsp != null && UserSettingsManager.Options_Interface.IsPedOutput && opsp.Is_LOS_highlighted)
                        || opso.Is_LOS_highlighted)
                    {
                        rowIntersectionLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr_Site(movementClassResults.Level_of_service), "", false));
                    }
                    else
                    {
                        rowIntersectionLOS.Cells.Add(createValueCell(LOStoStr_Site(movementClassResults.Level_of_service), false));
                    }

                    rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    if (Network.Percentile_queue_option == 2)
                    {
                        rowBackQueueVehicles.Cells.Add(createValueCell(String.Format("{0:F1}", movementClassResults.Queue_maxback_mean), enumSITableCellSuperscript.Superscript));
                        rowBackQueueDistance.Cells.Add(createValueCell(String.Format("{0:F1}", movementClassResults.Queue_dist_maxback_mean), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        rowBackQueueVehicles.Cells.Add(createValueCell(String.Format("{0:F1}", movementClassResults.Queue_maxback_percentile), enumSITableCellSuperscript.Superscript));
                        rowBackQueueDistance.Cells.Add(createValueCell(String.Format("{0:F1}", movementClassResults.Queue_dist_maxback_percentile), enumSITableCellSuperscript.Superscript));
                    }

                    // A storage ratio below -1 is shown as a dash. Exactly -1 and any higher value
                    // print with two decimals.
                    if (movementClassResults.Queue_storage_ratio_avg < -1)
                    {
                        rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(dashStr, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(String.Format("{0:F2}", movementClassResults.Queue_storage_ratio_avg), enumSITableCellSuperscript.Superscript));
                    }

                    rowTotalEffectiveStops.Cells.Add(createValueCell(String.Format("{0:F0}", movementClassResults.Stops_total), enumSITableCellSuperscript.Superscript));
                    rowEffectiveStopRate.Cells.Add(createValueCell(String.Format("{0:F2}", movementClassResults.Stop_rate), enumSITableCellSuperscript.Superscript));
                    rowProportionQueued.Cells.Add(createValueCell(String.Format("{0:F2}", movementClassResults.Proportion_queued), enumSITableCellSuperscript.Superscript));
                    rowSummaryPerformanceIndex.Cells.Add(createValueCell(String.Format("{0:F1}", movementClassResults.Performance_index), enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowOperatingCostTotal.Cells.Add(createValueCell(String.Format("{0:F2}", movementClassResults.Operating_cost_total), enumSITableCellSuperscript.Superscript));
                    rowFuelConsumptionTotal.Cells.Add(createValueCell(String.Format("{0:F1}", movementClassResults.Fuel_consumption_total), enumSITableCellSuperscript.Superscript));
                    rowCarbonDioxideTotal.Cells.Add(createValueCell(String.Format("{0:F1}", movementClassResults.Carbon_dioxide_total), enumSITableCellSuperscript.Superscript));
                    rowHydrocarbonsTotal.Cells.Add(createValueCell(String.Format("{0:F3}", movementClassResults.Hydrocarbons_total), enumSITableCellSuperscript.Superscript));
                    rowCarbonMonoxideTotal.Cells.Add(createValueCell(String.Format("{0:F2}", movementClassResults.Carbon_monoxide_total), enumSITableCellSuperscript.Superscript));
                    rowNOxTotal.Cells.Add(createValueCell(String.Format("{0:F3}", movementClassResults.Nox_total), enumSITableCellSuperscript.Superscript));
                    rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // One more column for this class, used later to size the column widths.
                    ColVisible++;
                }
            }

            // pedestrians column
            if (opsp != null && UserSettingsManager.Options_Interface.IsPedOutput)
            {
                // Pedestrian block, added only when pedestrian results were read above and
                // pedestrian output is enabled. Each row gets a value cell followed by its own
                // unit cell, which is why this block counts as two columns.
                rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportIntersectionSummaryPedestrians") as string));

                rowTravelSpeed.Cells.Add(createValueCell(opsp.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelSpeed.Cells.Add(createUnitCell(unitsPedSpeedStr));
                rowTravelDistanceTotal.Cells.Add(createValueCell(opsp.Travel_distance_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelDistanceTotal.Cells.Add(createUnitCell(unitsPedMileStr));
                rowTravelTimeTotal.Cells.Add(createValueCell(opsp.Travel_time_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelTimeTotal.Cells.Add(createUnitCell(unitsPedRateAssumedDemandStr));

                rowDesiredSpeed.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowDesiredSpeed.Cells.Add(createUnitCell(""));
                rowSpeedEfficiency.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowSpeedEfficiency.Cells.Add(createUnitCell(""));
                rowTravelTimeIndex.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowTravelTimeIndex.Cells.Add(createUnitCell(""));
                rowCongestionCoefficient.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowCongestionCoefficient.Cells.Add(createUnitCell(""));
                rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator1.Cells.Add(createUnitCell(""));
                // Pedestrian demand uses Demand_flow_total with no decimals; the arrival flow and
                // heavy-vehicle rows are left blank.
                rowDemandFlowsTotal.Cells.Add(createValueCell(String.Format("{0:F0}", opsp.Demand_flow_total), enumSITableCellSuperscript.Superscript));
                rowDemandFlowsTotal.Cells.Add(createUnitCell(unitsPedRateStr));

                rowPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowPercentHV.Cells.Add(createUnitCell(""));
                rowArrivalFlowsTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowArrivalFlowsTotal.Cells.Add(createUnitCell(""));
                rowArrivalPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowArrivalPercentHV.Cells.Add(createUnitCell(""));
                // The pedestrian degree of saturation is one of the few capacity figures filled
                // for this column.
                rowDegSat.Cells.Add(createValueCell(String.Format("{0:F3}", opsp.Deg_satn), enumSITableCellSuperscript.Superscript));
                rowDegSat.Cells.Add(createUnitCell(""));
                rowPracticalSpareCapacity.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowPracticalSpareCapacity.Cells.Add(createUnitCell(""));
                rowEffectiveIntersectionCapacity.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowEffectiveIntersectionCapacity.Cells.Add(createUnitCell(""));
                rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator2.Cells.Add(createUnitCell(""));

                // Pedestrian total delay uses the pedestrian per-hour assumed-demand unit rather
                // than the vehicle one.
                rowControlDelayTotal.Cells.Add(createValueCell(String.Format("{0:F2}", opsp.Delay_control_total), enumSITableCellSuperscript.Superscript));
                rowControlDelayTotal.Cells.Add(createUnitCell(unitsPedRateAssumedDemandStr));
                rowControlDelayAverage.Cells.Add(createValueCell(String.Format("{0:F1}", opsp.Delay_control_average), enumSITableCellSuperscript.Superscript));
                rowControlDelayAverage.Cells.Add(createUnitCell(unitsTimeStr));
                rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstLane.Cells.Add(createUnitCell(""));

                // For "9.0" results the worst-movement row gets a dash plus a blank value cell in
                // place of the unit cell, so the row still receives two cells.
                if (versionStr == "9.0")
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(String.Format("{0:F1}", opsp.Delay_control_average_worstmov), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitsTimeStr));
                }

                rowGeometricDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowGeometricDelayAverage.Cells.Add(createUnitCell(""));
                rowStoplineDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowStoplineDelayAverage.Cells.Add(createUnitCell(""));

                string footnotePedestrianLOS = "";
                // Pedestrian LOS colouring follows the same rule as the vehicle LOS: it must be
                // flagged and highlighting must be enabled.
                bool highlightPedestrianLOS = opsp.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                // A flagged pedestrian LOS puts footnote 12 into the unit cell as a left-aligned
                // superscript and gives the value cell an empty superscript. When only the vehicle
                // LOS is flagged, the value cell still gets an empty superscript so it aligns with
                // footnote 11.
                if (opsp.Is_LOS_highlighted)
                {
                    paragraphIntersectionLOS.Margin = new Thickness(0, 4, 0, 0);
                    footnotePedestrianLOS = "12";
                    addFootnote(footnotes, footnotePedestrianLOS);
                    rowIntersectionLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr_Site(opsp.Level_of_service), "", highlightPedestrianLOS));
                    rowIntersectionLOS.Cells.Add(createSuperscriptCell(footnotePedestrianLOS, TextAlignment.Left));
                }
                else if (opso.Is_LOS_highlighted)
                {
                    rowIntersectionLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr_Site(opsp.Level_of_service), "", highlightPedestrianLOS));
                    rowIntersectionLOS.Cells.Add(createUnitCell(""));
                }
                else
                {
                    rowIntersectionLOS.Cells.Add(createValueCell(LOStoStr_Site(opsp.Level_of_service), highlightPedestrianLOS));
                    rowIntersectionLOS.Cells.Add(createUnitCell(""));
                }

                rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator3.Cells.Add(createUnitCell(""));
                rowBackQueueVehicles.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowBackQueueVehicles.Cells.Add(createUnitCell(""));
                rowBackQueueDistance.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowBackQueueDistance.Cells.Add(createUnitCell(""));

                rowQueueStorageRatioWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowQueueStorageRatioWorstLane.Cells.Add(createUnitCell(""));
                // Pedestrian stops use the pedestrian flow-rate unit; the emission and fuel rows
                // stay blank for this column.
                rowTotalEffectiveStops.Cells.Add(createValueCell(String.Format("{0:F0}", opsp.Stops_total), enumSITableCellSuperscript.Superscript));
                rowTotalEffectiveStops.Cells.Add(createUnitCell(unitsPedRateStr));
                rowEffectiveStopRate.Cells.Add(createValueCell(String.Format("{0:F2}", opsp.Stop_rate), enumSITableCellSuperscript.Superscript));
                rowEffectiveStopRate.Cells.Add(createUnitCell(""));
                rowProportionQueued.Cells.Add(createValueCell(String.Format("{0:F2}", opsp.Proportion_queued), enumSITableCellSuperscript.Superscript));
                rowProportionQueued.Cells.Add(createUnitCell(""));
                rowSummaryPerformanceIndex.Cells.Add(createValueCell(String.Format("{0:F1}", opsp.Performance_index), enumSITableCellSuperscript.Superscript));
                rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
                rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator4.Cells.Add(createUnitCell(""));
                rowOperatingCostTotal.Cells.Add(createValueCell(String.Format("{0:F2}", opsp.Operating_cost_total), enumSITableCellSuperscript.Superscript));
                rowOperatingCostTotal.Cells.Add(createUnitCell(unitsCostStr));

                rowFuelConsumptionTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowFuelConsumptionTotal.Cells.Add(createUnitCell(""));
                rowCarbonDioxideTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowCarbonDioxideTotal.Cells.Add(createUnitCell(""));
                rowHydrocarbonsTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHydrocarbonsTotal.Cells.Add(createUnitCell(""));
                rowCarbonMonoxideTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowCarbonMonoxideTotal.Cells.Add(createUnitCell(""));
                rowNOxTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowNOxTotal.Cells.Add(createUnitCell(""));
                rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlyFooter.Cells.Add(createUnitCell(""));

                // Two columns are counted: one for the pedestrian value cells and one for their
                // unit cells.
                ColVisible = ColVisible + 2;
            }

            // persons column
            if (UserSettingsManager.Options_Interface.IsPersonOutput)
            {
                // Person block, added whenever person output is enabled and read from opsp1. Like
                // the pedestrian block, it appends a value and a unit cell per row, including both
                // demand and arrival person flows.
                rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportIntersectionSummaryPersons") as string));
                rowTravelSpeed.Cells.Add(createValueCell(String.Format("{0:F1}", opsp1.Travel_speed), enumSITableCellSuperscript.Superscript));
                rowTravelSpeed.Cells.Add(createUnitCell(unitsPedSpeedStr));
                rowTravelDistanceTotal.Cells.Add(createValueCell(String.Format("{0:F1}", opsp1.Travel_distance_total), enumSITableCellSuperscript.Superscript));
                rowTravelDistanceTotal.Cells.Add(createUnitCell(unitsPersMileStr));
                rowTravelTimeTotal.Cells.Add(createValueCell(String.Format("{0:F1}", opsp1.Travel_time_total), enumSITableCellSuperscript.Superscript));
                rowTravelTimeTotal.Cells.Add(createUnitCell(unitsPersonRateAssumedDemandStr));
                rowDesiredSpeed.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowDesiredSpeed.Cells.Add(createUnitCell(""));
                rowSpeedEfficiency.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowSpeedEfficiency.Cells.Add(createUnitCell(""));
                rowTravelTimeIndex.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowTravelTimeIndex.Cells.Add(createUnitCell(""));
                rowCongestionCoefficient.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowCongestionCoefficient.Cells.Add(createUnitCell(""));
                rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator1.Cells.Add(createUnitCell(""));
                // Person demand and arrival flows both use the person flow-rate unit.
                rowDemandFlowsTotal.Cells.Add(createValueCell(String.Format("{0:F0}", opsp1.Demand_flow_total), enumSITableCellSuperscript.Superscript));
                rowDemandFlowsTotal.Cells.Add(createUnitCell(unitsPersonRateStr));
                rowArrivalFlowsTotal.Cells.Add(createValueCell(String.Format("{0:F0}", opsp1.Arrival_flow_total), enumSITableCellSuperscript.Superscript));
                rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitsPersonRateStr));
                rowPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowPercentHV.Cells.Add(createUnitCell(""));
                rowArrivalPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowArrivalPercentHV.Cells.Add(createUnitCell(""));
                rowDegSat.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowDegSat.Cells.Add(createUnitCell(""));
                rowPracticalSpareCapacity.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowPracticalSpareCapacity.Cells.Add(createUnitCell(""));
                rowEffectiveIntersectionCapacity.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowEffectiveIntersectionCapacity.Cells.Add(createUnitCell(""));
                rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator2.Cells.Add(createUnitCell(""));
                rowControlDelayTotal.Cells.Add(createValueCell(String.Format("{0:F2}", opsp1.Delay_control_total), enumSITableCellSuperscript.Superscript));
                rowControlDelayTotal.Cells.Add(createUnitCell(unitsPersonRateAssumedDemandStr));
                rowControlDelayAverage.Cells.Add(createValueCell(String.Format("{0:F1}", opsp1.Delay_control_average), enumSITableCellSuperscript.Superscript));
                rowControlDelayAverage.Cells.Add(createUnitCell(unitsTimeStr));
                rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstLane.Cells.Add(createUnitCell(""));

                // The worst-movement person delay is read only when the version prefix is not
                // "9.0"; otherwise a dash is shown.
                if (versionStr == "9.0")
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(String.Format("{0:F1}", opsp1.Delay_control_average_worstmov), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitsTimeStr));
                }

                rowGeometricDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowGeometricDelayAverage.Cells.Add(createUnitCell(""));
                rowStoplineDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowStoplineDelayAverage.Cells.Add(createUnitCell(""));
                rowIntersectionLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowIntersectionLOS.Cells.Add(createUnitCell(""));
                rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator3.Cells.Add(createUnitCell(""));
                rowBackQueueVehicles.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowBackQueueVehicles.Cells.Add(createUnitCell(""));
                rowBackQueueDistance.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowBackQueueDistance.Cells.Add(createUnitCell(""));

                rowQueueStorageRatioWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowQueueStorageRatioWorstLane.Cells.Add(createUnitCell(""));
                // Person stops and operating cost are filled, while the fuel and emission rows are
                // blank for persons.
                rowTotalEffectiveStops.Cells.Add(createValueCell(String.Format("{0:F0}", opsp1.Stops_total), enumSITableCellSuperscript.Superscript));
                rowTotalEffectiveStops.Cells.Add(createUnitCell(unitsPersonRateStr));
                rowEffectiveStopRate.Cells.Add(createValueCell(String.Format("{0:F2}", opsp1.Stop_rate), enumSITableCellSuperscript.Superscript));
                rowEffectiveStopRate.Cells.Add(createUnitCell(""));
                rowProportionQueued.Cells.Add(createValueCell(String.Format("{0:F2}", opsp1.Proportion_queued), enumSITableCellSuperscript.Superscript));
                rowProportionQueued.Cells.Add(createUnitCell(""));
                rowSummaryPerformanceIndex.Cells.Add(createValueCell(String.Format("{0:F1}", opsp1.Performance_index), enumSITableCellSuperscript.Superscript));
                rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
                rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator4.Cells.Add(createUnitCell(""));
                rowOperatingCostTotal.Cells.Add(createValueCell(String.Format("{0:F2}", opsp1.Operating_cost_total), enumSITableCellSuperscript.Superscript));
                rowOperatingCostTotal.Cells.Add(createUnitCell(unitsCostStr));
                rowFuelConsumptionTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowFuelConsumptionTotal.Cells.Add(createUnitCell(""));
                rowCarbonDioxideTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowCarbonDioxideTotal.Cells.Add(createUnitCell(""));
                rowHydrocarbonsTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHydrocarbonsTotal.Cells.Add(createUnitCell(""));
                rowCarbonMonoxideTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowCarbonMonoxideTotal.Cells.Add(createUnitCell(""));
                rowNOxTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowNOxTotal.Cells.Add(createUnitCell(""));
                rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlyFooter.Cells.Add(createUnitCell(""));

                // Two more columns, for the person value cells and their unit cells.
                ColVisible = ColVisible + 2;
            }

            // column widths
            for (int i = 2; i < ColVisible; i++)
            {
                ((TableColumnEnhanced)tableHourly.Columns.ElementAt(i)).PreferredWidth = new GridLength(0, GridUnitType.Auto);
            }

            // Columns from ColVisible up to 18 are collapsed to zero width, and column 19 is fixed
            // at width 5. For example, with two class columns and pedestrians on, ColVisible is 3
            // + 2 + 2 = 7, so columns 2 to 6 size to their content and 7 to 18 are hidden.
            // ElementAt(19) requires the markup to declare at least 20 columns.
            for (int i = ColVisible; i <= 18; i++)
            {
                ((TableColumnEnhanced)tableHourly.Columns.ElementAt(i)).PreferredWidth = new GridLength(0);
            }

            ((TableColumnEnhanced)tableHourly.Columns.ElementAt(19)).PreferredWidth = new GridLength(5);

            // footnotes
            if (UserRepTemplateReportFragment != null)
            {
                // A report-template fragment, when present, decides footnote visibility. The
                // nullable setting is read through .Value, so it must hold a value here.
                bool? FootnotesVisible = UserRepTemplateReportFragment.FootnotesVisible;

                // Hidden footnotes also hide the method description rows. Both groups are emptied
                // and the rebuild stops before they can be regenerated.
                if (!FootnotesVisible.Value)
                {
                    rowgroupLOSMethodDescrip.Rows.Clear();
                    tablerowgroupFootnote.Rows.Clear();
                    return;
                }
            }
            else
            {
                // Without a template, the standard settings for report 107, fragment 10701, supply
                // the visibility flag.
                var currentStdReportFragmentSetting = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 107)
                    .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10701);

                if (!currentStdReportFragmentSetting.FootnotesVisible)
                {
                    rowgroupLOSMethodDescrip.Rows.Clear();
                    tablerowgroupFootnote.Rows.Clear();
                    return;
                }
            }

            // Method notes are rebuilt first, then the footnote rows are cleared and refilled from
            // the keys gathered during this rebuild.
            generateReportDescription();
            tablerowgroupFootnote.Rows.Clear();
            PopulateFootnotes(tablerowgroupFootnote, footnotes);
        }

        /// <summary>
        /// Renders footnotes in two passes: keys made only of digits first, then all other keys.
        /// Ordering by key and then, stably, by key length sorts plain numbers numerically. For
        /// example "1", "11", "12", "2", "3" become "1", "2", "3", "11", "12", which string order
        /// alone would not give.
        /// </summary>
        protected void PopulateFootnotes(TableRowGroup rowgroup, SortedDictionary<string, string> fnDict)
        {
            foreach (KeyValuePair<string, string> kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
            {
                if (kvp.Key.All(char.IsDigit))
                {
                    AddNewFootNoteRow(kvp, rowgroup);
                }
            }

            // Second pass with the same ordering adds the keys that contain any non-digit
            // character, so these always follow the numbered footnotes.
            foreach (KeyValuePair<string, string> kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
            {
                if (kvp.Key.All(char.IsDigit))
                {
                    continue;
                }

                AddNewFootNoteRow(kvp, rowgroup);
            }
        }

        /// <summary>
        /// Adds one two-cell row: the key, coloured with the footnote superscript brush, then the
        /// footnote text. Rows are appended to the end of the group, so the caller's loop order is
        /// the display order.
        /// </summary>
        private void AddNewFootNoteRow(KeyValuePair<string, string> kvp, TableRowGroup rowgroup)
        {
            var row = new TableRow();
            var paraKey = new Paragraph(new Run(kvp.Key));
            paraKey.Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush;
            paraKey.TextAlignment = TextAlignment.Left;

            row.Cells.Add(new TableCell(paraKey));

            var p = new Paragraph(new Run(kvp.Value));
            p.TextAlignment = TextAlignment.Left;

            row.Cells.Add(new TableCell(p));

            rowgroup.Rows.Add(row);
        }

        /// <summary>
        /// Fills the method-description row group. It clears the group, lets the shared
        /// ReportCommon helpers append their method and note rows in a fixed order, then adds
        /// iteration and model-accuracy lines only when some site in the network has a network leg
        /// connection.
        /// </summary>
        private void generateReportDescription()
        {
            rowgroupLOSMethodDescrip.Rows.Clear();
            AlroVex.SI.UI.Reports.ReportCommon.AddRowLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowRoundaboutLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowIntersectionSummaryLOS(NetworkSite, rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowPedestrianLOS(NetworkSite.Site, rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowRoundaboutCapacityModel(NetworkSite.Site, rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowTWSCCapacityModel(NetworkSite.Site, rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowDelayEquationUsed(NetworkSite, rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowQueueEquationUsed(NetworkSite, rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowArrivalFlowsNote(rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowGapAcceptanceCapacity(NetworkSite.Site, rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddAWSCAndUnsettledResultNote(NetworkSite, rowgroupLOSMethodDescrip, AssignScheme);

            // A count of zero means no site in the network has a leg connection, so the iteration
            // and accuracy lines are left out.
            if (Network.NetworkSites.Count(nwsite => nwsite.HasNwLegConnection) <= 0)
            {
                return;
            }

            // Re-reads the first vehicle output record from the scheme's output set for this site.
            Output_site_vehicle opso = AssignScheme.GetNetworkSiteOutputset(NetworkSite).Output_site_vehicles.FirstOrDefault();

            // Signalised sites report timing iterations and the timing variability and accuracy
            // figures; other sites report sub-iterations and the flow-capacity figures.
            if (NetworkSite.Site.IsSignals)
            {
                // The iteration line appears only if at least one iteration ran, showing the count
                // against its maximum. The two model lines that follow are always added.
                if (opso.TimIterationsCount > 0)
                {
                    Paragraph paraIterations = new Paragraph();
                    paraIterations.Inlines.Add(new Run(
                        String.Format(TryFindResource("reportSite_NumIterationStrFormat") as string,
                        opso.TimIterationsCount,
                        opso.Max_TimIterations)));
                    TableRow rowIterations = new TableRow();
                    rowIterations.Cells.Add(new TableCell(paraIterations));
                    rowgroupLOSMethodDescrip.Rows.Add(rowIterations);
                }

                Paragraph paraLOS1 = new Paragraph();
                paraLOS1.Inlines.Add(new Run(
                    String.Format(TryFindResource("reportSite_ModelVariabilityIndex") as string, opso.Model_timing_vari_index)));
                TableRow rowLOS1 = new TableRow();
                rowLOS1.Cells.Add(new TableCell(paraLOS1));
                rowgroupLOSMethodDescrip.Rows.Add(rowLOS1);

                Paragraph paraLOS2 = new Paragraph();
                // The accuracy text receives the prev2, prev and current maximum change
                // percentages, in that order.
                paraLOS2.Inlines.Add(new Run(
                    String.Format(TryFindResource("reportSite_ModelAccuracyStrFormat") as string,
                    opso.Max_timit_dx_percent_prev2,
                    opso.Max_timit_dx_percent_prev,
                    opso.Max_timit_dx_percent)));
                TableRow rowLOS2 = new TableRow();
                rowLOS2.Cells.Add(new TableCell(paraLOS2));
                rowgroupLOSMethodDescrip.Rows.Add(rowLOS2);
            }
            else
            {
                // Same layout as the signalised branch, but driven by the sub-iteration count and
                // its maximum.
                if (opso.SubIterationsCount > 0)
                {
                    Paragraph paraIterations = new Paragraph();
                    paraIterations.Inlines.Add(new Run(
                        String.Format(TryFindResource("reportSite_NumIterationStrFormat") as string,
                        opso.SubIterationsCount,
                        opso.Max_SubIterations)));
                    TableRow rowIterations = new TableRow();
                    rowIterations.Cells.Add(new TableCell(paraIterations));
                    rowgroupLOSMethodDescrip.Rows.Add(rowIterations);
                }

                Paragraph paragraphModelVarFlow = new Paragraph();
                paragraphModelVarFlow.Inlines.Add(new Run(
                    String.Format(TryFindResource("reportSite_ModelVariabilityIndexFlow") as string,
                    opso.Model_flowcap_vari_index)));
                TableRow tableRowModelVarFlow = new TableRow();
                tableRowModelVarFlow.Cells.Add(new TableCell(paragraphModelVarFlow));
                rowgroupLOSMethodDescrip.Rows.Add(tableRowModelVarFlow);

                // The sub-iteration accuracy text takes its three percentages in the same prev2,
                // prev, current order as the timing version.
                Paragraph paragraphModelVarSub = new Paragraph();
                paragraphModelVarSub.Inlines.Add(new Run(
                    String.Format(TryFindResource("reportSite_ModelAccuracyStrFormatSub") as string,
                    opso.Max_subit_dx_percent_prev2,
                    opso.Max_subit_dx_percent_prev,
                    opso.Max_subit_dx_percent)));
                TableRow tableRowModelVarSub = new TableRow();
                tableRowModelVarSub.Cells.Add(new TableCell(paragraphModelVarSub));
                rowgroupLOSMethodDescrip.Rows.Add(tableRowModelVarSub);
            }
        }

        /// <summary>
        /// Adds a footnote once per key. A repeated key returns early, so the first stored text
        /// wins. Keys "1" to "3" take their text from intersection-summary resources, and any other
        /// key, such as "11" or "12", from lane-summary resources; for example, key "12" looks up
        /// reportLaneSummaryFootnote_12.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key))
            {
                return;
            }

            switch (key)
            {
                case "1":
                case "2":
                case "3":
                    fnDict.Add(key, TryFindResource(String.Format("reportIntersectionSummaryFootnote_{0}", key)) as string);
                    break;
                default:
                    fnDict.Add(key, TryFindResource(String.Format("reportLaneSummaryFootnote_{0}", key)) as string);
                    break;
            }
        }
    }
}
