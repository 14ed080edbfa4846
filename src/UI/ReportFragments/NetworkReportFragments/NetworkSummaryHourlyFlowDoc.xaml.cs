/*
 * Builds the hourly network summary table as a flow document. It has one row per performance
 * measure, a unit column, an All MCs column and one column per selected movement class, plus
 * optional pedestrian and person column pairs. CreateDocumentContent is the single rebuild path.
 * It runs when the report template fragment changes (once a network is set) and whenever one of
 * four user-setting events fires; NetworkPropertyChanged attaches and detaches those events as the
 * network changes. Each rebuild trims rows back to their label cell, appends cells column by
 * column, collects footnote keys through addFootnote, sizes columns from the counted width, and
 * then writes the description and footnote rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;


namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSummaryHourlyFlowDoc.xaml
    /// </summary>
    public partial class NetworkSummaryHourlyFlowDoc : BaseNetworkOutputFlowDocument
    {
        #region Private Fields

        /// <summary>
        /// Style for report paragraph headers, cached by the constructor. TryFindResource yields
        /// null when the key is missing, and the as-cast also yields null when the resource is not
        /// a Style, so any code using these fields must allow null.
        /// </summary>
        private Style _styleOutputReportParagraphHeader;
        /// <summary>
        /// Value and unit cell styles, resolved the same way as the header style and likewise null
        /// when not found.
        /// </summary>
        private Style _styleBlockValue;
        private Style _styleBlockValue2;
        private Style _styleBlockUnit;

        #endregion

        #region Constructor


        /// <summary>
        /// Loads the XAML that declares the named rows, paragraphs and tables used by the rebuild,
        /// then caches four styles. The lookups come after InitializeComponent so that resources
        /// declared in the document's own XAML are in scope; before it, only resources further up
        /// (such as the application's) would be found.
        /// </summary>
        public NetworkSummaryHourlyFlowDoc()
        {
			InitializeComponent();

            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            // Each lookup is independent; a missing key leaves only that field null.
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockValue2 = TryFindResource("styleBlockValue2") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
        }

		#endregion

        /// <summary>
        /// Moves the four settings subscriptions from the old network to the new one around the
        /// base handler. Detaching when OldValue is set and attaching when NewValue is set keeps a
        /// single subscription per event while a network is assigned. Clearing the network leaves
        /// the document unsubscribed, so later settings changes no longer rebuild it.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                // All four events share one handler, because the answer to any of these setting
                // changes is a full rebuild of the table.
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }

            base.NetworkPropertyChanged(args);

            if (args.NewValue != null)
            {
                // Attaching only for a non-null network matches the detach above; without the
                // detach, replacing a network would add a second subscription and each settings
                // change would rebuild the table twice.
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }
        }

        /// <summary>
        /// Responds to changes in the main ReportingClass UserReportTemplateReportFragment property
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base handler runs first so it can take in the new fragment before this document
            // reacts to it.
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The rebuild is skipped while no network is assigned, since CreateDocumentContent
            // reads Network without checking it and guards only Output.
            if (Network != null) CreateDocumentContent();

        }

        /// <summary>
        /// Handler shared by the four settings events attached in NetworkPropertyChanged; sender
        /// and event data are ignored and the whole table is rebuilt.
        /// </summary>
        private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the whole hourly table from the current Output. The order of work matters.
        /// Cells are trimmed first, then the unit column and All MCs column are filled, then class,
        /// pedestrian and person columns. Column widths and footnotes come last because both depend
        /// on how many columns and which footnote keys were produced. When Output is null it
        /// returns at once and the previous content stays on screen.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            if (Output == null) return;

            // Placeholder text for measures that have no value, such as a class with no flow or a
            // queue storage ratio below -1.
            string na = "-";
            // Footnote keys collected during the build, mapped to their resource text. addFootnote
            // ignores repeats, so a key is listed once however many cells carry it.
            SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>();
            // Set when any site's cost unit differs from the network's. At the end it decides
            // whether the operating-cost unit label gets its '*' mark.
            bool showFootnote = false;

            // Mark the operating cost when a site uses a different cost unit from the network
            foreach (NetworkSite nwSite in Network.NetworkSites)
            {
                // Each mismatching site calls addFootnote with the same key, but only the first
                // call adds an entry, so three mismatching sites still give one '*' footnote.
                if (nwSite.Site.Costunit != Network.CostUnit)
                {
                    showFootnote = true;
                    addFootnote(fnDict, "*");
                }
            }

            // Remove previously generated cells, keeping the row labels
            if (rowTableHeader.Cells.Count > 1)
                rowTableHeader.Cells.RemoveRange(1, rowTableHeader.Cells.Count - 1);

            // Rows in the hourly row group are trimmed the same way as the header and footer rows.
            // Without this, every rebuild would append another full set of columns after the old
            // ones.
            foreach (TableRow row in tablerowgroupHourly.Rows)
            {
                if (row.Cells.Count > 1)
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
            }

            // The footer row is trimmed separately, with the same rule of keeping only its first
            // cell.
            if (rowHourlyFooter.Cells.Count > 1)
                rowHourlyFooter.Cells.RemoveRange(1, rowHourlyFooter.Cells.Count - 1);

            // Counts the cells each row will have. The label, unit and All MCs cells make 3, each
            // class column adds 1, and each pedestrian or person block adds 2 (value plus unit).
            // The count is used at the end to size columns 2 to numCols-1 and to collapse the
            // rest.
            int numCols = 3;

            /// Unit strings
            string unitVeh_H = (string)TryFindResource("unitstring_Veh_H");
            string unitVehH_H = (string)TryFindResource("unitstring_VehH_H");
            // Distance, speed, fuel and fuel economy units depend on the network's unit system and
            // are set by the branch below; the other unit strings are the same in both systems.
            string unitVehDistance_H = null;
            string unitFuelEconomy = null;
            string unitPed_H = (string)TryFindResource("unitstring_Ped_H");
            string unitPedH_H = (string)TryFindResource("unitstring_PedH_H");
            string unitPedDistance_H = null;
            string unitPers_H = (string)TryFindResource("unitstring_Pers_H");
            string unitPersH_H = (string)TryFindResource("unitstring_PersH_H");
            string unitPersDistance_H = null;
            string unitSec = (string)TryFindResource("unitstring_Sec");
            string unitPercentage = (string)TryFindResource("unitstring_Percentage");
            // The cost unit resource is a format string whose placeholder receives
            // Network.CostUnit, so the operating-cost unit text follows the network's cost unit
            // setting.
            string unitCost_H = string.Format(TryFindResource("unitstring_Dollar_H") as string, Network.CostUnit);
            string unitKg_H = (string)TryFindResource("unitstring_Kg_H");
            string unitSpeed = null;
            string unitFuel_H = null;

            // Any value of Units other than the US enum value is treated as metric.
            if (Network.Units == (int)enumUnits.US)
            {
                unitSpeed = (string)TryFindResource("unitstring_Mph");
                unitFuel_H = (string)TryFindResource("unitstring_Gal_H");
                unitVehDistance_H = (string)TryFindResource("unitstring_VehMile_H");
                unitPedDistance_H = (string)TryFindResource("unitstring_PedMile_H");
                unitPersDistance_H = (string)TryFindResource("unitstring_PersMile_H");
                unitFuelEconomy = (string)TryFindResource("unitstring_FuelEconomy_us");
            }
            else
            {
                // Metric counterparts of the US strings above, using the same variables so the
                // rows below need no further unit test.
                unitSpeed = (string)TryFindResource("unitstring_Km_H");
                unitFuel_H = (string)TryFindResource("unitstring_L_H");
                unitVehDistance_H = (string)TryFindResource("unitstring_VehKm_H");
                unitPedDistance_H = (string)TryFindResource("unitstring_PedKm_H");
                unitPersDistance_H = (string)TryFindResource("unitstring_PersKm_H");
                unitFuelEconomy = (string)TryFindResource("unitstring_FuelEconomy_metric");
            }

            // Network-wide entry and midblock flow totals come from calculation methods on Output
            // rather than from the vehicle output record; the per-class versions are called inside
            // the class loop.
            float demandFlowEntryTotal = Output.CalculateDemandFlowEntryTotal_Veh();
            float midblockInflowTotal = Output.CalculateMidblockInflowTotal_Veh();
            float midblockOutflowTotal = Output.CalculateMidblockOutflowTotal_Veh();

            // Movement classes to show: those selected for report 202 in the user's standard
            // report options, kept only if the network includes them. Intersect also drops
            // duplicates and keeps the order of the options list. The query is deferred, so each
            // later enumeration re-runs the selection against the current options, including every
            // Contains call inside the lambdas below.
            IEnumerable<int> selectedNetworkMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 202 && mc.IsSelected).Select(mc => mc.MC_class).Intersect(Output.Network.IncludedMCClassesWithAllMC);

            /// Unit column
            rowTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left, true));
            // The unit column (cell index 1) is filled first. Rows without a unit and the
            // separator rows get empty unit cells, keeping column positions in step before the All
            // MCs values are added.
            rowNetworkLOS.Cells.Add(createUnitCell(""));
            rowSpeedEfficiency.Cells.Add(createUnitCell(""));
            rowTravelTimeIndex.Cells.Add(createUnitCell(""));
            rowCongestionCoefficient.Cells.Add(createUnitCell(""));
            rowHourlySeparator1.Cells.Add(createUnitCell(""));
            // Speed, distance and time units come from the unit-system branch above, so US
            // networks show per-mile units and metric networks per-kilometre units.
            rowTravelSpeed.Cells.Add(createUnitCell(unitSpeed));
            rowTravelDistanceTotal.Cells.Add(createUnitCell(unitVehDistance_H));
            rowTravelTimeTotal.Cells.Add(createUnitCell(unitVehH_H));

            // The desired speed unit cell takes the empty-superscript form when a selected
            // included class uses desired speed method 0 and the further output test passes. In
            // that case the value cells of the row carry a superscript slot, and the label margin
            // is set to match.
            if (Network.IncludedNetworkMCs.Any(m => m.DesiredSpeedMethod == 0 && selectedNetworkMovementClasses.Contains(m.MC_class)
                    && Output.Output_network_vehicles.FirstOrDefault().CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => m.MC_class != 0) != null))
            {
                // A top margin of 4 goes with the superscript layout of the row; the else branch
                // resets it to 0, because the paragraph object persists across rebuilds and would
                // otherwise keep an earlier margin.
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createUnitCellWithEmptySuperscript(unitSpeed));
            }
            else
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                rowDesiredSpeed.Cells.Add(createUnitCell(unitSpeed));
            }

            rowHourlySeparator2.Cells.Add(createUnitCell(""));
            // Flow, stop and cost rows take per-hour units, while the ratio rows (degree of
            // saturation, stop rate, proportion queued, index values) have empty units.
            rowDemandFlowsTotal.Cells.Add(createUnitCell(unitVeh_H));
            rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitVeh_H));
            rowDemandFlowEntryTotal.Cells.Add(createUnitCell(unitVeh_H));
            rowMidblockInflowTotal.Cells.Add(createUnitCell(unitVeh_H));
            rowMidblockOutflowTotal.Cells.Add(createUnitCell(unitVeh_H));
            rowPercentHV.Cells.Add(createUnitCell(unitPercentage));
            rowPercentHV_Arrival.Cells.Add(createUnitCell(unitPercentage));
            rowDegSat.Cells.Add(createUnitCell(""));
            rowHourlySeparator3.Cells.Add(createUnitCell(""));
            rowControlDelayTotal.Cells.Add(createUnitCell(unitVehH_H));
            rowControlDelayAverage.Cells.Add(createUnitCell(unitSec));
            rowControlDelayWorstLane.Cells.Add(createUnitCell(unitSec));
            rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitSec));
            rowGeometricDelayAverage.Cells.Add(createUnitCell(unitSec));
            rowStoplineDelayAverage.Cells.Add(createUnitCell(unitSec));
            rowHourlySeparator4.Cells.Add(createUnitCell(""));
            rowQueueStorageRatioMax.Cells.Add(createUnitCell(""));
            rowTotalEffectiveStops.Cells.Add(createUnitCell(unitVeh_H));
            rowEffectiveStopRate.Cells.Add(createUnitCell(""));
            rowProportionQueued.Cells.Add(createUnitCell(""));
            rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
            rowHourlySeparator5.Cells.Add(createUnitCell(""));
            rowOperatingCostTotal.Cells.Add(createUnitCell(unitCost_H));
            rowFuelConsumptionTotal.Cells.Add(createUnitCell(unitFuel_H));
            rowFuelEconomy.Cells.Add(createUnitCell(unitFuelEconomy));
            rowCarbonDioxideTotal.Cells.Add(createUnitCell(unitKg_H));
            rowHydrocarbonsTotal.Cells.Add(createUnitCell(unitKg_H));
            rowCarbonMonoxideTotal.Cells.Add(createUnitCell(unitKg_H));
            rowNOxTotal.Cells.Add(createUnitCell(unitKg_H));
            // The footer row gets an empty unit cell so it keeps the same column count as the
            // measure rows.
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            // Network-wide vehicle results for the All MCs column; per-class records are looked up
            // from its CurrentVersionOutputNetworkVehicleMCs. The code below dereferences it
            // without a check, so Output needs at least one vehicle record.
            Output_network_vehicle outputNwVeh = Output.Output_network_vehicles.FirstOrDefault();
            // Stays empty unless the network LOS is flagged. The class columns read it to decide
            // whether their LOS cells need a footnote slot.
            string losFootnote = "";

            // Column 2 header; the class, pedestrian and person headers are appended after it in
            // the same order as their value cells.
            rowTableHeader.Cells.Add(createTableHeaderCell("All MCs", 1, TextAlignment.Right, false));

            // Only the first three characters of the generating version are compared, e.g. '9.0.4'
            // gives '9.0'; a string shorter than three characters is used whole. Output from that
            // version lacks the worst-lane and worst-movement delays, and no class columns are
            // built for it.
            string generatedByVersion = outputNwVeh.NetworkOutput.GeneratedByVersion;
            string version = generatedByVersion.Count() >= 3 ? generatedByVersion.Substring(0, 3) : generatedByVersion;
            // Per-class footnote keys, reset at the start of each class column with flow so that
            // one class's mark does not carry into the next.
            string speedEfficiencyFootnote = "";
            string desiredSpeedFootnote = "";

            #region Vehicles

            // The LOS cell is highlighted only when the output flags it and the user has
            // special-result highlighting on. The footnote depends on the output flag alone.
            bool highlightLOS = outputNwVeh.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

            if (outputNwVeh.Is_LOS_highlighted)
            {
                // Footnote '1' is added to the dictionary here and also tells the class columns to
                // give their LOS cells an empty footnote slot.
                losFootnote = "1";
                addFootnote(fnDict, losFootnote);
                paragraphNetworkLOS.Margin = new Thickness(0, 4, 0, 0);
                rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(outputNwVeh.LevelOfService), losFootnote, highlightLOS));
            }
            else
                rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(outputNwVeh.LevelOfService), highlightLOS));

            // If any selected class has its speed efficiency flag set, the All MCs cell gets an
            // empty footnote so it lines up with the flagged class cells. Otherwise the plain
            // superscript form is used and the label margin returns to 0.
            if (outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.Any(o => o.SpeedEfficiencyFlag == 1 && selectedNetworkMovementClasses.Contains(o.MC_class)))
            {
                paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                rowSpeedEfficiency.Cells.Add(createValueCell(outputNwVeh.SpeedEfficiency.ToString("F2"), "", false));
            }
            else
            {
                paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
                rowSpeedEfficiency.Cells.Add(createValueCell(outputNwVeh.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
            }

            // The remaining vehicle measures use the plain superscript form, and the format string
            // fixes the decimals per measure, e.g. a travel time index of 1.234 with F2 shows
            // 1.23.
            rowTravelTimeIndex.Cells.Add(createValueCell(outputNwVeh.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowCongestionCoefficient.Cells.Add(createValueCell(outputNwVeh.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowTravelSpeed.Cells.Add(createValueCell(outputNwVeh.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelDistanceTotal.Cells.Add(createValueCell(outputNwVeh.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelTimeTotal.Cells.Add(createValueCell(outputNwVeh.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // Desired speed for All MCs has three cases. If every included class uses method 0,
            // footnote '5' is attached to the output value. If some selected class uses method 0,
            // an empty footnote slot keeps the row aligned. Otherwise the plain form is used. With
            // no included classes, All returns true, so the first branch is taken.
            if (Network.IncludedNetworkMCs.All(m => m.DesiredSpeedMethod == 0))
            {
                desiredSpeedFootnote = "5";
                addFootnote(fnDict, desiredSpeedFootnote);
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCell(outputNwVeh.DesiredSpeed.ToString("F1"), desiredSpeedFootnote, false));
            }
            else if (Network.IncludedNetworkMCs.Any(m => m.DesiredSpeedMethod == 0 && selectedNetworkMovementClasses.Contains(m.MC_class)
                    && outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => m.MC_class != 0) != null))
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCell(outputNwVeh.DesiredSpeed.ToString("F1"), "", false));
            }
            else
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCell(outputNwVeh.DesiredSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }

            rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Demand flow is printed to whole vehicles; the arrival flow next to it is compared at
            // the same precision.
            rowDemandFlowsTotal.Cells.Add(createValueCell(outputNwVeh.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));

            // Arrival flow is highlighted when it differs from demand after both are rounded to
            // whole vehicles, and only if the user has highlighting on. Example: demand 1234.4 and
            // arrival 1233.6 both round to 1234, so there is no highlight; 1234.4 against 1235.6
            // gives 1234 and 1236, so the cell is highlighted.
            if (Math.Round((double)outputNwVeh.DemandFlowTotal, 0) != Math.Round((double)outputNwVeh.ArrivalFlowTotal, 0))
                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNwVeh.ArrivalFlowTotal.ToString("F0"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
            else
                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNwVeh.ArrivalFlowTotal.ToString("F0"), false));

            // Entry and midblock totals use the values computed from Output before the unit column
            // was built.
            rowDemandFlowEntryTotal.Cells.Add(createValueCell(demandFlowEntryTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowMidblockInflowTotal.Cells.Add(createValueCell(midblockInflowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowMidblockOutflowTotal.Cells.Add(createValueCell(midblockOutflowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowPercentHV.Cells.Add(createValueCell(outputNwVeh.DemandFlow_HV_pct.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowPercentHV_Arrival.Cells.Add(createValueCell(outputNwVeh.ArrivalFlow_HV_pct.ToString("F1"), enumSITableCellSuperscript.Superscript));
            // Degree of saturation is shown to three decimals, e.g. 0.8567 becomes 0.857.
            rowDegSat.Cells.Add(createValueCell(outputNwVeh.DegreeSaturation.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowControlDelayTotal.Cells.Add(createValueCell(outputNwVeh.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowControlDelayAverage.Cells.Add(createValueCell(outputNwVeh.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // Version 9.0 output does not include these measures, so blank them out
            if (version == "9.0")
            {
                // The literal "-" matches the na placeholder used elsewhere in the table.
                rowControlDelayWorstLane.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
            }
            else
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell(outputNwVeh.DelayControlAverageWorstLane.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstMovement.Cells.Add(createValueCell(outputNwVeh.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }

            rowGeometricDelayAverage.Cells.Add(createValueCell(outputNwVeh.DelayGeometricAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowStoplineDelayAverage.Cells.Add(createValueCell(outputNwVeh.DelayStoplineAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // A queue storage ratio below -1 is shown as the placeholder; -1 itself and anything
            // above it is printed to two decimals, e.g. -1.00.
            if (outputNwVeh.QueueStorageRatioMaximum < -1)
                rowQueueStorageRatioMax.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
            else
                rowQueueStorageRatioMax.Cells.Add(createValueCell(outputNwVeh.QueueStorageRatioMaximum.ToString("F2"), enumSITableCellSuperscript.Superscript));

            // Stops are shown as whole numbers, while stop rate and proportion queued keep two
            // decimals.
            rowTotalEffectiveStops.Cells.Add(createValueCell(outputNwVeh.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowEffectiveStopRate.Cells.Add(createValueCell(outputNwVeh.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowProportionQueued.Cells.Add(createValueCell(outputNwVeh.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(outputNwVeh.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowOperatingCostTotal.Cells.Add(createValueCell(outputNwVeh.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowFuelConsumptionTotal.Cells.Add(createValueCell(outputNwVeh.FuelConsumptionTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowFuelEconomy.Cells.Add(createValueCell(outputNwVeh.FuelEconomy.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowCarbonDioxideTotal.Cells.Add(createValueCell(outputNwVeh.CarbonDioxideTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowHydrocarbonsTotal.Cells.Add(createValueCell(outputNwVeh.HydrocarbonsTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(outputNwVeh.CarbonMonoxideTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowNOxTotal.Cells.Add(createValueCell(outputNwVeh.NoxTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
            // The footer cell for this column is empty; each column block ends with one, so the
            // footer row grows with the table.
            rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            #endregion

            #region Movement classes

            // Class columns are built only for output from versions other than 9.0. For 9.0
            // output, the vehicle part of the table ends at the All MCs column.
            if (version != "9.0")
            {
                foreach (int mc in selectedNetworkMovementClasses)
                {
                    // Class 0 gets no column of its own and does not count towards numCols.
                    if (mc == 0) continue;

                    // The header text comes from the converter, which receives the network's
                    // sorted sites and the class number as its two input values.
                    MCClassAndSitesToNameConverter mcNameConverter = new MCClassAndSitesToNameConverter();
                    object[] mcNameValues = new object[2];
                    mcNameValues[0] = Network.SortedNetworkSites;
                    mcNameValues[1] = mc;
                    // The class's record from the current-version output; its values fill the rest
                    // of this column.
                    Output_network_vehicle_mc outputNwVehMC = outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => o.MC_class == mc);

                    // A class whose demand and arrival flows are both exactly 0 gets a column of
                    // placeholders, with '0' in the two flow rows. The test is exact float
                    // equality, so even a tiny non-zero flow takes the full branch.
                    if (outputNwVehMC.DemandFlowTotal == 0f && outputNwVehMC.ArrivalFlowTotal == 0f)
                    {
                        rowTableHeader.Cells.Add(createTableHeaderCell((string)mcNameConverter.Convert(mcNameValues, typeof(string), true, CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));
                        rowNetworkLOS.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowSpeedEfficiency.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowTravelTimeIndex.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowCongestionCoefficient.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowTravelSpeed.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowTravelDistanceTotal.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowTravelTimeTotal.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowDesiredSpeed.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        // Literal zeros rather than the placeholder, since a zero flow is a real
                        // value for this class.
                        rowDemandFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                        rowArrivalFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                        rowDemandFlowEntryTotal.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowMidblockInflowTotal.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowMidblockOutflowTotal.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowDegSat.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowControlDelayTotal.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowControlDelayAverage.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowControlDelayWorstLane.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowControlDelayWorstMovement.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowGeometricDelayAverage.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowStoplineDelayAverage.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowQueueStorageRatioMax.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowTotalEffectiveStops.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowEffectiveStopRate.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowProportionQueued.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowSummaryPerformanceIndex.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowOperatingCostTotal.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowFuelConsumptionTotal.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowFuelEconomy.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowCarbonDioxideTotal.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowHydrocarbonsTotal.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowCarbonMonoxideTotal.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowNOxTotal.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        // Footnote keys are reset so that a mark from the previous class is not
                        // reused.
                        speedEfficiencyFootnote = "";
                        desiredSpeedFootnote = "";
                        // Per-class entry and midblock totals for this column, fetched the same
                        // way as the network totals but for one class.
                        float demandFlowEntryTotalMC = Output.CalculateDemandFlowEntryTotal_VehMC(mc);
                        float midblockInflowTotalMC = Output.CalculateMidblockInflowTotal_VehMC(mc);
                        float midblockOutflowTotalMC = Output.CalculateMidblockOutflowTotal_VehMC(mc);
                        rowTableHeader.Cells.Add(createTableHeaderCell((string)mcNameConverter.Convert(mcNameValues, typeof(string), true, CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));

                        // When the network LOS carries footnote '1', the class LOS cells take an
                        // empty footnote slot so they line up with it. Class LOS cells are never
                        // highlighted.
                        if (losFootnote == "1")
                            rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(outputNwVehMC.LevelOfService), "", false));
                        else
                            rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(outputNwVehMC.LevelOfService), false));

                        // A flagged speed efficiency gets footnote '3' when the class uses desired
                        // speed method 0 and '4' when it uses method 1; other methods get no mark.
                        // The method is read from the network's included class with the same
                        // number.
                        if (outputNwVehMC.SpeedEfficiencyFlag == 1 && Network.IncludedNetworkMCs.FirstOrDefault(m => m.MC_class == mc).DesiredSpeedMethod == 0)
                        {
                            speedEfficiencyFootnote = "3";
                            addFootnote(fnDict, speedEfficiencyFootnote);
                        }
                        else if (outputNwVehMC.SpeedEfficiencyFlag == 1 && Network.IncludedNetworkMCs.FirstOrDefault(m => m.MC_class == mc).DesiredSpeedMethod == 1)
                        {
                            speedEfficiencyFootnote = "4";
                            addFootnote(fnDict, speedEfficiencyFootnote);
                        }

                        // There are three layouts. A flagged class shows its footnote, which is
                        // empty if its method is neither 0 nor 1. An unflagged class takes the
                        // empty slot when another selected class is flagged. Otherwise the plain
                        // superscript form is used.
                        if (outputNwVehMC.SpeedEfficiencyFlag == 1)
                        {
                            paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                            rowSpeedEfficiency.Cells.Add(createValueCell(outputNwVehMC.SpeedEfficiency.ToString("F2"), speedEfficiencyFootnote, false));
                        }
                        else if (outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.Any(o => o.SpeedEfficiencyFlag == 1 && selectedNetworkMovementClasses.Contains(o.MC_class)))
                        {
                            paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                            rowSpeedEfficiency.Cells.Add(createValueCell(outputNwVehMC.SpeedEfficiency.ToString("F2"), "", false));
                        }
                        else
                        {
                            paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
                            rowSpeedEfficiency.Cells.Add(createValueCell(outputNwVehMC.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        }

                        rowTravelTimeIndex.Cells.Add(createValueCell(outputNwVehMC.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowCongestionCoefficient.Cells.Add(createValueCell(outputNwVehMC.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowTravelSpeed.Cells.Add(createValueCell(outputNwVehMC.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowTravelDistanceTotal.Cells.Add(createValueCell(outputNwVehMC.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowTravelTimeTotal.Cells.Add(createValueCell(outputNwVehMC.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));

                        // Under method 0 the class's input desired speed is shown with footnote 5.
                        // If another selected class uses method 0, this class's computed output
                        // value gets an empty marker so the row stays aligned. Under method 1 the
                        // computed output desired speed is shown.
                        if (Network.IncludedNetworkMCs.FirstOrDefault(m => m.MC_class == mc).DesiredSpeedMethod == 0)
                        {
                            // Footnote '5' is shared with the All MCs column; addFootnote stores
                            // it once however many columns use it.
                            desiredSpeedFootnote = "5";
                            addFootnote(fnDict, desiredSpeedFootnote);
                            paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                            // The shown value is the class's input desired speed from
                            // Network.IncludedNetworkMCs, not outputNwVehMC.DesiredSpeed.
                            rowDesiredSpeed.Cells.Add(createValueCell(Network.IncludedNetworkMCs.FirstOrDefault(m => m.MC_class == mc).DesiredSpeed.ToString("F1"), desiredSpeedFootnote, false));
                        }
                        else if (Network.IncludedNetworkMCs.Any(m => m.DesiredSpeedMethod == 0 && selectedNetworkMovementClasses.Contains(m.MC_class)))
                        {
                            paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                            rowDesiredSpeed.Cells.Add(createValueCell(outputNwVehMC.DesiredSpeed.ToString("F1"), "", false));
                        }
                        else if (Network.IncludedNetworkMCs.FirstOrDefault(m => m.MC_class == mc).DesiredSpeedMethod == 1)
                        {
                            paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                            rowDesiredSpeed.Cells.Add(createValueCell(outputNwVehMC.DesiredSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        }

                        rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowDemandFlowsTotal.Cells.Add(createValueCell(outputNwVehMC.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));

                        // Same whole-vehicle rounding rule and highlight option as the All MCs
                        // arrival flow cell.
                        if (Math.Round((double)outputNwVehMC.DemandFlowTotal, 0) != Math.Round((double)outputNwVehMC.ArrivalFlowTotal, 0))
                            rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNwVehMC.ArrivalFlowTotal.ToString("F0"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                        else
                            rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNwVehMC.ArrivalFlowTotal.ToString("F0"), false));

                        // Per-class totals from the calls at the start of this branch, printed to
                        // whole vehicles.
                        rowDemandFlowEntryTotal.Cells.Add(createValueCell(demandFlowEntryTotalMC.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        rowMidblockInflowTotal.Cells.Add(createValueCell(midblockInflowTotalMC.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        rowMidblockOutflowTotal.Cells.Add(createValueCell(midblockOutflowTotalMC.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        rowDegSat.Cells.Add(createValueCell(outputNwVehMC.DegreeSaturation.ToString("F3"), enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowControlDelayTotal.Cells.Add(createValueCell(outputNwVehMC.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowControlDelayAverage.Cells.Add(createValueCell(outputNwVehMC.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowControlDelayWorstLane.Cells.Add(createValueCell(outputNwVehMC.DelayControlAverageWorstLane.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowControlDelayWorstMovement.Cells.Add(createValueCell(outputNwVehMC.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowGeometricDelayAverage.Cells.Add(createValueCell(outputNwVehMC.DelayGeometricAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowStoplineDelayAverage.Cells.Add(createValueCell(outputNwVehMC.DelayStoplineAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                        // Same -1 threshold as the All MCs column.
                        if (outputNwVehMC.QueueStorageRatioMaximum < -1)
                            rowQueueStorageRatioMax.Cells.Add(createValueCell(na, enumSITableCellSuperscript.Superscript));
                        else
                            rowQueueStorageRatioMax.Cells.Add(createValueCell(outputNwVehMC.QueueStorageRatioMaximum.ToString("F2"), enumSITableCellSuperscript.Superscript));

                        rowTotalEffectiveStops.Cells.Add(createValueCell(outputNwVehMC.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        rowEffectiveStopRate.Cells.Add(createValueCell(outputNwVehMC.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowProportionQueued.Cells.Add(createValueCell(outputNwVehMC.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowSummaryPerformanceIndex.Cells.Add(createValueCell(outputNwVehMC.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowOperatingCostTotal.Cells.Add(createValueCell(outputNwVehMC.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowFuelConsumptionTotal.Cells.Add(createValueCell(outputNwVehMC.FuelConsumptionTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowFuelEconomy.Cells.Add(createValueCell(outputNwVehMC.FuelEconomy.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowCarbonDioxideTotal.Cells.Add(createValueCell(outputNwVehMC.CarbonDioxideTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        rowHydrocarbonsTotal.Cells.Add(createValueCell(outputNwVehMC.HydrocarbonsTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
                        rowCarbonMonoxideTotal.Cells.Add(createValueCell(outputNwVehMC.CarbonMonoxideTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        rowNOxTotal.Cells.Add(createValueCell(outputNwVehMC.NoxTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
                        rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    }

                    // Incremented for every non-zero class, with flow or without, since both
                    // branches add a header cell and one value cell per row.
                    numCols++;
                }
            }

            #endregion

            #region Pedestrians

            // Pedestrian output is read only when at least one site has signals and running
            // pedestrian movements; otherwise outputNwPed stays null and the pedestrian columns
            // are left out.
            Output_network_pedestrian outputNwPed = null;
            if (Network.NetworkSites.Any(s => s.Site.IsSignals && s.Site.HasRunningMovementPeds))
                outputNwPed = Output.Output_network_pedestrians.FirstOrDefault();

            // The user's pedestrian output option must also be on. Each row then gets a value cell
            // followed by its own unit cell, because pedestrian units differ from the vehicle
            // units in column 1. Measures that do not apply to pedestrians get empty cells in both
            // positions.
            if (outputNwPed != null && UserSettingsManager.Options_Interface.IsPedOutput)
            {
                rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPedestrians") as string));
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
                // Pedestrian speed uses the same speed unit as vehicles, while distance and time
                // use pedestrian units.
                rowTravelSpeed.Cells.Add(createValueCell(outputNwPed.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelSpeed.Cells.Add(createUnitCell(unitSpeed));
                rowTravelDistanceTotal.Cells.Add(createValueCell(outputNwPed.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelDistanceTotal.Cells.Add(createUnitCell(unitPedDistance_H));
                rowTravelTimeTotal.Cells.Add(createValueCell(outputNwPed.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelTimeTotal.Cells.Add(createUnitCell(unitPedH_H));
                rowDesiredSpeed.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowDesiredSpeed.Cells.Add(createUnitCell(""));
                rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator2.Cells.Add(createUnitCell(""));
                rowDemandFlowsTotal.Cells.Add(createValueCell(outputNwPed.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowDemandFlowsTotal.Cells.Add(createUnitCell(unitPed_H));
                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNwPed.ArrivalFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitPed_H));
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
                // Pedestrian control delay total is in pedestrian-hours per hour, while the
                // average is in seconds like the vehicle rows.
                rowControlDelayTotal.Cells.Add(createValueCell(outputNwPed.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowControlDelayTotal.Cells.Add(createUnitCell(unitPedH_H));
                rowControlDelayAverage.Cells.Add(createValueCell(outputNwPed.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayAverage.Cells.Add(createUnitCell(unitSec));
                rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstLane.Cells.Add(createUnitCell(""));

                // Version 9.0 output does not include this measure, so blank it out
                if (version == "9.0")
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(outputNwPed.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitSec));
                }

                rowGeometricDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowGeometricDelayAverage.Cells.Add(createUnitCell(""));
                rowStoplineDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowStoplineDelayAverage.Cells.Add(createUnitCell(""));
                rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator4.Cells.Add(createUnitCell(""));
                rowQueueStorageRatioMax.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowQueueStorageRatioMax.Cells.Add(createUnitCell(""));
                // Stops, stop rate, proportion queued and performance index are reported for
                // pedestrians; queue and delay breakdown rows stay empty.
                rowTotalEffectiveStops.Cells.Add(createValueCell(outputNwPed.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowTotalEffectiveStops.Cells.Add(createUnitCell(unitPed_H));
                rowEffectiveStopRate.Cells.Add(createValueCell(outputNwPed.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowEffectiveStopRate.Cells.Add(createUnitCell(""));
                rowProportionQueued.Cells.Add(createValueCell(outputNwPed.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowProportionQueued.Cells.Add(createUnitCell(""));
                rowSummaryPerformanceIndex.Cells.Add(createValueCell(outputNwPed.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
                rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator5.Cells.Add(createUnitCell(""));
                // Operating cost uses the same formatted cost unit as the vehicle column.
                rowOperatingCostTotal.Cells.Add(createValueCell(outputNwPed.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowOperatingCostTotal.Cells.Add(createUnitCell(unitCost_H));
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
                // Two columns for this block: value and unit.
                numCols += 2;
            }

            #endregion

            #region Persons

            // Unlike pedestrians, the person columns need only person output and the user's
            // person output option.
            Output_network_person outputNwPers = Output.Output_network_persons.FirstOrDefault();

            // Same layout as the pedestrian block, with person units. Fuel and emission rows stay
            // empty, and numCols grows by 2 when the block is shown.
            if (outputNwPers != null && UserSettingsManager.Options_Interface.IsPersonOutput)
            {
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
                // Person travel speed shares the network speed unit; distance and time use the
                // person units chosen earlier.
                rowTravelSpeed.Cells.Add(createValueCell(outputNwPers.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelSpeed.Cells.Add(createUnitCell(unitSpeed));
                rowTravelDistanceTotal.Cells.Add(createValueCell(outputNwPers.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelDistanceTotal.Cells.Add(createUnitCell(unitPersDistance_H));
                rowTravelTimeTotal.Cells.Add(createValueCell(outputNwPers.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelTimeTotal.Cells.Add(createUnitCell(unitPersH_H));
                rowDesiredSpeed.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowDesiredSpeed.Cells.Add(createUnitCell(""));
                rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator2.Cells.Add(createUnitCell(""));
                rowDemandFlowsTotal.Cells.Add(createValueCell(outputNwPers.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowDemandFlowsTotal.Cells.Add(createUnitCell(unitPers_H));
                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNwPers.ArrivalFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitPers_H));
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
                rowControlDelayTotal.Cells.Add(createValueCell(outputNwPers.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowControlDelayTotal.Cells.Add(createUnitCell(unitPersH_H));
                rowControlDelayAverage.Cells.Add(createValueCell(outputNwPers.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayAverage.Cells.Add(createUnitCell(unitSec));
                rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstLane.Cells.Add(createUnitCell(""));

                // Version 9.0 output does not include this measure, so blank it out
                if (version == "9.0")
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                else
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(outputNwPers.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitSec));
                }

                rowGeometricDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowGeometricDelayAverage.Cells.Add(createUnitCell(""));
                rowStoplineDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowStoplineDelayAverage.Cells.Add(createUnitCell(""));
                rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator4.Cells.Add(createUnitCell(""));
                rowQueueStorageRatioMax.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowQueueStorageRatioMax.Cells.Add(createUnitCell(""));
                // Person stops use the persons-per-hour unit, matching the person flow rows.
                rowTotalEffectiveStops.Cells.Add(createValueCell(outputNwPers.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowTotalEffectiveStops.Cells.Add(createUnitCell(unitPers_H));
                rowEffectiveStopRate.Cells.Add(createValueCell(outputNwPers.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowEffectiveStopRate.Cells.Add(createUnitCell(""));
                rowProportionQueued.Cells.Add(createValueCell(outputNwPers.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowProportionQueued.Cells.Add(createUnitCell(""));
                rowSummaryPerformanceIndex.Cells.Add(createValueCell(outputNwPers.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
                rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator5.Cells.Add(createUnitCell(""));
                rowOperatingCostTotal.Cells.Add(createValueCell(outputNwPers.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowOperatingCostTotal.Cells.Add(createUnitCell(unitCost_H));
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
                numCols += 2;
            }

            #endregion

            /// Column widths
            for (int col = 2; col < numCols; col++)
                ((TableColumnEnhanced)tableHourly.Columns.ElementAt(col)).PreferredWidth = new GridLength(0.0, GridUnitType.Auto);

            // Hide remaining columns
            if (numCols != 19)
            {
                // Columns numCols to 18 are collapsed to zero width; the loop just above set
                // columns 2 to numCols-1 to Auto. Example: two class columns plus pedestrians give
                // numCols 3+2+2 = 7, so columns 2 to 6 size to their content and 7 to 18 are
                // hidden. Column 19 is then fixed at 5, so the table must define at least 20
                // columns.
                for (int col = numCols; col <= 18; col++)
                    ((TableColumnEnhanced)tableHourly.Columns.ElementAt(col)).PreferredWidth = new GridLength(0.0);
            }

            ((TableColumnEnhanced)tableHourly.Columns.ElementAt(19)).PreferredWidth = new GridLength(5.0);

            /// Footnotes
            if (UserRepTemplateReportFragment != null)
            {
                // When a report template fragment is present, it decides footnote visibility;
                // otherwise the standard report setting for report 202, fragment 20201, is used.
                bool? footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible;
                if (footnotesVisible.Value)
                {
                    // The description is rebuilt and the footnote rows are cleared before being
                    // refilled, so repeated rebuilds do not stack rows.
                    generateReportDescription();
                    tablerowgroupHourlySpecialFootNote.Rows.Clear();
                    PopulateFootnotes(tablerowgroupHourlySpecialFootNote, fnDict);
                }
                else
                {
                    // Hidden footnotes clear both the description rows and the footnote rows, so
                    // content from an earlier rebuild does not remain.
                    rowgroupLOSMethodDescrip.Rows.Clear();
                    tablerowgroupHourlySpecialFootNote.Rows.Clear();
                }
            }
            else if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 202).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 20201).FootnotesVisible)
            {
                generateReportDescription();
                tablerowgroupHourlySpecialFootNote.Rows.Clear();
                PopulateFootnotes(tablerowgroupHourlySpecialFootNote, fnDict);
            }
            else
            {
                // Same clearing as the template branch, for when the standard setting hides
                // footnotes.
                rowgroupLOSMethodDescrip.Rows.Clear();
                tablerowgroupHourlySpecialFootNote.Rows.Clear();
            }

            // The operating-cost unit mark follows the site cost-unit check made at the start of
            // the rebuild.
            if (showFootnote)
                RunHourlyUnitCostNote.Text = "*";
            else
                RunHourlyUnitCostNote.Text = "";
        }

        /// <summary>
        /// Looks up the display text for a network LOS code in resources, e.g. code 2 reads key
        /// 'enumLOS_Network_2'. Returns null when no string resource has that key.
        /// </summary>
        private string LOStoStr_Network(int los)
        {
            string s = TryFindResource(string.Format("enumLOS_Network_{0}", los)) as string;
            return s;
        }

        /// <summary>
        /// Generates the footnote at the top of the report
        /// </summary>
        private void generateReportDescription()
        {
            Paragraph par1;
            Paragraph par2;
            TableRow row;
            Output_network_vehicle outputNwVeh;

            // Rows are cleared first because this runs on every rebuild. The model row is always
            // added first, and the LOS method and arrival flow notes always come last.
            rowgroupLOSMethodDescrip.Rows.Clear();
            AlroVex.SI.UI.Reports.ReportCommon.AddRowNetworkModel(Network, rowgroupLOSMethodDescrip);

            // Convergence notes apply only when sites are connected by network legs
            if (Network.NetworkSites.Count(nwsite =>
                    nwsite.HasNwLegConnection) > 0)
            {
                // For multiple iteration networks, display the iteration profile
                if (Output.IterationsCount > 0)
                {
                    // The iteration line shows the iteration count against the maximum for the
                    // convergence method: MaxIterations for loop dilation and
                    // TwoLoops_OuterMaxIterations for the other methods.
                    par2 = new Paragraph();
                    if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.LoopDilation)
                        par2.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_NumIterationStrFormat") as string, Output.IterationsCount, Network.MaxIterations)));
                    else
                        par2.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_NumOuterIterationStrFormat") as string, Output.IterationsCount, Network.TwoLoops_OuterMaxIterations)));

                    // Each note is a one-cell row added in the order written, which sets its
                    // position in the description.
                    TableRow row2 = new TableRow();
                    row2.Cells.Add(new TableCell(par2));
                    rowgroupLOSMethodDescrip.Rows.Add(row2);
                }

                // Stopping condition
                par1 = new Paragraph();
                // The stopping percentage shown is StoppingDxPercent for loop dilation and
                // TwoLoops_StoppingPercent for any other method.
                par1.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_PercentageStoppingConditionStrFormat") as string, Network.ConvergenceMethod != enumSINetworkConvergenceMethods.LoopDilation ? Network.TwoLoops_StoppingPercent.ToString() : Network.StoppingDxPercent.ToString())));
                row = new TableRow();
                row.Cells.Add(new TableCell(par1));
                rowgroupLOSMethodDescrip.Rows.Add(row);

                // These convergence figures come from Output.OutputNetworkVehicle, not from the
                // first entry of Output_network_vehicles used in the table.
                outputNwVeh = Output.OutputNetworkVehicle;

                // Model accuracy
                par1 = new Paragraph();
                // Under loop dilation the format takes the prev2, prev and current values, plus a
                // fourth for the final run when ApplyFinalRun is set. Other methods always use the
                // three-value outer format. The control delay and speed efficiency notes below
                // follow the same pattern.
                if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.LoopDilation)
                {
                    if (Network.ApplyFinalRun == false)
                        par1.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ModelAccuracy_no_FinalRun_StrFormat") as string, outputNwVeh.Max_dx_percent_prev2, outputNwVeh.Max_dx_percent_prev, outputNwVeh.Max_dx_percent)));
                    else
                        par1.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ModelAccuracyStrFormat") as string, outputNwVeh.Max_dx_percent_prev2, outputNwVeh.Max_dx_percent_prev, outputNwVeh.Max_dx_percent, outputNwVeh.Max_dx_percent_final)));
                }
                else
                    par1.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterModelAccuracyStrFormat") as string, outputNwVeh.Max_dx_percent_prev2, outputNwVeh.Max_dx_percent_prev, outputNwVeh.Max_dx_percent)));

                // Row added after the stopping condition, so accuracy follows it in the
                // description.
                row = new TableRow();
                row.Cells.Add(new TableCell(par1));
                rowgroupLOSMethodDescrip.Rows.Add(row);

                // Control delay change
                par1 = new Paragraph();
                // Same method and final-run choice as the accuracy note, with control delay
                // changes as the values.
                if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.LoopDilation)
                {
                    if (Network.ApplyFinalRun == false)
                        par1.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ControlDelayAvgPctChange_no_FinalRun_StrFormat") as string, outputNwVeh.DiffDelayControlAveragePctPrev2, outputNwVeh.DiffDelayControlAveragePctPrev, outputNwVeh.DiffDelayControlAveragePct)));
                    else
                        par1.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ControlDelayAvgPctChangeStrFormat") as string, outputNwVeh.DiffDelayControlAveragePctPrev2, outputNwVeh.DiffDelayControlAveragePctPrev, outputNwVeh.DiffDelayControlAveragePct, outputNwVeh.DiffDelayControlAveragePctFinal)));
                }
                else
                    par1.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterControlDelayAvgPctChangeStrFormat") as string, outputNwVeh.DiffDelayControlAveragePctPrev2, outputNwVeh.DiffDelayControlAveragePctPrev, outputNwVeh.DiffDelayControlAveragePct)));

                row = new TableRow();
                row.Cells.Add(new TableCell(par1));
                rowgroupLOSMethodDescrip.Rows.Add(row);

                // Speed efficiency change
                par1 = new Paragraph();
                // Same choice again, with speed efficiency changes as the values.
                if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.LoopDilation)
                {
                    if (Network.ApplyFinalRun == false)
                        par1.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_SpeedEfficiencyPctChange_no_FinalRun_StrFormat") as string, outputNwVeh.DiffSpeedEfficiencyPctPrev2, outputNwVeh.DiffSpeedEfficiencyPctPrev, outputNwVeh.DiffSpeedEfficiencyPct)));
                    else
                        par1.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_SpeedEfficiencyPctChangeStrFormat") as string, outputNwVeh.DiffSpeedEfficiencyPctPrev2, outputNwVeh.DiffSpeedEfficiencyPctPrev, outputNwVeh.DiffSpeedEfficiencyPct, outputNwVeh.DiffSpeedEfficiencyPctFinal)));
                }
                else
                    par1.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterSpeedEfficiencyPctChangeStrFormat") as string, outputNwVeh.DiffSpeedEfficiencyPctPrev2, outputNwVeh.DiffSpeedEfficiencyPctPrev, outputNwVeh.DiffSpeedEfficiencyPct)));

                row = new TableRow();
                row.Cells.Add(new TableCell(par1));
                rowgroupLOSMethodDescrip.Rows.Add(row);

                // Model variability index
                par1 = new Paragraph();
                // The variability index has a single value; only the resource key differs between
                // loop dilation and the other methods.
                if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.LoopDilation)
                    par1.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ModelVariabilityIndex") as string, outputNwVeh.NwModel_vari_index)));
                else
                    par1.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterModelVariabilityIndex") as string, outputNwVeh.NwModel_vari_index)));

                row = new TableRow();
                row.Cells.Add(new TableCell(par1));
                rowgroupLOSMethodDescrip.Rows.Add(row);
            }

            // Added whether or not convergence notes were written.
            AlroVex.SI.UI.Reports.ReportCommon.AddRowNetworkLOSMethod(Network, rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowArrivalFlowsNote2(rowgroupLOSMethodDescrip);
        }

        /// <summary>
        /// Adds a new footnote with a superscript character
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Repeats return early, so the first text stored for a key stays.
            if (fnDict.ContainsKey(key)) return;

            // Only the keys '*' and '1' to '5' are stored, with their text from
            // 'reportNetworkSummaryFootnote_' followed by the key; any other key is ignored.
            switch (key)
            {
                case "*":
                case "1":
                case "2":
                case "3":
                case "4":
                case "5":
                    fnDict.Add(key, TryFindResource(string.Format("reportNetworkSummaryFootnote_{0}", key)) as string);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Writes digit keys before the rest. Each group is sorted by key and then stably re-sorted
        /// by length, so keys order by length first and by key second: '1', '3', '5', and then '*'.
        /// </summary>
        protected void PopulateFootnotes(TableRowGroup rowgroup, SortedDictionary<string, string> fnDict)
        {
            foreach (var i in
                    from i in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length)
                    where i.Key.All(char.IsDigit)
                    select i)
            {
                AddNewFootNoteRow(i, rowgroup);
            }
            // Non-digit keys such as '*' form the second group, so they always follow the numbered
            // notes.
            foreach (var i in
                    from i in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length)
                    where !i.Key.All(char.IsDigit)
                    select i)
            {
                AddNewFootNoteRow(i, rowgroup);
            }
        }

        /// <summary>
        /// Adds one row with two cells: the key, coloured with the footnote superscript brush, and
        /// the footnote text, both left-aligned.
        /// </summary>
        private void AddNewFootNoteRow(KeyValuePair<string, string> kvp, TableRowGroup rowgroup)
        {
            TableRow dataRow = new TableRow();
            Paragraph dataRunTotalCell = new Paragraph(new Run(kvp.Key));
            dataRunTotalCell.Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as System.Windows.Media.Brush;
            dataRunTotalCell.TextAlignment = TextAlignment.Left;
            dataRow.Cells.Add(new TableCell(dataRunTotalCell));

            // The value is the resource text stored by addFootnote, which is null when that
            // resource is missing.
            Paragraph dataRunTotalValueCell = new Paragraph(new Run(kvp.Value));
            dataRunTotalValueCell.TextAlignment = TextAlignment.Left;
            dataRow.Cells.Add(new TableCell(dataRunTotalValueCell));
            rowgroup.Rows.Add(dataRow);
        }
    }
}
