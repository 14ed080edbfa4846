/*
 * Builds the hourly intersection-summary table of a WPF flow document from a site's output set.
 * The table holds vehicle totals for all movement classes, one column per selected movement class,
 * and optional pedestrian and person columns, followed by method notes and footnotes. Every
 * rebuild goes through CreateDocumentContent, which trims each table row back to its label cell
 * and then appends unit and value cells row by row, so rows must gain cells in the same order to
 * stay aligned. A site change moves four user-setting event subscriptions from the old site to the
 * new one, and each of those events, like a report-template change, triggers a full rebuild.
 * Footnote marks are collected in a sorted dictionary while cells are built and are rendered only
 * at the end, after unused table columns are collapsed.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteIntersectionSummaryHourlyFlowRep.xaml
    /// </summary>
    public partial class SiteIntersectionSummaryHourlyFlowDoc
    {
        /// <summary>
        /// The constructor only loads the XAML part, which declares the rows, paragraphs, columns
        /// and row groups that CreateDocumentContent fills.
        /// </summary>
        public SiteIntersectionSummaryHourlyFlowDoc()
        {
            // The named XAML elements such as rowTravelSpeed and tableHourly are null until this
            // call assigns them, so nothing may touch them before it.
            InitializeComponent();
        }

        /// <summary>
        /// Runs when the Site dependency property changes. Subscriptions are removed before the
        /// base call and added after it, so a document never holds the handler twice when one site
        /// replaces another. A doubled handler would rebuild the whole table once per copy on every
        /// settings change.
        /// </summary>
        protected override void SitePropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            // Only a previous non-null site means the block below attached the handler earlier; on
            // the first assignment OldValue is null and there is nothing to detach.
            if (args.OldValue != null)
            {
                // All four settings events share one handler, so any of them leads to the same
                // full rebuild.
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Pedestrian_Person_Output_Changed -=
                    UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_StandardReportMCs_Changed -=
                    UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Highlight_Special_Results_Changed -=
                    UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_LegOrder_Changed -=
                    UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }

            // Runs between the detach and attach blocks, so the handler is off while the base
            // class handles the new value and is attached only afterwards.
            base.SitePropertyChanged(args);

            // Setting Site to null leaves the document with no subscription, so it stops reacting
            // to the four settings events until a site is set again.
            if (args.NewValue != null)
            {
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Pedestrian_Person_Output_Changed +=
                    UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_StandardReportMCs_Changed +=
                    UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Highlight_Special_Results_Changed +=
                    UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_LegOrder_Changed +=
                    UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }
        }

        /// <summary>
        /// Runs when the user report template fragment changes. That object decides footnote
        /// visibility in CreateDocumentContent, so the table and its notes are rebuilt after the
        /// base class has handled the change.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Without a site there is nothing to rebuild, because CreateDocumentContent reads Site
            // members such as Units and IncludedMovementClasses throughout.
            if (Site == null)
                return;

            CreateDocumentContent();
        }

        /// <summary>
        /// Shared handler for the pedestrian/person output, standard report movement-class,
        /// highlight and leg-order events. It rebuilds the whole table, because options read during
        /// a rebuild, such as IsPedOutput, Options_StandardReportMCs and
        /// IsSpecialResultsHighlighted, can change which columns, marks and highlights appear.
        /// </summary>
        private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Performs the same full rebuild as the handler above, with the standard event-handler
        /// signature.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds every cell of the hourly table. The order is fixed: trim rows, stop without
        /// output, resolve unit labels, flag over-range speed efficiency, then append columns as
        /// unit, All MCs, each selected class, pedestrians and persons. myColIndex counts the
        /// columns these sections fill: one per class column, two for the pedestrian block and two
        /// for the person block. Column widths are set from that count near the end.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Collects footnote key and text pairs for this rebuild only. SortedDictionary orders
            // them by string comparison, so the keys "1", "3" and "11" enumerate as "1", "11",
            // "3".
            var fnDict = new System.Collections.Generic.SortedDictionary<string, string>();

            // Cell 0 of each row is the row label from the XAML and is kept. Every later cell came
            // from a previous rebuild and is removed, so repeated rebuilds do not pile up columns.
            // Example: a header with 6 cells keeps 1 cell and removes 5, starting at index 1.
            if (rowTableHeader.Cells.Count > 1)
                rowTableHeader.Cells.RemoveRange(1, rowTableHeader.Cells.Count - 1);

            // Applies the same trim to every data row of the hourly row group.
            foreach (TableRow tablerow in tablerowgroupHourly.Rows)
            {
                if (tablerow.Cells.Count > 1)
                    tablerow.Cells.RemoveRange(1, tablerow.Cells.Count - 1);
            }

            // The footer is trimmed on its own. If it also belongs to the row group, this second
            // trim finds a single cell and removes nothing.
            if (rowHourlyFooter.Cells.Count > 1)
                rowHourlyFooter.Cells.RemoveRange(1, rowHourlyFooter.Cells.Count - 1);

            // The trim runs before this test, so a missing output set leaves a table of labels
            // only, with no stale values from an earlier site.
            if (Outputset == null)
                return;

            // The vehicle totals feed the All MCs column and also hold the per-class records used
            // for the class columns.
            AlroVex.SI.Data.Output_site_vehicle site_vehicle_out = Outputset.OutputSiteVehicle;                     // the site data (vehicles only)
            AlroVex.SI.Data.Output_site_pedestrian site_ped_out = null;

            // Pedestrian results are read only for signal sites that have running movement
            // pedestrians and not only zebra ones. Otherwise site_ped_out stays null, and both the
            // pedestrian column and the pedestrian LOS checks below test for that null.
            if (Site.IsSignals && Site.HasRunningMovementPeds && !Site.HasZebraMovementPedsOnly)
                site_ped_out = Outputset.OutputSitePed;

            // Person results are always read here, but they are shown only when IsPersonOutput is
            // set.
            AlroVex.SI.Data.Output_site_person site_person_out = Outputset.OutputSitePerson;

            // The unit labels start empty and are then replaced by resource lookups.
            // TryFindResource returns null for a key it cannot find, so a missing resource gives a
            // null label.
            string unitString_Veh = "";
            string unitString_Veh_H = "";
            string unitString_VehH_H = "";
            string unitString_VehDist_H = "";

            string unitString_Ped_H = "";
            string unitString_PedH_H = "";
            string unitString_PedDist_H = "";

            string unitString_Pers_H = "";
            string unitString_PersH_H = "";
            string unitString_PersDist_H = "";

            string unitString_Sec = "";
            string unitString_Percentage = "";

            string unitString_Speed = "";
            string unitString_Length = "";

            string unitString_Dollar_H = "";

            string unitString_Kg_H = "";

            string unitString_Fuel_H = "";

            unitString_Veh = TryFindResource("unitstring_Veh") as string;
            unitString_Veh_H = TryFindResource("unitstring_Veh_H") as string;
            unitString_VehH_H = TryFindResource("unitstring_VehH_H") as string;

            unitString_Ped_H = TryFindResource("unitstring_Ped_H") as string;
            unitString_PedH_H = TryFindResource("unitstring_PedH_H") as string;

            unitString_Pers_H = TryFindResource("unitstring_Pers_H") as string;
            unitString_PersH_H = TryFindResource("unitstring_PersH_H") as string;

            unitString_Sec = TryFindResource("unitstring_Sec") as string;
            unitString_Percentage = TryFindResource("unitstring_Percentage") as string;

            // The resource is used as a format string with Site.Costunit as its first argument, so
            // the site's cost unit appears inside the cost label.
            unitString_Dollar_H = string.Format(TryFindResource("unitstring_Dollar_H") as string, Site.Costunit);

            unitString_Kg_H = TryFindResource("unitstring_Kg_H") as string;

            // Site.Units chooses between two sets of resource keys for length, speed, fuel and
            // per-distance labels. The value 1 picks the Ft, Mph, Gal and Mile keys; any other
            // value picks the M, Km, L and Km keys.
            if (Site.Units == 1)
            {
                unitString_Length = TryFindResource("unitstring_Ft") as string;
                unitString_Speed = TryFindResource("unitstring_Mph") as string;
                unitString_Fuel_H = TryFindResource("unitstring_Gal_H") as string;
                unitString_VehDist_H = TryFindResource("unitstring_VehMile_H") as string;
                unitString_PedDist_H = TryFindResource("unitstring_PedMile_H") as string;
                unitString_PersDist_H = TryFindResource("unitstring_PersMile_H") as string;
            }
            else
            {
                unitString_Length = TryFindResource("unitstring_M") as string;
                unitString_Speed = TryFindResource("unitstring_Km_H") as string;
                unitString_Fuel_H = TryFindResource("unitstring_L_H") as string;
                unitString_VehDist_H = TryFindResource("unitstring_VehKm_H") as string;
                unitString_PedDist_H = TryFindResource("unitstring_PedKm_H") as string;
                unitString_PersDist_H = TryFindResource("unitstring_PersKm_H") as string;
            }

            // Cells 0, 1 and 2 of each row hold the label, the unit and All MCs, so the next free
            // column is 3. The index grows as class, pedestrian and person columns are added, and
            // at the end it decides which table columns stay visible.
            int myColIndex = 3;

            // Selects the movement classes whose ReportID is 107 and that are marked as selected.
            // These queries are deferred, so siteSelectedMovementClasses is re-evaluated on each
            // enumeration, including every Contains call inside the Any lambdas below. Intersect
            // yields distinct classes in the order of the report selection, so column order
            // follows the options list. Example: the options select 3, 1 and 5 and the site
            // includes 1 and 3, so the columns are 3 then 1.
            var reportSelectedMovementClasses = from mmc in UserSettingsManager.Options_StandardReportMCs
                                                where mmc.ReportID == 107 && mmc.IsSelected
                                                select mmc.MC_class;
            var siteMovementClasses = Site.IncludedMovementClassesWithAllMC.Select(m => m.MC_class);
            var siteSelectedMovementClasses = reportSelectedMovementClasses.Intersect(siteMovementClasses);

            // Sets SpeedEfficiencyFlag on the shared output record of each selected class whose
            // speed efficiency exceeds 1. Later checks read that flag for the All MCs superscript
            // and for showing class values as "1.00", so this loop must run before those columns
            // are built. Example: 1.07 sets the flag, 1.00 does not.
            foreach (int mc in siteSelectedMovementClasses)
            {
                var mc_output = site_vehicle_out.CurrentVersionOutputSiteVehicleMCs.FirstOrDefault(m => m.MC_class == mc);

                if (mc_output != null && mc_output.SpeedEfficiency > 1f)
                    mc_output.SpeedEfficiencyFlag = 1;
            }

            #region Units

            // Unit column: each row gets its unit label in cell 1, or an empty cell where the row
            // has no unit, so every row reaches the same cell count before the value columns
            // start.
            rowTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left, true));

            rowTravelSpeed.Cells.Add(createUnitCell(unitString_Speed));
            rowTravelDistanceTotal.Cells.Add(createUnitCell(unitString_VehDist_H));
            rowTravelTimeTotal.Cells.Add(createUnitCell(unitString_VehH_H));

            // If any selected class uses DesiredSpeedMethod 0, the desired-speed value cells will
            // carry superscripts. In that case the label paragraph gets a top margin of 4 and the
            // unit cell gets an empty superscript, so this row is laid out like its value cells.
            // Otherwise the margin and the unit cell are plain.
            if (Site.IncludedMovementClasses.Any(m => m.DesiredSpeedMethod == 0 && siteSelectedMovementClasses.Contains(m.MC_class)))
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createUnitCellWithEmptySuperscript(unitString_Speed));
            }
            else
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                rowDesiredSpeed.Cells.Add(createUnitCell(unitString_Speed));
            }

            // Rows without a unit still get an empty unit cell. Skipping one would shift every
            // later value in that row one column to the left.
            rowSpeedEfficiency.Cells.Add(createUnitCell(""));
            rowTravelTimeIndex.Cells.Add(createUnitCell(""));
            rowCongestionCoefficient.Cells.Add(createUnitCell(""));
            rowHourlySeparator1.Cells.Add(createUnitCell(""));
            rowDemandFlowsTotal.Cells.Add(createUnitCell(unitString_Veh_H));
            rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitString_Veh_H));
            rowPercentHV.Cells.Add(createUnitCell(unitString_Percentage));
            rowArrivalPercentHV.Cells.Add(createUnitCell(unitString_Percentage));

            rowDegSat.Cells.Add(createUnitCell(""));
            rowPracticalSpareCapacity.Cells.Add(createUnitCell(unitString_Percentage));
            rowEffectiveIntersectionCapacity.Cells.Add(createUnitCell(unitString_Veh_H));
            rowHourlySeparator2.Cells.Add(createUnitCell(""));
            rowControlDelayTotal.Cells.Add(createUnitCell(unitString_VehH_H));
            rowControlDelayAverage.Cells.Add(createUnitCell(unitString_Sec));
            rowControlDelayWorstLane.Cells.Add(createUnitCell(unitString_Sec));
            rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitString_Sec));
            rowGeometricDelayAverage.Cells.Add(createUnitCell(unitString_Sec));
            rowStoplineDelayAverage.Cells.Add(createUnitCell(unitString_Sec));
            rowIdlingTimeAverage.Cells.Add(createUnitCell(unitString_Sec));

            rowIntersectionLOS.Cells.Add(createUnitCell(""));
            rowWorstMovementLOS.Cells.Add(createUnitCell(""));
            rowWorstLaneLOS.Cells.Add(createUnitCell(""));
            rowHourlySeparator3.Cells.Add(createUnitCell(""));
            // Queue length uses the vehicle count label and queue distance uses the length label
            // chosen by Site.Units.
            rowBackQueueVehicles.Cells.Add(createUnitCell(unitString_Veh));
            rowBackQueueDistance.Cells.Add(createUnitCell(unitString_Length));
            rowQueueStorageRatioWorstLane.Cells.Add(createUnitCell(""));
            rowTotalEffectiveStops.Cells.Add(createUnitCell(unitString_Veh_H));
            rowEffectiveStopRate.Cells.Add(createUnitCell(""));
            rowProportionQueued.Cells.Add(createUnitCell(""));
            rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
            rowHourlySeparator4.Cells.Add(createUnitCell(""));
            // The cost label already contains the site's cost unit, formatted above.
            rowOperatingCostTotal.Cells.Add(createUnitCell(unitString_Dollar_H));
            rowFuelConsumptionTotal.Cells.Add(createUnitCell(unitString_Fuel_H));
            rowCarbonDioxideTotal.Cells.Add(createUnitCell(unitString_Kg_H));
            rowHydrocarbonsTotal.Cells.Add(createUnitCell(unitString_Kg_H));
            rowCarbonMonoxideTotal.Cells.Add(createUnitCell(unitString_Kg_H));
            rowNOxTotal.Cells.Add(createUnitCell(unitString_Kg_H));
            // The footer also needs a unit cell so its cell count matches the data rows.
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            #endregion

            // Only the first three characters of the generator version are compared. A string of
            // five characters keeps its first three, and a string of two characters is used whole.
            // Only an exact "9.0" turns on the dash cells and the skipped class columns below.
            string generatedByVersion;

            if (site_vehicle_out.Outputset.GeneratedByVersion.Length >= 3)
                generatedByVersion = site_vehicle_out.Outputset.GeneratedByVersion.Substring(0, 3);
            else
                generatedByVersion = site_vehicle_out.Outputset.GeneratedByVersion;

            #region All MCs

            // The two back-of-queue labels are resource format strings filled with
            // Site.stringPercentBackOfQueue on every rebuild.
            runPercentileBackQueueVehicles.Text = string.Format(TryFindResource("reportIntersectionSummaryPercentileBackQueueVehicles") as string, Site.stringPercentBackOfQueue);
            runPercentileBackQueueDistance.Text = string.Format(TryFindResource("reportIntersectionSummaryPercentileBackQueueDistance") as string, Site.stringPercentBackOfQueue);

            // All MCs column: site-wide vehicle values, one cell per row, each formatted with a
            // fixed number of decimals such as F1 or F3.
            rowTableHeader.Cells.Add(createTableHeaderCell("All MCs", 1, TextAlignment.Right, false));

            rowTravelSpeed.Cells.Add(createValueCell(site_vehicle_out.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelDistanceTotal.Cells.Add(createValueCell(site_vehicle_out.Travel_distance_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelTimeTotal.Cells.Add(createValueCell(site_vehicle_out.Travel_time_total.ToString("F1"), enumSITableCellSuperscript.Superscript));

            string speedEfficiencyFootnote = "";
            string desiredSpeedFootnote = "";

            // When every included class uses DesiredSpeedMethod 0, footnote "3" is registered and
            // shown on the all-class desired speed. Enumerable.All returns true for an empty
            // collection, so a site with no included classes also takes this branch. When only
            // some selected classes use method 0, the cell gets an empty superscript to align with
            // the marked class cells.
            if (Site.IncludedMovementClasses.All(m => m.DesiredSpeedMethod == 0))
            {
                desiredSpeedFootnote = "3";
                addFootnote(fnDict, desiredSpeedFootnote);
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCellWithSuperScript(site_vehicle_out.DesiredSpeed.ToString("F1"), desiredSpeedFootnote, false));
            }
            else if (Site.IncludedMovementClasses.Any(m => m.DesiredSpeedMethod == 0 && siteSelectedMovementClasses.Contains(m.MC_class)))
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCellWithSuperScript(site_vehicle_out.DesiredSpeed.ToString("F1"), "", false));
            }
            else
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCell(site_vehicle_out.DesiredSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }

            // The All MCs speed-efficiency cell gets an empty superscript when any selected class
            // was flagged in the earlier loop, matching the marked "1.00" cells in the class
            // columns.
            if (site_vehicle_out.CurrentVersionOutputSiteVehicleMCs.Any(o => o.SpeedEfficiencyFlag == 1 && siteSelectedMovementClasses.Contains(o.MC_class)))
            {
                paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                rowSpeedEfficiency.Cells.Add(createValueCellWithSuperScript(site_vehicle_out.SpeedEfficiency.ToString("F2"), "", false));
            }
            else
            {
                paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
                rowSpeedEfficiency.Cells.Add(createValueCell(site_vehicle_out.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
            }

            // Travel time index and congestion coefficient are shown with two decimals; the
            // separator row only needs a blank cell to keep its count.
            rowTravelTimeIndex.Cells.Add(createValueCell(site_vehicle_out.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowCongestionCoefficient.Cells.Add(createValueCell(site_vehicle_out.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            rowDemandFlowsTotal.Cells.Add(createValueCell(site_vehicle_out.Flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));

            // The arrival flow is highlighted only if the user has turned on special-result
            // highlighting and the flow differs from demand after both are rounded to whole
            // numbers. Math.Round rounds halves to even. Example: 1200.4 and 1199.6 both round to
            // 1200, so there is no highlight. 1200.4 and 1198.2 round to 1200 and 1198, so the
            // value is highlighted.
            if (System.Math.Round(site_vehicle_out.Flow_total, 0) != System.Math.Round(site_vehicle_out.Flow_total_capconstr, 0))
                rowArrivalFlowsTotal.Cells.Add(createValueCell(site_vehicle_out.Flow_total_capconstr.ToString("F0"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
            else
                rowArrivalFlowsTotal.Cells.Add(createValueCell(site_vehicle_out.Flow_total_capconstr.ToString("F0"), false));

            // Percent heavy vehicles is shown only in this column; the class columns leave it
            // blank.
            rowPercentHV.Cells.Add(createValueCell(site_vehicle_out.Flow_HV_pct.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowArrivalPercentHV.Cells.Add(createValueCell(site_vehicle_out.Flow_HV_pct_capconstr.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // Degree of saturation uses three decimals; spare capacity and effective capacity
            // below use F1 and F0.
            rowDegSat.Cells.Add(createValueCell(site_vehicle_out.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowPracticalSpareCapacity.Cells.Add(createValueCell(site_vehicle_out.Practical_spare_capacity.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(site_vehicle_out.Capacity_effective.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Total control delay uses two decimals and average delay uses one.
            rowControlDelayTotal.Cells.Add(createValueCell(site_vehicle_out.Delay_control_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowControlDelayAverage.Cells.Add(createValueCell(site_vehicle_out.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // For output whose version prefix is "9.0", worst-lane and worst-movement delay show
            // "-" instead of values.
            if (generatedByVersion == "9.0")
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
            }
            else
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell(site_vehicle_out.Delay_control_average_worstlane.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstMovement.Cells.Add(createValueCell(site_vehicle_out.Delay_control_average_worstmov.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }

            // Geometric delay, stop-line delay and idling time are all averages shown with one
            // decimal.
            rowGeometricDelayAverage.Cells.Add(createValueCell(site_vehicle_out.Delay_geometric_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowStoplineDelayAverage.Cells.Add(createValueCell(site_vehicle_out.Delay_stopline_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowIdlingTimeAverage.Cells.Add(createValueCell(site_vehicle_out.Idling_time_average.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // losFootnote is reused for the intersection, worst-movement and worst-lane marks. All
            // three use key "11", which addFootnote stores only once.
            string losFootnote = "";

            // A LOS cell is highlighted only when the result itself is flagged and the user option
            // to highlight special results is on.
            bool highlightSiteLOS = site_vehicle_out.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

            // The worst movement LOS is the largest Level_of_service over the existing vehicle
            // movements. Enumerable.Max on an empty int sequence throws, so this step requires at
            // least one movement in the output set.
            int worstMovLOS = (from m in site_vehicle_out.Outputset.SortedOutput_movement_vehicle_ods_exists
                               select m.Level_of_service).Max();

            // The worst lane LOS is the largest value over the approach lanes of every leg.
            int worstLaneLOS = (from m in site_vehicle_out.Outputset.SortedOutput_legs
                                from l in m.SortedOutputApproachLanes
                                select l.Level_of_service).Max();

            // Among movements that share the worst LOS, the first in sorted order is picked.
            // Example: LOS values 2, 5, 5 select the first movement with 5. Its own highlight
            // flag, not the site's, decides how the worst-movement cell looks.
            var worstMov = (from m in site_vehicle_out.Outputset.SortedOutput_movement_vehicle_ods_exists
                            where m.Level_of_service == worstMovLOS
                            select m).FirstOrDefault();

            var worstLane = (from m in site_vehicle_out.Outputset.SortedOutput_legs
                             from l in m.SortedOutputApproachLanes
                             where l.Level_of_service == worstLaneLOS
                             select l).FirstOrDefault();

            bool highlightWorstMovLOS = worstMov.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;
            bool highlightWorstLaneLOS = worstLane.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

            // Intersection LOS: a flagged vehicle LOS gets mark "11", the top-margin paragraph
            // and, if highlighting is enabled, the highlight. If instead the pedestrian LOS is
            // flagged and the pedestrian column is shown, an empty superscript aligns this cell
            // with the marked pedestrian cell. Otherwise the cell is plain. highlightSiteLOS is
            // false in the last two cases because it needs Is_LOS_highlighted.
            if (site_vehicle_out.Is_LOS_highlighted)
            {
                losFootnote = "11";
                addFootnote(fnDict, losFootnote);
                paragraphLOS.Margin = new Thickness(0, 4, 0, 0);
                rowIntersectionLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr_Site(site_vehicle_out.Level_of_service), losFootnote, highlightSiteLOS));
            }
            else if (site_ped_out != null && UserSettingsManager.Options_Interface.IsPedOutput && site_ped_out.Is_LOS_highlighted)
            {
                rowIntersectionLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr_Site(site_vehicle_out.Level_of_service), "", highlightSiteLOS));
            }
            else
            {
                rowIntersectionLOS.Cells.Add(createValueCell(LOStoStr_Site(site_vehicle_out.Level_of_service), highlightSiteLOS));
            }

            // The worst-movement mark depends on highlightWorstMovLOS, which also requires the
            // user highlight option. With highlighting off, no "11" is added for this row even if
            // the movement is flagged, unlike the intersection row above, which tests
            // Is_LOS_highlighted alone.
            if (highlightWorstMovLOS)
            {
                losFootnote = "11";
                addFootnote(fnDict, losFootnote);
                paragraphMovementLOS.Margin = new Thickness(0, 4, 0, 0);
                rowWorstMovementLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr(worstMov.Level_of_service), losFootnote, highlightWorstMovLOS));
            }
            else
            {
                rowWorstMovementLOS.Cells.Add(createValueCell(LOStoStr(worstMov.Level_of_service), highlightWorstMovLOS));
            }

            // The worst lane follows the same rule as the worst movement: both its mark and its
            // highlight need the lane flag and the user option.
            if (highlightWorstLaneLOS)
            {
                losFootnote = "11";
                addFootnote(fnDict, losFootnote);
                paragraphLaneLOS.Margin = new Thickness(0, 4, 0, 0);
                rowWorstLaneLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr(worstLane.Level_of_service), losFootnote, highlightWorstLaneLOS));
            }
            else
            {
                rowWorstLaneLOS.Cells.Add(createValueCell(LOStoStr(worstLane.Level_of_service), highlightWorstLaneLOS));
            }

            // Separator rows stay blank but still need a cell in each column.
            rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Percentile_queue_option 2 switches both back-of-queue rows to the mean fields; any
            // other value uses the percentile fields. The class columns below apply the same
            // switch.
            if (Site.ModelSetting.Percentile_queue_option == 2)
            {
                rowBackQueueVehicles.Cells.Add(createValueCell(site_vehicle_out.Queue_maxback_mean.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowBackQueueDistance.Cells.Add(createValueCell(site_vehicle_out.Queue_dist_maxback_mean.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }
            else
            {
                rowBackQueueVehicles.Cells.Add(createValueCell(site_vehicle_out.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowBackQueueDistance.Cells.Add(createValueCell(site_vehicle_out.Queue_dist_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }

            // The All MCs storage ratio is printed as it is, while the class columns below replace
            // values under -1 with a dash.
            rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(site_vehicle_out.Queue_storage_ratio_avg.ToString("F2"), enumSITableCellSuperscript.Superscript));

            // Total stops is a whole number; stop rate and proportion queued use two decimals.
            rowTotalEffectiveStops.Cells.Add(createValueCell(site_vehicle_out.Stops_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowEffectiveStopRate.Cells.Add(createValueCell(site_vehicle_out.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowProportionQueued.Cells.Add(createValueCell(site_vehicle_out.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(site_vehicle_out.Performance_index.ToString("F1"), enumSITableCellSuperscript.Superscript));

            rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Cost, fuel and emission totals; their unit labels were placed in the unit column
            // earlier.
            rowOperatingCostTotal.Cells.Add(createValueCell(site_vehicle_out.Operating_cost_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowFuelConsumptionTotal.Cells.Add(createValueCell(site_vehicle_out.Fuel_consumption_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowCarbonDioxideTotal.Cells.Add(createValueCell(site_vehicle_out.Carbon_dioxide_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowHydrocarbonsTotal.Cells.Add(createValueCell(site_vehicle_out.Hydrocarbons_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(site_vehicle_out.Carbon_monoxide_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowNOxTotal.Cells.Add(createValueCell(site_vehicle_out.Nox_total.ToString("F3"), enumSITableCellSuperscript.Superscript));

            // The footer gets a blank cell so the All MCs column is complete in every row.
            rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            #endregion

            // Shown in class cells that have no value, such as cells of classes with no flow.
            string dashText = "-";

            #region MC by MC

            // Class columns are built only when the version prefix is not "9.0". For such output
            // the table has just the unit and All MCs columns plus any pedestrian and person
            // columns, and myColIndex is still 3 when those blocks start.
            if (generatedByVersion != "9.0")
            {
                foreach (int mc in siteSelectedMovementClasses)
                {
                    // Class 0 never gets its own column here and does not advance myColIndex.
                    if (mc == 0)
                        continue;

                    // The converter gets a list holding only this site together with the class
                    // number, and returns the header text for that class.
                    var converter = new MCClassAndSitesToNameConverter();
                    var sites = new System.Collections.Generic.List<AlroVex.SI.Data.Site>();
                    sites.Add(Site);
                    string mcName = (string)converter.Convert(new object[] { sites, mc }, typeof(string), true, System.Globalization.CultureInfo.CurrentCulture);
                    rowTableHeader.Cells.Add(createTableHeaderCell(mcName, 1, TextAlignment.Right, false));

                    // The class's record from the current-version output fills the rest of this
                    // column.
                    var mc_output = site_vehicle_out.CurrentVersionOutputSiteVehicleMCs.FirstOrDefault(m => m.MC_class == mc);

                    // A class with exactly zero demand and zero arrival flow gets a column of
                    // dashes, "0" flows and blank cells. It still gets one cell per row so the
                    // rows stay aligned, and its column is counted before the loop moves on.
                    if (mc_output.Flow_total == 0f && mc_output.Flow_total_capconstr == 0f)
                    {
                        rowTravelSpeed.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowTravelDistanceTotal.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowTravelTimeTotal.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowDesiredSpeed.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowSpeedEfficiency.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowTravelTimeIndex.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowCongestionCoefficient.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowDemandFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                        rowArrivalFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                        rowPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowArrivalPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowDegSat.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowPracticalSpareCapacity.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowControlDelayTotal.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowControlDelayAverage.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowControlDelayWorstLane.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowControlDelayWorstMovement.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowGeometricDelayAverage.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowStoplineDelayAverage.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowIdlingTimeAverage.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowIntersectionLOS.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowWorstMovementLOS.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowWorstLaneLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowBackQueueVehicles.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowBackQueueDistance.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowTotalEffectiveStops.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowEffectiveStopRate.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowProportionQueued.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowSummaryPerformanceIndex.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowOperatingCostTotal.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowFuelConsumptionTotal.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowCarbonDioxideTotal.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowHydrocarbonsTotal.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowCarbonMonoxideTotal.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowNOxTotal.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                        rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                        myColIndex++;
                        continue;
                    }

                    // Travel speed, distance and time for the class, with the same decimals as the
                    // All MCs column.
                    rowTravelSpeed.Cells.Add(createValueCell(mc_output.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowTravelDistanceTotal.Cells.Add(createValueCell(mc_output.Travel_distance_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowTravelTimeTotal.Cells.Add(createValueCell(mc_output.Travel_time_total.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    // The footnote keys are reset for each class, so a mark from the previous
                    // class does not carry over.
                    speedEfficiencyFootnote = "";
                    desiredSpeedFootnote = "";

                    // The class's desired-speed method is looked up in the site's included classes
                    // and chooses the footnotes below.
                    int mcDesiredSpeedMethod = Site.IncludedMovementClasses.FirstOrDefault(m => m.MC_class == mc).DesiredSpeedMethod;

                    // A flagged class, one whose speed efficiency is above 1, gets mark "1" under
                    // method 0 or mark "2" under method 1. Under any other method
                    // speedEfficiencyFootnote stays empty.
                    if (mc_output.SpeedEfficiencyFlag == 1)
                    {
                        if (mcDesiredSpeedMethod == 0)
                        {
                            speedEfficiencyFootnote = "1";
                            addFootnote(fnDict, speedEfficiencyFootnote);
                        }
                        else if (mcDesiredSpeedMethod == 1)
                        {
                            speedEfficiencyFootnote = "2";
                            addFootnote(fnDict, speedEfficiencyFootnote);
                        }
                    }

                    // Desired speed cell: method 0 shows DesiredSpeed with mark "3". Otherwise, if
                    // some selected class uses method 0, it shows DesiredSpeedProgram with an
                    // empty superscript for alignment. Otherwise, under method 1, it shows
                    // DesiredSpeedProgram plain.
                    if (mcDesiredSpeedMethod == 0)
                    {
                        desiredSpeedFootnote = "3";
                        addFootnote(fnDict, desiredSpeedFootnote);
                        paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                        rowDesiredSpeed.Cells.Add(createValueCellWithSuperScript(mc_output.DesiredSpeed.ToString("F1"), desiredSpeedFootnote, false));
                    }
                    else if (Site.IncludedMovementClasses.Any(m => m.DesiredSpeedMethod == 0 && siteSelectedMovementClasses.Contains(m.MC_class)))
                    {
                        paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                        rowDesiredSpeed.Cells.Add(createValueCellWithSuperScript(mc_output.DesiredSpeedProgram.ToString("F1"), "", false));
                    }
                    else if (mcDesiredSpeedMethod == 1)
                    {
                        paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                        rowDesiredSpeed.Cells.Add(createValueCell(mc_output.DesiredSpeedProgram.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }

                    // A flagged class is shown as "1.00" with its mark in place of its computed
                    // value. Example: 1.07 under method 1 prints "1.00" marked "2". Unflagged
                    // classes show their own value, with an empty superscript when another
                    // selected class is flagged.
                    if (mc_output.SpeedEfficiencyFlag == 1)
                    {
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                        rowSpeedEfficiency.Cells.Add(createValueCellWithSuperScript("1.00", speedEfficiencyFootnote, false));
                    }
                    else if (site_vehicle_out.CurrentVersionOutputSiteVehicleMCs.Any(o => o.SpeedEfficiencyFlag == 1 && siteSelectedMovementClasses.Contains(o.MC_class)))
                    {
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                        rowSpeedEfficiency.Cells.Add(createValueCellWithSuperScript(mc_output.SpeedEfficiency.ToString("F2"), "", false));
                    }
                    else
                    {
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
                        rowSpeedEfficiency.Cells.Add(createValueCell(mc_output.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    }

                    // Travel time index and congestion coefficient, matching the All MCs formats.
                    rowTravelTimeIndex.Cells.Add(createValueCell(mc_output.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowCongestionCoefficient.Cells.Add(createValueCell(mc_output.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // Demand flow for the class; arrival flow below uses the same
                    // rounded-difference highlighting as the All MCs column.
                    rowDemandFlowsTotal.Cells.Add(createValueCell(mc_output.Flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));

                    if (System.Math.Round(mc_output.Flow_total, 0) != System.Math.Round(mc_output.Flow_total_capconstr, 0))
                        rowArrivalFlowsTotal.Cells.Add(createValueCell(mc_output.Flow_total_capconstr.ToString("F0"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                    else
                        rowArrivalFlowsTotal.Cells.Add(createValueCell(mc_output.Flow_total_capconstr.ToString("F0"), false));

                    // Percent heavy vehicles is left blank in class columns and shown only under
                    // All MCs.
                    rowPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowArrivalPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // Capacity figures for the class, with the same decimals as the site totals.
                    rowDegSat.Cells.Add(createValueCell(mc_output.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    rowPracticalSpareCapacity.Cells.Add(createValueCell(mc_output.Practical_spare_capacity.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowEffectiveIntersectionCapacity.Cells.Add(createValueCell(mc_output.Capacity_effective.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // Unlike the All MCs column, class delays show worst-lane and worst-movement
                    // values without a version test, because this whole block is already skipped
                    // for a "9.0" prefix.
                    rowControlDelayTotal.Cells.Add(createValueCell(mc_output.Delay_control_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayAverage.Cells.Add(createValueCell(mc_output.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstLane.Cells.Add(createValueCell(mc_output.Delay_control_average_worstlane.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(mc_output.Delay_control_average_worstmov.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowGeometricDelayAverage.Cells.Add(createValueCell(mc_output.Delay_geometric_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowStoplineDelayAverage.Cells.Add(createValueCell(mc_output.Delay_stopline_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowIdlingTimeAverage.Cells.Add(createValueCell(mc_output.Idling_time_average.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    // The worst movement LOS for this class is the largest value over the
                    // per-class records of every existing movement whose MC_class matches. The
                    // first record with that LOS is shown, and it is never highlighted.
                    int worstMovMCLOS = (from m in site_vehicle_out.Outputset.SortedOutput_movement_vehicle_ods_exists
                                         from mmc in m.SortedExistingOutputMovVehODMCs
                                         where mmc.MC_class == mc
                                         select mmc.Level_of_service).Max();

                    var worstMovMC = (from m in site_vehicle_out.Outputset.SortedOutput_movement_vehicle_ods_exists
                                      from mmc in m.SortedExistingOutputMovVehODMCs
                                      where mmc.MC_class == mc
                                      where mmc.Level_of_service == worstMovMCLOS
                                      select mmc).FirstOrDefault();

                    // The class intersection LOS gets an empty superscript whenever the All MCs
                    // LOS cell carries a superscript, that is, when the vehicle LOS is flagged or
                    // the shown pedestrian LOS is flagged. This keeps the class cells in line; the
                    // class value itself is never highlighted.
                    if ((site_ped_out != null && UserSettingsManager.Options_Interface.IsPedOutput && site_ped_out.Is_LOS_highlighted) || site_vehicle_out.Is_LOS_highlighted)
                        rowIntersectionLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr_Site(mc_output.Level_of_service), "", false));
                    else
                        rowIntersectionLOS.Cells.Add(createValueCell(LOStoStr_Site(mc_output.Level_of_service), false));

                    rowWorstMovementLOS.Cells.Add(createValueCell(LOStoStr(worstMovMC.Level_of_service), false));
                    // Worst lane LOS is not broken down by class, so this cell is blank.
                    rowWorstLaneLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    if (Site.ModelSetting.Percentile_queue_option == 2)
                    {
                        rowBackQueueVehicles.Cells.Add(createValueCell(mc_output.Queue_maxback_mean.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowBackQueueDistance.Cells.Add(createValueCell(mc_output.Queue_dist_maxback_mean.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        rowBackQueueVehicles.Cells.Add(createValueCell(mc_output.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowBackQueueDistance.Cells.Add(createValueCell(mc_output.Queue_dist_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }

                    // A storage ratio below -1 is shown as a dash; -1 itself and anything above it
                    // print with two decimals. Example: -2.0 gives "-" and -0.5 gives "-0.50".
                    if (mc_output.Queue_storage_ratio_avg < -1d)
                        rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(dashText, enumSITableCellSuperscript.Superscript));
                    else
                        rowQueueStorageRatioWorstLane.Cells.Add(createValueCell(mc_output.Queue_storage_ratio_avg.ToString("F2"), enumSITableCellSuperscript.Superscript));

                    rowTotalEffectiveStops.Cells.Add(createValueCell(mc_output.Stops_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    rowEffectiveStopRate.Cells.Add(createValueCell(mc_output.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowProportionQueued.Cells.Add(createValueCell(mc_output.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowSummaryPerformanceIndex.Cells.Add(createValueCell(mc_output.Performance_index.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    // Cost, fuel and emissions for the class, with the same decimals as the All
                    // MCs column.
                    rowOperatingCostTotal.Cells.Add(createValueCell(mc_output.Operating_cost_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowFuelConsumptionTotal.Cells.Add(createValueCell(mc_output.Fuel_consumption_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowCarbonDioxideTotal.Cells.Add(createValueCell(mc_output.Carbon_dioxide_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowHydrocarbonsTotal.Cells.Add(createValueCell(mc_output.Hydrocarbons_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    rowCarbonMonoxideTotal.Cells.Add(createValueCell(mc_output.Carbon_monoxide_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowNOxTotal.Cells.Add(createValueCell(mc_output.Nox_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // Counts one used column; the zero-flow branch advances the same index before
                    // its continue.
                    myColIndex++;
                }
            }

            #endregion

            #region Pedestrians

            // The pedestrian block needs pedestrian results (from the signal and
            // running-pedestrian test above) and the user's IsPedOutput option. Each row gets a
            // value cell and its own unit cell, so the header cell spans two columns and is
            // centered.
            if (site_ped_out != null && AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsPedOutput)
            {
                rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportIntersectionSummaryPedestrians") as string, 2, TextAlignment.Center, false));

                rowTravelSpeed.Cells.Add(createValueCell(site_ped_out.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelSpeed.Cells.Add(createUnitCell(unitString_Speed));

                rowTravelDistanceTotal.Cells.Add(createValueCell(site_ped_out.Travel_distance_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelDistanceTotal.Cells.Add(createUnitCell(unitString_PedDist_H));

                rowTravelTimeTotal.Cells.Add(createValueCell(site_ped_out.Travel_time_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelTimeTotal.Cells.Add(createUnitCell(unitString_PedH_H));

                // Rows with no pedestrian value still take a blank value cell and a blank unit
                // cell to keep two cells per row.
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

                // Pedestrian demand uses its own per-hour label; arrival flow and heavy-vehicle
                // rows have no pedestrian counterpart and stay blank.
                rowDemandFlowsTotal.Cells.Add(createValueCell(site_ped_out.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowDemandFlowsTotal.Cells.Add(createUnitCell(unitString_Ped_H));
                rowArrivalFlowsTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowArrivalFlowsTotal.Cells.Add(createUnitCell(""));
                rowPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowPercentHV.Cells.Add(createUnitCell(""));
                rowArrivalPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowArrivalPercentHV.Cells.Add(createUnitCell(""));

                // Pedestrian degree of saturation has no unit, so its second cell is blank.
                rowDegSat.Cells.Add(createValueCell(site_ped_out.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                rowDegSat.Cells.Add(createUnitCell(""));
                rowPracticalSpareCapacity.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowPracticalSpareCapacity.Cells.Add(createUnitCell(""));
                rowEffectiveIntersectionCapacity.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowEffectiveIntersectionCapacity.Cells.Add(createUnitCell(""));
                rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator2.Cells.Add(createUnitCell(""));

                // Pedestrian delays are labelled with the pedestrian-hours and seconds units.
                rowControlDelayTotal.Cells.Add(createValueCell(site_ped_out.Delay_control_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowControlDelayTotal.Cells.Add(createUnitCell(unitString_PedH_H));

                rowControlDelayAverage.Cells.Add(createValueCell(site_ped_out.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayAverage.Cells.Add(createUnitCell(unitString_Sec));

                rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstLane.Cells.Add(createUnitCell(""));

                // For a "9.0" prefix the worst-movement delay shows "-" followed by a blank second
                // cell; otherwise it shows the value and the seconds label.
                if (generatedByVersion == "9.0")
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(site_ped_out.Delay_control_average_worstmov.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitString_Sec));
                }

                rowGeometricDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowGeometricDelayAverage.Cells.Add(createUnitCell(""));
                rowStoplineDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowStoplineDelayAverage.Cells.Add(createUnitCell(""));

                string pedLOSFootnote = "";

                // Pedestrian LOS: when flagged, mark "12" is registered and placed in the unit
                // column as a left-aligned superscript cell, while the value cell gets an empty
                // superscript. When only the vehicle LOS is flagged, an empty superscript aligns
                // the cell with the marked vehicle cell. Highlighting also needs the user
                // highlight option.
                bool highlightPedLOS = site_ped_out.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                if (site_ped_out.Is_LOS_highlighted)
                {
                    paragraphLOS.Margin = new Thickness(0, 4, 0, 0);
                    pedLOSFootnote = "12";
                    addFootnote(fnDict, pedLOSFootnote);
                    rowIntersectionLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr_Site(site_ped_out.Level_of_service), "", highlightPedLOS));
                    rowIntersectionLOS.Cells.Add(createSuperscriptCell(pedLOSFootnote, TextAlignment.Left));
                }
                else if (site_vehicle_out.Is_LOS_highlighted)
                {
                    rowIntersectionLOS.Cells.Add(createValueCellWithSuperScript(LOStoStr_Site(site_ped_out.Level_of_service), "", highlightPedLOS));
                    rowIntersectionLOS.Cells.Add(createUnitCell(""));
                }
                else
                {
                    rowIntersectionLOS.Cells.Add(createValueCell(LOStoStr_Site(site_ped_out.Level_of_service), highlightPedLOS));
                    rowIntersectionLOS.Cells.Add(createUnitCell(""));
                }

                // Worst-movement, worst-lane and queue rows have no pedestrian values; both cells
                // stay blank.
                rowWorstMovementLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowWorstMovementLOS.Cells.Add(createUnitCell(""));
                rowWorstLaneLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowWorstLaneLOS.Cells.Add(createUnitCell(""));
                rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator3.Cells.Add(createUnitCell(""));
                rowBackQueueVehicles.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowBackQueueVehicles.Cells.Add(createUnitCell(""));
                rowBackQueueDistance.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowBackQueueDistance.Cells.Add(createUnitCell(""));
                rowQueueStorageRatioWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowQueueStorageRatioWorstLane.Cells.Add(createUnitCell(""));

                // Pedestrian stops, stop rate, proportion queued and performance index are filled;
                // only stops carries a unit.
                rowTotalEffectiveStops.Cells.Add(createValueCell(site_ped_out.Stops_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowTotalEffectiveStops.Cells.Add(createUnitCell(unitString_Ped_H));
                rowEffectiveStopRate.Cells.Add(createValueCell(site_ped_out.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowEffectiveStopRate.Cells.Add(createUnitCell(""));
                rowProportionQueued.Cells.Add(createValueCell(site_ped_out.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowProportionQueued.Cells.Add(createUnitCell(""));
                rowSummaryPerformanceIndex.Cells.Add(createValueCell(site_ped_out.Performance_index.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
                rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator4.Cells.Add(createUnitCell(""));

                // Pedestrian operating cost uses the cost label with the site's cost unit; the
                // fuel and emission rows stay blank.
                rowOperatingCostTotal.Cells.Add(createValueCell(site_ped_out.Operating_cost_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowOperatingCostTotal.Cells.Add(createUnitCell(unitString_Dollar_H));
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

                // The pedestrian block uses two table columns.
                myColIndex += 2;
            }

            #endregion

            #region Persons

            // The person columns depend only on IsPersonOutput, not on the site type. They mirror
            // the pedestrian layout of a value cell and a unit cell per row, but their LOS rows
            // are blank and they add no footnotes.
            if (AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsPersonOutput)
            {
                rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportIntersectionSummaryPersons") as string, 2, TextAlignment.Center, false));

                rowTravelSpeed.Cells.Add(createValueCell(site_person_out.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelSpeed.Cells.Add(createUnitCell(unitString_Speed));

                rowTravelDistanceTotal.Cells.Add(createValueCell(site_person_out.Travel_distance_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelDistanceTotal.Cells.Add(createUnitCell(unitString_PersDist_H));

                rowTravelTimeTotal.Cells.Add(createValueCell(site_person_out.Travel_time_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelTimeTotal.Cells.Add(createUnitCell(unitString_PersH_H));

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

                // Person demand and its per-hour label; the flow-related vehicle rows stay blank.
                rowDemandFlowsTotal.Cells.Add(createValueCell(site_person_out.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowDemandFlowsTotal.Cells.Add(createUnitCell(unitString_Pers_H));
                rowArrivalFlowsTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowArrivalFlowsTotal.Cells.Add(createUnitCell(""));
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

                // Person delays are labelled with the person-hours and seconds units.
                rowControlDelayTotal.Cells.Add(createValueCell(site_person_out.Delay_control_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowControlDelayTotal.Cells.Add(createUnitCell(unitString_PersH_H));

                rowControlDelayAverage.Cells.Add(createValueCell(site_person_out.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayAverage.Cells.Add(createUnitCell(unitString_Sec));

                rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstLane.Cells.Add(createUnitCell(""));

                // Applies the same version switch as the pedestrian block for the worst-movement
                // delay.
                if (generatedByVersion == "9.0")
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(site_person_out.Delay_control_average_worstmov.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitString_Sec));
                }

                rowGeometricDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowGeometricDelayAverage.Cells.Add(createUnitCell(""));
                rowStoplineDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowStoplineDelayAverage.Cells.Add(createUnitCell(""));
                rowIntersectionLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowIntersectionLOS.Cells.Add(createUnitCell(""));
                rowWorstMovementLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowWorstMovementLOS.Cells.Add(createUnitCell(""));
                rowWorstLaneLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowWorstLaneLOS.Cells.Add(createUnitCell(""));
                rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator3.Cells.Add(createUnitCell(""));
                rowBackQueueVehicles.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowBackQueueVehicles.Cells.Add(createUnitCell(""));
                rowBackQueueDistance.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowBackQueueDistance.Cells.Add(createUnitCell(""));
                rowQueueStorageRatioWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowQueueStorageRatioWorstLane.Cells.Add(createUnitCell(""));

                // Person stops, stop rate, proportion queued and performance index are filled;
                // only stops carries a unit.
                rowTotalEffectiveStops.Cells.Add(createValueCell(site_person_out.Stops_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowTotalEffectiveStops.Cells.Add(createUnitCell(unitString_Pers_H));
                rowEffectiveStopRate.Cells.Add(createValueCell(site_person_out.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowEffectiveStopRate.Cells.Add(createUnitCell(""));
                rowProportionQueued.Cells.Add(createValueCell(site_person_out.Proportion_queued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowProportionQueued.Cells.Add(createUnitCell(""));
                rowSummaryPerformanceIndex.Cells.Add(createValueCell(site_person_out.Performance_index.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
                rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator4.Cells.Add(createUnitCell(""));

                // Person operating cost also uses the cost label with the site's cost unit.
                rowOperatingCostTotal.Cells.Add(createValueCell(site_person_out.Operating_cost_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowOperatingCostTotal.Cells.Add(createUnitCell(unitString_Dollar_H));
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

                // The person block uses two table columns.
                myColIndex += 2;
            }

            #endregion

            #region Show used columns, hide unused columns

            // Columns 2 up to myColIndex - 1 are in use and get automatic width; columns 0 and 1
            // are left as they are. Example: two class columns and pedestrians give myColIndex 3 +
            // 2 + 2 = 7, so columns 2 to 6 are automatic.
            int i = 2;

            while (i < myColIndex)
            {
                (tableHourly.Columns.ElementAt(i) as AlroVex.SI.UI.Controls.TableColumnEnhanced).PreferredWidth = new GridLength(0, GridUnitType.Auto);
                i++;
            }

            // Columns from myColIndex through 18 are collapsed to width 0, so with myColIndex 7
            // columns 7 to 18 are hidden. Only when myColIndex is exactly 19, with every column up
            // to 18 in use, is column 19 given a fixed width of 5; otherwise it is left as it is.
            if (myColIndex != 19)
            {
                i = myColIndex;

                while (i <= 18)
                {
                    (tableHourly.Columns.ElementAt(i) as AlroVex.SI.UI.Controls.TableColumnEnhanced).PreferredWidth = new GridLength(0);
                    i++;
                }
            }
            else
            {
                (tableHourly.Columns.ElementAt(19) as AlroVex.SI.UI.Controls.TableColumnEnhanced).PreferredWidth = new GridLength(5);
            }

            #endregion

            #region Footnotes, descriptions etc.

            // Footnote visibility comes from the user report template fragment when one is set.
            // Otherwise it comes from the standard settings entry with ReportID 107 and
            // ReportFragmentID 10701. The cast needs FootnotesVisible to hold a bool value.
            bool footnotesVisible;

            if (UserRepTemplateReportFragment != null)
                footnotesVisible = (bool)UserRepTemplateReportFragment.FootnotesVisible;
            else
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 107).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10701).FootnotesVisible;

            // With footnotes on, the method description is rebuilt and the footnote rows are
            // cleared before they are filled from fnDict, so a rebuild never duplicates them. With
            // footnotes off, both row groups are emptied. The superscript marks already placed in
            // cells stay either way.
            if (footnotesVisible)
            {
                generateReportDescription();

                tablerowgroupFootnote.Rows.Clear();

                PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }
            else
            {
                rowgroupLOSMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
            }

            #endregion
        }

        /// <summary>
        /// Fills the method-description row group. It is cleared first, then ReportCommon appends
        /// rows in a fixed order, then up to three model-iteration lines for the site are added. It
        /// is called only when footnotes are visible.
        /// </summary>
        private void generateReportDescription()
        {
            // The clear keeps repeated rebuilds from stacking copies of the description rows.
            rowgroupLOSMethodDescrip.Rows.Clear();
            ReportCommon.AddRowLOSMethod(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowRoundaboutLOSMethod(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowIntersectionSummaryLOS(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowPedestrianLOS(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowRoundaboutCapacityModel(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowTWSCCapacityModel(Site, rowgroupLOSMethodDescrip);

            ReportCommon.AddRowDelayEquationUsed(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowQueueEquationUsed(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowArrivalFlowsNote(rowgroupLOSMethodDescrip);

            ReportCommon.AddRowGapAcceptanceCapacity(Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddAWSCAndUnsettledResultNote(Site, rowgroupLOSMethodDescrip);


            // The iteration lines below read the first record in Output_site_vehicles.
            var p = new Paragraph();

            TableRow tableRow;

            var siteData = Outputset.Output_site_vehicles.FirstOrDefault();

            // Signal sites report timing iterations, the timing variability index and three timing
            // accuracy values. Other sites report the sub-iteration counterparts and the
            // flow-capacity variability index. The iteration-count line appears only when at least
            // one iteration was counted.
            if (Site.IsSignals)
            {
                if (siteData.TimIterationsCount > 0)
                {
                    // Each line is a new paragraph in a one-cell row appended to the description
                    // group. The count and the maximum are passed as the first and second format
                    // arguments.
                    p = new Paragraph();
                    p.Inlines.Add(new Run(string.Format(TryFindResource("reportSite_NumIterationStrFormat") as string,
                        siteData.TimIterationsCount,
                        siteData.Max_TimIterations)));
                    tableRow = new TableRow();
                    tableRow.Cells.Add(new TableCell(p));
                    rowgroupLOSMethodDescrip.Rows.Add(tableRow);
                }

                p = new Paragraph();
                p.Inlines.Add(new Run(string.Format(TryFindResource("reportSite_ModelVariabilityIndex") as string, siteData.Model_timing_vari_index)));
                tableRow = new TableRow();
                tableRow.Cells.Add(new TableCell(p));
                rowgroupLOSMethodDescrip.Rows.Add(tableRow);

                p = new Paragraph();
                // The three accuracy values are passed as format arguments 0, 1 and 2 in the order
                // prev2, prev, current.
                p.Inlines.Add(new Run(string.Format(TryFindResource("reportSite_ModelAccuracyStrFormat") as string, siteData.Max_timit_dx_percent_prev2, siteData.Max_timit_dx_percent_prev, siteData.Max_timit_dx_percent)));
                tableRow = new TableRow();
                tableRow.Cells.Add(new TableCell(p));
                rowgroupLOSMethodDescrip.Rows.Add(tableRow);
            }
            else
            {
                if (siteData.SubIterationsCount > 0)
                {
                    p = new Paragraph();
                    p.Inlines.Add(new Run(string.Format(TryFindResource("reportSite_NumIterationStrFormat") as string,
                        siteData.SubIterationsCount,
                        siteData.Max_SubIterations)));
                    tableRow = new TableRow();
                    tableRow.Cells.Add(new TableCell(p));
                    rowgroupLOSMethodDescrip.Rows.Add(tableRow);
                }

                p = new Paragraph();
                p.Inlines.Add(new Run(string.Format(TryFindResource("reportSite_ModelVariabilityIndexFlow") as string, siteData.Model_flowcap_vari_index)));
                tableRow = new TableRow();
                tableRow.Cells.Add(new TableCell(p));
                rowgroupLOSMethodDescrip.Rows.Add(tableRow);

                p = new Paragraph();
                // The sub-iteration accuracy values use the same argument order as the signal
                // case.
                p.Inlines.Add(new Run(string.Format(TryFindResource("reportSite_ModelAccuracyStrFormatSub") as string, siteData.Max_subit_dx_percent_prev2, siteData.Max_subit_dx_percent_prev, siteData.Max_subit_dx_percent)));
                tableRow = new TableRow();
                tableRow.Cells.Add(new TableCell(p));
                rowgroupLOSMethodDescrip.Rows.Add(tableRow);
            }
        }

        /// <summary>
        /// Registers a footnote once per rebuild: a key already present is ignored, so several
        /// cells sharing key "11" produce one note. Keys "1", "2" and "3" read the
        /// reportIntersectionSummaryFootnote_ resources and any other key reads the
        /// reportLaneSummaryFootnote_ ones. Example: "12" reads reportLaneSummaryFootnote_12. A key
        /// whose resource is missing is stored with null text.
        /// </summary>
        private void addFootnote(System.Collections.Generic.SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key))
                return;

            switch (key)
            {
                case "1":
                case "2":
                case "3":
                    {
                        fnDict.Add(key, TryFindResource(string.Format("reportIntersectionSummaryFootnote_{0}", key)) as string);
                        break;
                    }
                default:
                    {
                        fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
                        break;
                    }
            }
        }
    }
}
