/*
 * Builds an hourly route summary table in a WPF flow document from the route's network output. The
 * table has a unit column, an All MCs value column and one column per selected movement class,
 * plus optional pedestrian and person column pairs. RoutePropertyChanged keeps the user-setting
 * events wired to the current route. Those events, and a change of the report template fragment,
 * all lead to CreateDocumentContent, which strips the cells of the previous run and rebuilds the
 * table. It appends cells row by row, counts the columns it used to size or collapse the fixed
 * table columns, and collects footnote keys through addFootnote. When footnotes are shown,
 * generateReportDescription fills the method description rows and the collected notes go to
 * PopulateFootnotes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.RouteReportFragments
{
    /// <summary>
    /// Displays hourly route summary results for all and for each movement class
    /// </summary>
    public partial class RouteSummaryHourlyFlowDoc : BaseRouteOutputFlowDocument
    {
        /// <summary>
        /// Styles and the not-applicable text are looked up once in the constructor and kept in
        /// these fields.
        /// </summary>
        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockValue2;
        private Style _styleBlockUnit;
        private string _strNA;

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public RouteSummaryHourlyFlowDoc()
        {
            // InitializeComponent runs first so the resources declared in the XAML are in place
            // before the lookups below. TryFindResource returns null for a missing key, and the as
            // casts then leave the field null instead of throwing.
            InitializeComponent();

            // Each style is read by its resource key; a style missing from the resources leaves
            // its field null.
            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockValue2 = TryFindResource("styleBlockValue2") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
            // The not-applicable text is read the same way and is null if the resource is missing.
            _strNA = TryFindResource("reportValueNAText") as string;
        }
        #endregion


        #region Methods

        /// <summary>
        /// Method to update layout if Route property has changed.
        /// </summary>
        /// <param name="args"></param>
        protected override void RoutePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Unsubscribe from previous event
            if (args.OldValue != null)
            {
                // The handler is removed from all four events for the old route before it is added
                // again for the new one. A switch from one route to another therefore removes one
                // registration and adds one. Without this step each switch would add another copy,
                // and every settings change would rebuild the table once per copy.
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed -=
                    UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed -=
                    UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_Highlight_Special_Results_Changed -=
                    UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed -=
                    UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }

            // Call Base
            base.RoutePropertyChanged(args);

            // When Route is set to null the handlers stay removed, so later settings changes no
            // longer rebuild this document.
            if (args.NewValue != null)
            {
                // Subscribe to UserSettingsManager for subsequent changes
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed +=
                        UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                // All four events share one handler, because each of these settings calls for the
                // same full rebuild of the table.
                UserSettingsManager.Options_StandardReportMCs_Changed +=
                        UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_Highlight_Special_Results_Changed +=
                        UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed +=
                        UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }
        }

        /// <summary>
        /// Method to update layout if User Settings have changed.
        /// </summary>
        /// <param name="args"></param>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Call Base
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // CreateDocumentContent reads Route without a null check of its own, so the rebuild
            // waits until a route is set.
            if (Route != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Recreate the content when the output user settings have changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, EventArgs e)
        {
            // Rebuilds the whole table. There is no partial update, so every column is recreated
            // from the current settings.
            CreateDocumentContent();
        }

        /// <summary>
        /// Performs the same full rebuild as the handler above.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Create the documents content
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Without output results there is nothing to show, and the table keeps whatever cells
            // it already had.
            if (Output == null)
            {
                return;
            }

            // Dictionary with footnotes
            var footnotes = new SortedDictionary<string, string>();

            // Sites with a cost unit different from the network get a footnote
            bool hasDifferentCostUnit = false;
            // Every route site whose cost unit differs from the network's asks for the '*'
            // footnote. addFootnote ignores the repeats when several sites differ, so the note is
            // listed once, and hasDifferentCostUnit later puts the '*' marker beside the cost
            // unit.
            foreach (var routeNwSite in Route.RouteNwSites)
            {
                if (routeNwSite.NetworkSite.Site.Costunit != Route.Network.CostUnit)
                {
                    hasDifferentCostUnit = true;
                    addFootnote(footnotes, "*");
                }
            }

            // Remove all cells from a previous run, except the title cells
            if (rowTableHeader.Cells.Count > 1)
            {
                // Cell 0 of the header row holds the title from the XAML and is kept. Everything
                // after it came from a previous run and is removed, so the columns are not
                // appended a second time.
                rowTableHeader.Cells.RemoveRange(1, rowTableHeader.Cells.Count - 1);
            }

            // The same trimming is applied to every row in the hourly row group, leaving only the
            // row title cell.
            foreach (TableRow row in tablerowgroupHourly.Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }

            // The footer row is trimmed on its own, in the same way as the rows of the group
            // above.
            if (rowHourlyFooter.Cells.Count > 1)
            {
                rowHourlyFooter.Cells.RemoveRange(1, rowHourlyFooter.Cells.Count - 1);
            }

            // Counts the table columns in use. The title, unit and All MCs columns make 3, each
            // movement class column adds 1, and each pedestrian or person pair adds 2. The count
            // later decides which of the fixed columns 2 to 18 are sized to content and which are
            // collapsed.
            int columns = 3;

            // Prepare all units strings
            const string Units = "1";
            // Unit labels that do not depend on the unit system are read straight from resources.
            // The null ones are filled in by the US or metric branch below.
            string unitstring_Veh_H = (string)TryFindResource("unitstring_Veh_H");
            string unitstring_VehH_H = (string)TryFindResource("unitstring_VehH_H");
            string unitstring_VehDistance_H = null;
            string unitstring_FuelEconomy = null;

            // The pedestrian and person units are used only by the pedestrian and person column
            // pairs.
            string unitstring_Ped_H = (string)TryFindResource("unitstring_Ped_H");
            string unitstring_PedH_H = (string)TryFindResource("unitstring_PedH_H");

            string unitstring_Pers_H = (string)TryFindResource("unitstring_Pers_H");
            string unitstring_PersH_H = (string)TryFindResource("unitstring_PersH_H");
            string unitstring_PersDistance_H = null;

            // The seconds and percentage units serve the delay rows and the heavy vehicle rows.
            string unitstring_Sec = (string)TryFindResource("unitstring_Sec");
            string unitstring_Percentage = (string)TryFindResource("unitstring_Percentage");

            // The dollar unit resource is a format string whose {0} is replaced by the network's
            // cost unit, so the label shows that cost unit.
            string unitstring_Dollar_H = string.Format(TryFindResource("unitstring_Dollar_H") as string, Route.Network.CostUnit);
            string unitstring_Kg_H = (string)TryFindResource("unitstring_Kg_H");
            string unitstring_Speed = null;
            string unitstring_Fuel_H = null;

            // A network whose Units value equals the US enum value gets the mile-per-hour, gallon,
            // mile and US fuel economy labels.
            if (Route.Network.Units == (int)enumSIUnits.US)
            {
                unitstring_Speed = (string)TryFindResource("unitstring_Mph");
                unitstring_Fuel_H = (string)TryFindResource("unitstring_Gal_H");
                unitstring_VehDistance_H = (string)TryFindResource("unitstring_VehMile_H");
                unitstring_PersDistance_H = (string)TryFindResource("unitstring_PersMile_H");
                unitstring_FuelEconomy = (string)TryFindResource("unitstring_FuelEconomy_us");
            }
            else
            {
                // Any other Units value falls back to the km/h, litre, kilometre and metric fuel
                // economy labels.
                unitstring_Speed = (string)TryFindResource("unitstring_Km_H");
                unitstring_Fuel_H = (string)TryFindResource("unitstring_L_H");
                unitstring_VehDistance_H = (string)TryFindResource("unitstring_VehKm_H");
                unitstring_PersDistance_H = (string)TryFindResource("unitstring_PersKm_H");
                unitstring_FuelEconomy = (string)TryFindResource("unitstring_FuelEconomy_metric");
            }

            // With no external approaches, the entry and midblock flow rows show NA with a blank
            // unit.
            bool entryIsNA = !Route.HasExternalApproaches();
            // The three network totals are calculated here even when entryIsNA is true; in that
            // case they are not displayed.
            var demandFlowEntryTotal = Output.CalculateDemandFlowEntryTotal_Veh();
            var midblockInflowTotal = Output.CalculateMidblockInflowTotal_Veh();
            var midblockOutflowTotal = Output.CalculateMidblockOutflowTotal_Veh();

            // The three row titles are reset from resources on every rebuild.
            runRouteTravelSpeedTitle.Text = TryFindResource("reportIntersectionSummaryTravelSpeed") as string;
            runRouteTravelDistanceTitle.Text = TryFindResource("reportIntersectionSummaryTravelDistanceTotal") as string;
            runRouteTravelTimeTitle.Text = TryFindResource("reportIntersectionSummaryTravelTimeTotal") as string;

            // Only the first network vehicle output is used. It feeds the All MCs column and holds
            // the per-class outputs read later.
            Output_network_vehicle outputNwVeh = Output.Output_network_vehicles.FirstOrDefault();

            // Pedestrian results only exist if a signalised site has running movement pedestrians
            Output_network_pedestrian pedestrianNetwork = null;
            // Pedestrian output is looked up only when some route site is signalised and has
            // running movement pedestrians. Otherwise pedestrianNetwork stays null and the
            // pedestrian columns are left out.
            if (Route.RouteNwSites.Any(s => s.NetworkSite.Site.IsSignals && s.NetworkSite.Site.HasRunningMovementPeds))
            {
                pedestrianNetwork = Output.Output_network_pedestrians.FirstOrDefault();
            }

            // Person output is taken as it comes and may be null; the persons block checks for
            // that.
            var personNetwork = Output.Output_network_persons.FirstOrDefault();

            // Movement classes selected in the user settings
            var userIncludedMCClasses = UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 302 && mc.IsSelected)
                .Select(mc => mc.MC_class);

            // Movement classes included in the route, based on Route.RouteSummaryOption
            IEnumerable<int> routeIncludedMCClasses = Route.IncludedMCClasses;
            // These defaults hold for any RouteSummaryOption other than 2 or 3.
            IEnumerable<Route_mc> routeMCs = Route.IncludedRouteMCs;
            if (Route.RouteSummaryOption == 2)
            {
                // Option 2 swaps in the approach-based class list and route-class list.
                routeIncludedMCClasses = Route.IncludedMCClasses_OutputOptionApproach;
                routeMCs = Route.IncludedRouteMCs_OutputOptionApproach;
            }
            else if (Route.RouteSummaryOption == 3)
            {
                // Option 3 swaps in the site-based class list and route-class list.
                routeIncludedMCClasses = Route.IncludedMCClasses_OutputOptionSite;
                routeMCs = Route.IncludedRouteMCs_OutputOptionSite;
            }

            // Intersect keeps the order of the user's list and drops classes the route does not
            // include. userIncludedMCClasses is a deferred query, so it is evaluated again by the
            // Contains check. Example: user {0, 1, 3} and route {1, 2} give [1], then [1, 0]
            // below, and a single class column for class 1.
            var routeSelectedMovementClasses = userIncludedMCClasses.Intersect(routeIncludedMCClasses).ToList();
            if (userIncludedMCClasses.Contains(0))
            {
                // Class 0 is kept whenever the user selected it, even if the route does not
                // include it. It therefore counts in the predicates below, although the per-class
                // loop skips it.
                routeSelectedMovementClasses.Add(0);
            }

            // True for a route class that uses desired speed method 0 and is selected. The third
            // term is true when that class is not 0 and outputNwVeh has at least one per-class
            // output. The predicate decides whether the desired speed label and the All MCs
            // desired speed cell take the marked form.
            Func<Route_mc, bool> isSelectedFreeFlowMC = m =>
                m.DesiredSpeedMethod == 0 &&
                routeSelectedMovementClasses.Contains(m.MC_class) &&
                outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => m.MC_class != 0) != null;

            // Same test as above without the output check; it drives the per-class desired speed
            // cells.
            Func<Route_mc, bool> isSelectedFreeFlowRouteMC = m =>
                m.DesiredSpeedMethod == 0 &&
                routeSelectedMovementClasses.Contains(m.MC_class);

            // True for a per-class output flagged for speed efficiency (flag 1) whose class is
            // selected. When any output matches, the speed efficiency cells use the footnote form.
            Func<Output_network_vehicle_mc, bool> isSelectedSpeedEfficiencyMC = o =>
                o.SpeedEfficiencyFlag == 1 &&
                routeSelectedMovementClasses.Contains(o.MC_class);

            // Results of older versions only have the first three characters compared
            var generatedByVersion = outputNwVeh.NetworkOutput.GeneratedByVersion;
            // Only the first three characters of the version that produced the results are
            // compared. Example: '9.0.2' gives '9.0' and isVersion9 is true, while '10.1' gives
            // '10.' and is false. A string shorter than three characters is compared whole.
            string version = generatedByVersion.Length >= 3 ? generatedByVersion.Substring(0, 3) : generatedByVersion;
            // For version 9 results the per-class columns are skipped, and the worst lane and
            // worst movement delays show '-'.
            bool isVersion9 = version == "9.0";

            // Prepare first tableRow which will contain title text
            rowTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left, true));

            // Column 1 holds the units of the vehicle columns. Separator and ratio rows get an
            // empty cell here, so these rows still have a cell in this column.
            rowNetworkLOS.Cells.Add(createUnitCell(""));
            rowSpeedEfficiency.Cells.Add(createUnitCell(""));
            rowTravelTimeIndex.Cells.Add(createUnitCell(""));
            rowCongestionCoefficient.Cells.Add(createUnitCell(""));
            rowHourlySeparator1.Cells.Add(createUnitCell(""));
            // Speed, distance and time units come from the unit-system choice made above.
            rowTravelSpeed.Cells.Add(createUnitCell(unitstring_Speed));
            rowTravelDistanceTotal.Cells.Add(createUnitCell(unitstring_VehDistance_H));
            rowTravelTimeTotal.Cells.Add(createUnitCell(unitstring_VehH_H));

            // The desired speed unit cell follows the same test as the All MCs desired speed cell
            // further down. If every route class uses method 0, or a selected class does, the
            // label paragraph gets a top margin of 4.
            if (routeMCs.All(m => m.DesiredSpeedMethod == 0) || routeMCs.Any(isSelectedFreeFlowMC))
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                // The unit cell carries an empty superscript, to match the marked value cells in
                // the same row.
                rowDesiredSpeed.Cells.Add(createUnitCellWithEmptySuperscript(unitstring_Speed));
            }
            else
            {
                paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                // With no free-flow class in play, the row uses the plain unit cell and no extra
                // margin.
                rowDesiredSpeed.Cells.Add(createUnitCell(unitstring_Speed));
            }

            rowHourlySeparator2.Cells.Add(createUnitCell(""));
            // All vehicle flow rows are in vehicles per hour.
            rowDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Veh_H));
            rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitstring_Veh_H));
            // With no external approaches, the unit cells for entry and midblock flows are left
            // blank to go with the NA values.
            rowDemandFlowEntryTotal.Cells.Add(createUnitCell(entryIsNA ? "" : unitstring_Veh_H));
            rowMidblockInflowTotal.Cells.Add(createUnitCell(entryIsNA ? "" : unitstring_Veh_H));
            rowMidblockOutflowTotal.Cells.Add(createUnitCell(entryIsNA ? "" : unitstring_Veh_H));
            rowPercentHV.Cells.Add(createUnitCell(unitstring_Percentage));
            rowPercentHV_Arrival.Cells.Add(createUnitCell(unitstring_Percentage));
            rowDegSat.Cells.Add(createUnitCell(""));
            rowHourlySeparator3.Cells.Add(createUnitCell(""));
            rowControlDelayTotal.Cells.Add(createUnitCell(unitstring_VehH_H));
            // Average, worst lane, worst movement, geometric and stopline delays are all shown in
            // seconds.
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
            // Cost, fuel and emission units were chosen above, so these cells follow the network's
            // unit system and cost unit.
            rowOperatingCostTotal.Cells.Add(createUnitCell(unitstring_Dollar_H));
            rowFuelConsumptionTotal.Cells.Add(createUnitCell(unitstring_Fuel_H));
            rowFuelEconomy.Cells.Add(createUnitCell(unitstring_FuelEconomy));
            rowCarbonDioxideTotal.Cells.Add(createUnitCell(unitstring_Kg_H));
            rowHydrocarbonsTotal.Cells.Add(createUnitCell(unitstring_Kg_H));
            rowCarbonMonoxideTotal.Cells.Add(createUnitCell(unitstring_Kg_H));
            rowNOxTotal.Cells.Add(createUnitCell(unitstring_Kg_H));
            rowHourlyFooter.Cells.Add(createUnitCell(""));

            // Values for all movement classes
            string losFootnote = "";
            // A highlighted network level of service adds footnote 2 and sets losFootnote.
            // losFootnote later decides which cell form every LOS cell in the row uses.
            if (outputNwVeh.Is_LOS_highlighted)
            {
                // losFootnote stays empty unless this branch runs, so the later comparisons with
                // "2" only match a highlighted LOS.
                losFootnote = "2";
                addFootnote(footnotes, losFootnote);
            }

            // Column 2 is always the All MCs column and shows the network-wide vehicle totals.
            rowTableHeader.Cells.Add(createTableHeaderCell("All MCs", 1, TextAlignment.Right, false));

            // Highlighting needs both the output flag and the user's special-results option. The
            // footnote above depends on the output flag only.
            bool isLOSHighlighted = outputNwVeh.Is_LOS_highlighted &&
                                    UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

            if (losFootnote == "2")
            {
                paragraphNetworkLOS.Margin = new Thickness(0, 4, 0, 0);
                // With footnote 2, the LOS label paragraph gets a top margin and the value cell
                // carries the footnote marker.
                rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(outputNwVeh.LevelOfService), losFootnote, isLOSHighlighted));
            }
            else
            {
                // Without footnote 2 the plain cell form is used; it can still be highlighted.
                rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(outputNwVeh.LevelOfService), isLOSHighlighted));
            }

            // When any selected class is flagged for speed efficiency, the All MCs cell uses the
            // footnote form with an empty marker. This matches the per-class cells that carry
            // footnote 3 or 4.
            if (outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.Any(isSelectedSpeedEfficiencyMC))
            {
                paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                rowSpeedEfficiency.Cells.Add(createValueCell(outputNwVeh.SpeedEfficiency.ToString("F2"), "", false));
            }
            else
            {
                paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
                // When no selected class is flagged, the label margin is reset and the cell uses
                // the plain superscript form.
                rowSpeedEfficiency.Cells.Add(createValueCell(outputNwVeh.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
            }

            // Ratios are shown with two decimals and speeds, distances and times with one. The
            // per-class columns repeat these formats.
            rowTravelTimeIndex.Cells.Add(createValueCell(outputNwVeh.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowCongestionCoefficient.Cells.Add(createValueCell(outputNwVeh.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowTravelSpeed.Cells.Add(createValueCell(outputNwVeh.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelDistanceTotal.Cells.Add(createValueCell(outputNwVeh.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowTravelTimeTotal.Cells.Add(createValueCell(outputNwVeh.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // If every route class uses desired speed method 0, footnote 5 is attached to the All
            // MCs desired speed. If only some selected class does, the cell uses the footnote form
            // with an empty marker; otherwise it uses the plain form.
            if (routeMCs.All(m => m.DesiredSpeedMethod == 0))
            {
                const string Id = "5";
                addFootnote(footnotes, Id);

                paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                // The All MCs value always comes from the network output's DesiredSpeed, whichever
                // branch runs.
                rowDesiredSpeed.Cells.Add(createValueCell(outputNwVeh.DesiredSpeed.ToString("F1"), Id, false));
            }
            else if (routeMCs.Any(isSelectedFreeFlowMC))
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
            // Flow totals are shown as whole vehicles per hour.
            rowDemandFlowsTotal.Cells.Add(createValueCell(outputNwVeh.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));

            // Arrival flow is highlighted only when it differs from demand after rounding to whole
            // vehicles and the user has enabled highlighting. Example: demand 1234.2 and arrival
            // 1233.8 both round to 1234, so there is no highlight. An arrival of 1230.0 would be
            // highlighted.
            if (Math.Round(outputNwVeh.DemandFlowTotal, 0) != Math.Round(outputNwVeh.ArrivalFlowTotal, 0))
            {
                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNwVeh.ArrivalFlowTotal.ToString("F0"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
            }
            else
            {
                rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNwVeh.ArrivalFlowTotal.ToString("F0"), false));
            }

            // The entry and midblock totals come from the Output calculations made earlier. They
            // show NA when the route has no external approaches.
            rowDemandFlowEntryTotal.Cells.Add(createValueCell(entryIsNA ? "NA" : demandFlowEntryTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowMidblockInflowTotal.Cells.Add(createValueCell(entryIsNA ? "NA" : midblockInflowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowMidblockOutflowTotal.Cells.Add(createValueCell(entryIsNA ? "NA" : midblockOutflowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
            rowPercentHV.Cells.Add(createValueCell(outputNwVeh.DemandFlow_HV_pct.ToString("F1"), enumSITableCellSuperscript.Superscript));
            rowPercentHV_Arrival.Cells.Add(createValueCell(outputNwVeh.ArrivalFlow_HV_pct.ToString("F1"), enumSITableCellSuperscript.Superscript));
            // The degree of saturation is shown with three decimals.
            rowDegSat.Cells.Add(createValueCell(outputNwVeh.DegreeSaturation.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowControlDelayTotal.Cells.Add(createValueCell(outputNwVeh.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowControlDelayAverage.Cells.Add(createValueCell(outputNwVeh.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));

            // Version 9 results have no worst lane or worst movement delay to show, so '-' is
            // written instead.
            if (isVersion9)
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

            // A queue storage ratio of -1 or less means there is no value, and it is shown as '-'.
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
            // Hydrocarbons and NOx are shown with three decimals and carbon monoxide with two, as
            // in the per-class columns.
            rowHydrocarbonsTotal.Cells.Add(createValueCell(outputNwVeh.HydrocarbonsTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowCarbonMonoxideTotal.Cells.Add(createValueCell(outputNwVeh.CarbonMonoxideTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
            rowNOxTotal.Cells.Add(createValueCell(outputNwVeh.NoxTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
            rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Now for each movement class
            if (!isVersion9)
            {
                // Each selected class other than 0 gets one column. Class 0 is covered by the All
                // MCs column, and the loop does not run for version 9 results.
                foreach (var mc in routeSelectedMovementClasses)
                {
                    if (mc == 0)
                    {
                        continue;
                    }

                    // The per-class output is matched by class number in the current-version
                    // per-class list of outputNwVeh.
                    var outputNetworkVehicle_per_mc =
                        outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => o.MC_class == mc);

                    // A new converter is created for each class. It is given the route, wrapped in
                    // a list, together with the class number to build the column label.
                    var mcConverter = new MCClassAndSitesToNameConverter();
                    object[] parameters = { new List<Route> { Route }, mc };
                    var mcLabel = mcConverter.Convert(parameters, typeof(string), true,
                                                           CultureInfo.CurrentCulture) as string;

                    // Movement class without any flow
                    if (outputNetworkVehicle_per_mc.DemandFlowTotal == 0 && outputNetworkVehicle_per_mc.ArrivalFlowTotal == 0)
                    {
                        // A class with zero demand and zero arrival flow gets a column of '-',
                        // with '0' in both flow rows. No footnotes are added for such a class.
                        rowTableHeader.Cells.Add(createTableHeaderCell(mcLabel, 1, TextAlignment.Right, false));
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
                        // The flow rows show '0' rather than '-', because zero flow is the reason
                        // this column is blank.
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

                        // The column still counts, so it is sized to content rather than
                        // collapsed.
                        columns++;
                        continue;
                    }

                    string speedEfficiencyFootnote = "";
                    // Entry and midblock totals are calculated for this class. They are displayed
                    // only when the route has external approaches.
                    var demandFlowEntry_mc = Output.CalculateDemandFlowEntryTotal_VehMC(mc);
                    var inflowTotal_mc = Output.CalculateMidblockInflowTotal_VehMC(mc);
                    var outflowTotal_mc = Output.CalculateMidblockOutflowTotal_VehMC(mc);

                    rowTableHeader.Cells.Add(createTableHeaderCell(mcLabel, 1, TextAlignment.Right, false));

                    // Per-class LOS cells are never highlighted. When footnote 2 is in use, they
                    // take the footnote form with an empty marker to match the All MCs cell.
                    if (losFootnote == "2")
                    {
                        rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(outputNetworkVehicle_per_mc.LevelOfService), "", false));
                    }
                    else
                    {
                        rowNetworkLOS.Cells.Add(createValueCell(LOStoStr_Network(outputNetworkVehicle_per_mc.LevelOfService), false));
                    }

                    // The route class with the same class number supplies the desired speed method
                    // and, for method 0, the desired speed shown.
                    var routeMC = routeMCs.FirstOrDefault(m => m.MC_class == mc);

                    // Speed efficiency footnote depends on the desired speed method
                    if (outputNetworkVehicle_per_mc.SpeedEfficiencyFlag == 1)
                    {
                        // A flagged class gets footnote 3 when its desired speed method is 0.
                        if (routeMC.DesiredSpeedMethod == 0)
                        {
                            speedEfficiencyFootnote = "3";
                            addFootnote(footnotes, speedEfficiencyFootnote);
                        }
                        else if (routeMC.DesiredSpeedMethod == 1)
                        {
                            // A flagged class with method 1 gets footnote 4 instead. Other methods
                            // get no footnote, and the marker stays empty.
                            speedEfficiencyFootnote = "4";
                            addFootnote(footnotes, speedEfficiencyFootnote);
                        }
                    }

                    // A flagged class shows its own footnote marker. An unflagged class takes the
                    // empty-marker form when any selected class is flagged, and the plain form
                    // otherwise. The shared label margin ends up as set for the last class
                    // processed.
                    if (outputNetworkVehicle_per_mc.SpeedEfficiencyFlag == 1)
                    {
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                        rowSpeedEfficiency.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.SpeedEfficiency.ToString("F2"), speedEfficiencyFootnote, false));
                    }
                    else if (outputNwVeh.CurrentVersionOutputNetworkVehicleMCs.Any(isSelectedSpeedEfficiencyMC))
                    {
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 4, 0, 0);
                        rowSpeedEfficiency.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.SpeedEfficiency.ToString("F2"), "", false));
                    }
                    else
                    {
                        paragraphSpeedEfficiency.Margin = new Thickness(0, 0, 0, 0);
                        rowSpeedEfficiency.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    }

                    rowTravelTimeIndex.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.TravelTimeIndex.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowCongestionCoefficient.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.CongestionCoefficient.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowTravelSpeed.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowTravelDistanceTotal.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowTravelTimeTotal.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    // The shown value depends on the branch. With method 0 the route class's own
                    // DesiredSpeed is shown. Otherwise the output's DesiredSpeed is shown, with an
                    // empty marker when another selected route class uses method 0.
                    // paragraphDesiredSpeed.Margin belongs to the whole row, so the last
                    // assignment decides the label's margin.
                    if (routeMC.DesiredSpeedMethod == 0)
                    {
                        // Footnote 5 is listed once, however many classes use method 0.
                        const string Id = "5";
                        addFootnote(footnotes, Id);

                        paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                        rowDesiredSpeed.Cells.Add(createValueCell(routeMC.DesiredSpeed.ToString("F1"), Id, false));
                    }
                    else if (routeMCs.Any(isSelectedFreeFlowRouteMC))
                    {
                        paragraphDesiredSpeed.Margin = new Thickness(0, 4, 0, 0);
                        // Here the value comes from the class output's DesiredSpeed, not from the
                        // route class.
                        rowDesiredSpeed.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.DesiredSpeed.ToString("F1"), "", false));
                    }
                    else if (routeMC.DesiredSpeedMethod == 1)
                    {
                        paragraphDesiredSpeed.Margin = new Thickness(0, 0, 0, 0);
                        rowDesiredSpeed.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.DesiredSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }

                    rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowDemandFlowsTotal.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));

                    // Same rounding test as in the All MCs column: arrival flow is highlighted
                    // only if it differs from demand in whole vehicles and highlighting is on.
                    if (Math.Round(outputNetworkVehicle_per_mc.DemandFlowTotal, 0) != Math.Round(outputNetworkVehicle_per_mc.ArrivalFlowTotal, 0))
                    {
                        rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.ArrivalFlowTotal.ToString("F0"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                    }
                    else
                    {
                        rowArrivalFlowsTotal.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.ArrivalFlowTotal.ToString("F0"), false));
                    }

                    // NA replaces the per-class entry and midblock values when the route has no
                    // external approaches.
                    rowDemandFlowEntryTotal.Cells.Add(createValueCell(entryIsNA ? "NA" : demandFlowEntry_mc.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    rowMidblockInflowTotal.Cells.Add(createValueCell(entryIsNA ? "NA" : inflowTotal_mc.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    rowMidblockOutflowTotal.Cells.Add(createValueCell(entryIsNA ? "NA" : outflowTotal_mc.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    rowDegSat.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.DegreeSaturation.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowControlDelayTotal.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayAverage.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    // The worst movement delay comes from the class output. Version 9 results
                    // never reach this loop, so no '-' branch is needed here.
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowGeometricDelayAverage.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.DelayGeometricAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowStoplineDelayAverage.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.DelayStoplineAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // As in the All MCs column, -1 or less means there is no queue storage ratio.
                    if (outputNetworkVehicle_per_mc.QueueStorageRatioMaximum > -1)
                    {
                        rowQueueStorageRatioMax.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.QueueStorageRatioMaximum.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        rowQueueStorageRatioMax.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }

                    rowTotalEffectiveStops.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    rowEffectiveStopRate.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowProportionQueued.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowSummaryPerformanceIndex.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowOperatingCostTotal.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowFuelConsumptionTotal.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.FuelConsumptionTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowFuelEconomy.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.FuelEconomy.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowCarbonDioxideTotal.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.CarbonDioxideTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowHydrocarbonsTotal.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.HydrocarbonsTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    rowCarbonMonoxideTotal.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.CarbonMonoxideTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    rowNOxTotal.Cells.Add(createValueCell(outputNetworkVehicle_per_mc.NoxTotal.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    rowHourlyFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // Each class with flow adds one column to the count used for sizing.
                    columns++;
                }
            }

            // Pedestrians
            if (pedestrianNetwork != null && UserSettingsManager.Options_Interface.IsPedOutput)
            {
                // The pedestrian block needs both the pedestrian output and the user's pedestrian
                // output option. Its header spans two columns, because each row gets a value cell
                // and a unit cell here.
                rowTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPedestrians") as string, 2, TextAlignment.Center, false));
                // Rows that have no pedestrian value get an empty value cell and an empty unit
                // cell.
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
                // The pedestrian travel speed reuses the vehicle speed unit. Distance and time use
                // the person-based units.
                rowTravelSpeed.Cells.Add(createValueCell(pedestrianNetwork.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelSpeed.Cells.Add(createUnitCell(unitstring_Speed));
                rowTravelDistanceTotal.Cells.Add(createValueCell(pedestrianNetwork.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelDistanceTotal.Cells.Add(createUnitCell(unitstring_PersDistance_H));
                rowTravelTimeTotal.Cells.Add(createValueCell(pedestrianNetwork.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelTimeTotal.Cells.Add(createUnitCell(unitstring_PersH_H));
                rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator2.Cells.Add(createUnitCell(""));
                rowDemandFlowsTotal.Cells.Add(createValueCell(pedestrianNetwork.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Ped_H));
                rowArrivalFlowsTotal.Cells.Add(createValueCell(pedestrianNetwork.ArrivalFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitstring_Ped_H));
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
                // The pedestrian control delay total uses the pedestrian-hours unit.
                rowControlDelayTotal.Cells.Add(createValueCell(pedestrianNetwork.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowControlDelayTotal.Cells.Add(createUnitCell(unitstring_PedH_H));
                rowControlDelayAverage.Cells.Add(createValueCell(pedestrianNetwork.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
                rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstLane.Cells.Add(createUnitCell(""));

                // For version 9 results the worst movement delay shows '-'.
                if (isVersion9)
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    // Other versions show the pedestrian worst movement delay in seconds.
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(pedestrianNetwork.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitstring_Sec));
                }

                rowGeometricDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowGeometricDelayAverage.Cells.Add(createUnitCell(""));
                rowStoplineDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowStoplineDelayAverage.Cells.Add(createUnitCell(""));
                rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator4.Cells.Add(createUnitCell(""));
                rowQueueStorageRatioMax.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowQueueStorageRatioMax.Cells.Add(createUnitCell(""));
                // Pedestrian stops are counted in pedestrians per hour.
                rowTotalEffectiveStops.Cells.Add(createValueCell(pedestrianNetwork.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowTotalEffectiveStops.Cells.Add(createUnitCell(unitstring_Ped_H));
                rowEffectiveStopRate.Cells.Add(createValueCell(pedestrianNetwork.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowEffectiveStopRate.Cells.Add(createUnitCell(""));
                rowProportionQueued.Cells.Add(createValueCell(pedestrianNetwork.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowProportionQueued.Cells.Add(createUnitCell(""));
                rowSummaryPerformanceIndex.Cells.Add(createValueCell(pedestrianNetwork.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
                rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator5.Cells.Add(createUnitCell(""));
                // The pedestrian operating cost uses the same cost unit label as the vehicles.
                rowOperatingCostTotal.Cells.Add(createValueCell(pedestrianNetwork.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowOperatingCostTotal.Cells.Add(createUnitCell(unitstring_Dollar_H));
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

                // Two columns are used: value and unit.
                columns += 2;
            }

            // Persons
            if (personNetwork != null && UserSettingsManager.Options_Interface.IsPersonOutput)
            {
                // The persons block is shown when person output exists and the user has enabled
                // person output. Like the pedestrian block, it adds a value cell and a unit cell
                // to each row.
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
                // The person travel speed uses the same speed unit as the vehicles.
                rowTravelSpeed.Cells.Add(createValueCell(personNetwork.TravelSpeed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelSpeed.Cells.Add(createUnitCell(unitstring_Speed));
                rowTravelDistanceTotal.Cells.Add(createValueCell(personNetwork.TravelDistanceTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelDistanceTotal.Cells.Add(createUnitCell(unitstring_PersDistance_H));
                rowTravelTimeTotal.Cells.Add(createValueCell(personNetwork.TravelTimeTotal.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowTravelTimeTotal.Cells.Add(createUnitCell(unitstring_PersH_H));
                rowHourlySeparator2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator2.Cells.Add(createUnitCell(""));
                rowDemandFlowsTotal.Cells.Add(createValueCell(personNetwork.DemandFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Pers_H));
                rowArrivalFlowsTotal.Cells.Add(createValueCell(personNetwork.ArrivalFlowTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowArrivalFlowsTotal.Cells.Add(createUnitCell(unitstring_Pers_H));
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
                // The person control delay total is shown in person-hours per hour.
                rowControlDelayTotal.Cells.Add(createValueCell(personNetwork.DelayControlTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowControlDelayTotal.Cells.Add(createUnitCell(unitstring_PersH_H));
                rowControlDelayAverage.Cells.Add(createValueCell(personNetwork.DelayControlAverage.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowControlDelayAverage.Cells.Add(createUnitCell(unitstring_Sec));
                rowControlDelayWorstLane.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowControlDelayWorstLane.Cells.Add(createUnitCell(""));

                // For version 9 results the worst movement delay shows '-'.
                if (isVersion9)
                {
                    rowControlDelayWorstMovement.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    // Other versions show the person worst movement delay in seconds.
                    rowControlDelayWorstMovement.Cells.Add(createValueCell(personNetwork.DelayControlAverageWorstMovement.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    rowControlDelayWorstMovement.Cells.Add(createUnitCell(unitstring_Sec));
                }

                rowGeometricDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowGeometricDelayAverage.Cells.Add(createUnitCell(""));
                rowStoplineDelayAverage.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowStoplineDelayAverage.Cells.Add(createUnitCell(""));
                rowHourlySeparator4.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator4.Cells.Add(createUnitCell(""));
                rowQueueStorageRatioMax.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowQueueStorageRatioMax.Cells.Add(createUnitCell(""));
                // Person stops are counted in persons per hour.
                rowTotalEffectiveStops.Cells.Add(createValueCell(personNetwork.StopsTotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                rowTotalEffectiveStops.Cells.Add(createUnitCell(unitstring_Pers_H));
                rowEffectiveStopRate.Cells.Add(createValueCell(personNetwork.StopRate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowEffectiveStopRate.Cells.Add(createUnitCell(""));
                rowProportionQueued.Cells.Add(createValueCell(personNetwork.ProportionQueued.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowProportionQueued.Cells.Add(createUnitCell(""));
                rowSummaryPerformanceIndex.Cells.Add(createValueCell(personNetwork.PerformanceIndex.ToString("F1"), enumSITableCellSuperscript.Superscript));
                rowSummaryPerformanceIndex.Cells.Add(createUnitCell(""));
                rowHourlySeparator5.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowHourlySeparator5.Cells.Add(createUnitCell(""));
                rowOperatingCostTotal.Cells.Add(createValueCell(personNetwork.OperatingCostTotal.ToString("F2"), enumSITableCellSuperscript.Superscript));
                rowOperatingCostTotal.Cells.Add(createUnitCell(unitstring_Dollar_H));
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

                // The value and unit columns are added to the count.
                columns += 2;
            }

            // Used columns size to their content, unused columns are hidden
            for (int i = 2; i < columns; i++)
            {
                ((TableColumnEnhanced)tableHourly.Columns.ElementAt(i)).PreferredWidth = new GridLength(0, GridUnitType.Auto);
            }

            // Columns 2 up to columns - 1 were sized to content just above. Columns from the count
            // up to 18 are collapsed to zero width, and none are collapsed when columns is 19.
            // Example: two classes and pedestrians give columns = 3 + 2 + 2 = 7, so columns 2 to 6
            // are sized to content and 7 to 18 collapse.
            if (columns != 19)
            {
                for (int i = columns; i <= 18; i++)
                {
                    ((TableColumnEnhanced)tableHourly.Columns.ElementAt(i)).PreferredWidth = new GridLength(0);
                }
            }

            ((TableColumnEnhanced)tableHourly.Columns.ElementAt(19)).PreferredWidth = new GridLength(5);

            // Report description and footnotes
            bool footnotesVisible;
            if (UserRepTemplateReportFragment != null)
            {
                // When the document belongs to a report template fragment, that fragment's setting
                // decides footnote visibility.
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                // Otherwise the standard report settings for report 302, fragment 30201 decide it.
                footnotesVisible = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 302)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 30201)
                    .FootnotesVisible;
            }

            // Both footnote groups are rebuilt on every run. When footnotes are hidden, clearing
            // them removes rows left by an earlier run.
            if (footnotesVisible)
            {
                generateReportDescription();
                // Clearing before PopulateFootnotes keeps the notes from being added twice.
                tablerowgroupHourlySpecialFootNote.Rows.Clear();
                PopulateFootnotes(tablerowgroupHourlySpecialFootNote, footnotes);
            }
            else
            {
                // The description rows are cleared here, because generateReportDescription, which
                // would clear them, is not called.
                rowgroupLOSMethodDescrip.Rows.Clear();
                tablerowgroupHourlySpecialFootNote.Rows.Clear();
            }

            // The '*' marker beside the cost unit goes with the '*' footnote added at the start
            // for sites with a different cost unit.
            if (hasDifferentCostUnit)
            {
                RunHourlyUnitCostNote.Text = "*";
            }
            else
            {
                RunHourlyUnitCostNote.Text = "";
            }
        }

        /// <summary>
        /// Level of service from integer to string
        /// </summary>
        /// <param name="los"></param>
        /// <returns></returns>
        private string LOStoStr_Network(int los)
        {
            // The level of service number picks the resource key. Example: 3 gives
            // enumLOS_Network_3, and a missing key yields null.
            return TryFindResource($"enumLOS_Network_{los}") as string;
        }

        /// <summary>
        /// The report description is created from scratch based on what's selected
        /// </summary>
        private void generateReportDescription()
        {
            //
            // To be used in the footnotes
            Paragraph paragraph;
            // Both locals are reused for each description row built below.
            TableRow row;
            //
            // network model
            rowgroupLOSMethodDescrip.Rows.Clear();

            // The description is rebuilt from scratch on each call, starting with the network
            // model row.
            ReportCommon.AddRowNetworkModel(Route.Network, rowgroupLOSMethodDescrip);

            //
            // Convergence information, only when sites are connected
            if (Route.Network.NetworkSites.Count(nwsite => nwsite.HasNwLegConnection) > 0)
            {
                // Convergence rows appear only when at least one network site has a leg
                // connection. They read Route.Network.NetworkOutput, not the Output that fills the
                // table.
                var networkOutput = Route.Network.NetworkOutput;
                // Single-loop and two-loop convergence use different resource formats and limits
                // throughout this block.
                bool isSingleLoop = Route.Network.ConvergenceMethod == enumSINetworkConvergenceMethods.SingleLoop;

                // The iteration count row is left out when no iterations were recorded.
                if (networkOutput.IterationsCount > 0)
                {
                    paragraph = new Paragraph();
                    if (isSingleLoop)
                    {
                        // The single loop shows the iteration count against MaxIterations.
                        paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_NumIterationStrFormat") as string,
                            Route.Network.NetworkOutput.IterationsCount, Route.Network.MaxIterations)));
                    }
                    else
                    {
                        // The two-loop method shows the outer iteration count against
                        // TwoLoops_OuterMaxIterations.
                        paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_NumOuterIterationStrFormat") as string,
                            Route.Network.NetworkOutput.IterationsCount, Route.Network.TwoLoops_OuterMaxIterations)));
                    }

                    row = new TableRow();
                    row.Cells.Add(new TableCell(paragraph));
                    rowgroupLOSMethodDescrip.Rows.Add(row);
                }

                //
                // stopping condition
                paragraph = new Paragraph();
                // The stopping percentage comes from the setting of the method in use and is
                // formatted with the default ToString.
                string stoppingPercent = !isSingleLoop
                    ? Route.Network.TwoLoops_StoppingPercent.ToString()
                    : Route.Network.StoppingDxPercent.ToString();
                paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_PercentageStoppingConditionStrFormat") as string, stoppingPercent)));

                row = new TableRow();
                row.Cells.Add(new TableCell(paragraph));
                rowgroupLOSMethodDescrip.Rows.Add(row);

                // The vehicle output of the network output supplies the accuracy, change and
                // variability figures below.
                var outputNetworkVehicle = networkOutput.OutputNetworkVehicle;

                //
                // model accuracy
                paragraph = new Paragraph();
                // A single loop with a final run shows four accuracy values, the last being the
                // final run. Without a final run it shows three, and the two-loop method always
                // shows three.
                if (isSingleLoop)
                {
                    if (Route.Network.ApplyFinalRun == false)
                    {
                        paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ModelAccuracy_no_FinalRun_StrFormat") as string,
                            outputNetworkVehicle.Max_dx_percent_prev2, outputNetworkVehicle.Max_dx_percent_prev, outputNetworkVehicle.Max_dx_percent)));
                    }
                    else
                    {
                        paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ModelAccuracyStrFormat") as string,
                            outputNetworkVehicle.Max_dx_percent_prev2, outputNetworkVehicle.Max_dx_percent_prev, outputNetworkVehicle.Max_dx_percent, outputNetworkVehicle.Max_dx_percent_final)));
                    }
                }
                else
                {
                    paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterModelAccuracyStrFormat") as string,
                        outputNetworkVehicle.Max_dx_percent_prev2, outputNetworkVehicle.Max_dx_percent_prev, outputNetworkVehicle.Max_dx_percent)));
                }

                row = new TableRow();
                row.Cells.Add(new TableCell(paragraph));
                rowgroupLOSMethodDescrip.Rows.Add(row);

                //
                // control delay change
                paragraph = new Paragraph();
                // Same three-way choice as for model accuracy, applied to the change in average
                // control delay.
                if (isSingleLoop)
                {
                    if (Route.Network.ApplyFinalRun == false)
                    {
                        paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ControlDelayAvgPctChange_no_FinalRun_StrFormat") as string,
                            outputNetworkVehicle.DiffDelayControlAveragePctPrev2, outputNetworkVehicle.DiffDelayControlAveragePctPrev, outputNetworkVehicle.DiffDelayControlAveragePct)));
                    }
                    else
                    {
                        paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ControlDelayAvgPctChangeStrFormat") as string,
                            outputNetworkVehicle.DiffDelayControlAveragePctPrev2, outputNetworkVehicle.DiffDelayControlAveragePctPrev, outputNetworkVehicle.DiffDelayControlAveragePct, outputNetworkVehicle.DiffDelayControlAveragePctFinal)));
                    }
                }
                else
                {
                    paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterControlDelayAvgPctChangeStrFormat") as string,
                        outputNetworkVehicle.DiffDelayControlAveragePctPrev2, outputNetworkVehicle.DiffDelayControlAveragePctPrev, outputNetworkVehicle.DiffDelayControlAveragePct)));
                }

                row = new TableRow();
                row.Cells.Add(new TableCell(paragraph));
                rowgroupLOSMethodDescrip.Rows.Add(row);

                //
                // speed efficiency change
                paragraph = new Paragraph();
                // Same three-way choice again, applied to the change in speed efficiency.
                if (isSingleLoop)
                {
                    if (Route.Network.ApplyFinalRun == false)
                    {
                        paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_SpeedEfficiencyPctChange_no_FinalRun_StrFormat") as string,
                            outputNetworkVehicle.DiffSpeedEfficiencyPctPrev2, outputNetworkVehicle.DiffSpeedEfficiencyPctPrev, outputNetworkVehicle.DiffSpeedEfficiencyPct)));
                    }
                    else
                    {
                        paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_SpeedEfficiencyPctChangeStrFormat") as string,
                            outputNetworkVehicle.DiffSpeedEfficiencyPctPrev2, outputNetworkVehicle.DiffSpeedEfficiencyPctPrev, outputNetworkVehicle.DiffSpeedEfficiencyPct, outputNetworkVehicle.DiffSpeedEfficiencyPctFinal)));
                    }
                }
                else
                {
                    paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterSpeedEfficiencyPctChangeStrFormat") as string,
                        outputNetworkVehicle.DiffSpeedEfficiencyPctPrev2, outputNetworkVehicle.DiffSpeedEfficiencyPctPrev, outputNetworkVehicle.DiffSpeedEfficiencyPct)));
                }

                row = new TableRow();
                row.Cells.Add(new TableCell(paragraph));
                rowgroupLOSMethodDescrip.Rows.Add(row);

                //
                // model variability
                paragraph = new Paragraph();
                // The variability index is the same value in both cases; only the format differs
                // between single loop and two loops.
                if (isSingleLoop)
                {
                    paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ModelVariabilityIndex") as string, outputNetworkVehicle.NwModel_vari_index)));
                }
                else
                {
                    paragraph.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterModelVariabilityIndex") as string, outputNetworkVehicle.NwModel_vari_index)));
                }

                row = new TableRow();
                row.Cells.Add(new TableCell(paragraph));
                rowgroupLOSMethodDescrip.Rows.Add(row);
            }

            // The route LOS method row and the arrival flow note are added whether or not
            // convergence rows were shown.
            ReportCommon.AddRowRouteLOSMethod(Route, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowArrivalFlowsNote2(rowgroupLOSMethodDescrip);
        }

        /// <summary>
        /// Add footnote reference (to footnotes dictionary) if referenced key is not found.
        /// </summary>
        /// <param name="fnDict"></param>
        /// <param name="key"></param>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Only '*' and '1' to '5' are accepted, and a key already present is skipped. Calling
            // this once per site or class therefore lists each note once, and the sorted
            // dictionary keeps the notes ordered by key.
            if (!fnDict.ContainsKey(key) &&
                (key == "*" ||
                 key == "1" ||
                 key == "2" ||
                 key == "3" ||
                 key == "4" ||
                 key == "5"))

            {
                // The text comes from the resource reportNetworkSummaryFootnote_ plus the key. For
                // example, key 3 uses reportNetworkSummaryFootnote_3, and the text is null if that
                // resource is missing.
                fnDict.Add(key, TryFindResource($"reportNetworkSummaryFootnote_{key}") as string);
            }
        }
        #endregion

    };
}
