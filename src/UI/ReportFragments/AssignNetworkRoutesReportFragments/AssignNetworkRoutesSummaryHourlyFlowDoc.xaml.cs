/*
 * Builds a flow-document table of hourly network results for the routes flagged for the
 * multi-routes summary: a unit column, an All MCs column, one column per selected movement class,
 * and optional pedestrian and person columns. CreateDocumentContent trims the XAML-defined rows
 * back to their first cell. It then appends cells row by row in that column order, sizes the
 * columns from the count used, and fills or clears the footnote and model-description groups. It
 * reruns when the template fragment property changes or when any of four settings events fires.
 * Footnote marks collected along the way go into a sorted dictionary that PopulateFootnotes
 * renders.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkRoutesReportFragments
{
    public partial class AssignNetworkRoutesSummaryHourlyFlowDoc : BaseNetworkOutputFlowDocument
    {
        #region Data

        /// <summary>
        /// Styles looked up by resource key in the constructor. Each stays null when
        /// TryFindResource finds nothing or the resource found is not a Style, because of the as
        /// cast.
        /// </summary>
        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockValue2;
        private Style _styleBlockUnit;
        private Style _styleBlockRowHeader;           

        /// <summary>
        /// Multi-routes output of the current assign scheme, or null when there is no scheme or the
        /// scheme reports no multi-routes output. CreateDocumentContent treats null as nothing to
        /// draw.
        /// </summary>
        public NetworkOutput MultiRoutesOutput
        {
            get
            {
                // The == true comparison turns the null that ?. gives for a missing scheme into
                // false. The second AssignScheme access therefore only happens when the scheme
                // exists and reports that it has the output.
                return AssignScheme?.HasNetworkMultiRoutesOutput == true ? AssignScheme.NetworkMultiRoutesOutput : null;
            }
        }
        #endregion

        #region Constructors and Initialisers

        public AssignNetworkRoutesSummaryHourlyFlowDoc()
        {
            // InitializeComponent must run first: it creates the named rows, paragraphs and row
            // groups used later and loads the document's own resources, which the lookups below
            // can then find.
            InitializeComponent();

            // Each lookup is done once per instance; the fields keep whatever was found, so later
            // resource changes are not picked up.
            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockValue2 = TryFindResource("styleBlockValue2") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
            _styleBlockRowHeader = TryFindResource("styleBlockRowHeader") as Style;
        }

        /// <summary>
        /// Moves the four settings-event subscriptions from the old scheme to the new one. Handlers
        /// are removed only when an old value existed and added only when a new one exists. Because
        /// subscriptions are made only here, each assignment leaves this document with at most one
        /// subscription per event, and clearing the scheme to null leaves it with none.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                // All four events are routed to the same handler, so each removal must name that
                // same method for the unsubscription to take effect.
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }

            // The base call runs between removal and addition, so whatever the base class does
            // with the new scheme happens before this document starts listening for settings
            // changes again.
            base.AssignSchemePropertyChanged(args);

            // A null new scheme leaves the document unsubscribed; it will not react to settings
            // changes until a scheme is assigned again.
            if (args.NewValue == null) return;

            // Pedestrian/person output, standard report movement classes, special-result
            // highlighting and leg order all trigger the same full rebuild.
            UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
        }

        /// <summary>
        /// Runs the base handling first so the new template fragment is in place before the rebuild
        /// reads its FootnotesVisible flag.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        /// <summary>
        /// Shared by all four settings events; each one rebuilds the whole document, so no settings
        /// change is applied incrementally to cells already present.
        /// </summary>
        private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Rebuilds the hourly table from scratch in a fixed order: collect the cost-unit footnote,
        /// strip old cells, resolve unit strings, choose movement classes, then append cells for
        /// the unit column, the All MCs column, each class column and the optional pedestrian and
        /// person columns. After that it sizes the columns and writes the footnotes. Cells carry no
        /// explicit column index, so a cell's column is fixed only by how many cells were appended
        /// to its row before it.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // With no multi-routes output the method returns before clearing anything, so the
            // table built last stays as it was.
            if (MultiRoutesOutput == null)
            {
                return;
            }

            // Footnote marks mapped to their text, ordered by the default string comparer on the
            // mark. It is filled only through addFootnote, so a mark reached several times yields
            // one entry.
            var footnotesDictionary = new SortedDictionary<String, String>();
            // Set when any included route site uses a cost unit other than the network's; at the
            // end it decides whether the unit-cost note shows an asterisk.
            bool hasDifferentCostUnit = false;

            #region Footnote for Sites with a different Cost Unit

            // Flattens every site of every route flagged for the summary. A site shared by two
            // routes is visited twice, which changes nothing because both the flag and the
            // footnote addition are repeat-safe.
            var selectedRouteSites = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary)
                                                   .SelectMany(i => i.RouteNwSites);
            foreach (var routeSite in selectedRouteSites)
            {
                // A single mismatch is enough; later matches only set the same flag and try to add
                // the same '*' key again.
                if (routeSite.NetworkSite.Site.Costunit != Network.CostUnit)
                {
                    hasDifferentCostUnit = true;
                    addFootnote(footnotesDictionary, "*");
                }
            }

            #endregion

            #region Clear Table

            // Column 0 of each row is kept and everything after it is dropped, so every rebuild
            // starts from the XAML-defined labels instead of piling new cells onto old ones. The
            // guard skips rows that already hold only their label.
            if (rowTableHeader.Cells.Count > 1)
            {
                rowTableHeader.Cells.RemoveRange(1, rowTableHeader.Cells.Count - 1);
            }

            // Every row of tablerowgroupHourly is trimmed the same way, back to its first cell.
            foreach (TableRow row in tablerowgroupHourly.Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }

            // The footer row is trimmed on its own as well, so its appended cells match the fresh
            // column count.
            if (rowHourlyFooter.Cells.Count > 1)
            {
                rowHourlyFooter.Cells.RemoveRange(1, rowHourlyFooter.Cells.Count - 1);
            }

            #endregion

            // Index of the first unused column, read by the width pass at the end. The kept label
            // is column 0, the unit column 1 and All MCs column 2, so counting starts at 3. It
            // grows by one per class column and by two for each pedestrian or person column.
            // Example: two class columns plus pedestrians gives 3 + 2 + 2 = 7.
            var columnIndex = 3;

            #region Unit Strings

            // Unit labels are read once per rebuild. The direct (string) cast gives null when a
            // key is missing but throws if the key holds a resource that is not a string.
            string unitstringVehHplus = (string)TryFindResource("unitstring_Veh_H");
            string unitstringVehHrAccess = (string)TryFindResource("unitstring_VehH_H");
            string unitstringVehMileHrMcHidden;
            string unitstringFuelEconomy;
            string unitstringPedHplus = (string)TryFindResource("unitstring_Ped_H");
            string unitstringPedHrAccess = (string)TryFindResource("unitstring_PedH_H");
            string unitstringPedMileHrMcHidden;
            string unitstringPersHplus = (string)TryFindResource("unitstring_Pers_H");
            string unitstringPersHrAccess = (string)TryFindResource("unitstring_PersH_H");
            string unitstringPersMileHrMcHidden;
            string unitstringSec = (string)TryFindResource("unitstring_Sec");
            string unitstringPercentage = (string)TryFindResource("unitstring_Percentage");
            // The dollar unit is a format string whose placeholder receives the network's cost
            // unit, so the label follows Network.CostUnit.
            string unitstringDollarHr = string.Format((TryFindResource("unitstring_Dollar_H") as String), Network.CostUnit);
            string unitstringKgPerHr = (string)TryFindResource("unitstring_Kg_H");
            string unitstringSpeed;
            string unitstringFuelPerHr;

            // Speed, fuel, distance and fuel-economy labels depend on the unit system: the US
            // value picks the mile and gallon resources, and any other value of Network.Units
            // picks the kilometre and litre ones.
            if (Network.Units == (int)enumUnits.US)
            {
                unitstringSpeed = (string)TryFindResource("unitstring_Mph");
                unitstringFuelPerHr = (string)TryFindResource("unitstring_Gal_H");
                unitstringVehMileHrMcHidden = (string)TryFindResource("unitstring_VehMile_H");
                unitstringPedMileHrMcHidden = (string)TryFindResource("unitstring_PedMile_H");
                unitstringPersMileHrMcHidden = (string)TryFindResource("unitstring_PersMile_H");
                unitstringFuelEconomy = (string)TryFindResource("unitstring_FuelEconomy_us");
            }
            else
            {
                unitstringSpeed = (string)TryFindResource("unitstring_Km_H");
                unitstringFuelPerHr = (string)TryFindResource("unitstring_L_H");
                unitstringVehMileHrMcHidden = (string)TryFindResource("unitstring_VehKm_H");
                unitstringPedMileHrMcHidden = (string)TryFindResource("unitstring_PedKm_H");
                unitstringPersMileHrMcHidden = (string)TryFindResource("unitstring_PersKm_H");
                unitstringFuelEconomy = (string)TryFindResource("unitstring_FuelEconomy_metric");
            }

            #endregion

            #region Flows for Routes

            // True when at least one included route has no external approaches. Only the per-class
            // entry and midblock cells consult it and print NA; the All MCs column always shows
            // the totals computed below.
            bool hasRoutesWithoutExternalApproaches = Network.Routes.Any(r => !r.HasExternalApproaches() && r.IsIncludedInMultiRoutesSummary);
            // Route-based vehicle totals for the All MCs column. Per-class equivalents are
            // computed inside the loop, and only for classes that have flow.
            float demandFlowEntryTotal = Output.CalculateDemandFlowEntryTotalByRoutes_Veh();
            float midblockInflowTotal = Output.CalculateMidblockInflowTotalByRoutes_Veh();
            float midblockOutflowTotal = Output.CalculateMidblockOutflowTotalByRoutes_Veh();
            Output.CalculateDemandFlowEntryTotalByRoutes_Pers();

            #endregion

            #region Movement Classes

            // Movement classes the user ticked for standard report 202. Query syntax is deferred,
            // so the list is re-read from UserSettingsManager each time it is enumerated below.
            var selectedMovementClasses = (from mc in UserSettingsManager.Options_StandardReportMCs
                                           where (mc.ReportID == 202) && (mc.IsSelected)
                                           select mc.MC_class);

            // Default set: distinct classes included by any route flagged for the summary. Summary
            // options 2 and 3 replace it with network-level lists; any other option value keeps
            // the route-based set.
            IEnumerable<int> includedMCClasses = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary)
                                                               .SelectMany(r => r.IncludedMCClasses)
                                                               .Distinct();

            if (Network.MultiRoutesSummaryOption == 2)
            {
                includedMCClasses = Network.IncludedMCClasses_MultiRoutes_OutputOptionApproach;
            }
            else if (Network.MultiRoutesSummaryOption == 3)
            {
                includedMCClasses = Network.IncludedMCClasses_MultiRoutes_OutputOptionSite;
            }

            // Intersect keeps the selected classes in the user's order, without repeats, and only
            // if they are also included. Example: selected {0, 1, 2} and included {1, 3} give {1};
            // the next step then appends 0, giving {1, 0}.
            List<int> selectedRoutesMovementClasses = selectedMovementClasses.Intersect(includedMCClasses).ToList();

            // Class 0 is retained whenever the user selected it, whatever the inclusion lists say.
            // The per-class loop skips 0, so it only affects the Contains tests that choose
            // margins and footnote marks.
            if (selectedMovementClasses.Contains(0))
            {
                selectedRoutesMovementClasses.Add(0);
            }

            #endregion

            #region Set Heading and Units for Vehicles

            // The first appended cell of every row forms the unit column, next to the label kept
            // from the XAML. Separator and ratio rows get empty unit cells so their column count
            // stays in step with the other rows.
            rowTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left, true));
            rowNetworkLOS.Cells.Add(createUnitCell(""));
            rowSpeedEfficiency.Cells.Add(createUnitCell(""));
            rowTravelTimeIndex.Cells.Add(createUnitCell(""));
            rowCongestionCoefficient.Cells.Add(createUnitCell(""));
            rowHourlySeparator1.Cells.Add(createUnitCell(""));
            rowTravelSpeed.Cells.Add(createUnitCell(unitstringSpeed));
            rowTravelDistanceTotal.Cells.Add(createUnitCell(unitstringVehMileHrMcHidden));
            rowTravelTimeTotal.Cells.Add(createUnitCell(unitstringVehHrAccess));

            // When a desired-speed cell in the value columns will carry a superscript slot, the
            // unit cell uses the empty-superscript variant and the paragraph gets a 4-unit top
            // margin. Otherwise the plain unit cell and a zero margin are used.
            if (Network.IncludedNetworkMCs.Any(m => m.DesiredSpeedMethod == 0 &&
                    selectedRoutesMovementClasses.Contains(m.MC_class) &&
                    MultiRoutesOutput.Output_network_vehicles.FirstOrDefault().CurrentVersionOutputNetworkVehicleMCs
                        .FirstOrDefault(o => m.MC_class != 0) != null))
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createUnitCellWithEmptySuperscript(unitstringSpeed));
            }
            else
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                rowDesiredSpeed.Cells.Add(createUnitCell(unitstringSpeed));
            }

            rowHourlySeparator2.Cells.Add(createUnitCell(""));
            rowDemandFlowsTotal.Cells.Add(createUnitCell(unitstringVehHplus));
            // Arrival, entry and midblock flow rows share the vehicles-per-hour label used for
            // demand.
            rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitstringVehHplus));
            rowDemandFlowEntryTotal.Cells.Add(createUnitCell(unitstringVehHplus));
            rowMidblockInflowTotal.Cells.Add(createUnitCell(unitstringVehHplus));
            rowMidblockOutflowTotal.Cells.Add(createUnitCell(unitstringVehHplus));
            rowPercentHV.Cells.Add(createUnitCell(unitstringPercentage));
            rowPercentHV_Arrival.Cells.Add(createUnitCell(unitstringPercentage));
            rowDegSat.Cells.Add(createUnitCell(""));
            rowHourlySeparator3.Cells.Add(createUnitCell(""));
            rowControlDelayTotal.Cells.Add(createUnitCell(unitstringVehHrAccess));
            rowControlDelayAverage.Cells.Add(createUnitCell(unitstringSec));
            rowControlDelayWorstLane.Cells.Add(createUnitCell(unitstringSec));
            rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitstringSec));
            rowGeometricDelayAverage.Cells.Add(createUnitCell(unitstringSec));
            rowStoplineDelayAverage.Cells.Add(createUnitCell(unitstringSec));
            rowHourlySeparator4.Cells.Add(createUnitCell(""));
            rowQueueStorageRatioMax.Cells.Add(createUnitCell(""));
            rowTotalEffectiveStops.Cells.Add(createUnitCell(unitstringVehHplus));
            rowEffectiveStopRate.Cells.Add(createUnitCell(""));
            rowProportionQueued.Cells.Add(createUnitCell(""));
            rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
            rowHourlySeparator5.Cells.Add(createUnitCell(""));
            // Operating cost uses the dollar label built with the network's cost unit.
            rowOperatingCostTotal.Cells.Add(createUnitCell(unitstringDollarHr));
            rowFuelConsumptionTotal.Cells.Add(createUnitCell(unitstringFuelPerHr));
            rowFuelEconomy.Cells.Add(createUnitCell(unitstringFuelEconomy));
            rowCarbonDioxideTotal.Cells.Add(createUnitCell(unitstringKgPerHr));
            rowHydrocarbonsTotal.Cells.Add(createUnitCell(unitstringKgPerHr));
            rowCarbonMonoxideTotal.Cells.Add(createUnitCell(unitstringKgPerHr));
            rowNOxTotal.Cells.Add(createUnitCell(unitstringKgPerHr));
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            #endregion

            // First vehicle output record; its values fill the All MCs column, and its per-class
            // records fill the class columns.
            Output_network_vehicle networkVehicleOutput = MultiRoutesOutput.Output_network_vehicles.FirstOrDefault();
            // Stays empty unless LOS is highlighted; the per-class loop compares it with "1" to
            // choose the matching LOS cell overload.
            string footnoteMarkNetworkLOS = "";
            rowTableHeader.Cells.Add(createTableHeaderCell("All MCs", 1, TextAlignment.Right, false));

            string versionString = Output.GeneratedByVersion;
            // Only the first three characters of the generating version are compared. Example:
            // "9.0.4" gives "9.0", which hides the worst-lane and worst-movement values and skips
            // the class columns; "10.2" gives "10.", which shows them. Strings shorter than three
            // characters are used whole.
            string versionStringStart = versionString.Length >= 3 ? versionString.Substring(0, 3) : versionString;

            // Marks shared with the per-class loop, which resets them at the start of each class
            // column.
            string footnoteMarkSpeedEfficiency = "";
            string footnoteMarkDesiredSpeed = "";

            // The LOS cell is highlighted only when the output flags it and the user enables
            // special-result highlighting, while footnote 1 is added on the output flag alone.
            bool highlightNetworkLOS = networkVehicleOutput.Is_LOS_highlighted &&
                                       UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

            #region Results for All MCs

            if (networkVehicleOutput.Is_LOS_highlighted)
            {
                footnoteMarkNetworkLOS = "1";
                addFootnote(footnotesDictionary, footnoteMarkNetworkLOS);
                paragraphNetworkLOS.Margin = new Thickness(0, 4, 0, 0);
                // LOStoStr_Network turns the numeric level into display text through a resource
                // lookup.
                rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(networkVehicleOutput.LevelOfService), footnoteMarkNetworkLOS, highlightNetworkLOS));
            }
            else
            {
                rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(networkVehicleOutput.LevelOfService), false));
            }

            // If any selected class carries a speed-efficiency flag, the All MCs cell takes the
            // mark-bearing overload with an empty mark and the paragraph gets a 4-unit top margin.
            // Otherwise the plain Superscript overload and zero margin are used. The per-class
            // loop sets this same paragraph margin again, so the value left by the last class
            // column is the one displayed.
            if (networkVehicleOutput.CurrentVersionOutputNetworkVehicleMCs.Any(o => o.SpeedEfficiencyFlag == 1 && selectedRoutesMovementClasses.Contains(o.MC_class)))
            {
                paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                rowSpeedEfficiency.Cells.Add(createValueCell(networkVehicleOutput.SpeedEfficiency.ToString("F2"), "", false));
            }
            else
            {
                paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
                rowSpeedEfficiency.Cells.Add(createValueCell(networkVehicleOutput.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
            }

            // Formats differ by row: F2 for ratios and indices, F1 for speeds, distances and
            // times, F0 for counts and flows, F3 for degree of saturation and some emissions.
            // ToString follows the current culture's decimal separator.
            rowTravelTimeIndex.Cells.Add(createValueCell(networkVehicleOutput.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowCongestionCoefficient.Cells.Add(createValueCell(networkVehicleOutput.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowTravelSpeed.Cells.Add(createValueCell(networkVehicleOutput.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelDistanceTotal.Cells.Add(createValueCell(networkVehicleOutput.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelTimeTotal.Cells.Add(createValueCell(networkVehicleOutput.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // All() is true for an empty collection, so footnote 5 is also added when the network
            // has no included movement classes. The other two branches mirror the unit-cell choice
            // above: an empty mark with a 4-unit margin, or the plain overload with zero margin.
            if (Network.IncludedNetworkMCs.All(m => m.DesiredSpeedMethod == 0))
            {
                footnoteMarkDesiredSpeed = "5";
                addFootnote(footnotesDictionary, footnoteMarkDesiredSpeed);
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCell(networkVehicleOutput.DesiredSpeed.ToString("F1"), footnoteMarkDesiredSpeed, false));
            }
            else if (Network.IncludedNetworkMCs.Any(m => m.DesiredSpeedMethod == 0 &&
                         selectedRoutesMovementClasses.Contains(m.MC_class) &&
                         networkVehicleOutput.CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => m.MC_class != 0) != null))
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCell(networkVehicleOutput.DesiredSpeed.ToString("F1"), "", false));
            }
            else
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                rowDesiredSpeed.Cells.Add(createValueCell(networkVehicleOutput.DesiredSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }

            rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowDemandFlowsTotal.Cells.Add(createValueCell(networkVehicleOutput.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));

            // Arrival flow is highlighted only when it differs from demand after rounding to whole
            // units. Example: demand 1234.4 and arrival 1233.6 both round to 1234, so there is no
            // highlight. Demand 1234.4 against arrival 1235.6 is highlighted when the user option
            // is on.
            if (Math.Round(networkVehicleOutput.DemandFlowTotal, 0) != Math.Round(networkVehicleOutput.ArrivalFlowTotal, 0))
            {
                rowArrivalFlowsTotal.Cells.Add(createValueCell(networkVehicleOutput.ArrivalFlowTotal.ToString("F0"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
            }
            else
            {
                rowArrivalFlowsTotal.Cells.Add(createValueCell(networkVehicleOutput.ArrivalFlowTotal.ToString("F0"), false));
            }

            // Route-based totals computed before the loop; unlike the per-class cells, these are
            // never replaced by NA.
            rowDemandFlowEntryTotal.Cells.Add(createValueCell(demandFlowEntryTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowMidblockInflowTotal.Cells.Add(createValueCell(midblockInflowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowMidblockOutflowTotal.Cells.Add(createValueCell(midblockOutflowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowPercentHV.Cells.Add(createValueCell(networkVehicleOutput.DemandFlow_HV_pct.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowPercentHV_Arrival.Cells.Add(createValueCell(networkVehicleOutput.ArrivalFlow_HV_pct.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowDegSat.Cells.Add(createValueCell(networkVehicleOutput.DegreeSaturation.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowControlDelayTotal.Cells.Add(createValueCell(networkVehicleOutput.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowControlDelayAverage.Cells.Add(createValueCell(networkVehicleOutput.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // For outputs whose version begins with 9.0, the worst-lane and worst-movement cells
            // show '-' instead of stored values.
            if (versionStringStart != "9.0")
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell(networkVehicleOutput.DelayControlAverageWorstLane.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstMovement.Cells.Add(createValueCell(networkVehicleOutput.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
            }
            else
            {
                rowControlDelayWorstLane.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
            }

            rowGeometricDelayAverage.Cells.Add(createValueCell(networkVehicleOutput.DelayGeometricAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowStoplineDelayAverage.Cells.Add(createValueCell(networkVehicleOutput.DelayStoplineAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // In the All MCs column the maximum queue storage ratio is printed as stored; only
            // per-class cells turn values of -1 or below into '-'.
            rowQueueStorageRatioMax.Cells.Add(createValueCell(networkVehicleOutput.QueueStorageRatioMaximum.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowTotalEffectiveStops.Cells.Add(createValueCell(networkVehicleOutput.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowEffectiveStopRate.Cells.Add(createValueCell(networkVehicleOutput.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowProportionQueued.Cells.Add(createValueCell(networkVehicleOutput.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowSummaryPerformanceIndex.Cells.Add(createValueCell(networkVehicleOutput.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowOperatingCostTotal.Cells.Add(createValueCell(networkVehicleOutput.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowFuelConsumptionTotal.Cells.Add(createValueCell(networkVehicleOutput.FuelConsumptionTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowFuelEconomy.Cells.Add(createValueCell(networkVehicleOutput.FuelEconomy.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowCarbonDioxideTotal.Cells.Add(createValueCell(networkVehicleOutput.CarbonDioxideTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowHydrocarbonsTotal.Cells.Add(createValueCell(networkVehicleOutput.HydrocarbonsTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(networkVehicleOutput.CarbonMonoxideTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowNOxTotal.Cells.Add(createValueCell(networkVehicleOutput.NoxTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            #endregion

            #region Results for each MC

            // Class columns are built only when the version does not begin with 9.0; otherwise the
            // table goes from All MCs straight to any pedestrian and person columns, and
            // columnIndex stays 3.
            if (versionStringStart != "9.0")
            {
                foreach (int mc in selectedRoutesMovementClasses)
                {
                    // Class 0 can be in the list (see above) but never gets a column of its own.
                    if (mc == 0)
                    {
                        continue;
                    }

                    // Per-class record for this class from the first vehicle output. The code
                    // below dereferences it directly, so each non-zero class in the list needs a
                    // matching record.
                    Output_network_vehicle_mc mcVehicleOutput =
                        networkVehicleOutput.CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => o.MC_class == mc);
                    // Header text comes from the converter, which is given the included routes and
                    // the class number together with true as its parameter; the result is cast
                    // straight to string.
                    var classAndSitesConverter = new MCClassAndSitesToNameConverter();
                    object[] parameterArray = new object[2];
                    parameterArray[0] = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary);
                    parameterArray[1] = mc;

                    // A class with exactly zero demand and zero arrival flow still gets a column.
                    // It is filled with '-', with '0' in the two flow rows, so the header and the
                    // rows gain one cell each. It skips footnotes, margins and the per-class flow
                    // calculations, then counts the column and moves on.
                    if (mcVehicleOutput.DemandFlowTotal == 0f && mcVehicleOutput.ArrivalFlowTotal == 0f)
                    {
                        rowTableHeader.Cells.Add(createTableHeaderCell((string)
                            classAndSitesConverter.Convert(parameterArray, typeof(string), true,
                                CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));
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
                        rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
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
                        // Counted here too, because continue skips the increment at the end of the
                        // loop body.
                        columnIndex++;
                        continue;
                    }

                    // Clears marks left by the previous class so an unflagged class gets no stale
                    // superscript.
                    footnoteMarkSpeedEfficiency = "";
                    footnoteMarkDesiredSpeed = "";
                    // Per-class route totals, computed for every class with flow even when NA is
                    // printed instead.
                    float mcDemandFlowEntryTotal = Output.CalculateDemandFlowEntryTotalByRoutes_VehMC(mc);
                    float mcMidblockInflowTotal = Output.CalculateMidblockInflowTotalByRoutes_VehMC(mc);
                    float mcMidblockOutflowTotal = Output.CalculateMidblockOutflowTotalByRoutes_VehMC(mc);

                    rowTableHeader.Cells.Add(createTableHeaderCell((string)
                        classAndSitesConverter.Convert(parameterArray, typeof(string), true,
                            CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));

                    // Follows the All MCs LOS cell: when that cell carries mark 1, class cells use
                    // the mark-taking overload with an empty mark.
                    if (footnoteMarkNetworkLOS == "1")
                    {
                        rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(mcVehicleOutput.LevelOfService), "", false));
                    }
                    else
                    {
                        rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(mcVehicleOutput.LevelOfService), false));
                    }

                    // Network definition of this class, used for its desired-speed method and,
                    // when that method is 0, for its configured desired speed.
                    Network_mc networkMC = Network.IncludedNetworkMCs.FirstOrDefault(m => m.MC_class == mc);

                    // Flagged speed efficiency gets footnote 3 for desired-speed method 0 and
                    // footnote 4 for method 1; any other method leaves the mark empty while still
                    // using the marked layout below.
                    if (mcVehicleOutput.SpeedEfficiencyFlag == 1)
                    {
                        if (networkMC.DesiredSpeedMethod == 0)
                        {
                            footnoteMarkSpeedEfficiency = "3";
                            addFootnote(footnotesDictionary, footnoteMarkSpeedEfficiency);
                        }
                        else if (networkMC.DesiredSpeedMethod == 1)
                        {
                            footnoteMarkSpeedEfficiency = "4";
                            addFootnote(footnotesDictionary, footnoteMarkSpeedEfficiency);
                        }
                    }

                    // Three layouts. A flagged class shows its mark. An unflagged class gets the
                    // empty-mark overload when some selected class is flagged, so it lines up with
                    // marked cells. Otherwise the plain overload with zero margin is used.
                    if (mcVehicleOutput.SpeedEfficiencyFlag == 1)
                    {
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                        rowSpeedEfficiency.Cells.Add(createValueCell(mcVehicleOutput.SpeedEfficiency.ToString("F2"), footnoteMarkSpeedEfficiency, false));
                    }
                    else if (networkVehicleOutput.CurrentVersionOutputNetworkVehicleMCs.Any(o => o.SpeedEfficiencyFlag == 1 && selectedRoutesMovementClasses.Contains(o.MC_class)))
                    {
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                        rowSpeedEfficiency.Cells.Add(createValueCell(mcVehicleOutput.SpeedEfficiency.ToString("F2"), "", false));
                    }
                    else
                    {
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
                        rowSpeedEfficiency.Cells.Add(createValueCell(mcVehicleOutput.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    }

                    rowTravelTimeIndex.Cells.Add(createValueCell(mcVehicleOutput.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowCongestionCoefficient.Cells.Add(createValueCell(mcVehicleOutput.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowTravelSpeed.Cells.Add(createValueCell(mcVehicleOutput.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowTravelDistanceTotal.Cells.Add(createValueCell(mcVehicleOutput.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowTravelTimeTotal.Cells.Add(createValueCell(mcVehicleOutput.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    // Method 0 prints the network's configured desired speed with mark 5 rather
                    // than the output's value. Other classes print the output value, with an empty
                    // mark when any selected class uses method 0, or with the plain overload for
                    // method 1.
                    if (networkMC.DesiredSpeedMethod == 0)
                    {
                        footnoteMarkDesiredSpeed = "5";
                        addFootnote(footnotesDictionary, footnoteMarkDesiredSpeed);
                        paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                        rowDesiredSpeed.Cells.Add(createValueCell(networkMC.DesiredSpeed.ToString("F1"), footnoteMarkDesiredSpeed, false));
                    }
                    else if (Network.IncludedNetworkMCs.Any(m => m.DesiredSpeedMethod == 0 && selectedRoutesMovementClasses.Contains(m.MC_class)))
                    {
                        paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                        rowDesiredSpeed.Cells.Add(createValueCell(mcVehicleOutput.DesiredSpeed.ToString("F1"), "", false));
                    }
                    else if (networkMC.DesiredSpeedMethod == 1)
                    {
                        paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                        rowDesiredSpeed.Cells.Add(createValueCell(mcVehicleOutput.DesiredSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }

                    rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowDemandFlowsTotal.Cells.Add(createValueCell(mcVehicleOutput.DemandFlowTotal.ToString("F0"),
                        enumSITableCellSuperscript.Superscript));

                    // Same rounded comparison as in the All MCs column, applied to this class's
                    // demand and arrival flows.
                    if (Math.Round(mcVehicleOutput.DemandFlowTotal, 0) != Math.Round(mcVehicleOutput.ArrivalFlowTotal, 0))
                    {
                        rowArrivalFlowsTotal.Cells.Add(createValueCell(mcVehicleOutput.ArrivalFlowTotal.ToString("F0"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                    }
                    else
                    {
                        rowArrivalFlowsTotal.Cells.Add(createValueCell(mcVehicleOutput.ArrivalFlowTotal.ToString("F0"), false));
                    }

                    // When any included route lacks external approaches, the three entry and
                    // midblock cells show NA in every class column.
                    rowDemandFlowEntryTotal.Cells.Add(createValueCell(hasRoutesWithoutExternalApproaches ? "NA" : mcDemandFlowEntryTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    rowMidblockInflowTotal.Cells.Add(createValueCell(hasRoutesWithoutExternalApproaches ? "NA" : mcMidblockInflowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    rowMidblockOutflowTotal.Cells.Add(createValueCell(hasRoutesWithoutExternalApproaches ? "NA" : mcMidblockOutflowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    rowDegSat.Cells.Add(createValueCell(mcVehicleOutput.DegreeSaturation.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowControlDelayTotal.Cells.Add(createValueCell(mcVehicleOutput.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayAverage.Cells.Add(createValueCell(mcVehicleOutput.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    // Per-class worst-lane cells are left blank; only worst-movement delay is
                    // given per class.
                    rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(mcVehicleOutput.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowGeometricDelayAverage.Cells.Add(createValueCell(mcVehicleOutput.DelayGeometricAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowStoplineDelayAverage.Cells.Add(createValueCell(mcVehicleOutput.DelayStoplineAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // Values at or below -1 are printed as '-'. Example: -1.0 prints '-', while
                    // 0.85 prints '0.85'.
                    if (mcVehicleOutput.QueueStorageRatioMaximum <= -1d)
                    {
                        rowQueueStorageRatioMax.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        rowQueueStorageRatioMax.Cells.Add(createValueCell(mcVehicleOutput.QueueStorageRatioMaximum.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    }

                    // Stops, rates, performance index, cost, fuel and emissions follow the same
                    // formats as the All MCs column.
                    rowTotalEffectiveStops.Cells.Add(createValueCell(mcVehicleOutput.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    rowEffectiveStopRate.Cells.Add(createValueCell(mcVehicleOutput.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowProportionQueued.Cells.Add(createValueCell(mcVehicleOutput.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowSummaryPerformanceIndex.Cells.Add(createValueCell(mcVehicleOutput.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowOperatingCostTotal.Cells.Add(createValueCell(mcVehicleOutput.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowFuelConsumptionTotal.Cells.Add(createValueCell(mcVehicleOutput.FuelConsumptionTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowFuelEconomy.Cells.Add(createValueCell(mcVehicleOutput.FuelEconomy.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowCarbonDioxideTotal.Cells.Add(createValueCell(mcVehicleOutput.CarbonDioxideTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowHydrocarbonsTotal.Cells.Add(createValueCell(mcVehicleOutput.HydrocarbonsTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    rowCarbonMonoxideTotal.Cells.Add(createValueCell(mcVehicleOutput.CarbonMonoxideTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowNOxTotal.Cells.Add(createValueCell(mcVehicleOutput.NoxTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // The column is counted after every row has received its cell for this class.
                    columnIndex++;
                }
            }

            #endregion

            #region Results for Pedestrians

            // Stays null unless at least one included route site is signalised and has running
            // pedestrian movements.
            Output_network_pedestrian pedestrianOutput = null;

            // Any() stops at the first qualifying site, so large networks with an early match are
            // not scanned fully.
            if (Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary)
                              .SelectMany(i => i.RouteNwSites)
                              .Any(s => s.NetworkSite.Site.IsSignals && s.NetworkSite.Site.HasRunningMovementPeds))
            {
                pedestrianOutput = MultiRoutesOutput.Output_network_pedestrians.FirstOrDefault();
            }

            // The pedestrian column needs both an output record and the user's pedestrian output
            // option. Each data row gets a value cell and a unit cell, and rows without a
            // pedestrian measure get empty pairs so later person cells land in the same columns.
            if (pedestrianOutput != null && UserSettingsManager.Options_Interface.IsPedOutput)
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
                // Speed, distance and time use the pedestrian unit labels chosen earlier for the
                // unit system.
                rowTravelSpeed.Cells.Add(createValueCell(pedestrianOutput.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelSpeed.Cells.Add(createUnitCell(unitstringSpeed));
                rowTravelDistanceTotal.Cells.Add(createValueCell(pedestrianOutput.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelDistanceTotal.Cells.Add(createUnitCell(unitstringPedMileHrMcHidden));
                rowTravelTimeTotal.Cells.Add(createValueCell(pedestrianOutput.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelTimeTotal.Cells.Add(createUnitCell(unitstringPedHrAccess));
                rowDesiredSpeed.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowDesiredSpeed.Cells.Add(createUnitCell(""));
                rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator2.Cells.Add(createUnitCell(""));
                rowDemandFlowsTotal.Cells.Add(createValueCell(pedestrianOutput.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowDemandFlowsTotal.Cells.Add(createUnitCell(unitstringPedHplus));
                rowArrivalFlowsTotal.Cells.Add(createValueCell(pedestrianOutput.ArrivalFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitstringPedHplus));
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
                rowControlDelayTotal.Cells.Add(createValueCell(pedestrianOutput.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowControlDelayTotal.Cells.Add(createUnitCell(unitstringPedHrAccess));
                rowControlDelayAverage.Cells.Add(createValueCell(pedestrianOutput.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayAverage.Cells.Add(createUnitCell(unitstringSec));
                rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstLane.Cells.Add(createUnitCell(""));

                // Worst-movement delay becomes '-' for outputs whose version begins with 9.0, as
                // in the vehicle columns.
                if (versionStringStart == "9.0")
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(pedestrianOutput.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitstringSec));
                }

                rowGeometricDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowGeometricDelayAverage.Cells.Add(createUnitCell(""));
                rowStoplineDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowStoplineDelayAverage.Cells.Add(createUnitCell(""));
                rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator4.Cells.Add(createUnitCell(""));
                rowQueueStorageRatioMax.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowQueueStorageRatioMax.Cells.Add(createUnitCell(""));
                // Stops, stop rate, queued proportion and performance index come from the
                // pedestrian record; the fuel and emission rows stay blank.
                rowTotalEffectiveStops.Cells.Add(
                    createValueCell(pedestrianOutput.StopsTotal.ToString("F0"),
                        enumSITableCellSuperscript.Superscript));
                rowTotalEffectiveStops.Cells.Add(createUnitCell(unitstringPedHplus));
                rowEffectiveStopRate.Cells.Add(
                    createValueCell(pedestrianOutput.StopRate.ToString("F2"),
                        enumSITableCellSuperscript.Superscript));
                rowEffectiveStopRate.Cells.Add(createUnitCell(""));
                rowProportionQueued.Cells.Add(
                    createValueCell(pedestrianOutput.ProportionQueued.ToString("F2"),
                        enumSITableCellSuperscript.Superscript));
                rowProportionQueued.Cells.Add(createUnitCell(""));
                rowSummaryPerformanceIndex.Cells.Add(
                    createValueCell(pedestrianOutput.PerformanceIndex.ToString("F1"),
                        enumSITableCellSuperscript.Superscript));
                rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
                rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator5.Cells.Add(createUnitCell(""));
                // Operating cost uses the same cost-unit label as the vehicle unit column.
                rowOperatingCostTotal.Cells.Add(
                    createValueCell(pedestrianOutput.OperatingCostTotal.ToString("F2"),
                        enumSITableCellSuperscript.Superscript));
                rowOperatingCostTotal.Cells.Add(createUnitCell(unitstringDollarHr));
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
                // Two columns counted: the pedestrian value column and its unit column.
                columnIndex += 2;
            }

            #endregion

            #region Results for Persons

            // Only the first person output record is read.
            Output_network_person personOutput = MultiRoutesOutput.Output_network_persons.FirstOrDefault();

            // Unlike pedestrians, the person column depends on no site condition, only on the
            // user option and the first person output record.
            if (personOutput != null && UserSettingsManager.Options_Interface.IsPersonOutput)
            {
                // Same two-cell pattern as the pedestrian column, using the person unit labels.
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
                rowTravelSpeed.Cells.Add(createValueCell(personOutput.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelSpeed.Cells.Add(createUnitCell(unitstringSpeed));
                rowTravelDistanceTotal.Cells.Add(createValueCell(personOutput.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelDistanceTotal.Cells.Add(createUnitCell(unitstringPersMileHrMcHidden));
                rowTravelTimeTotal.Cells.Add(createValueCell(personOutput.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelTimeTotal.Cells.Add(createUnitCell(unitstringPersHrAccess));
                rowDesiredSpeed.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowDesiredSpeed.Cells.Add(createUnitCell(""));
                rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator2.Cells.Add(createUnitCell(""));
                rowDemandFlowsTotal.Cells.Add(createValueCell(personOutput.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowDemandFlowsTotal.Cells.Add(createUnitCell(unitstringPersHplus));
                rowArrivalFlowsTotal.Cells.Add(createValueCell(personOutput.ArrivalFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitstringPersHplus));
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
                rowControlDelayTotal.Cells.Add(createValueCell(personOutput.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowControlDelayTotal.Cells.Add(createUnitCell(unitstringPersHrAccess));
                rowControlDelayAverage.Cells.Add(createValueCell(personOutput.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayAverage.Cells.Add(createUnitCell(unitstringSec));
                rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstLane.Cells.Add(createUnitCell(""));

                // Worst-movement delay becomes '-' for outputs whose version begins with 9.0.
                if (versionStringStart == "9.0")
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(personOutput.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitstringSec));
                }

                rowGeometricDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowGeometricDelayAverage.Cells.Add(createUnitCell(""));
                rowStoplineDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowStoplineDelayAverage.Cells.Add(createUnitCell(""));
                rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator4.Cells.Add(createUnitCell(""));
                rowQueueStorageRatioMax.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowQueueStorageRatioMax.Cells.Add(createUnitCell(""));
                rowTotalEffectiveStops.Cells.Add(
                    createValueCell(personOutput.StopsTotal.ToString("F0"),
                        enumSITableCellSuperscript.Superscript));
                rowTotalEffectiveStops.Cells.Add(createUnitCell(unitstringPersHplus));
                rowEffectiveStopRate.Cells.Add(
                    createValueCell(personOutput.StopRate.ToString("F2"),
                        enumSITableCellSuperscript.Superscript));
                rowEffectiveStopRate.Cells.Add(createUnitCell(""));
                rowProportionQueued.Cells.Add(
                    createValueCell(personOutput.ProportionQueued.ToString("F2"),
                        enumSITableCellSuperscript.Superscript));
                rowProportionQueued.Cells.Add(createUnitCell(""));
                rowSummaryPerformanceIndex.Cells.Add(
                    createValueCell(personOutput.PerformanceIndex.ToString("F1"),
                        enumSITableCellSuperscript.Superscript));
                rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
                rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator5.Cells.Add(createUnitCell(""));
                rowOperatingCostTotal.Cells.Add(
                    createValueCell(personOutput.OperatingCostTotal.ToString("F2"),
                        enumSITableCellSuperscript.Superscript));
                rowOperatingCostTotal.Cells.Add(createUnitCell(unitstringDollarHr));
                // Fuel and emission rows get blank pairs because the person record supplies no
                // values for them here.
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
                // Two more columns counted for the person value and unit.
                columnIndex += 2;
            }

            #endregion

            #region Column Widths

            // columnIndex now equals the first unused column index, so columns 2 to columnIndex -
            // 1 get Auto width. Example: two class columns plus pedestrians give columnIndex 7, so
            // columns 2 to 6 size to their content.
            for (int i = 2; i < columnIndex; i++)
            {
                ((TableColumnEnhanced)tableHourly.Columns.ElementAt(i)).PreferredWidth = new GridLength(0, GridUnitType.Auto);
            }

            // Unused columns up to 18 collapse to zero width, and if columnIndex passes 18 the
            // loop does nothing. Column 19 is then fixed at width 5 in every case. ElementAt
            // throws unless the table defines at least 20 columns.
            for (int i = columnIndex; i <= 18; i++)
            {
                ((TableColumnEnhanced)tableHourly.Columns.ElementAt(i)).PreferredWidth = new GridLength(0);
            }

            ((TableColumnEnhanced)tableHourly.Columns.ElementAt(19)).PreferredWidth = new GridLength(5);

            #endregion

            #region Footnotes
            // A user report template fragment, when present, decides whether footnotes show;
            // otherwise the standard settings for report 202, fragment 20201, decide.
            if (UserRepTemplateReportFragment != null)
            {
                bool? visible_footnotes = UserRepTemplateReportFragment.FootnotesVisible;
                if (visible_footnotes.Value)
                {
                    // Visible footnotes: rebuild the model description, then replace the footnote
                    // rows with this run's dictionary. The group is cleared first because
                    // PopulateFootnotes only appends.
                    generateReportDescription();
                    tablerowgroupHourlySpecialFootNote.Rows.Clear();
                    PopulateFootnotes(tablerowgroupHourlySpecialFootNote, footnotesDictionary);
                }
                else
                {
                    // Hidden footnotes: both the description and the footnote groups are emptied,
                    // so nothing from an earlier build remains.
                    rowgroupLOSMethodDescrip.Rows.Clear();
                    tablerowgroupHourlySpecialFootNote.Rows.Clear();
                }
            }
            else
            {
                // Looks up report 202 and then its fragment 20201 in the user's standard report
                // settings.
                var standardReportFragmentSettings =
                    UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 202)
                        .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 20201);

                // Same two outcomes as the template branch above.
                if (standardReportFragmentSettings.FootnotesVisible)
                {
                    generateReportDescription();
                    tablerowgroupHourlySpecialFootNote.Rows.Clear();
                    PopulateFootnotes(tablerowgroupHourlySpecialFootNote, footnotesDictionary);
                }
                else
                {
                    rowgroupLOSMethodDescrip.Rows.Clear();
                    tablerowgroupHourlySpecialFootNote.Rows.Clear();
                }
            }

            // Set on every rebuild, whether footnotes are visible or not, so the asterisk also
            // disappears once no site has a different cost unit.
            RunHourlyUnitCostNote.Text = hasDifferentCostUnit ? "*" : "";
            #endregion
        }

        /// <summary>
        /// Builds the resource key from the numeric level. Example: 3 looks up "enumLOS_Network_3";
        /// a missing key yields null.
        /// </summary>
        private string LOStoStr_Network(int los)
        {
            return TryFindResource("enumLOS_Network_" + los) as String;
        }

        /// <summary>
        /// Rewrites the model description group. It starts with the network model row. Only for
        /// networks with at least one leg-connected site does it add the iteration, stopping,
        /// accuracy, delay change, speed efficiency change and variability rows. It ends with the
        /// LOS method and arrival flow notes.
        /// </summary>
        private void generateReportDescription()
        {
            // Cleared first so the method can run on every rebuild without duplicating rows.
            rowgroupLOSMethodDescrip.Rows.Clear();
            ReportCommon.AddRowNetworkModel(Network, rowgroupLOSMethodDescrip);

            // Count(...) > 0 is an existence test; networks without any leg-connected site skip
            // every convergence row.
            if (Network.NetworkSites.Count(nwsite => (nwsite.HasNwLegConnection)) > 0)
            {
                // The iteration row appears only after at least one iteration has run.
                if (Output.IterationsCount > 0)
                {
                    Paragraph paragraphIterations = new Paragraph();

                    // Standard convergence reports iterations against MaxIterations; any other
                    // method reports outer iterations against TwoLoops_OuterMaxIterations.
                    if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Standard)
                    {
                        paragraphIterations.Inlines.Add(
                            new Run(string.Format(
                                TryFindResource("reportNetwork_NumIterationStrFormat") as String,
                                Output.IterationsCount, Network.MaxIterations)));
                    }
                    else
                    {
                        paragraphIterations.Inlines.Add(
                            new Run(string.Format(
                                TryFindResource("reportNetwork_NumOuterIterationStrFormat") as String,
                                Output.IterationsCount, Network.TwoLoops_OuterMaxIterations)));
                    }

                    // Each description paragraph is wrapped in a one-cell row.
                    rowgroupLOSMethodDescrip.Rows.Add(
                        new TableRow() { Cells = { new TableCell(paragraphIterations) } });
                }

                Paragraph paragraphLOSMethodDescrip = new Paragraph();

                // The stopping percentage comes from TwoLoops_StoppingPercent for non-standard
                // convergence and from StoppingDxPercent otherwise; ToString follows the current
                // culture.
                paragraphLOSMethodDescrip.Inlines.Add(new Run(string.Format(
                    TryFindResource("reportNetwork_PercentageStoppingConditionStrFormat") as String,
                    (Network.ConvergenceMethod != enumSINetworkConvergenceMethods.Standard)
                        ? Network.TwoLoops_StoppingPercent.ToString()
                        : Network.StoppingDxPercent.ToString())));

                rowgroupLOSMethodDescrip.Rows.Add(
                    new TableRow() { Cells = { new TableCell(paragraphLOSMethodDescrip) } });

                // This vehicle output supplies every accuracy and change figure that follows.
                var outputNetworkVehicle_1 = Output.OutputNetworkVehicle;
                // A fresh Paragraph is needed for each row, because a WPF block element can belong
                // to only one parent and the previous one already sits in a cell.
                paragraphLOSMethodDescrip = new Paragraph();

                #region Model Accuracy

                // Standard convergence with a final run passes four figures (two previous,
                // current, final). Without a final run, and for other convergence methods, three
                // figures are passed.
                if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Standard)
                {
                    if (Network.ApplyFinalRun == false)
                    {
                        paragraphLOSMethodDescrip.Inlines.Add(new Run(string.Format(
                            TryFindResource("reportNetwork_ModelAccuracy_no_FinalRun_StrFormat") as String,
                            outputNetworkVehicle_1.Max_dx_percent_prev2,
                            outputNetworkVehicle_1.Max_dx_percent_prev,
                            outputNetworkVehicle_1.Max_dx_percent)));
                    }
                    else
                    {
                        paragraphLOSMethodDescrip.Inlines.Add(new Run(string.Format(
                            TryFindResource("reportNetwork_ModelAccuracyStrFormat") as String,
                            outputNetworkVehicle_1.Max_dx_percent_prev2,
                            outputNetworkVehicle_1.Max_dx_percent_prev,
                            outputNetworkVehicle_1.Max_dx_percent,
                            outputNetworkVehicle_1.Max_dx_percent_final)));
                    }
                }
                else
                {
                    paragraphLOSMethodDescrip.Inlines.Add(new Run(string.Format(
                        TryFindResource("reportNetwork_OuterModelAccuracyStrFormat") as String,
                        outputNetworkVehicle_1.Max_dx_percent_prev2,
                        outputNetworkVehicle_1.Max_dx_percent_prev,
                        outputNetworkVehicle_1.Max_dx_percent)));
                }

                rowgroupLOSMethodDescrip.Rows.Add(
                    new TableRow() { Cells = { new TableCell(paragraphLOSMethodDescrip) } });
                // Replaced again before the next section for the same single-parent reason.
                paragraphLOSMethodDescrip = new Paragraph();

                #endregion

                #region Control Delay Change

                // Same four-or-three figure choice as for model accuracy, applied to the change in
                // average control delay.
                if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Standard)
                {
                    if (Network.ApplyFinalRun == false)
                    {
                        paragraphLOSMethodDescrip.Inlines.Add(new Run(string.Format(
                            TryFindResource("reportNetwork_ControlDelayAvgPctChange_no_FinalRun_StrFormat") as String,
                            outputNetworkVehicle_1.DiffDelayControlAveragePctPrev2,
                            outputNetworkVehicle_1.DiffDelayControlAveragePctPrev,
                            outputNetworkVehicle_1.DiffDelayControlAveragePct)));
                    }
                    else
                    {
                        paragraphLOSMethodDescrip.Inlines.Add(new Run(string.Format(
                            TryFindResource("reportNetwork_ControlDelayAvgPctChangeStrFormat") as String,
                            outputNetworkVehicle_1.DiffDelayControlAveragePctPrev2,
                            outputNetworkVehicle_1.DiffDelayControlAveragePctPrev,
                            outputNetworkVehicle_1.DiffDelayControlAveragePct,
                            outputNetworkVehicle_1.DiffDelayControlAveragePctFinal)));
                    }
                }
                else
                {
                    paragraphLOSMethodDescrip.Inlines.Add(new Run(string.Format(
                        TryFindResource("reportNetwork_OuterControlDelayAvgPctChangeStrFormat") as String,
                        outputNetworkVehicle_1.DiffDelayControlAveragePctPrev2,
                        outputNetworkVehicle_1.DiffDelayControlAveragePctPrev,
                        outputNetworkVehicle_1.DiffDelayControlAveragePct)));
                }

                rowgroupLOSMethodDescrip.Rows.Add(
                    new TableRow() { Cells = { new TableCell(paragraphLOSMethodDescrip) } });
                paragraphLOSMethodDescrip = new Paragraph();

                #endregion

                #region Speed Efficiency Change

                // Same pattern again, for the change in speed efficiency.
                if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Standard)
                {
                    if (Network.ApplyFinalRun == false)
                    {
                        paragraphLOSMethodDescrip.Inlines.Add(new Run(
                            string.Format(
                                TryFindResource("reportNetwork_SpeedEfficiencyPctChange_no_FinalRun_StrFormat") as
                                    String,
                                outputNetworkVehicle_1.DiffSpeedEfficiencyPctPrev2,
                                outputNetworkVehicle_1.DiffSpeedEfficiencyPctPrev,
                                outputNetworkVehicle_1.DiffSpeedEfficiencyPct)));
                    }
                    else
                    {
                        paragraphLOSMethodDescrip.Inlines.Add(new Run(string.Format(TryFindResource(
                                    "reportNetwork_SpeedEfficiencyPctChangeStrFormat") as String,
                                    outputNetworkVehicle_1.DiffSpeedEfficiencyPctPrev2,
                                    outputNetworkVehicle_1.DiffSpeedEfficiencyPctPrev,
                                    outputNetworkVehicle_1.DiffSpeedEfficiencyPct,
                                    outputNetworkVehicle_1.DiffSpeedEfficiencyPctFinal)));
                    }
                }
                else
                {
                    paragraphLOSMethodDescrip.Inlines.Add(new Run(string.Format(
                        TryFindResource("reportNetwork_OuterSpeedEfficiencyPctChangeStrFormat") as String,
                        outputNetworkVehicle_1.DiffSpeedEfficiencyPctPrev2,
                        outputNetworkVehicle_1.DiffSpeedEfficiencyPctPrev,
                        outputNetworkVehicle_1.DiffSpeedEfficiencyPct)));
                }

                rowgroupLOSMethodDescrip.Rows.Add(
                    new TableRow() { Cells = { new TableCell(paragraphLOSMethodDescrip) } });
                paragraphLOSMethodDescrip = new Paragraph();

                #endregion

                #region Model Variability

                // Variability takes a single figure; only the format resource differs between
                // standard and other convergence methods.
                if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Standard)
                {
                    paragraphLOSMethodDescrip.Inlines.Add(new Run(string.Format(
                        TryFindResource("reportNetwork_ModelVariabilityIndex") as String,
                        outputNetworkVehicle_1.NwModel_vari_index)));
                }
                else
                {
                    paragraphLOSMethodDescrip.Inlines.Add(new Run(string.Format(
                        TryFindResource("reportNetwork_OuterModelVariabilityIndex") as String,
                        outputNetworkVehicle_1.NwModel_vari_index)));
                }

                rowgroupLOSMethodDescrip.Rows.Add(
                    new TableRow() { Cells = { new TableCell(paragraphLOSMethodDescrip) } });

                #endregion
            }

            // These two rows are appended whether or not the convergence rows were written.
            ReportCommon.AddRowNetworkLOSMethod(Network, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowArrivalFlowsNote2(rowgroupLOSMethodDescrip);
        }

        /// <summary>
        /// Adds a footnote once per key and only for the marks '*' and '1' to '5'; any other key is
        /// ignored. The text is looked up as "reportNetworkSummaryFootnote_" plus the mark, and a
        /// missing resource is stored as null.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                if (key == "*" || key == "3" || key == "5" || key == "1" || key == "2" || key == "4")
                {
                    fnDict.Add(key,
                        TryFindResource("reportNetworkSummaryFootnote_" + key) as String);
                }
            }
        }

        /// <summary>
        /// Writes one row per footnote in the dictionary's sorted key order, with a mark cell and a
        /// text cell, both left-aligned. It appends to the group, so callers clear it first.
        /// </summary>
        protected void PopulateFootnotes(TableRowGroup rowgroup, SortedDictionary<string, string> fnDict)
        {
            foreach (var kvp in fnDict)
            {
                var tr = new TableRow();
                var p = new Paragraph(new Run(kvp.Key));
                // Only the mark paragraph takes the footnote brush; the text paragraph keeps its
                // default foreground.
                p.Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush;
                p.TextAlignment = TextAlignment.Left;
                tr.Cells.Add(new TableCell(p));
                var tr2 = new Paragraph(new Run(kvp.Value));
                tr2.TextAlignment = TextAlignment.Left;
                tr.Cells.Add(new TableCell(tr2));
                rowgroup.Rows.Add(tr);
            }
        }

        #endregion
    }       
}
