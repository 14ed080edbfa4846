/*
 * Builds a flow-document table that summarises network-wide hourly performance results. The table
 * has a units column, an "All MCs" column, one column for each movement class the user selected,
 * and optional pedestrian and person columns. CreateDocumentContent does all the building. It
 * strips cells left by an earlier run, reads unit labels from resources, and appends cells to rows
 * declared in XAML. It then sizes or hides the table's columns and collects footnote keys into a
 * sorted dictionary, which PopulateFootnotes turns into rows. NetworkPropertyChanged moves four
 * user-settings subscriptions from the old network to the new one, and each of those events
 * rebuilds the whole document.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments {
    /// <summary>
    /// Interaction logic for AssignNetworkSummaryHourlyFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSummaryHourlyFlowDoc : BaseNetworkOutputFlowDocument {
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public AssignNetworkSummaryHourlyFlowDoc() {
            // Creates the XAML-declared table and its named rows, which CreateDocumentContent
            // later fills; nothing is filled here.
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Moves the settings subscriptions when the bound network changes. Handlers are removed
        /// before the base call and added after it, so a network swap leaves exactly one
        /// subscription per event instead of stacking duplicates that would rebuild the document
        /// several times.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args) {
            // A null old value means there was no earlier subscription to remove; removing an
            // unattached handler is harmless anyway, but this skips it.
            if (args.OldValue != null) {
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }
            // The base handler runs between the unsubscribe and the subscribe, so the network
            // state it sets is in place before any settings event can trigger a rebuild.
            base.NetworkPropertyChanged(args);
            // All four settings events go to the same handler, and each one simply triggers a full
            // rebuild. With a null new value the control stays unsubscribed.
            if (args.NewValue != null) {
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }
        }

        /// <summary>
        /// When the user report template fragment changes, the base class records it first. Then
        /// the content is rebuilt, because the footnote visibility read near the end of
        /// CreateDocumentContent depends on that fragment.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Rebuilds with the new fragment in place. CreateDocumentContent returns early if
            // there is no output yet.
            CreateDocumentContent();
        }

        #region Event handlers

        /// <summary>
        /// Event handler for settings in pedestrian outputs being changed by the user.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, EventArgs e) {
            // Pedestrian/person output toggles, the selected report movement classes,
            // special-result highlighting and leg order all change what the table shows, so the
            // whole document is regenerated.
            CreateDocumentContent();
        }

        /// <summary>
        /// Event handler responding to whenever a standard report fragment setting is changed by the user.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) {
            // Regenerates the whole document, the same way the handler above does.
            CreateDocumentContent();
        }

        #endregion

        #region Report generation code

        /// <summary>
        /// Fills every table row from scratch for the current output. Each row keeps its first cell
        /// and gets new cells appended left to right: unit, All MCs, one per selected movement
        /// class, then value and unit pairs for pedestrians and persons. Footnote keys met along
        /// the way go into a sorted dictionary, which is rendered at the end if footnotes are
        /// visible.
        /// </summary>
        protected override void CreateDocumentContent() {
            // Without an output, or an output without an assignment scheme, the table keeps
            // whatever it showed before.
            if (Output == null) return;
            if (Output.AssignScheme == null) return;

            #region Preparation

            // Network of the output being reported, used for sites, units and the movement class
            // list. Some later lines read the control's own Network property instead.
            var cfNetwork = Output.Network;

            // Placeholder shown where a value is not available, such as a movement class with no
            // flows or a queue storage ratio below -1.
            const string noData = "-";

            // Footnote key to footnote text. Filled by addFootnote, which ignores repeated keys,
            // and ordered later by PopulateFootnotes so that digit keys come before "*".
            var hourlyFlowFootnoteDictionary = new SortedDictionary<string, string>();

            // True as soon as any site's cost unit differs from the network's cost unit. This adds
            // the "*" footnote and, at the end, sets the marker run next to the cost row.
            bool isUnitCostDifferent = false;
            // addFootnote may be called once per differing site, but it adds "*" only the first
            // time, so three differing sites still give a single footnote.
            foreach (var networkSite in cfNetwork.NetworkSites) {
                if (networkSite.Site.Costunit != cfNetwork.CostUnit) {
                    isUnitCostDifferent = true;
                    addFootnote(hourlyFlowFootnoteDictionary, "*");
                }
            }

            // Remove the cells added by a previous run
            if (rowTableHeader.Cells.Count > 1) {
                rowTableHeader.Cells.RemoveRange(1, rowTableHeader.Cells.Count - 1);
            }
            // Keeps the first cell of every row in the hourly row group and drops everything
            // appended by the previous run. Without this, every rebuild would add another full set
            // of columns to the right.
            foreach (TableRow tableRow in tablerowgroupHourly.Rows) {
                if (tableRow.Cells.Count > 1) {
                    tableRow.Cells.RemoveRange(1, tableRow.Cells.Count - 1);
                }
            }
            // The footer row is cleared separately from the hourly row group, in the same way.
            if (rowHourlyFooter.Cells.Count > 1) {
                rowHourlyFooter.Cells.RemoveRange(1, rowHourlyFooter.Cells.Count - 1);
            }

            // Counts table columns in use, starting at 3 for the kept first cell, the units column
            // and the All MCs column. Each movement class adds 1, and the pedestrian and person
            // blocks add 2 each. The column-width loop reads this count.
            int numColumns = 3;

            // Unit labels come from resources. TryFindResource returns null when a key is missing,
            // and the cast then gives null as well.
            string unitstring_VPH = (string)TryFindResource("unitstring_Veh_H");
            string unitstring_VehH = (string)TryFindResource("unitstring_VehH_H");
            string unitstring_VehDistance = null;
            string unitstring_FuelEconomy = null;

            string unitstring_PPH = (string)TryFindResource("unitstring_Ped_H");
            string unitstring_PedH = (string)TryFindResource("unitstring_PedH_H");
            string unitstring_PedDistance = null;

            string unitstring_PerPH = (string)TryFindResource("unitstring_Pers_H");
            string unitstring_PerH = (string)TryFindResource("unitstring_PersH_H");
            string unitstring_PerDistance = null;

            string unitstring_Second = (string)TryFindResource("unitstring_Sec");
            string unitstring_Percentage = (string)TryFindResource("unitstring_Percentage");
            // The cost unit of Network is inserted into the resource format string, so the cost
            // unit label carries that unit.
            string unitstring_thousand_dollar = string.Format(TryFindResource("unitstring_Dollar_H") as string, Network.CostUnit);
            string unitstring_Gram = (string)TryFindResource("unitstring_Kg_H");
            string unitstring_Speed = null;
            string unitstring_Fuel = null;

            // Speed, fuel, distance and fuel economy labels depend on the unit system. The US
            // value picks the US labels; every other value picks the metric labels.
            if (cfNetwork.Units == (int)enumUnits.US) {
                unitstring_Speed = (string)TryFindResource("unitstring_Mph");
                unitstring_Fuel = (string)TryFindResource("unitstring_Gal_H");
                unitstring_VehDistance = (string)TryFindResource("unitstring_VehMile_H");
                unitstring_PedDistance = (string)TryFindResource("unitstring_PedMile_H");
                unitstring_PerDistance = (string)TryFindResource("unitstring_PersMile_H");
                unitstring_FuelEconomy = (string)TryFindResource("unitstring_FuelEconomy_us");
            } else {
                unitstring_Speed = (string)TryFindResource("unitstring_Km_H");
                unitstring_Fuel = (string)TryFindResource("unitstring_L_H");
                unitstring_VehDistance = (string)TryFindResource("unitstring_VehKm_H");
                unitstring_PedDistance = (string)TryFindResource("unitstring_PedKm_H");
                unitstring_PerDistance = (string)TryFindResource("unitstring_PersKm_H");
                unitstring_FuelEconomy = (string)TryFindResource("unitstring_FuelEconomy_metric");
            }

            // Network totals for entry demand and midblock inflow and outflow come from output
            // methods rather than stored fields. They are computed once here for the All MCs
            // column.
            var demand_flow_entry_total = Output.CalculateDemandFlowEntryTotal_Veh();
            var midblock_inflow_total = Output.CalculateMidblockInflowTotal_Veh();
            var midblock_outflow_total = Output.CalculateMidblockOutflowTotal_Veh();

            // Movement classes to show. These are classes that are ticked for report 202 in the
            // user settings and that also appear in the network's class list, which includes the
            // all-classes entry. Intersect drops duplicates and keeps the settings order, and the
            // query is deferred, so each Contains or foreach here re-evaluates it.
            var selectedNetworkMovementClasses = UserSettingsManager.Options_StandardReportMCs
                .Where(reportMC => reportMC.ReportID == 202 && reportMC.IsSelected)
                .Select(reportMC => reportMC.MC_class)
                .Intersect(Output.Network.IncludedMCClassesWithAllMC);

            #endregion

            #region Vehicle units column

            // The units column starts here. Its header is left-aligned, and every row below gets
            // its unit cell in the same order that later columns add their values.
            rowTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left, true));
            // Rows with dimensionless values or separators get an empty unit cell so the columns
            // still line up.
            rowNetworkLOS.Cells.Add(createUnitCell(""));
            rowSpeedEfficiency.Cells.Add(createUnitCell(""));
            rowTravelTimeIndex.Cells.Add(createUnitCell(""));
            rowCongestionCoefficient.Cells.Add(createUnitCell(""));
            rowHourlySeparator1.Cells.Add(createUnitCell(""));
            rowTravelSpeed.Cells.Add(createUnitCell(unitstring_Speed));
            rowTravelDistanceTotal.Cells.Add(createUnitCell(unitstring_VehDistance));
            rowTravelTimeTotal.Cells.Add(createUnitCell(unitstring_VehH));

            // The desired speed unit cell gets an empty superscript slot when any selected,
            // non-zero movement class uses desired speed method 0 and the first vehicle output has
            // at least one movement class entry. Those are the cases where value cells in that row
            // can carry footnote markers.
            if (Network.IncludedNetworkMCs.Any(m => m.DesiredSpeedMethod == 0
                                                    && selectedNetworkMovementClasses.Contains(m.MC_class)
                                                    && Output.Output_network_vehicles.FirstOrDefault().CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => m.MC_class != 0) != null)) {
                // The larger top margin goes with cells that carry a superscript marker; without
                // one the margin is zero.
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createUnitCellWithEmptySuperscript(unitstring_Speed));
            } else {
                paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                rowDesiredSpeed.Cells.Add(createUnitCell(unitstring_Speed));
            }

            rowHourlySeparator2.Cells.Add(createUnitCell(""));
            rowDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_VPH));
            rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitstring_VPH));
            rowDemandFlowEntryTotal.Cells.Add(createUnitCell(unitstring_VPH));
            rowMidblockInflowTotal.Cells.Add(createUnitCell(unitstring_VPH));
            rowMidblockOutflowTotal.Cells.Add(createUnitCell(unitstring_VPH));
            // Heavy vehicle percentages for demand and arrival flows get a unit cell here. The
            // per-class loop adds no cells to these two rows.
            rowPercentHV.Cells.Add(createUnitCell(unitstring_Percentage));
            rowPercentHV_Arrival.Cells.Add(createUnitCell(unitstring_Percentage));
            rowDegSat.Cells.Add(createUnitCell(""));
            rowHourlySeparator3.Cells.Add(createUnitCell(""));
            rowControlDelayTotal.Cells.Add(createUnitCell(unitstring_VehH));
            rowControlDelayAverage.Cells.Add(createUnitCell(unitstring_Second));
            rowControlDelayWorstLane.Cells.Add(createUnitCell(unitstring_Second));
            rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitstring_Second));
            rowGeometricDelayAverage.Cells.Add(createUnitCell(unitstring_Second));
            rowStoplineDelayAverage.Cells.Add(createUnitCell(unitstring_Second));
            rowHourlySeparator4.Cells.Add(createUnitCell(""));
            rowQueueStorageRatioMax.Cells.Add(createUnitCell(""));
            rowTotalEffectiveStops.Cells.Add(createUnitCell(unitstring_VPH));
            rowEffectiveStopRate.Cells.Add(createUnitCell(""));
            rowProportionQueued.Cells.Add(createUnitCell(""));
            rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
            rowHourlySeparator5.Cells.Add(createUnitCell(""));
            // The cost unit label was formatted above with the network cost unit.
            rowOperatingCostTotal.Cells.Add(createUnitCell(unitstring_thousand_dollar));
            rowFuelConsumptionTotal.Cells.Add(createUnitCell(unitstring_Fuel));
            rowFuelEconomy.Cells.Add(createUnitCell(unitstring_FuelEconomy));
            rowCarbonDioxideTotal.Cells.Add(createUnitCell(unitstring_Gram));
            rowHydrocarbonsTotal.Cells.Add(createUnitCell(unitstring_Gram));
            rowCarbonMonoxideTotal.Cells.Add(createUnitCell(unitstring_Gram));
            rowNOxTotal.Cells.Add(createUnitCell(unitstring_Gram));
            // Footer row gets an empty unit cell so it spans the same columns as the data rows.
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            #endregion

            #region All MCs outputs

            // The All MCs column reads the first network vehicle output record. Later per-class
            // columns read that record's current-version movement class records.
            var outputNwVeh = Output.Output_network_vehicles.FirstOrDefault();
            string footNote_los = "";

            // Header of the aggregate column; unlike the units header it is right-aligned.
            rowTableHeader.Cells.Add(createTableHeaderCell("All MCs", 1, TextAlignment.Right, false));

            // The first three characters of the generating version, or the whole string if
            // shorter. For example, a string starting "9.0" gives "9.0". Several rows and the
            // whole per-class block branch on that value.
            var versionNumber = Output.GeneratedByVersion.Length >= 3
                ? Output.GeneratedByVersion.Substring(0, 3)
                : Output.GeneratedByVersion;
            string footNote_speed_efficiency = "";
            string footNote_desired_speed = "";

            // LOS is drawn highlighted only when the output flags it and the user has
            // special-result highlighting switched on. The footnote below depends on the output
            // flag alone.
            bool isLOSHighlighted = outputNwVeh.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

            // A flagged LOS adds footnote "1" and attaches its marker to the LOS cell.
            // footNote_los stays "1" so the per-class LOS cells later reserve a matching empty
            // marker slot.
            if (outputNwVeh.Is_LOS_highlighted) {
                footNote_los = "1";
                addFootnote(hourlyFlowFootnoteDictionary, footNote_los);
                paragraphNetworkLOS.Margin = new Thickness(0, 4, 0, 0);
                // LOStoStr_Network turns the level-of-service number into its resource text.
                rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(outputNwVeh.LevelOfService), footNote_los, isLOSHighlighted));
            } else {
                rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(outputNwVeh.LevelOfService), isLOSHighlighted));
            }

            // If any selected class has speed efficiency flag 1, that class's column will carry
            // footnote "3" or "4". The aggregate cell then gets an empty footnote slot and a wider
            // top margin so the row stays aligned.
            if (outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.Any(o => o.SpeedEfficiencyFlag == 1 && selectedNetworkMovementClasses.Contains(o.MC_class))) {
                paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                // Empty footnote key: the slot is reserved but no marker is shown.
                rowSpeedEfficiency.Cells.Add(createValueCell(outputNwVeh.SpeedEfficiency.ToString("F2"), "", false));
            } else {
                paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
                rowSpeedEfficiency.Cells.Add(createValueCell(outputNwVeh.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
            }

            // Values are formatted with fixed decimals: F2 for indices and coefficients, F1 for
            // speeds, distances and times, F0 for flows, F3 for degree of saturation.
            rowTravelTimeIndex.Cells.Add(createValueCell(outputNwVeh.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowCongestionCoefficient.Cells.Add(createValueCell(outputNwVeh.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowTravelSpeed.Cells.Add(createValueCell(outputNwVeh.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelDistanceTotal.Cells.Add(createValueCell(outputNwVeh.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelTimeTotal.Cells.Add(createValueCell(outputNwVeh.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // When every included class uses desired speed method 0, the aggregate desired speed
            // carries footnote "5".
            if (cfNetwork.IncludedNetworkMCs.All(m => m.DesiredSpeedMethod == 0)) {
                footNote_desired_speed = "5";
                addFootnote(hourlyFlowFootnoteDictionary, footNote_desired_speed);
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCell(outputNwVeh.DesiredSpeed.ToString("F1"), footNote_desired_speed, false));
            } else if (cfNetwork.IncludedNetworkMCs.Any(m => m.DesiredSpeedMethod == 0
                                                             && selectedNetworkMovementClasses.Contains(m.MC_class)
                                                             && outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => m.MC_class != 0) != null)) {
                // Some selected class uses method 0, the class is non-zero, and the vehicle output
                // has at least one class entry. The aggregate cell gets an empty slot to line up
                // with the footnoted class cells.
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCell(outputNwVeh.DesiredSpeed.ToString("F1"), "", false));
            } else {
                // No footnotes appear in this row, so the margin is reset to zero.
                paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCell(outputNwVeh.DesiredSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }

            rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Demand flow total is shown as a whole number and is always the base for the arrival
            // flow comparison below.
            rowDemandFlowsTotal.Cells.Add(createValueCell(outputNwVeh.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));

            // Arrival flow is highlighted when its rounded value differs from rounded demand and
            // highlighting is enabled. For example, 1200.4 and 1199.6 both round to 1200 and are
            // not highlighted, while 1200.4 against 1198.2 gives 1200 and 1198 and is. Math.Round
            // uses banker's rounding, so 1200.5 rounds to 1200.
            if (Math.Round(outputNwVeh.DemandFlowTotal, 0) != Math.Round(outputNwVeh.ArrivalFlowTotal, 0)) {
                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNwVeh.ArrivalFlowTotal.ToString("F0"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
            } else {
                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNwVeh.ArrivalFlowTotal.ToString("F0"), false));
            }

            // Entry demand and midblock flows use the totals computed in the preparation step, not
            // fields of the output record.
            rowDemandFlowEntryTotal.Cells.Add(createValueCell(demand_flow_entry_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowMidblockInflowTotal.Cells.Add(createValueCell(midblock_inflow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowMidblockOutflowTotal.Cells.Add(createValueCell(midblock_outflow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowPercentHV.Cells.Add(createValueCell(outputNwVeh.DemandFlow_HV_pct.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowPercentHV_Arrival.Cells.Add(createValueCell(outputNwVeh.ArrivalFlow_HV_pct.ToString("F1"), enumSITableCellSuperscript.Superscript));
            // Degree of saturation is shown with three decimals.
            rowDegSat.Cells.Add(createValueCell(outputNwVeh.DegreeSaturation.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowControlDelayTotal.Cells.Add(createValueCell(outputNwVeh.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowControlDelayAverage.Cells.Add(createValueCell(outputNwVeh.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // For outputs whose version string starts "9.0", worst-lane and worst-movement delays
            // are shown as "-" instead of being read from the output.
            if (versionNumber == "9.0") {
                rowControlDelayWorstLane.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
            } else {
                rowControlDelayWorstLane.Cells.Add(createValueCell(outputNwVeh.DelayControlAverageWorstLane.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstMovement.Cells.Add(createValueCell(outputNwVeh.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }

            rowGeometricDelayAverage.Cells.Add(createValueCell(outputNwVeh.DelayGeometricAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowStoplineDelayAverage.Cells.Add(createValueCell(outputNwVeh.DelayStoplineAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // A queue storage ratio below -1 is shown as the placeholder; -1 itself and anything
            // above it is printed with two decimals.
            if (outputNwVeh.QueueStorageRatioMaximum < -1) {
                rowQueueStorageRatioMax.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
            } else {
                rowQueueStorageRatioMax.Cells.Add(createValueCell(outputNwVeh.QueueStorageRatioMaximum.ToString("F2"), enumSITableCellSuperscript.Superscript));
            }

            // Stops are shown as a whole number, while stop rate and proportion queued get two
            // decimals.
            rowTotalEffectiveStops.Cells.Add(createValueCell(outputNwVeh.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowEffectiveStopRate.Cells.Add(createValueCell(outputNwVeh.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowProportionQueued.Cells.Add(createValueCell(outputNwVeh.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(outputNwVeh.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Operating cost uses the cost unit label from the units column; fuel and emissions
            // use the unit-system labels.
            rowOperatingCostTotal.Cells.Add(createValueCell(outputNwVeh.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowFuelConsumptionTotal.Cells.Add(createValueCell(outputNwVeh.FuelConsumptionTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowFuelEconomy.Cells.Add(createValueCell(outputNwVeh.FuelEconomy.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowCarbonDioxideTotal.Cells.Add(createValueCell(outputNwVeh.CarbonDioxideTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowHydrocarbonsTotal.Cells.Add(createValueCell(outputNwVeh.HydrocarbonsTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(outputNwVeh.CarbonMonoxideTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowNOxTotal.Cells.Add(createValueCell(outputNwVeh.NoxTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            #endregion

            #region Vehicle MC class outputs

            // Per-class columns are only built for outputs whose version string does not start
            // "9.0". For those outputs the table has just the units and All MCs columns before the
            // pedestrian and person blocks.
            if (versionNumber != "9.0") {
                foreach (var mc in selectedNetworkMovementClasses) {
                    // Class 0 gets no column of its own in this loop.
                    if (mc == 0) continue;

                    // The converter turns the sorted site list and the class number into the
                    // column header text.
                    var columnVPC = new MCClassAndSitesToNameConverter();
                    object[] parameters = { cfNetwork.SortedNetworkSites, mc };

                    // Finds this class's output record among the current-version records by class
                    // number.
                    var selectedMCOutputs = outputNwVeh.CurrentVersionOutputNetworkVehicleMCs
                        .FirstOrDefault(o => o.MC_class == mc);

                    // A class with zero demand and zero arrival flow gets a column of
                    // placeholders. Both flow rows show "0" so the empty class still shows its
                    // flows explicitly.
                    if (selectedMCOutputs.DemandFlowTotal == 0 && selectedMCOutputs.ArrivalFlowTotal == 0) {
                        #region No flows for this MC

                        // The header text is built the same way as in the class branch below.
                        rowTableHeader.Cells.Add(createTableHeaderCell((string)columnVPC.Convert(parameters, typeof(string), true, CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));
                        rowNetworkLOS.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowSpeedEfficiency.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowTravelTimeIndex.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowCongestionCoefficient.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowTravelSpeed.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowTravelDistanceTotal.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowTravelTimeTotal.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowDesiredSpeed.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        // Flows show an explicit zero rather than the placeholder, because zero is
                        // the known value that selected this branch.
                        rowDemandFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                        rowArrivalFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                        rowDemandFlowEntryTotal.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowMidblockInflowTotal.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowMidblockOutflowTotal.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowDegSat.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowControlDelayTotal.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowControlDelayAverage.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowControlDelayWorstLane.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowControlDelayWorstMovement.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowGeometricDelayAverage.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowStoplineDelayAverage.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowQueueStorageRatioMax.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowTotalEffectiveStops.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowEffectiveStopRate.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowProportionQueued.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowSummaryPerformanceIndex.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowOperatingCostTotal.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowFuelConsumptionTotal.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowFuelEconomy.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowCarbonDioxideTotal.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowHydrocarbonsTotal.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowCarbonMonoxideTotal.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowNOxTotal.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                        #endregion
                    } else {
                        // Reset for each class so a footnote chosen for one class is not carried
                        // into the next class's cells. If flag 1 is set but the desired speed
                        // method is neither 0 nor 1, the key stays empty.
                        footNote_speed_efficiency = "";
                        footNote_desired_speed = "";

                        // Per-class totals for entry demand and midblock flows are computed from
                        // the output for this class only.
                        var demand_flow_entry_total_mc = Output.CalculateDemandFlowEntryTotal_VehMC(mc);
                        var midblock_inflow_total_mc = Output.CalculateMidblockInflowTotal_VehMC(mc);
                        var midblock_outflow_total_mc = Output.CalculateMidblockOutflowTotal_VehMC(mc);

                        rowTableHeader.Cells.Add(createTableHeaderCell((string)columnVPC.Convert(parameters, typeof(string), true, CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));

                        // If the aggregate LOS carries footnote "1", every class LOS cell reserves
                        // an empty marker slot so the row's cells line up.
                        if (footNote_los == "1") {
                            rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(selectedMCOutputs.LevelOfService), "", false));
                        } else {
                            rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(selectedMCOutputs.LevelOfService), false));
                        }

                        // Input settings for this class, whose desired speed method drives the
                        // footnotes below.
                        var networkMC = cfNetwork.IncludedNetworkMCs.FirstOrDefault(m => m.MC_class == mc);

                        // A flagged speed efficiency gets footnote "3" when the class uses desired
                        // speed method 0, or "4" when it uses method 1.
                        if (selectedMCOutputs.SpeedEfficiencyFlag == 1) {
                            if (networkMC.DesiredSpeedMethod == 0) {
                                footNote_speed_efficiency = "3";
                                addFootnote(hourlyFlowFootnoteDictionary, footNote_speed_efficiency);
                            } else if (networkMC.DesiredSpeedMethod == 1) {
                                footNote_speed_efficiency = "4";
                                addFootnote(hourlyFlowFootnoteDictionary, footNote_speed_efficiency);
                            }

                            // Wider top margin for a row that now holds a superscript marker.
                            paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                            rowSpeedEfficiency.Cells.Add(createValueCell(selectedMCOutputs.SpeedEfficiency.ToString("F2"), footNote_speed_efficiency, false));
                        } else if (outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.Any(o => o.SpeedEfficiencyFlag == 1 && selectedNetworkMovementClasses.Contains(o.MC_class))) {
                            paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                            rowSpeedEfficiency.Cells.Add(createValueCell(selectedMCOutputs.SpeedEfficiency.ToString("F2"), "", false));
                        } else {
                            // No selected class is flagged, so the row needs no marker slot and
                            // its margin is reset.
                            paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
                            rowSpeedEfficiency.Cells.Add(createValueCell(selectedMCOutputs.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        }

                        rowTravelTimeIndex.Cells.Add(createValueCell(selectedMCOutputs.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowCongestionCoefficient.Cells.Add(createValueCell(selectedMCOutputs.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowTravelSpeed.Cells.Add(createValueCell(selectedMCOutputs.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowTravelDistanceTotal.Cells.Add(createValueCell(selectedMCOutputs.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowTravelTimeTotal.Cells.Add(createValueCell(selectedMCOutputs.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));

                        // For a method 0 class, the desired speed comes from the network's class
                        // input setting rather than the output record, and carries footnote "5".
                        if (networkMC.DesiredSpeedMethod == 0) {
                            footNote_desired_speed = "5";
                            addFootnote(hourlyFlowFootnoteDictionary, footNote_desired_speed);
                            paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                            rowDesiredSpeed.Cells.Add(createValueCell(Network.IncludedNetworkMCs.FirstOrDefault(m => m.MC_class == mc).DesiredSpeed.ToString("F1"), footNote_desired_speed, false));
                        } else if (cfNetwork.IncludedNetworkMCs.Any(m => m.DesiredSpeedMethod == 0 && selectedNetworkMovementClasses.Contains(m.MC_class))) {
                            paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                            rowDesiredSpeed.Cells.Add(createValueCell(selectedMCOutputs.DesiredSpeed.ToString("F1"), "", false));
                        } else if (networkMC.DesiredSpeedMethod == 1) {
                            paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                            rowDesiredSpeed.Cells.Add(createValueCell(selectedMCOutputs.DesiredSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        }

                        rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowDemandFlowsTotal.Cells.Add(createValueCell(selectedMCOutputs.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));

                        // Same rounded comparison as in the All MCs column, applied to this
                        // class's demand and arrival flows.
                        if (Math.Round(selectedMCOutputs.DemandFlowTotal, 0) != Math.Round(selectedMCOutputs.ArrivalFlowTotal, 0)) {
                            rowArrivalFlowsTotal.Cells.Add(createValueCell(selectedMCOutputs.ArrivalFlowTotal.ToString("F0"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                        } else {
                            rowArrivalFlowsTotal.Cells.Add(createValueCell(selectedMCOutputs.ArrivalFlowTotal.ToString("F0"), false));
                        }

                        rowDemandFlowEntryTotal.Cells.Add(createValueCell(demand_flow_entry_total_mc.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        rowMidblockInflowTotal.Cells.Add(createValueCell(midblock_inflow_total_mc.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        rowMidblockOutflowTotal.Cells.Add(createValueCell(midblock_outflow_total_mc.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        rowDegSat.Cells.Add(createValueCell(selectedMCOutputs.DegreeSaturation.ToString("F3"), enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowControlDelayTotal.Cells.Add(createValueCell(selectedMCOutputs.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowControlDelayAverage.Cells.Add(createValueCell(selectedMCOutputs.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowControlDelayWorstLane.Cells.Add(createValueCell(selectedMCOutputs.DelayControlAverageWorstLane.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowControlDelayWorstMovement.Cells.Add(createValueCell(selectedMCOutputs.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowGeometricDelayAverage.Cells.Add(createValueCell(selectedMCOutputs.DelayGeometricAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowStoplineDelayAverage.Cells.Add(createValueCell(selectedMCOutputs.DelayStoplineAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                        // Same rule as in the All MCs column: values below -1 are shown as the
                        // placeholder.
                        if (selectedMCOutputs.QueueStorageRatioMaximum < -1) {
                            rowQueueStorageRatioMax.Cells.Add(createValueCell(noData, enumSITableCellSuperscript.Superscript));
                        } else {
                            rowQueueStorageRatioMax.Cells.Add(createValueCell(selectedMCOutputs.QueueStorageRatioMaximum.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        }

                        rowTotalEffectiveStops.Cells.Add(createValueCell(selectedMCOutputs.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        rowEffectiveStopRate.Cells.Add(createValueCell(selectedMCOutputs.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowProportionQueued.Cells.Add(createValueCell(selectedMCOutputs.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowSummaryPerformanceIndex.Cells.Add(createValueCell(selectedMCOutputs.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowOperatingCostTotal.Cells.Add(createValueCell(selectedMCOutputs.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowFuelConsumptionTotal.Cells.Add(createValueCell(selectedMCOutputs.FuelConsumptionTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowFuelEconomy.Cells.Add(createValueCell(selectedMCOutputs.FuelEconomy.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowCarbonDioxideTotal.Cells.Add(createValueCell(selectedMCOutputs.CarbonDioxideTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowHydrocarbonsTotal.Cells.Add(createValueCell(selectedMCOutputs.HydrocarbonsTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
                        rowCarbonMonoxideTotal.Cells.Add(createValueCell(selectedMCOutputs.CarbonMonoxideTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowNOxTotal.Cells.Add(createValueCell(selectedMCOutputs.NoxTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
                        rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    }

                    // Counted for both branches, so an empty class column is still given a width.
                    numColumns++;
                }
            }

            #endregion

            #region Pedestrian outputs

            // Pedestrian output is considered only when at least one signalised site has running
            // movement pedestrians; otherwise it stays null even if records exist.
            var outputNetworkPedestrian = cfNetwork.NetworkSites.Any(s => s.Site.IsSignals && s.Site.HasRunningMovementPeds)
                ? Output.Output_network_pedestrians.FirstOrDefault()
                : null;

            // The pedestrian block appears only when output exists and the user has pedestrian
            // output switched on. It adds a value cell and its own unit cell to each row it fills,
            // which is why two columns are counted.
            if (outputNetworkPedestrian != null && UserSettingsManager.Options_Interface.IsPedOutput) {
                rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPedestrians") as string));

                // Vehicle-only rows get an empty value and an empty unit cell to keep the
                // pedestrian columns aligned.
                rowNetworkLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowNetworkLOS.Cells.Add(createUnitCell(""));

                rowTravelTimeIndex.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowTravelTimeIndex.Cells.Add(createUnitCell(""));

                rowSpeedEfficiency.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowSpeedEfficiency.Cells.Add(createUnitCell(""));

                rowCongestionCoefficient.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowCongestionCoefficient.Cells.Add(createUnitCell(""));

                rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator1.Cells.Add(createUnitCell(""));

                // Pedestrian speed shares the vehicle speed label; distance and time use
                // pedestrian labels.
                rowTravelSpeed.Cells.Add(createValueCell(outputNetworkPedestrian.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelSpeed.Cells.Add(createUnitCell(unitstring_Speed));

                rowTravelDistanceTotal.Cells.Add(createValueCell(outputNetworkPedestrian.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelDistanceTotal.Cells.Add(createUnitCell(unitstring_PedDistance));

                rowTravelTimeTotal.Cells.Add(createValueCell(outputNetworkPedestrian.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelTimeTotal.Cells.Add(createUnitCell(unitstring_PedH));

                rowDesiredSpeed.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowDesiredSpeed.Cells.Add(createUnitCell(""));

                rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator2.Cells.Add(createUnitCell(""));

                // Pedestrian flows and stops use the pedestrians-per-hour label.
                rowDemandFlowsTotal.Cells.Add(createValueCell(outputNetworkPedestrian.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_PPH));

                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNetworkPedestrian.ArrivalFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitstring_PPH));

                rowDemandFlowEntryTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowDemandFlowEntryTotal.Cells.Add(createUnitCell(""));

                rowMidblockInflowTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowMidblockInflowTotal.Cells.Add(createUnitCell(""));

                rowMidblockOutflowTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowMidblockOutflowTotal.Cells.Add(createUnitCell(""));

                rowPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowPercentHV.Cells.Add(createUnitCell(""));

                rowPercentHV_Arrival.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowPercentHV_Arrival.Cells.Add(createUnitCell(""));

                rowDegSat.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowDegSat.Cells.Add(createUnitCell(""));

                rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator3.Cells.Add(createUnitCell(""));

                rowControlDelayTotal.Cells.Add(createValueCell(outputNetworkPedestrian.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowControlDelayTotal.Cells.Add(createUnitCell(unitstring_PedH));

                rowControlDelayAverage.Cells.Add(createValueCell(outputNetworkPedestrian.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayAverage.Cells.Add(createUnitCell(unitstring_Second));

                rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstLane.Cells.Add(createUnitCell(""));

                // For "9.0" outputs the worst-movement delay shows "-" instead of the output
                // value.
                if (versionNumber == "9.0") {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                } else {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(outputNetworkPedestrian.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitstring_Second));
                }

                rowGeometricDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowGeometricDelayAverage.Cells.Add(createUnitCell(""));

                rowStoplineDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowStoplineDelayAverage.Cells.Add(createUnitCell(""));

                rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator4.Cells.Add(createUnitCell(""));

                rowQueueStorageRatioMax.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowQueueStorageRatioMax.Cells.Add(createUnitCell(""));

                rowTotalEffectiveStops.Cells.Add(createValueCell(outputNetworkPedestrian.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowTotalEffectiveStops.Cells.Add(createUnitCell(unitstring_PPH));

                rowEffectiveStopRate.Cells.Add(createValueCell(outputNetworkPedestrian.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowEffectiveStopRate.Cells.Add(createUnitCell(""));

                rowProportionQueued.Cells.Add(createValueCell(outputNetworkPedestrian.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowProportionQueued.Cells.Add(createUnitCell(""));

                rowSummaryPerformanceIndex.Cells.Add(createValueCell(outputNetworkPedestrian.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));

                rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator5.Cells.Add(createUnitCell(""));

                rowOperatingCostTotal.Cells.Add(createValueCell(outputNetworkPedestrian.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowOperatingCostTotal.Cells.Add(createUnitCell(unitstring_thousand_dollar));

                rowFuelConsumptionTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowFuelConsumptionTotal.Cells.Add(createUnitCell(""));

                rowFuelEconomy.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowFuelEconomy.Cells.Add(createUnitCell(""));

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

                // Value column plus unit column.
                numColumns += 2;
            }

            #endregion

            #region Person outputs

            // Person output does not depend on site settings; the first record is used if there is
            // one.
            var outputNetworkPerson = Output.Output_network_persons.FirstOrDefault();

            // The person block appears only when a record exists and person output is switched on
            // in the user settings. It follows the same value-and-unit layout as the pedestrian
            // block.
            if (outputNetworkPerson != null && UserSettingsManager.Options_Interface.IsPersonOutput) {
                rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPersons") as string));

                rowNetworkLOS.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowNetworkLOS.Cells.Add(createUnitCell(""));

                rowTravelTimeIndex.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowTravelTimeIndex.Cells.Add(createUnitCell(""));

                rowSpeedEfficiency.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowSpeedEfficiency.Cells.Add(createUnitCell(""));

                rowCongestionCoefficient.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowCongestionCoefficient.Cells.Add(createUnitCell(""));

                rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator1.Cells.Add(createUnitCell(""));

                rowTravelSpeed.Cells.Add(createValueCell(outputNetworkPerson.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelSpeed.Cells.Add(createUnitCell(unitstring_Speed));

                rowTravelDistanceTotal.Cells.Add(createValueCell(outputNetworkPerson.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelDistanceTotal.Cells.Add(createUnitCell(unitstring_PerDistance));

                rowTravelTimeTotal.Cells.Add(createValueCell(outputNetworkPerson.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelTimeTotal.Cells.Add(createUnitCell(unitstring_PerH));

                rowDesiredSpeed.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowDesiredSpeed.Cells.Add(createUnitCell(""));

                rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator2.Cells.Add(createUnitCell(""));

                rowDemandFlowsTotal.Cells.Add(createValueCell(outputNetworkPerson.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_PerPH));

                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNetworkPerson.ArrivalFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitstring_PerPH));

                rowDemandFlowEntryTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowDemandFlowEntryTotal.Cells.Add(createUnitCell(""));

                rowMidblockInflowTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowMidblockInflowTotal.Cells.Add(createUnitCell(""));

                rowMidblockOutflowTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowMidblockOutflowTotal.Cells.Add(createUnitCell(""));

                rowPercentHV.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowPercentHV.Cells.Add(createUnitCell(""));

                rowPercentHV_Arrival.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowPercentHV_Arrival.Cells.Add(createUnitCell(""));

                rowDegSat.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowDegSat.Cells.Add(createUnitCell(""));

                rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator3.Cells.Add(createUnitCell(""));

                rowControlDelayTotal.Cells.Add(createValueCell(outputNetworkPerson.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowControlDelayTotal.Cells.Add(createUnitCell(unitstring_PerH));

                rowControlDelayAverage.Cells.Add(createValueCell(outputNetworkPerson.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayAverage.Cells.Add(createUnitCell(unitstring_Second));

                rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstLane.Cells.Add(createUnitCell(""));

                // For "9.0" outputs the worst-movement delay shows "-" instead of the output
                // value.
                if (versionNumber == "9.0") {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                } else {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(outputNetworkPerson.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitstring_Second));
                }

                rowGeometricDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowGeometricDelayAverage.Cells.Add(createUnitCell(""));

                rowStoplineDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowStoplineDelayAverage.Cells.Add(createUnitCell(""));

                rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator4.Cells.Add(createUnitCell(""));

                rowQueueStorageRatioMax.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowQueueStorageRatioMax.Cells.Add(createUnitCell(""));

                rowTotalEffectiveStops.Cells.Add(createValueCell(outputNetworkPerson.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowTotalEffectiveStops.Cells.Add(createUnitCell(unitstring_PerPH));

                rowEffectiveStopRate.Cells.Add(createValueCell(outputNetworkPerson.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowEffectiveStopRate.Cells.Add(createUnitCell(""));

                rowProportionQueued.Cells.Add(createValueCell(outputNetworkPerson.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowProportionQueued.Cells.Add(createUnitCell(""));

                rowSummaryPerformanceIndex.Cells.Add(createValueCell(outputNetworkPerson.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));

                rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator5.Cells.Add(createUnitCell(""));

                rowOperatingCostTotal.Cells.Add(createValueCell(outputNetworkPerson.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowOperatingCostTotal.Cells.Add(createUnitCell(unitstring_thousand_dollar));

                rowFuelConsumptionTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowFuelConsumptionTotal.Cells.Add(createUnitCell(""));

                rowFuelEconomy.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowFuelEconomy.Cells.Add(createUnitCell(""));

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

                // Value column plus unit column.
                numColumns += 2;
            }

            #endregion

            #region Column widths

            // Columns 2 up to numColumns - 1 are sized to their content. For example, two classes
            // and pedestrians give 3 + 2 + 2 = 7, so columns 2 to 6 are auto-sized.
            for (var i = 2; i < numColumns; i++) {
                ((TableColumnEnhanced)tableHourly.Columns[i]).PreferredWidth = new GridLength(0, GridUnitType.Auto);
            }
            // Leftover columns up to index 18 are collapsed to zero width. In the example above
            // that is columns 7 to 18. Column 19 is always set below, so it must exist in the XAML
            // table.
            for (var i = numColumns; i <= 18; i++) {
                ((TableColumnEnhanced)tableHourly.Columns[i]).PreferredWidth = new GridLength(0);
            }
            ((TableColumnEnhanced)tableHourly.Columns[19]).PreferredWidth = new GridLength(5);

            #endregion

            #region Footnotes

            // Footnote visibility comes from the user report template fragment when there is one.
            // Otherwise it comes from the standard settings for report 202, fragment 20201.
            bool footnotesVisible = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.FootnotesVisible.Value
                : UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 202).StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 20201).FootnotesVisible;

            // Visible footnotes rebuild both the description rows and the footnote rows from the
            // dictionary filled during this run. The footnote group is cleared first because
            // PopulateFootnotes only appends.
            if (footnotesVisible) {
                generateReportDescription();
                tablerowgroupHourlySpecialFootNote.Rows.Clear();
                PopulateFootnotes(tablerowgroupHourlySpecialFootNote, hourlyFlowFootnoteDictionary);
            } else {
                rowgroupLOSMethodDescrip.Rows.Clear();
                tablerowgroupHourlySpecialFootNote.Rows.Clear();
            }

            #endregion

            // Mark the cost when the unit cost of a site differs from the network
            if (isUnitCostDifferent) {
                // The marker run shows "*" only when the "*" footnote was added in the preparation
                // step.
                RunHourlyUnitCostNote.Text = "*";
            } else {
                RunHourlyUnitCostNote.Text = "";
            }
        }

        /// <summary>
        /// Looks up the level-of-service text under a key built from the number; for example, 3
        /// looks up "enumLOS_Network_3". A missing key gives null.
        /// </summary>
        private string LOStoStr_Network(int los) {
            return TryFindResource($"enumLOS_Network_{los}") as string;
        }

        /// <summary>
        /// Builds the notes under the table: the network model row, then convergence details when
        /// any site has a network leg connection, then the LOS method and arrival-flow rows, which
        /// are always added.
        /// </summary>
        private void generateReportDescription() {
            // Cleared first because every call appends the whole set of rows again.
            rowgroupLOSMethodDescrip.Rows.Clear();
            AlroVex.SI.UI.Reports.ReportCommon.AddRowNetworkModel(Network, rowgroupLOSMethodDescrip);

            // Convergence details only apply when at least one site has a network leg connection;
            // otherwise only the model, LOS method and arrival-flow rows appear.
            if (Network.NetworkSites.Count(nwsite => nwsite.HasNwLegConnection) > 0) {
                TableRow tr;

                // The iteration count row is skipped when no iterations were recorded.
                if (Output.IterationsCount > 0) {
                    var paragraphIterations = new Paragraph();
                    // One-pass convergence reports iterations against MaxIterations. The other
                    // methods report outer iterations against the outer-loop maximum, using
                    // different format strings.
                    if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.OnePass) {
                        paragraphIterations.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_NumIterationStrFormat") as string, Output.IterationsCount, Network.MaxIterations)));
                    } else {
                        paragraphIterations.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_NumOuterIterationStrFormat") as string, Output.IterationsCount, Network.TwoLoops_OuterMaxIterations)));
                    }
                    var trIterations = new TableRow();
                    trIterations.Cells.Add(new TableCell(paragraphIterations));
                    rowgroupLOSMethodDescrip.Rows.Add(trIterations);
                }

                var paragraphLOSMethodDescription = new Paragraph();
                // The stopping percentage comes from the outer-loop setting for any method other
                // than one-pass, and from StoppingDxPercent for one-pass.
                paragraphLOSMethodDescription.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_PercentageStoppingConditionStrFormat") as string, Network.ConvergenceMethod != enumSINetworkConvergenceMethods.OnePass ? Network.TwoLoops_StoppingPercent.ToString() : Network.StoppingDxPercent.ToString())));
                tr = new TableRow();
                tr.Cells.Add(new TableCell(paragraphLOSMethodDescription));
                rowgroupLOSMethodDescrip.Rows.Add(tr);

                // Vehicle output record that supplies the convergence figures below. It is read
                // through a different property from the table's first vehicle record.
                var outputNetworkVehicle = Output.OutputNetworkVehicle;

                #region Model accuracy

                // A new paragraph for each note, because each row added to the row group needs its
                // own.
                paragraphLOSMethodDescription = new Paragraph();
                // One-pass without a final run shows the last three maximum change percentages.
                // With a final run it adds the final value through a four-argument format. Other
                // methods use the outer-loop format with three values.
                if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.OnePass) {
                    if (Network.ApplyFinalRun == false) {
                        paragraphLOSMethodDescription.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ModelAccuracy_no_FinalRun_StrFormat") as string, outputNetworkVehicle.Max_dx_percent_prev2, outputNetworkVehicle.Max_dx_percent_prev, outputNetworkVehicle.Max_dx_percent)));
                    } else {
                        paragraphLOSMethodDescription.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ModelAccuracyStrFormat") as string, outputNetworkVehicle.Max_dx_percent_prev2, outputNetworkVehicle.Max_dx_percent_prev, outputNetworkVehicle.Max_dx_percent, outputNetworkVehicle.Max_dx_percent_final)));
                    }
                } else {
                    paragraphLOSMethodDescription.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterModelAccuracyStrFormat") as string, outputNetworkVehicle.Max_dx_percent_prev2, outputNetworkVehicle.Max_dx_percent_prev, outputNetworkVehicle.Max_dx_percent)));
                }
                tr = new TableRow();
                tr.Cells.Add(new TableCell(paragraphLOSMethodDescription));
                rowgroupLOSMethodDescrip.Rows.Add(tr);

                #endregion

                #region Control delay change

                // Same three-way choice for the change in average control delay.
                paragraphLOSMethodDescription = new Paragraph();
                if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.OnePass) {
                    if (Network.ApplyFinalRun == false) {
                        paragraphLOSMethodDescription.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ControlDelayAvgPctChange_no_FinalRun_StrFormat") as string, outputNetworkVehicle.DiffDelayControlAveragePctPrev2, outputNetworkVehicle.DiffDelayControlAveragePctPrev, outputNetworkVehicle.DiffDelayControlAveragePct)));
                    } else {
                        paragraphLOSMethodDescription.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ControlDelayAvgPctChangeStrFormat") as string, outputNetworkVehicle.DiffDelayControlAveragePctPrev2, outputNetworkVehicle.DiffDelayControlAveragePctPrev, outputNetworkVehicle.DiffDelayControlAveragePct, outputNetworkVehicle.DiffDelayControlAveragePctFinal)));
                    }
                } else {
                    paragraphLOSMethodDescription.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterControlDelayAvgPctChangeStrFormat") as string, outputNetworkVehicle.DiffDelayControlAveragePctPrev2, outputNetworkVehicle.DiffDelayControlAveragePctPrev, outputNetworkVehicle.DiffDelayControlAveragePct)));
                }
                tr = new TableRow();
                tr.Cells.Add(new TableCell(paragraphLOSMethodDescription));
                rowgroupLOSMethodDescrip.Rows.Add(tr);

                #endregion

                #region Speed efficiency change

                // Same three-way choice for the change in speed efficiency.
                paragraphLOSMethodDescription = new Paragraph();
                if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.OnePass) {
                    if (Network.ApplyFinalRun == false) {
                        paragraphLOSMethodDescription.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_SpeedEfficiencyPctChange_no_FinalRun_StrFormat") as string, outputNetworkVehicle.DiffSpeedEfficiencyPctPrev2, outputNetworkVehicle.DiffSpeedEfficiencyPctPrev, outputNetworkVehicle.DiffSpeedEfficiencyPct)));
                    } else {
                        paragraphLOSMethodDescription.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_SpeedEfficiencyPctChangeStrFormat") as string, outputNetworkVehicle.DiffSpeedEfficiencyPctPrev2, outputNetworkVehicle.DiffSpeedEfficiencyPctPrev, outputNetworkVehicle.DiffSpeedEfficiencyPct, outputNetworkVehicle.DiffSpeedEfficiencyPctFinal)));
                    }
                } else {
                    paragraphLOSMethodDescription.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterSpeedEfficiencyPctChangeStrFormat") as string, outputNetworkVehicle.DiffSpeedEfficiencyPctPrev2, outputNetworkVehicle.DiffSpeedEfficiencyPctPrev, outputNetworkVehicle.DiffSpeedEfficiencyPct)));
                }
                tr = new TableRow();
                tr.Cells.Add(new TableCell(paragraphLOSMethodDescription));
                rowgroupLOSMethodDescrip.Rows.Add(tr);

                #endregion

                #region Model variability

                // The variability index is a single value; only the format string depends on the
                // convergence method.
                paragraphLOSMethodDescription = new Paragraph();
                if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.OnePass) {
                    paragraphLOSMethodDescription.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ModelVariabilityIndex") as string, outputNetworkVehicle.NwModel_vari_index)));
                } else {
                    paragraphLOSMethodDescription.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterModelVariabilityIndex") as string, outputNetworkVehicle.NwModel_vari_index)));
                }
                tr = new TableRow();
                tr.Cells.Add(new TableCell(paragraphLOSMethodDescription));
                rowgroupLOSMethodDescrip.Rows.Add(tr);

                #endregion
            }

            // These two rows are added whether or not any site has a network leg connection.
            AlroVex.SI.UI.Reports.ReportCommon.AddRowNetworkLOSMethod(Network, rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowArrivalFlowsNote2(rowgroupLOSMethodDescrip);
        }

        /// <summary>
        /// Adds a footnote the first time its key is seen, with text from the resource
        /// "reportNetworkSummaryFootnote_" plus the key. Keys outside "*" and "1" to "5" are
        /// ignored. A repeated key is skipped, so the first text wins.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key) {
            // "2" is accepted here, though no call in this class passes it.
            switch (key) {
                case "*":
                case "3":
                case "5":
                case "1":
                case "2":
                case "4":
                    // The text may be null if the resource is missing; the key is still recorded.
                    if (!fnDict.ContainsKey(key)) fnDict.Add(key, TryFindResource($"reportNetworkSummaryFootnote_{key}") as string);
                    break;
            }
        }

        /// <summary>
        /// Appends one row per footnote, with numeric keys first and then the others such as "*".
        /// Within each group, keys are sorted by length and then text: OrderBy is stable, so
        /// sorting by key and then by length keeps key order among equal lengths. Keys "5", "1",
        /// "*" come out as 1, 5, *.
        /// </summary>
        protected void PopulateFootnotes(TableRowGroup rowgroup, SortedDictionary<string, string> fnDict) {
            foreach (var kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length)) {
                if (kvp.Key.All(char.IsDigit)) {
                    AddNewFootNoteRow(kvp, rowgroup);
                }
            }
            // Second pass for keys that are not all digits, so "*" always follows the numbered
            // notes.
            foreach (var kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length)) {
                if (!kvp.Key.All(char.IsDigit)) {
                    AddNewFootNoteRow(kvp, rowgroup);
                }
            }
        }

        /// <summary>
        /// A footnote row holds two cells: the key as a marker coloured with the superscript
        /// footnote brush, then the footnote text, both left-aligned.
        /// </summary>
        private void AddNewFootNoteRow(KeyValuePair<string, string> kvp, TableRowGroup rowgroup) {
            // Add footnote
            var tr = new TableRow();
            var paraFootnote = new Paragraph(new Run(kvp.Key)) {
                Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush,
                TextAlignment = TextAlignment.Left
            };
            tr.Cells.Add(new TableCell(paraFootnote));

            // If the text is null because the resource was missing, the row is still added with an
            // empty run.
            var para = new Paragraph(new Run(kvp.Value)) {
                TextAlignment = TextAlignment.Left
            };
            tr.Cells.Add(new TableCell(para));

            // Appended at the end, so the caller's ordering decides the footnote order.
            rowgroup.Rows.Add(tr);
        }

        #endregion
    }
}
