/*
 * Builds a WPF flow-document table of route performance results: one units column, an "All MCs"
 * vehicle column, one column per selected movement class, and optional value-and-unit column pairs
 * for pedestrians and persons. Changes to the scheme, to the report template fragment or to four
 * user-settings events all lead to CreateDocumentContent, which rebuilds the table from scratch.
 * That method first trims each table row back to its label cell. It then adds cells row by row in
 * a fixed order, so cell positions line up across rows, and counts the columns it filled in
 * columnCount to size the table's columns. Footnote keys are collected in a sorted dictionary
 * while cells are built and are rendered at the end, together with the method description rows
 * from generateReportDescription.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.AssignRouteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignRouteSummaryHourlyFlowDoc.xaml
    /// </summary>
    public partial class AssignRouteSummaryHourlyFlowDoc : BaseRouteOutputFlowDocument 
    {
        /// <summary>
        /// Styles looked up once in the constructor by resource key; TryFindResource returns null
        /// for a key it cannot resolve, so each field is null if its style is not defined.
        /// </summary>
        Style _styleOutputReportParagraphHeader;
        Style _styleBlockValue;
        Style _styleBlockValue2;
        Style _styleBlockUnit;

        /// <summary>
        /// Placeholder text for values that are not available, read from the "reportValueNAText"
        /// resource; it is null if that resource is missing or is not a string.
        /// </summary>
        string _strNA;

        /// <summary>
        /// InitializeComponent runs before any TryFindResource call, so resources declared in the
        /// XAML are already reachable when the cached styles and the NA text are looked up.
        /// </summary>
        public AssignRouteSummaryHourlyFlowDoc()
        {
            InitializeComponent();

            // Shortcuts - better performance
            _styleOutputReportParagraphHeader = this.TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = this.TryFindResource("styleBlockValue") as Style;
            _styleBlockValue2 = this.TryFindResource("styleBlockValue2") as Style;
            _styleBlockUnit = this.TryFindResource("styleBlockUnit") as Style;

            // The "as string" cast gives null instead of throwing if the resource exists but holds
            // a different type.
            _strNA = this.TryFindResource("reportValueNAText") as string;
        }

        /// <summary>
        /// Keeps the four user-settings subscriptions tied to the current scheme: it detaches them
        /// for the old value, lets the base class process the change, and attaches them again only
        /// if a new scheme was set.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The same handler is attached with += each time a scheme is assigned, so removing it
            // first prevents it being attached twice and the document from being rebuilt twice per
            // settings change.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }

            // The base call sits between the unsubscribe and the subscribe steps; any rebuild it
            // triggers happens while this document is not yet listening to the settings events.
            base.AssignSchemePropertyChanged(args);

            // When the scheme is cleared, the document stays unsubscribed and is not rebuilt by
            // later settings changes.
            if (args.NewValue == null) return;

            // Pedestrian/person output, standard report movement-class selection, special-result
            // highlighting and leg order changes all lead to the same full rebuild, because each
            // of them affects which columns, values, footnotes or highlights appear.
            UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;

        }

        /// <summary>
        /// After the base class stores the new template fragment, the content is rebuilt so the
        /// footnote visibility from that fragment is applied.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        /// <summary>
        /// Shared handler for the four settings events; it ignores the sender and arguments and
        /// regenerates the whole table.
        /// </summary>
        private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(
          object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Regenerates the whole table in the same way as the other settings handler.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(
           object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the table in stages: clear old cells, resolve unit strings, fill the units
        /// column, the All MCs column, the per-movement-class columns, then the pedestrian and
        /// person pairs, size the columns, and finally write footnotes. Each stage adds exactly one
        /// cell per row in the same order, which keeps the columns aligned; a new row must get its
        /// cell in every stage.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Any missing input returns before anything is cleared, so the previously built
            // content stays on screen unchanged.
            if (Output == null) return; // Occurs before outputs read from database
            if (Route == null) return;
            if (AssignScheme == null) return;

            // Collects footnote keys and their resource texts while cells are built; keys are kept
            // in sorted order by the dictionary's default string comparer, and addFootnote ignores
            // repeats.
            SortedDictionary<string, string> footnoteDictionary = new SortedDictionary<string, string>();

            #region Init

            // Sites with a cost unit different from the network cost unit
            bool isCostUnitDifferent = false;
            // Any route site whose cost unit differs from the network's sets the flag and
            // registers the "*" footnote; with several such sites the footnote is still stored
            // once because addFootnote skips existing keys.
            foreach (RouteNwSite rns in Route.RouteNwSites)
            {
                if (rns.NetworkSite.Site.Costunit != Route.Network.CostUnit)
                {
                    isCostUnitDifferent = true;
                    addFootnote(footnoteDictionary, "*");
                }
            }

            // Remove previous content
            if (rowTableHeader.Cells.Count > 1)
            {
                // RemoveRange starts at index 1, so the first cell of each row (its label) is kept
                // and only the generated cells from the previous build are removed.
                rowTableHeader.Cells.RemoveRange(1, rowTableHeader.Cells.Count - 1);
            }

            // Only rows inside tablerowgroupHourly, plus the header and footer rows handled
            // separately, are trimmed; generated cells are added to those rows below.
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

            // Three is the label column, the units column and the All MCs column. Each
            // movement-class column adds one and each pedestrian or person section adds two, for
            // example 3 + 2 classes + 2 for pedestrians = 7, which is then used to size the
            // table's columns.
            int columnCount = 3; // init columnCount; extra columns added later as appropriate

            // Units
            string unitstring_Veh_H = this.TryFindResource("unitstring_Veh_H") as String;
            string unitstring_VehH_H = this.TryFindResource("unitstring_VehH_H") as String;
            string unitstring_Ped_H = this.TryFindResource("unitstring_Ped_H") as String;
            string unitstring_PedH_H = this.TryFindResource("unitstring_PedH_H") as String;
            string unitstring_Pers_H = this.TryFindResource("unitstring_Pers_H") as String;
            string unitstring_PersH_H = this.TryFindResource("unitstring_PersH_H") as String;
            string unitstring_Sec = this.TryFindResource("unitstring_Sec") as String;
            string unitstring_Percentage = this.TryFindResource("unitstring_Percentage") as string;
            // The dollar unit resource is a format string and the network's cost unit is placed
            // into it, so the operating cost unit follows the network's currency unit.
            string unitstring_Dollar_H = String.Format(this.TryFindResource("unitstring_Dollar_H") as String, Route.Network.CostUnit);
            string unitstring_Kg_H = this.TryFindResource("unitstring_Kg_H") as string;

            string unitstring_Speed, unitstring_Fuel_H, unitstring_FuelEconomy,
                unitstring_VehDistance_H, unitstring_PedDistance_H, unitstring_PersDistance_H;

            // US networks get mile and gallon based units; any other Units value gets the
            // kilometre and litre based set.
            if (Route.Network.Units == (int)enumUnits.US)
            {
                unitstring_Speed = this.TryFindResource("unitstring_Mph") as String;
                unitstring_Fuel_H = this.TryFindResource("unitstring_Gal_H") as String;
                unitstring_VehDistance_H = this.TryFindResource("unitstring_VehMile_H") as String;
                unitstring_PedDistance_H = this.TryFindResource("unitstring_PedMile_H") as String;
                unitstring_PersDistance_H = this.TryFindResource("unitstring_PersMile_H") as String;
                unitstring_FuelEconomy = this.TryFindResource("unitstring_FuelEconomy_us") as String;
            }
            else
            {
                unitstring_Speed = this.TryFindResource("unitstring_Km_H") as String;
                unitstring_Fuel_H = this.TryFindResource("unitstring_L_H") as String;
                unitstring_VehDistance_H = this.TryFindResource("unitstring_VehKm_H") as String;
                unitstring_PedDistance_H = this.TryFindResource("unitstring_PedKm_H") as String;
                unitstring_PersDistance_H = this.TryFindResource("unitstring_PersKm_H") as String;
                unitstring_FuelEconomy = this.TryFindResource("unitstring_FuelEconomy_metric") as String;
            }
            #endregion

            #region Populate Interface and Common Output

            // When HasExternalApproaches returns false this flag is true, and the entry and
            // midblock flow rows then show "NA" with a blank unit instead of the computed totals.
            bool isExternal = !Route.HasExternalApproaches();

            // These route-wide totals are computed once for the All MCs column; per-class totals
            // are computed separately inside the movement-class loop.
            float demandFlowEntryTotal = Output.CalculateDemandFlowEntryTotal_Veh();
            float midblockInflowTotal = Output.CalculateMidblockInflowTotal_Veh();
            float midblockOutflowTotal = Output.CalculateMidblockOutflowTotal_Veh();

            runRouteTravelSpeedTitle.Text = this.TryFindResource("reportIntersectionSummaryTravelSpeed") as string;
            runRouteTravelDistanceTitle.Text = this.TryFindResource("reportIntersectionSummaryTravelDistanceTotal") as string;
            runRouteTravelTimeTitle.Text = this.TryFindResource("reportIntersectionSummaryTravelTimeTotal") as string;

            // The first vehicle record is read without a null check later in this method, so the
            // output is expected to hold at least one vehicle record.
            Output_network_vehicle outputNwVeh = Output.Output_network_vehicles.FirstOrDefault();

            // Pedestrian output is only read when at least one route site is signalised and has
            // running-movement pedestrians; otherwise it stays null and the pedestrian columns are
            // skipped.
            Output_network_pedestrian outputILPed = null;
            if (Route.RouteNwSites.Any(s => s.NetworkSite.Site.IsSignals && s.NetworkSite.Site.HasRunningMovementPeds))
            {
                outputILPed = Output.Output_network_pedestrians.FirstOrDefault();
            }

            // Person output is read unconditionally; the person columns still depend on the user
            // option checked below.
            Output_network_person outputILPers = Output.Output_network_persons.FirstOrDefault();

            // Deferred query over the user's class selection for report 302; it is re-evaluated
            // each time it is enumerated, including in Intersect and Contains below.
            IEnumerable<int> selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 302 && mc.IsSelected)
                .Select(mc => mc.MC_class);

            // Defaults used unless the route's summary option selects the approach or site
            // variants below.
            IEnumerable<int> includedMovementClasses = Route.IncludedMCClasses;
            IEnumerable<Route_mc> includedRouteMCs = Route.IncludedRouteMCs;

            // Summary option
            switch (Route.RouteSummaryOption)
            {
                // Summary option 2 replaces both the class list and the route movement-class
                // records with their approach variants.
                case 2: // Approaches
                    includedMovementClasses = Route.IncludedMCClasses_OutputOptionApproach;
                    includedRouteMCs = Route.IncludedRouteMCs_OutputOptionApproach;
                    break;

                // Summary option 3 uses the site variants; any other option value leaves the
                // defaults in place.
                case 3: // Sites
                    includedMovementClasses = Route.IncludedMCClasses_OutputOptionSite;
                    includedRouteMCs = Route.IncludedRouteMCs_OutputOptionSite;
                    break;
            }

            // Keeps selected classes that the route includes, without duplicates and in selection
            // order. Example: selected {0, 1, 3} and included {1, 2, 3} give [1, 3].
            List<int> routeSelectedMovementClasses = selectedMovementClasses.Intersect(includedMovementClasses).ToList();

            // Class 0 is kept whenever the user selected it, even if the route does not list it;
            // the example above becomes [1, 3, 0]. The per-class loop skips 0, so it adds no
            // column.
            if (selectedMovementClasses.Contains(0))
            {
                routeSelectedMovementClasses.Add(0);
            }

            // Selected movement classes with output whose desired speed method is 0
            Func<Route_mc, bool> isFootnotedDesiredSpeedMC = m => m.DesiredSpeedMethod == 0 &&
                routeSelectedMovementClasses.Contains(m.MC_class) &&
                outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => o.MC_class == m.MC_class) != null;

            // Set below from the vehicle output; it controls whether the All MCs speed efficiency
            // cell carries an empty footnote slot.
            bool anySpeedEfficiencyFlag = false;

            // Convert old outputs to v9.0?
            string genByVersion = (Output.GeneratedByVersion.Length < 3) ? Output.GeneratedByVersion : Output.GeneratedByVersion.Substring(0, 3);

            #endregion

            #region Units column

            // Header cell for the units column at index 1, right after the label cell kept by the
            // clearing step.
            rowTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left, true));

            // Dimensionless rows and separators still get an empty unit cell so their later value
            // cells stay in the same columns as the other rows.
            rowNetworkLOS.Cells.Add(createUnitCell(""));
            rowSpeedEfficiency.Cells.Add(createUnitCell(""));
            rowTravelTimeIndex.Cells.Add(createUnitCell(""));
            rowCongestionCoefficient.Cells.Add(createUnitCell(""));

            rowHourlySeparator1.Cells.Add(createUnitCell(""));

            rowTravelSpeed.Cells.Add(createUnitCell(unitstring_Speed));
            rowTravelDistanceTotal.Cells.Add(createUnitCell(unitstring_VehDistance_H));
            rowTravelTimeTotal.Cells.Add(createUnitCell(unitstring_VehH_H));

            // The desired-speed unit cell gets an empty superscript slot when all included route
            // classes use desired speed method 0, or when any of them is method 0, selected for
            // this report and has an output record (the isFootnotedDesiredSpeedMC test). The same
            // two conditions decide the footnoted value cells below.
            if (includedRouteMCs.All(m => m.DesiredSpeedMethod == 0) || includedRouteMCs.Any(isFootnotedDesiredSpeedMC))
            {
                // A top margin of 4 goes with the superscripted cell variants and 0 with the plain
                // ones; the desired-speed paragraph is set again by the value cells further down.
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createUnitCellWithEmptySuperscript(unitstring_Speed));
            }
            else
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                rowDesiredSpeed.Cells.Add(createUnitCell(unitstring_Speed));
            }

            rowHourlySeparator2.Cells.Add(createUnitCell(""));
            rowDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Veh_H));
            rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitstring_Veh_H));
            // Entry and midblock flow rows drop their unit when isExternal is true, matching the
            // "NA" values written below.
            rowDemandFlowEntryTotal.Cells.Add(createUnitCell(isExternal ? "" : unitstring_Veh_H));
            rowMidblockInflowTotal.Cells.Add(createUnitCell(isExternal ? "" : unitstring_Veh_H));
            rowMidblockOutflowTotal.Cells.Add(createUnitCell(isExternal ? "" : unitstring_Veh_H));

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

            // The footer row gets a blank units cell like the separators so its column count
            // matches.
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            #endregion

            #region All movement classes

            // LOS footnote options
            string losFootnote = "";
            string desiredSpeedFootnote = "";

            // LOS footnote key "2" is registered only when the vehicle output marks LOS as
            // highlighted; the same string is then used to choose footnoted LOS cells for the All
            // MCs column and each class column.
            if (outputNwVeh.Is_LOS_highlighted)
            {
                losFootnote = "2";
                addFootnote(footnoteDictionary, losFootnote);
            }

            // Header for the first value column, index 2 in each row.
            rowTableHeader.Cells.Add(createTableHeaderCell("All MCs", 1, TextAlignment.Right, false));

            // LOS highlighting needs both the output flag and the user's interface option; either
            // one false gives a plain cell.
            bool highlightLOS = outputNwVeh.Is_LOS_highlighted ? UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted : false;

            // The footnoted LOS cell carries key "2" as its superscript, and the paragraph margin
            // is raised to 4 to match.
            if (losFootnote == "2")
            {
                paragraphNetworkLOS.Margin = new Thickness(0, 4, 0, 0);
                rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(outputNwVeh.LevelOfService), losFootnote, highlightLOS));
            }
            else
            {
                rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(outputNwVeh.LevelOfService), highlightLOS));
            }

            // True when any selected class with an output record has speed efficiency flag 1;
            // class 0 counts here too if it appears among the output records.
            anySpeedEfficiencyFlag = outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.Any(o => o.SpeedEfficiencyFlag == 1 && routeSelectedMovementClasses.Contains(o.MC_class));

            // With a flagged class present, the All MCs cell takes an empty footnote string so its
            // layout matches the class cells that carry footnotes 3 or 4.
            if (anySpeedEfficiencyFlag)
            {
                paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                rowSpeedEfficiency.Cells.Add(createValueCell(outputNwVeh.SpeedEfficiency.ToString("F2"), "", false));
            }
            else
            {
                paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
                // No flagged class: plain superscript cell and a zero top margin.
                rowSpeedEfficiency.Cells.Add(createValueCell(outputNwVeh.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
            }

            rowTravelTimeIndex.Cells.Add(createValueCell(outputNwVeh.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowCongestionCoefficient.Cells.Add(createValueCell(outputNwVeh.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));

            rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            rowTravelSpeed.Cells.Add(createValueCell(outputNwVeh.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelDistanceTotal.Cells.Add(createValueCell(outputNwVeh.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelTimeTotal.Cells.Add(createValueCell(outputNwVeh.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // Three cases for desired speed: all included classes on method 0 adds footnote "5" to
            // the All MCs cell; only some footnoted classes gives an empty footnote slot;
            // otherwise a plain cell.
            if (includedRouteMCs.All(m => m.DesiredSpeedMethod == 0))
            {
                desiredSpeedFootnote = "5";
                addFootnote(footnoteDictionary, desiredSpeedFootnote);
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                // The network-level desired speed is shown with one decimal, for example 48.25
                // becomes "48.3".
                rowDesiredSpeed.Cells.Add(createValueCell(outputNwVeh.DesiredSpeed.ToString("F1"), desiredSpeedFootnote, false));
            }
            else if (includedRouteMCs.Any(isFootnotedDesiredSpeedMC))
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

            rowDemandFlowsTotal.Cells.Add(createValueCell(outputNwVeh.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));

            // Flows are compared after rounding to whole vehicles, so small fractional gaps are
            // not highlighted. Example: demand 1234.4 and arrival 1233.6 both round to 1234 and
            // are not highlighted; 1234.6 and 1234.4 round to 1235 and 1234, and arrival is
            // highlighted if the user enabled special-result highlighting.
            if (Math.Round((double)outputNwVeh.DemandFlowTotal, 0) != Math.Round((double)outputNwVeh.ArrivalFlowTotal, 0))
            {
                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNwVeh.ArrivalFlowTotal.ToString("F0"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
            }
            else
            {
                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNwVeh.ArrivalFlowTotal.ToString("F0"), false));
            }

            // With isExternal true the text "NA" is written in place of the computed total.
            rowDemandFlowEntryTotal.Cells.Add(createValueCell(isExternal ? "NA" : demandFlowEntryTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowMidblockInflowTotal.Cells.Add(createValueCell(isExternal ? "NA" : midblockInflowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowMidblockOutflowTotal.Cells.Add(createValueCell(isExternal ? "NA" : midblockOutflowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));

            rowPercentHV.Cells.Add(createValueCell(outputNwVeh.DemandFlow_HV_pct.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowPercentHV_Arrival.Cells.Add(createValueCell(outputNwVeh.ArrivalFlow_HV_pct.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowDegSat.Cells.Add(createValueCell(outputNwVeh.DegreeSaturation.ToString("F3"), enumSITableCellSuperscript.Superscript));

            rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            rowControlDelayTotal.Cells.Add(createValueCell(outputNwVeh.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowControlDelayAverage.Cells.Add(createValueCell(outputNwVeh.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // genByVersion is the first three characters of the generator version, or the whole
            // string if shorter, so "9.0.5" gives "9.0". For such outputs the worst-lane and
            // worst-movement rows show "-".
            if (genByVersion == "9.0")
            {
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

            // A maximum queue storage ratio of -1 or less is shown as "-"; zero and above are
            // printed with two decimals, for example 0 gives "0.00".
            if (outputNwVeh.QueueStorageRatioMaximum > -1)
            {
                rowQueueStorageRatioMax.Cells.Add(createValueCell(outputNwVeh.QueueStorageRatioMaximum.ToString("F2"), enumSITableCellSuperscript.Superscript));
            }
            else
            {
                rowQueueStorageRatioMax.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
            }

            rowTotalEffectiveStops.Cells.Add(createValueCell(outputNwVeh.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowEffectiveStopRate.Cells.Add(createValueCell(outputNwVeh.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowProportionQueued.Cells.Add(createValueCell(outputNwVeh.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(outputNwVeh.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript));

            rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            rowOperatingCostTotal.Cells.Add(createValueCell(outputNwVeh.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));

            rowFuelConsumptionTotal.Cells.Add(createValueCell(outputNwVeh.FuelConsumptionTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowFuelEconomy.Cells.Add(createValueCell(outputNwVeh.FuelEconomy.ToString("F1"), enumSITableCellSuperscript.Superscript));

            rowCarbonDioxideTotal.Cells.Add(createValueCell(outputNwVeh.CarbonDioxideTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
            // Hydrocarbons and NOx use three decimals, carbon monoxide two and carbon dioxide one;
            // each format matches the same row in the per-class columns.
            rowHydrocarbonsTotal.Cells.Add(createValueCell(outputNwVeh.HydrocarbonsTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(outputNwVeh.CarbonMonoxideTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowNOxTotal.Cells.Add(createValueCell(outputNwVeh.NoxTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));

            rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            #endregion

            #region Individual movement classes

            // For outputs whose version prefix is "9.0" no per-class columns are built, so the
            // table ends with the All MCs column before any pedestrian or person pairs.
            if (genByVersion != "9.0")
            {
                foreach (int mc in routeSelectedMovementClasses)
                {
                    // Class 0 is in the list only so it can count in the selection tests above; it
                    // gets no column of its own.
                    if (mc == 0) continue;

                    // The class's output record is dereferenced right away, so each selected class
                    // other than 0 is expected to have a current-version output record.
                    Output_network_vehicle_mc outputVehMC = outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => o.MC_class == mc);

                    // The converter takes the route list and the class number and returns the
                    // column header name; it is created per iteration and used for both the
                    // zero-flow and normal headers.
                    MCClassAndSitesToNameConverter nameConverter = new MCClassAndSitesToNameConverter();
                    object[] nameValues = new object[2] { new List<Route>() { Route }, mc };

                    // Only when demand and arrival flows are both exactly 0 does the column show
                    // "-" values with "0" flows; a class with any non-zero flow falls through to
                    // the full output.
                    if (outputVehMC.DemandFlowTotal == 0 && outputVehMC.ArrivalFlowTotal == 0)
                    {
                        // No flows for this movement class
                        rowTableHeader.Cells.Add(createTableHeaderCell((string)nameConverter.Convert(nameValues, typeof(string), true, CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));

                        rowNetworkLOS.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowSpeedEfficiency.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowTravelTimeIndex.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowCongestionCoefficient.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));

                        rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                        rowTravelSpeed.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowTravelDistanceTotal.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowTravelTimeTotal.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowDesiredSpeed.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));

                        rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                        rowDemandFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                        rowArrivalFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                        rowDemandFlowEntryTotal.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowMidblockInflowTotal.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowMidblockOutflowTotal.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowDegSat.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));

                        rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                        rowControlDelayTotal.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowControlDelayAverage.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowGeometricDelayAverage.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowStoplineDelayAverage.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));

                        rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                        rowQueueStorageRatioMax.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowTotalEffectiveStops.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowEffectiveStopRate.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowProportionQueued.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowSummaryPerformanceIndex.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));

                        rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                        rowOperatingCostTotal.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowFuelConsumptionTotal.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowFuelEconomy.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowCarbonDioxideTotal.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowHydrocarbonsTotal.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowCarbonMonoxideTotal.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        rowNOxTotal.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));

                        rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                        // The zero-flow column still occupies a table column, so columnCount is
                        // increased before moving to the next class.
                        columnCount++;
                        continue;
                    }

                    // Footnote keys are reset per class so one class's footnote does not carry
                    // over to the next column.
                    string speedEfficiencyFootnote = "";
                    desiredSpeedFootnote = "";

                    // Per-class entry and midblock totals, shown only when isExternal is false.
                    float demandFlowEntryTotalMC = Output.CalculateDemandFlowEntryTotal_VehMC(mc);
                    float midblockInflowTotalMC = Output.CalculateMidblockInflowTotal_VehMC(mc);
                    float midblockOutflowTotalMC = Output.CalculateMidblockOutflowTotal_VehMC(mc);

                    rowTableHeader.Cells.Add(createTableHeaderCell((string)nameConverter.Convert(nameValues, typeof(string), true, CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));

                    // When the network LOS is footnoted, class LOS cells get an empty footnote
                    // slot instead of a superscript so their layout matches.
                    if (losFootnote == "2")
                    {
                        rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(outputVehMC.LevelOfService), "", false));
                    }
                    else
                    {
                        rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(outputVehMC.LevelOfService), false));
                    }

                    // The route class record gives the desired speed method and value; the code
                    // dereferences it, so each selected class is expected to appear in
                    // includedRouteMCs.
                    Route_mc routeMC = includedRouteMCs.FirstOrDefault(m => m.MC_class == mc);

                    // Flagged classes get footnote "3" for desired speed method 0 or "4" for
                    // method 1; any other method leaves the footnote empty but still uses the
                    // footnoted cell form.
                    if (outputVehMC.SpeedEfficiencyFlag == 1)
                    {
                        if (routeMC.DesiredSpeedMethod == 0)
                        {
                            speedEfficiencyFootnote = "3";
                            addFootnote(footnoteDictionary, speedEfficiencyFootnote);
                        }
                        else if (routeMC.DesiredSpeedMethod == 1)
                        {
                            speedEfficiencyFootnote = "4";
                            addFootnote(footnoteDictionary, speedEfficiencyFootnote);
                        }

                        // The paragraph margin is shared by all columns of the row and is set
                        // again in each iteration, so the value left after the loop comes from the
                        // last class processed.
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                        rowSpeedEfficiency.Cells.Add(createValueCell(outputVehMC.SpeedEfficiency.ToString("F2"), speedEfficiencyFootnote, false));
                    }
                    else if (outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.Any(o => o.SpeedEfficiencyFlag == 1 && routeSelectedMovementClasses.Contains(o.MC_class)))
                    {
                        // Another selected class is flagged, so this unflagged cell takes an empty
                        // footnote slot to line up with it.
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                        rowSpeedEfficiency.Cells.Add(createValueCell(outputVehMC.SpeedEfficiency.ToString("F2"), "", false));
                    }
                    else
                    {
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
                        rowSpeedEfficiency.Cells.Add(createValueCell(outputVehMC.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    }

                    rowTravelTimeIndex.Cells.Add(createValueCell(outputVehMC.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowCongestionCoefficient.Cells.Add(createValueCell(outputVehMC.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));

                    rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    rowTravelSpeed.Cells.Add(createValueCell(outputVehMC.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowTravelDistanceTotal.Cells.Add(createValueCell(outputVehMC.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowTravelTimeTotal.Cells.Add(createValueCell(outputVehMC.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    // Method 0 classes show the route class's own desired speed value with
                    // footnote "5"; other classes read the desired speed from their output record.
                    if (routeMC.DesiredSpeedMethod == 0)
                    {
                        desiredSpeedFootnote = "5";
                        addFootnote(footnoteDictionary, desiredSpeedFootnote);
                        paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                        rowDesiredSpeed.Cells.Add(createValueCell(routeMC.DesiredSpeed.ToString("F1"), desiredSpeedFootnote, false));
                    }
                    else if (includedRouteMCs.Any(m => m.DesiredSpeedMethod == 0 && routeSelectedMovementClasses.Contains(m.MC_class)))
                    {
                        // At least one selected class uses method 0, so this cell gets an empty
                        // footnote slot to match the footnoted ones.
                        paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                        rowDesiredSpeed.Cells.Add(createValueCell(outputVehMC.DesiredSpeed.ToString("F1"), "", false));
                    }
                    else if (routeMC.DesiredSpeedMethod == 1)
                    {
                        // With no method 0 class selected, a method 1 class gets a plain cell and
                        // a zero top margin.
                        paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                        rowDesiredSpeed.Cells.Add(createValueCell(outputVehMC.DesiredSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }

                    rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    rowDemandFlowsTotal.Cells.Add(createValueCell(outputVehMC.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));

                    // Same whole-vehicle rounding test as the All MCs column, applied to this
                    // class's flows.
                    if (Math.Round((double)outputVehMC.DemandFlowTotal, 0) != Math.Round((double)outputVehMC.ArrivalFlowTotal, 0))
                    {
                        rowArrivalFlowsTotal.Cells.Add(createValueCell(outputVehMC.ArrivalFlowTotal.ToString("F0"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                    }
                    else
                    {
                        rowArrivalFlowsTotal.Cells.Add(createValueCell(outputVehMC.ArrivalFlowTotal.ToString("F0"), false));
                    }

                    // The class totals follow the same "NA" rule as the route totals above.
                    rowDemandFlowEntryTotal.Cells.Add(createValueCell(isExternal ? "NA" : demandFlowEntryTotalMC.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    rowMidblockInflowTotal.Cells.Add(createValueCell(isExternal ? "NA" : midblockInflowTotalMC.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    rowMidblockOutflowTotal.Cells.Add(createValueCell(isExternal ? "NA" : midblockOutflowTotalMC.ToString("F0"), enumSITableCellSuperscript.Superscript));

                    rowDegSat.Cells.Add(createValueCell(outputVehMC.DegreeSaturation.ToString("F3"), enumSITableCellSuperscript.Superscript));

                    rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    rowControlDelayTotal.Cells.Add(createValueCell(outputVehMC.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayAverage.Cells.Add(createValueCell(outputVehMC.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(outputVehMC.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowGeometricDelayAverage.Cells.Add(createValueCell(outputVehMC.DelayGeometricAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowStoplineDelayAverage.Cells.Add(createValueCell(outputVehMC.DelayStoplineAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // Same -1 test as the All MCs column: -1 or less is shown as "-".
                    if (outputVehMC.QueueStorageRatioMaximum > -1)
                    {
                        rowQueueStorageRatioMax.Cells.Add(createValueCell(outputVehMC.QueueStorageRatioMaximum.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        rowQueueStorageRatioMax.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }

                    rowTotalEffectiveStops.Cells.Add(createValueCell(outputVehMC.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    rowEffectiveStopRate.Cells.Add(createValueCell(outputVehMC.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowProportionQueued.Cells.Add(createValueCell(outputVehMC.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowSummaryPerformanceIndex.Cells.Add(createValueCell(outputVehMC.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    rowOperatingCostTotal.Cells.Add(createValueCell(outputVehMC.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));

                    rowFuelConsumptionTotal.Cells.Add(createValueCell(outputVehMC.FuelConsumptionTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowFuelEconomy.Cells.Add(createValueCell(outputVehMC.FuelEconomy.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    rowCarbonDioxideTotal.Cells.Add(createValueCell(outputVehMC.CarbonDioxideTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowHydrocarbonsTotal.Cells.Add(createValueCell(outputVehMC.HydrocarbonsTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    rowCarbonMonoxideTotal.Cells.Add(createValueCell(outputVehMC.CarbonMonoxideTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowNOxTotal.Cells.Add(createValueCell(outputVehMC.NoxTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));

                    rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // One column per class with output, added after all of its row cells.
                    columnCount++;
                }
            }

            #endregion

            #region Pedestrians

            // Pedestrian columns need pedestrian output, which is only read for routes with a
            // signalised site that has running-movement pedestrians, and the user's pedestrian
            // output option.
            if (outputILPed != null && UserSettingsManager.Options_Interface.IsPedOutput)
            {
                // The header spans two columns because each pedestrian row gets a value cell and
                // its own unit cell.
                rowTableHeader.Cells.Add(createTableHeaderCell(this.TryFindResource("reportNetworkSummaryPedestrians") as string, 2, TextAlignment.Center, false));

                // Rows without a pedestrian value still get two cells, an empty value and an empty
                // unit, to keep the two-column pair aligned.
                addEmptyCells(rowNetworkLOS);
                addEmptyCells(rowTravelTimeIndex);
                addEmptyCells(rowSpeedEfficiency);
                addEmptyCells(rowCongestionCoefficient);

                addEmptyCells(rowHourlySeparator1);

                // Pedestrian rows carry their own units (pedestrian distance, pedestrian hours),
                // unlike the vehicle columns which share the units column.
                addValueCells(rowTravelSpeed, outputILPed.TravelSpeed.ToString("F1"), unitstring_Speed);
                addValueCells(rowTravelDistanceTotal, outputILPed.TravelDistanceTotal.ToString("F1"), unitstring_PedDistance_H);
                addValueCells(rowTravelTimeTotal, outputILPed.TravelTimeTotal.ToString("F1"), unitstring_PedH_H);

                addEmptyCells(rowHourlySeparator2);

                addValueCells(rowDemandFlowsTotal, outputILPed.DemandFlowTotal.ToString("F0"), unitstring_Ped_H);
                addValueCells(rowArrivalFlowsTotal, outputILPed.ArrivalFlowTotal.ToString("F0"), unitstring_Ped_H);

                addEmptyCells(rowDemandFlowEntryTotal);
                addEmptyCells(rowMidblockInflowTotal);
                addEmptyCells(rowMidblockOutflowTotal);

                addEmptyCells(rowPercentHV);
                addEmptyCells(rowPercentHV_Arrival);
                addEmptyCells(rowDegSat);

                addEmptyCells(rowHourlySeparator3);

                addValueCells(rowControlDelayTotal, outputILPed.DelayControlTotal.ToString("F2"), unitstring_PedH_H);
                addValueCells(rowControlDelayAverage, outputILPed.DelayControlAverage.ToString("F1"), unitstring_Sec);

                addEmptyCells(rowControlDelayWorstLane);

                // For version prefix "9.0" the worst-movement row gets "-" followed by an empty
                // cell, filling the same two columns as addValueCells.
                if (genByVersion == "9.0")
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    addValueCells(rowControlDelayWorstMovement, outputILPed.DelayControlAverageWorstMovement.ToString("F1"), unitstring_Sec);
                }

                addEmptyCells(rowGeometricDelayAverage);
                addEmptyCells(rowStoplineDelayAverage);

                addEmptyCells(rowHourlySeparator4);

                addEmptyCells(rowQueueStorageRatioMax);

                addValueCells(rowTotalEffectiveStops, outputILPed.StopsTotal.ToString("F0"), unitstring_Ped_H);
                // Stop rate, proportion queued and performance index are written with an empty
                // unit string because they have no unit.
                addValueCells(rowEffectiveStopRate, outputILPed.StopRate.ToString("F2"), "");
                addValueCells(rowProportionQueued, outputILPed.ProportionQueued.ToString("F2"), "");
                addValueCells(rowSummaryPerformanceIndex, outputILPed.PerformanceIndex.ToString("F1"), "");

                addEmptyCells(rowHourlySeparator5);

                // Operating cost uses the same dollar unit as the vehicle columns, already
                // formatted with the network cost unit.
                addValueCells(rowOperatingCostTotal, outputILPed.OperatingCostTotal.ToString("F2"), unitstring_Dollar_H);

                addEmptyCells(rowFuelConsumptionTotal);
                addEmptyCells(rowFuelEconomy);

                addEmptyCells(rowCarbonDioxideTotal);
                addEmptyCells(rowHydrocarbonsTotal);
                addEmptyCells(rowCarbonMonoxideTotal);
                addEmptyCells(rowNOxTotal);

                addEmptyCells(rowHourlyFooter);

                // Two columns for the pedestrian value and unit pair.
                columnCount += 2;
            }

            #endregion

            #region Persons

            // The person columns need both person output and the user option.
            if (outputILPers != null && UserSettingsManager.Options_Interface.IsPersonOutput)
            {
                // Person header passes only the text; the other layout settings come from the
                // overload's defaults.
                rowTableHeader.Cells.Add(createTableHeaderCell(this.TryFindResource("reportNetworkSummaryPersons") as string));

                addEmptyCells(rowNetworkLOS);
                addEmptyCells(rowTravelTimeIndex);
                addEmptyCells(rowSpeedEfficiency);
                addEmptyCells(rowCongestionCoefficient);

                addEmptyCells(rowHourlySeparator1);

                // Person rows mirror the pedestrian layout but use the person units for distance,
                // hours and flows.
                addValueCells(rowTravelSpeed, outputILPers.TravelSpeed.ToString("F1"), unitstring_Speed);
                addValueCells(rowTravelDistanceTotal, outputILPers.TravelDistanceTotal.ToString("F1"), unitstring_PersDistance_H);
                addValueCells(rowTravelTimeTotal, outputILPers.TravelTimeTotal.ToString("F1"), unitstring_PersH_H);

                addEmptyCells(rowHourlySeparator2);

                addValueCells(rowDemandFlowsTotal, outputILPers.DemandFlowTotal.ToString("F0"), unitstring_Pers_H);
                addValueCells(rowArrivalFlowsTotal, outputILPers.ArrivalFlowTotal.ToString("F0"), unitstring_Pers_H);

                addEmptyCells(rowDemandFlowEntryTotal);
                addEmptyCells(rowMidblockInflowTotal);
                addEmptyCells(rowMidblockOutflowTotal);

                addEmptyCells(rowPercentHV);
                addEmptyCells(rowPercentHV_Arrival);
                addEmptyCells(rowDegSat);

                addEmptyCells(rowHourlySeparator3);

                // Person delay total uses person-hours per hour and the average uses seconds, like
                // the pedestrian columns.
                addValueCells(rowControlDelayTotal, outputILPers.DelayControlTotal.ToString("F2"), unitstring_PersH_H);
                addValueCells(rowControlDelayAverage, outputILPers.DelayControlAverage.ToString("F1"), unitstring_Sec);

                addEmptyCells(rowControlDelayWorstLane);

                if (genByVersion == "9.0")
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    addValueCells(rowControlDelayWorstMovement, outputILPers.DelayControlAverageWorstMovement.ToString("F1"), unitstring_Sec);
                }

                addEmptyCells(rowGeometricDelayAverage);
                addEmptyCells(rowStoplineDelayAverage);

                addEmptyCells(rowHourlySeparator4);

                addEmptyCells(rowQueueStorageRatioMax);

                // Stops are counted in persons per hour; the following three rate rows have no
                // unit.
                addValueCells(rowTotalEffectiveStops, outputILPers.StopsTotal.ToString("F0"), unitstring_Pers_H);
                addValueCells(rowEffectiveStopRate, outputILPers.StopRate.ToString("F2"), "");
                addValueCells(rowProportionQueued, outputILPers.ProportionQueued.ToString("F2"), "");
                addValueCells(rowSummaryPerformanceIndex, outputILPers.PerformanceIndex.ToString("F1"), "");

                addEmptyCells(rowHourlySeparator5);

                addValueCells(rowOperatingCostTotal, outputILPers.OperatingCostTotal.ToString("F2"), unitstring_Dollar_H);

                addEmptyCells(rowFuelConsumptionTotal);
                addEmptyCells(rowFuelEconomy);

                addEmptyCells(rowCarbonDioxideTotal);
                addEmptyCells(rowHydrocarbonsTotal);
                addEmptyCells(rowCarbonMonoxideTotal);
                addEmptyCells(rowNOxTotal);

                addEmptyCells(rowHourlyFooter);

                // Two more columns for the person value and unit pair.
                columnCount += 2; // account for different units
            }

            #endregion

            #region Remove hidden columns

            // Columns from index 2 up to columnCount - 1 size to their content. Example:
            // columnCount 7 makes columns 2 to 6 auto-sized.
            for (int i = 2; i < columnCount; i++)
            {
                (tableHourly.Columns.ElementAt(i) as TableColumnEnhanced).PreferredWidth = new GridLength(0, GridUnitType.Auto);
            }

            // Remaining columns up to index 18 get zero width, hiding slots that received no
            // cells; with columnCount 7 these are 7 to 18. The table must define at least 20
            // columns for ElementAt to succeed.
            for (int i = columnCount; i <= 18; i++)
            {
                (tableHourly.Columns.ElementAt(i) as TableColumnEnhanced).PreferredWidth = new GridLength(0);
            }

            (tableHourly.Columns.ElementAt(19) as TableColumnEnhanced).PreferredWidth = new GridLength(5);

            #endregion

            #region Footnotes

            // Footnote visibility comes from the user report template fragment when one is set,
            // otherwise from the standard settings.
            bool footnotesVisible;

            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                // Fallback reads report 302, fragment 30201 from the standard report settings; the
                // chained FirstOrDefault calls are expected to find both entries.
                footnotesVisible = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 302)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 30201)
                    .FootnotesVisible;
            }

            // Visible footnotes rebuild the method description rows and the special footnote rows
            // from the dictionary filled above.
            if (footnotesVisible)
            {
                generateReportDescription();

                // The footnote row group is cleared before PopulateFootnotes so repeated rebuilds
                // do not duplicate footnote rows.
                tablerowgroupHourlySpecialFootNote.Rows.Clear();
                PopulateFootnotes(tablerowgroupHourlySpecialFootNote, footnoteDictionary);
            }
            else
            {
                // Hidden footnotes clear both the method description and the special footnote
                // groups, so nothing from an earlier visible build remains.
                rowgroupLOSMethodDescrip.Rows.Clear();
                tablerowgroupHourlySpecialFootNote.Rows.Clear();
            }

            // The cost-unit marker is shown beside the hourly cost note only when some route site
            // used a different cost unit.
            RunHourlyUnitCostNote.Text = isCostUnitDifferent ? "*" : "";

            #endregion
        }

        /// <summary>
        /// Fills one pedestrian or person pair with an empty value cell and an empty unit cell, so
        /// the row still advances two columns.
        /// </summary>
        private void addEmptyCells(TableRow row)
        {
            row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            row.Cells.Add(createUnitCell(""));
        }

        /// <summary>
        /// Adds a value cell followed by its unit cell, the layout used by the pedestrian and
        /// person sections.
        /// </summary>
        private void addValueCells(TableRow row, string value, string unit)
        {
            row.Cells.Add(createValueCell(value, enumSITableCellSuperscript.Superscript));
            row.Cells.Add(createUnitCell(unit));
        }

        /// <summary>
        /// Maps a level-of-service number to text through a resource key built from it, for example
        /// 3 gives "enumLOS_Network_3"; a missing key yields null.
        /// </summary>
        private string LOStoStr_Network(int los)
        {
            return this.TryFindResource(string.Format("enumLOS_Network_{0}", los)) as string;
        }

        /// <summary>
        /// Rebuilds the method description rows: the network model row, iteration and convergence
        /// rows when the network has leg connections, then the route LOS method and arrival flow
        /// notes.
        /// </summary>
        private void generateReportDescription()
        {
            TableRow row;

            // Cleared first so each call replaces the rows from the previous build rather than
            // appending to them.
            rowgroupLOSMethodDescrip.Rows.Clear();
            AlroVex.SI.UI.Reports.ReportCommon.AddRowNetworkModel(Route.Network, rowgroupLOSMethodDescrip);

            // Convergence rows only apply when at least one network site has a network leg
            // connection; otherwise only the model, LOS method and arrival flow rows are added.
            if (Route.Network.NetworkSites.Count(nwsite => nwsite.HasNwLegConnection) > 0)
            {
                // The convergence method chooses between the one-loop texts and the outer-loop
                // texts for every row that follows.
                bool isOneLoop = Route.Network.ConvergenceMethod == enumSINetworkConvergenceMethods.OneLoopMethod;

                // Number of iterations
                if (Output.IterationsCount > 0)
                {
                    Paragraph paragraphIterations = new Paragraph();

                    // The iteration count row is only added when the output recorded at least one
                    // iteration. One-loop uses the network's maximum iterations and the other
                    // method the outer-loop maximum.
                    if (isOneLoop)
                    {
                        paragraphIterations.Inlines.Add(new Run(string.Format(this.TryFindResource("reportNetwork_NumIterationStrFormat") as String,
            Output.IterationsCount, Route.Network.MaxIterations)));
                    }
                    else
                    {
                        paragraphIterations.Inlines.Add(new Run(string.Format(this.TryFindResource("reportNetwork_NumOuterIterationStrFormat") as String,
            Output.IterationsCount, Route.Network.TwoLoops_OuterMaxIterations)));
                    }

                    row = new TableRow();
                    row.Cells.Add(new TableCell(paragraphIterations));
                    rowgroupLOSMethodDescrip.Rows.Add(row);
                }

                // Stopping convergence criterion
                Paragraph paragraphLOSMethodFinal = new Paragraph();

                // Stopping percentage: one-loop uses StoppingDxPercent, the other method
                // TwoLoops_StoppingPercent; the value is converted with ToString before
                // formatting.
                paragraphLOSMethodFinal.Inlines.Add(new Run(string.Format(this.TryFindResource("reportNetwork_PercentageStoppingConditionStrFormat") as String,
            (!isOneLoop ? Route.Network.TwoLoops_StoppingPercent : Route.Network.StoppingDxPercent).ToString())));

                row = new TableRow();
                row.Cells.Add(new TableCell(paragraphLOSMethodFinal));
                rowgroupLOSMethodDescrip.Rows.Add(row);

                // Convergence figures come from the output's network vehicle record.
                Output_network_vehicle outputILVeh = Output.OutputNetworkVehicle;

                // Model calculation and accuracy
                paragraphLOSMethodFinal = new Paragraph();

                // Model accuracy: one-loop without a final run shows three percentages, with a
                // final run four including the final value; the outer-loop text shows three.
                if (isOneLoop)
                {
                    // ApplyFinalRun decides whether the final-run value is added as a fourth
                    // format argument.
                    if (Route.Network.ApplyFinalRun == false)
                    {
                        paragraphLOSMethodFinal.Inlines.Add(new Run(string.Format(this.TryFindResource("reportNetwork_ModelAccuracy_no_FinalRun_StrFormat") as String,
        outputILVeh.Max_dx_percent_prev2, outputILVeh.Max_dx_percent_prev, outputILVeh.Max_dx_percent)));
                    }
                    else
                    {
                        paragraphLOSMethodFinal.Inlines.Add(new Run(string.Format(this.TryFindResource("reportNetwork_ModelAccuracyStrFormat") as String,
        outputILVeh.Max_dx_percent_prev2, outputILVeh.Max_dx_percent_prev, outputILVeh.Max_dx_percent, outputILVeh.Max_dx_percent_final)));
                    }
                }
                else
                {
                    paragraphLOSMethodFinal.Inlines.Add(new Run(string.Format(this.TryFindResource("reportNetwork_OuterModelAccuracyStrFormat") as String,
        outputILVeh.Max_dx_percent_prev2, outputILVeh.Max_dx_percent_prev, outputILVeh.Max_dx_percent)));
                }

                row = new TableRow();
                row.Cells.Add(new TableCell(paragraphLOSMethodFinal));
                rowgroupLOSMethodDescrip.Rows.Add(row);

                // Control Delay changes
                paragraphLOSMethodFinal = new Paragraph();

                // Control delay change follows the same pattern: three values, four with a final
                // run, or three outer-loop values.
                if (isOneLoop)
                {
                    if (Route.Network.ApplyFinalRun == false)
                    {
                        paragraphLOSMethodFinal.Inlines.Add(new Run(string.Format(this.TryFindResource("reportNetwork_ControlDelayAvgPctChange_no_FinalRun_StrFormat") as String,
        outputILVeh.DiffDelayControlAveragePctPrev2, outputILVeh.DiffDelayControlAveragePctPrev, outputILVeh.DiffDelayControlAveragePct)));
                    }
                    else
                    {
                        paragraphLOSMethodFinal.Inlines.Add(new Run(string.Format(this.TryFindResource("reportNetwork_ControlDelayAvgPctChangeStrFormat") as String,
        outputILVeh.DiffDelayControlAveragePctPrev2, outputILVeh.DiffDelayControlAveragePctPrev, outputILVeh.DiffDelayControlAveragePct, outputILVeh.DiffDelayControlAveragePctFinal)));
                    }
                }
                else
                {
                    paragraphLOSMethodFinal.Inlines.Add(new Run(string.Format(this.TryFindResource("reportNetwork_OuterControlDelayAvgPctChangeStrFormat") as String,
        outputILVeh.DiffDelayControlAveragePctPrev2, outputILVeh.DiffDelayControlAveragePctPrev, outputILVeh.DiffDelayControlAveragePct)));
                }

                row = new TableRow();
                row.Cells.Add(new TableCell(paragraphLOSMethodFinal));
                rowgroupLOSMethodDescrip.Rows.Add(row);

                // Model Speed Efficiency
                paragraphLOSMethodFinal = new Paragraph();

                // Speed efficiency change uses the same one-loop and final-run split as the rows
                // above.
                if (isOneLoop)
                {
                    if (Route.Network.ApplyFinalRun == false)
                    {
                        paragraphLOSMethodFinal.Inlines.Add(new Run(string.Format(this.TryFindResource("reportNetwork_SpeedEfficiencyPctChange_no_FinalRun_StrFormat") as string,
        outputILVeh.DiffSpeedEfficiencyPctPrev2, outputILVeh.DiffSpeedEfficiencyPctPrev, outputILVeh.DiffSpeedEfficiencyPct)));
                    }
                    else
                    {
                        paragraphLOSMethodFinal.Inlines.Add(new Run(string.Format(this.TryFindResource("reportNetwork_SpeedEfficiencyPctChangeStrFormat") as string,
       outputILVeh.DiffSpeedEfficiencyPctPrev2, outputILVeh.DiffSpeedEfficiencyPctPrev, outputILVeh.DiffSpeedEfficiencyPct, outputILVeh.DiffSpeedEfficiencyPctFinal)));
                    }
                }
                else
                {
                    paragraphLOSMethodFinal.Inlines.Add(new Run(string.Format(this.TryFindResource("reportNetwork_OuterSpeedEfficiencyPctChangeStrFormat") as string,
        outputILVeh.DiffSpeedEfficiencyPctPrev2, outputILVeh.DiffSpeedEfficiencyPctPrev, outputILVeh.DiffSpeedEfficiencyPct)));
                }

                row = new TableRow();
                row.Cells.Add(new TableCell(paragraphLOSMethodFinal));
                rowgroupLOSMethodDescrip.Rows.Add(row);

                // Model Variability Index
                paragraphLOSMethodFinal = new Paragraph();

                // The variability index row has one value; only the resource text differs between
                // the two convergence methods.
                if (isOneLoop)
                {
                    paragraphLOSMethodFinal.Inlines.Add(new Run(string.Format(this.TryFindResource("reportNetwork_ModelVariabilityIndex") as string,
        outputILVeh.NwModel_vari_index)));
                }
                else
                {
                    paragraphLOSMethodFinal.Inlines.Add(new Run(string.Format(this.TryFindResource("reportNetwork_OuterModelVariabilityIndex") as string,
        outputILVeh.NwModel_vari_index)));
                }

                row = new TableRow();
                row.Cells.Add(new TableCell(paragraphLOSMethodFinal));
                rowgroupLOSMethodDescrip.Rows.Add(row);
            }

            // These two rows are added whether or not the network has leg connections.
            AlroVex.SI.UI.Reports.ReportCommon.AddRowRouteLOSMethod(Route, rowgroupLOSMethodDescrip);
            AlroVex.SI.UI.Reports.ReportCommon.AddRowArrivalFlowsNote2(rowgroupLOSMethodDescrip);
        }

        /// <summary>
        /// Registers a footnote text once per key; only the keys "*" and "1" to "5" are accepted,
        /// and their text is read from a resource named after the key.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // A key that is already present is left alone, so many calls with the same key add one
            // entry.
            if (fnDict.ContainsKey(key)) return;

            // Any other key is silently ignored and produces no footnote.
            if (key == "*" || key == "1" || key == "2" || key == "3" || key == "4" || key == "5")
            {
                // A missing resource still adds the key, with a null text.
                fnDict.Add(key, this.TryFindResource(string.Format("reportNetworkSummaryFootnote_{0}", key)) as string);
            }
        }
    }
}
